using System;
using System.Collections.Generic;
using System.ComponentModel;

using NConstruct.Server.Data.Core.Request;
using NConstruct.Server.Services.SystemRemote;

using AfPro.Server.Data.Af.DTO;
using AfPro.Server.Data.Af.Entity;
using AfPro.Server.Data.Enumerations;
using AfPro.Server.Services.Dao;

namespace AfPro.Server.Services
	{
	/// <summary>
	/// Each public method follows the same pattern. It builds a RemoteRequestHandler for the given
	/// session and passes one service processor to ProcessRequest. It then reads the result from
	/// that processor, which holds its output only after ProcessRequest returns.
	/// </summary>
	public class AfFacade : MarshalByRefObject
		{
		public AfFacade()
			{
			}

		public TasksData LoadTasks( object sessionId, int pageNumber )
			{
			IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
			TasksService tasksService = new TasksService ( TaskServiceAction.LoadTasks, pageNumber );
			remoteHandler.ProcessRequest ( tasksService );
			return tasksService.TasksData;
			}

		public TasksData GetPageProperties( object sessionId, int pageNumber )
			{
			IRemoteHandler remoteHandler = new RemoteRequestHandler(sessionId);
			TasksService tasksService = new TasksService(TaskServiceAction.GetPageProperties, pageNumber);
			remoteHandler.ProcessRequest(tasksService);
			return tasksService.TasksData;
			}

		/// <summary>
		/// Get the user setting value
		/// </summary>
		public string UserSetting( AfEnumerations.UserSettingsKeys key )
			{
			// Reads only the static cache of UserSettingsManager, so no session is used. A key
			// with no stored row yields null.
			return UserSettingsManager.Value( key );
			}

		/// <summary>
		/// get the maxpagenumber scalar
		/// </summary>
		/// <returns></returns>
		public int GetMaxPageNumber( object sessionId )
			{
			// The scalar is unboxed directly, so a null result throws here. The first-active-page
			// methods below return 0 for null instead.
			return ( int ) GetScalarValue ( sessionId, TasksDao.ScalarOperations.GetMaxPageNumber );
			}
		/// <summary>
		/// get the first active page number scalar
		/// </summary>
		/// <returns></returns>
		public int GetFirstActivePageNumber( object sessionId )
			{
			object result = GetScalarValue( sessionId, TasksDao.ScalarOperations.GetFirstActivePageNumber );
			// A null scalar is reported as 0, so callers cannot tell "none found" from a page
			// numbered 0.
			if ( result != null )
				{
				return ( int ) result;
				}
			return 0;
			}
		/// <summary>
		/// get the first active page number which has ALL its tasks at ON status
		/// </summary>
		/// <returns></returns>
		public int GetFirstFullActivePageNumber( object sessionId )
			{
			// Same null-to-0 rule as GetFirstActivePageNumber.
			object result = GetScalarValue(sessionId, TasksDao.ScalarOperations.GetFirstFullActivePageNumber);
			if ( result != null )
				{
				return ( int ) result;
				}
			return 0;
			}
		/// <summary>
		/// get the number of tasks for page pageNum
		/// </summary>
		/// <param name="pageNum">the page number</param>
		/// <returns></returns>
		public long GetNumberOfPageTasks( object sessionId, int pageNum )
			{
			// The scalar is unboxed as long, so the query must return a boxed long. An int or a
			// null throws here.
			return ( long ) GetScalarValue ( sessionId, TasksDao.ScalarOperations.GetNumberOfPageTasks, pageNum );
			}
		/// <summary>
		/// get the number of completed tasks for page pageNum
		/// </summary>
		/// <param name="pageNum">the page number</param>
		/// <returns></returns>
		public long GetNumberOfCompletedPageTasks( object sessionId, int pageNum )
			{
			// Same unboxing rule as GetNumberOfPageTasks: the result must be a non-null long.
			return ( long ) GetScalarValue ( sessionId, TasksDao.ScalarOperations.GetNumberOfCompletedPageTasks, pageNum );
			}
		/// <summary>
		/// Use these because session is constructed at SessionProvider using common code
		/// </summary>
		private static object GetScalarValue( object sessionId, TasksDao.ScalarOperations scalarOperation )
			{
			// Builds a ScalarService without a page number, so ScalarService calls the page-less
			// DAO overload.
			IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
			ScalarService scalarService = new ScalarService ( scalarOperation );
			remoteHandler.ProcessRequest ( scalarService );
			return scalarService.Result;
            }
		/// <summary>
		/// Use these because session is constructed at SessionProvider using common code
		/// </summary>
		private static object GetScalarValue( object sessionId, TasksDao.ScalarOperations scalarOperation, int pageNum )
			{
			IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
			// A pageNum of 0 makes ScalarService call the page-less DAO overload, so this overload
			// cannot ask about page 0.
			ScalarService scalarService = new ScalarService ( scalarOperation, pageNum );
			remoteHandler.ProcessRequest ( scalarService );
			return scalarService.Result;
			}

		public void SaveUserSettingAfterFirstRunFinished ( object sessionId, string twoLetterISOLanguageName )
			{
			IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
			// The first-run constructor makes Process write FirstRunFinished as "True", both to
			// the static cache and to the stored setting row.
			UserSettingsManager userSettings = new UserSettingsManager ( true, twoLetterISOLanguageName );
			remoteHandler.ProcessRequest ( userSettings );
			}
		/// <summary>
		/// find the first empty task after last non-empty one
		/// </summary>
		/// <returns>first empty task</returns>
		public FirstEmptyTask FindFirstEmptyTaskAfterDescriptionNonEmpty(object sessionId)
			{
			IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
			TasksService tasksService = new TasksService ( TaskServiceAction.FindFirstEmptyTaskAfterDescriptionNonEmpty );
			remoteHandler.ProcessRequest ( tasksService );
			return tasksService.FirstEmptyTask;
			}
		/// <summary>
		/// SaveUserSetting
		/// </summary>
		public void SaveUserSetting( object sessionId, AfEnumerations.UserSettingsKeys key, string value )
			{
			IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
			// Process updates the static cache and then the stored row for this key. The row is
			// loaded by key name, so it must already exist.
			UserSettingsManager userSettings = new UserSettingsManager ( key, value );
			remoteHandler.ProcessRequest ( userSettings );
			}
		/// <summary>
		/// load tasks data
		/// </summary>
		public TasksData LoadTasksData( object sessionId )
			{
			IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
			TasksService tasksService = new TasksService ( TaskServiceAction.LoadTasksData );
			remoteHandler.ProcessRequest ( tasksService );
			return tasksService.TasksData;
			}
		/// <summary>
		///	Re-enter in col 2 the tasks that were in col 2 or lower only recently
		/// </summary>
		public void ReEnterToColumn2( object sessionId, TasksEntity task )
			{
			IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
			TasksService tasksService = new TasksService ( TaskServiceAction.ReEnterToColumn2, task );
			remoteHandler.ProcessRequest ( tasksService );
			}
        /// <summary>
        /// import autofocus tasks
        /// </summary>
        public void ImportAutofocusTasks(object sessionId, string fileNameAndPath)
            {
            IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
			// Reads the old file and imports it in one DAO call. The overload below imports a list
			// that has already been read.
			ImportService importService = new ImportService ( ImportServiceAction.ImportAutofocusTasks, fileNameAndPath );
			remoteHandler.ProcessRequest ( importService );
            }
        /// <summary>
        /// import autofocus tasks and report progress
        /// </summary>
        public void ImportAutofocusTasks ( object sessionId, IList<TasksEntity> list, Common.IProgressView progressView, DoWorkEventArgs doWorkEventArgs )
            {
            IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
            // The list, progress view and DoWorkEventArgs go unchanged to the DAO import, which
            // reports progress through them.
            ImportService importService = new ImportService ( ImportServiceAction.ImportAutofocusTasksAndReportProgress, list, progressView, doWorkEventArgs );
			remoteHandler.ProcessRequest ( importService );
            }
        /// <summary>
        /// gets the OldDatabase saf tasks
        /// </summary>
        /// <returns>OldDatabase saf tasks</returns>
        public IList<TasksEntity> GetOldDatabaseTasks(object sessionId, string fileNameAndPath)
            {
            IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
            ImportService importService = new ImportService ( ImportServiceAction.GetOldDatabaseTasks, fileNameAndPath );
			remoteHandler.ProcessRequest ( importService );
			// Tasks is set only by the GetOldDatabaseTasks action, so this returns whatever the
			// DAO read from the file.
			return importService.Tasks;
            }
        /// <summary>
        /// text search
        /// </summary>
        /// <param name="text">the text to search for</param>
        /// <returns>the filtered list</returns>
        public IList<TasksEntity> TextSearch(object sessionId, string text)
            {
            IRemoteHandler remoteHandler = new RemoteRequestHandler ( sessionId );
            TextSearchService textSearchService = new TextSearchService ( text );
			remoteHandler.ProcessRequest ( textSearchService );
			return textSearchService.Tasks;
            }
		}
	}
