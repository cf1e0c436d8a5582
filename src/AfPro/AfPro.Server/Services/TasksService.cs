/*
 * Runs a single task operation chosen by the TaskServiceAction given at construction. Process
 * compares that action with each supported value in turn and runs the first match. For each match
 * it opens a new TasksDao on a session from SessionContext.SessionProvider and stores the outcome
 * in TasksData or FirstEmptyTask, where the caller reads it after Process returns. An action with
 * no matching branch does nothing.
 */
using System.Collections.Generic;
using AfPro.Server.Data.Af.DTO;
using AfPro.Server.Data.Af.Entity;
using AfPro.Server.Services.Dao;
using NConstruct.Server.Data.Core.Request;
using NConstruct.Server.Services.SystemRemote;

namespace AfPro.Server.Services
{
    public class TasksService : IServiceProcessor
    {
        #region Method variables
		
        private readonly TaskServiceAction _Action;
        private readonly TasksEntity _Task;
        /// <summary>
        /// Used by LoadTasks and GetPageProperties. It stays 0 unless the page-number constructor
        /// was used.
        /// </summary>
        private readonly int _PageNumber;
        private readonly int _NumberOfRecords;
        
        #endregion
        
        public TasksService(TaskServiceAction action)
		{ 
			_Action = action; 
		}

        public TasksService(TaskServiceAction action, int pageNumber)
		{ 
			_Action = action;
            _PageNumber = pageNumber;
		}

        /// <summary>
        /// Gives the task needed by ReEnterToColumn2. Other constructors leave _Task null.
        /// </summary>
        public TasksService(TaskServiceAction action, TasksEntity task)
		{ 
			_Action = action;
            _Task = task;
		}

        /// <summary>
        /// Written by Process for the load and page-property actions and left unchanged by the
        /// others.
        /// </summary>
        public TasksData TasksData { get; set; }
        public IList<TasksEntity> Tasks { get; set; }
        public TasksEntity Task { get; set; }
        public FirstEmptyTask FirstEmptyTask { get; set; }
        

		#region IServiceProcessor Members
		
        /// <summary>
        /// Each call gets a fresh DAO and session, so no DAO state carries over between calls.
        /// </summary>
        public void Process()
        {
            if (_Action.Equals(TaskServiceAction.LoadTasksData))
            {
                TasksDao service = new TasksDao(SessionContext.SessionProvider.GetSession());

                TasksData = service.LoadTasksData();
            }
            else if (_Action.Equals(TaskServiceAction.LoadTasks))
            {
                TasksDao service = new TasksDao(SessionContext.SessionProvider.GetSession());

                // Reloads the given page and may generate empty tasks, as the DAO method name
                // says. The result replaces TasksData.
                TasksData = service.ReLoadTasksAndGenerateEmptyTasksIfNeeded(_PageNumber);
            }
            else if (_Action.Equals(TaskServiceAction.GetPageProperties))
            {
                TasksDao service = new TasksDao(SessionContext.SessionProvider.GetSession());

                TasksData = service.GetPagePropertiesAndGenerateEmptyTasksIfNeeded(_PageNumber);
            }
            else if (_Action.Equals(TaskServiceAction.FindFirstEmptyTaskAfterDescriptionNonEmpty))
            {
                TasksDao service = new TasksDao(SessionContext.SessionProvider.GetSession());

                // Only this action sets FirstEmptyTask.
                FirstEmptyTask = service.FindFirstEmptyTaskAfterDescriptionNonEmpty();
            }
            else if (_Action.Equals(TaskServiceAction.ReEnterToColumn2))
            {
                TasksDao service = new TasksDao(SessionContext.SessionProvider.GetSession());

                // Passes the task from the constructor to the DAO and sets no result property.
                service.ReEnterToColumn2(_Task);
            }
        }

        #endregion
    }
}
