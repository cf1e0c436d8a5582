/*
 * Starts the server on the database file named by the first argument and imports every further
 * argument as a new task carrying only its description. It then loads the task data and prints the
 * page position and the non-empty tasks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using NConstruct.Server.Data;

using AfPro.Server.Data.Af;
using AfPro.Server.Data.Af.DTO;
using AfPro.Server.Data.Af.Entity;
using AfPro.Server.Services;

namespace AfPro.Server.Example
{
    /// <summary>
    /// starts the back end on a database file, imports the task descriptions given after it and prints the first active page
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // args[0] throws IndexOutOfRangeException when the program is started with no
            // arguments.
            NcServerApplication.Start(new AfServerFactory(), args[0]);
            var facade = new AfFacade();
            IList<TasksEntity> tasks = args.Skip(1).Select(description => new TasksEntity { Description = description }).ToList();
            // The import is skipped entirely when only the database file was given.
            if (tasks.Count > 0)
                facade.ImportAutofocusTasks(null, tasks, null, null);

            TasksData tasksData = facade.LoadTasksData(null);
            Console.WriteLine("page {0} of {1}", tasksData.CurrentPageNumber, tasksData.NumberOfPages);
            // This leaves out slots whose Description is empty, like those built by
            // TasksEntity.EmptyTask and EmptyUrgentTask.
            foreach (TasksEntity task in tasksData.Tasks.Where(task => task.Description != ""))
                Console.WriteLine("{0} {1} {2}", task.Id, task.TaskType == AfConstants.UrgentTaskType ? "urgent" : "normal", task.Description);
        }
    }
}
