/*
 * Carries one import request to TasksDao and runs it when the request handler calls Process. The
 * constructor used decides which fields are filled. The file-path constructor serves file imports
 * and reading an old database, and the list constructor serves imports that report progress.
 * Process branches on the action, and only the GetOldDatabaseTasks branch sets Tasks.
 */
using System.Collections.Generic;
using System.ComponentModel;

using NConstruct.Server.Data.Core.Request;
using NConstruct.Server.Services.SystemRemote;

using AfPro.Server.Data.Af.Entity;
using AfPro.Server.Services.Dao;
using AfPro.Server.Common;

namespace AfPro.Server.Services
    {
    public class ImportService : IServiceProcessor
        {
        readonly IList<TasksEntity> _List;
		readonly ImportServiceAction _Action;
		readonly string _FileNameAndPath;
		readonly IProgressView _ProgressView;
		readonly DoWorkEventArgs _DoWorkEventArgs;

		#region IServiceProcessor Members

		/// <summary>
		/// Stays null unless the action is GetOldDatabaseTasks.
		/// </summary>
		public IList<TasksEntity> Tasks
			{
			get;
			set;
			}

		public void Process()
			{
			TasksDao tasksDao;
			// Each branch opens a TasksDao on the session current when Process runs, not when the
			// object was built.
			if ( _Action.Equals ( ImportServiceAction.ImportAutofocusTasksAndReportProgress ) )
				{
				tasksDao = new TasksDao ( SessionContext.SessionProvider.GetSession() );
				tasksDao.Import ( _List, _ProgressView, _DoWorkEventArgs );
				}
			else if ( _Action.Equals ( ImportServiceAction.GetOldDatabaseTasks ) )
				{
				tasksDao = new TasksDao ( SessionContext.SessionProvider.GetSession() );
				Tasks = tasksDao.GetOldDatabaseTasks ( _FileNameAndPath );
				}
			else
				{
				// Any other action, such as ImportAutofocusTasks, imports from _FileNameAndPath,
				// which is null if the list constructor was used.
				tasksDao = new TasksDao ( SessionContext.SessionProvider.GetSession() );
				tasksDao.Import ( _FileNameAndPath );
				}
			}

		#endregion IServiceProcessor Members

		/// <summary>
		/// import from or read the tasks of an old database file
		/// </summary>
		public ImportService(ImportServiceAction action, string fileNameAndPath)
            {
			_Action = action;
			_FileNameAndPath = fileNameAndPath;
            }
        /// <summary>
        /// import autofocus tasks and report progress
        /// </summary>
        public ImportService ( ImportServiceAction action, IList<TasksEntity> list, IProgressView progressView, DoWorkEventArgs doWorkEventArgs )
            {
			_Action = action;
			_List = list;
            _ProgressView = progressView;
            _DoWorkEventArgs = doWorkEventArgs;
            }
		}
    }
