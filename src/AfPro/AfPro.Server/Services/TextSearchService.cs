/*
 * Runs a text search over tasks. The constructor stores the search text, and Process builds a DAO
 * on the current session and assigns the matches to Tasks, which stays null until Process runs.
 */
using System.Collections.Generic;

using NConstruct.Server.Data.Core.Request;
using NConstruct.Server.Services.SystemRemote;

using AfPro.Server.Data.Af.Entity;
using AfPro.Server.Services.Dao;


namespace AfPro.Server.Services
	{
	public class TextSearchService : IServiceProcessor
		{
		readonly string _Text;

		#region IServiceProcessor Members

		public IList<TasksEntity> Tasks
			{
			get;
			set;
			}

		public void Process()
			{
			TasksDao tasksDao = new TasksDao( SessionContext.SessionProvider.GetSession() );
			Tasks = tasksDao.TextSearch ( _Text );
			}

		#endregion IServiceProcessor Members

		public TextSearchService( string text )
			{
			_Text = text;
			}
		}
	}
