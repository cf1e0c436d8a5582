/*
 * Gives each test a new back end and drives it the way the client would. Start points
 * NcServerApplication at a new file, where the schema is created, and returns a facade. Add and
 * Task go through the facade, while Complete and Run use NHibernate directly. Tests run one at a
 * time because the session provider and connection string are static and each Start replaces them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using NConstruct.Server.Data;
using NConstruct.Server.Services.SystemRemote;
using NHibernate;
using Xunit;

using AfPro.Server.Data.Af.Entity;
using AfPro.Server.Data.Enumerations;
using AfPro.Server.Services;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AfPro.Server.Tests
{
    /// <summary>
    /// starts the back end on new database files; UserSettingsManager caches the settings once a process,
    /// so each start sets TasksPerPage again
    /// </summary>
    static class Backend
    {
        public static AfFacade Start(int tasksPerPage)
        {
            NcServerApplication.Start(new AfServerFactory(), NewFile());
            var facade = new AfFacade();
            facade.SaveUserSetting(null, AfEnumerations.UserSettingsKeys.TasksPerPage, tasksPerPage.ToString());
            return facade;
        }

        public static string NewFile()
        {
            // GetTempFileName creates an empty file. Deleting it leaves a unique path that does
            // not exist, so Start treats the database as new and creates its schema.
            string file = Path.GetTempFileName();
            File.Delete(file);
            return file;
        }

        public static void Add(this AfFacade facade, params string[] descriptions)
        {
            // Uses the list import with no progress view and no worker arguments, so the tasks
            // fill normal slots in order.
            IList<TasksEntity> tasks = descriptions.Select(description => new TasksEntity { Description = description }).ToList();
            facade.ImportAutofocusTasks(null, tasks, null, null);
        }

        public static TasksEntity Task(this AfFacade facade, int pageNumber, string description)
        {
            return facade.LoadTasks(null, pageNumber).Tasks.Single(task => task.Description == description);
        }

        /// <summary>
        /// marks the tasks completed, as the client does through NConstruct
        /// </summary>
        public static void Complete(params string[] descriptions)
        {
            // A bulk update by description marks every task with a matching description, on any
            // page.
            Run(session => session.CreateQuery("update TasksEntity set IsCompleted = 1 where Description in (:descriptions)")
                .SetParameterList("descriptions", descriptions).ExecuteUpdate());
        }

        public static T Run<T>(System.Func<ISession, T> work)
        {
            // Works like RemoteRequestHandler.ProcessRequest: closing the thread's session after
            // each call makes the next call open a new one.
            ISession session = SessionContext.SessionProvider.GetSession();
            try
            {
                using (ITransaction transaction = session.BeginTransaction())
                {
                    T result = work(session);
                    transaction.Commit();
                    return result;
                }
            }
            finally
            {
                SessionContext.SessionProvider.CloseSession();
            }
        }
    }
}
