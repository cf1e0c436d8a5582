/*
 * Runs one scalar query through TasksDao and stores the raw object in Result for the caller to
 * cast.
 */
using NConstruct.Server.Data.Core.Request;
using NConstruct.Server.Services.SystemRemote;

using AfPro.Server.Services.Dao;

namespace AfPro.Server.Services
    {
    public class ScalarService : IServiceProcessor
        {
        readonly TasksDao.ScalarOperations _ScalarOperation;
        readonly int _PageNum;

        #region IServiceProcessor Members

        /// <summary>
        /// Null when the query yields no value; AfFacade turns null into 0 for the
        /// first-active-page queries.
        /// </summary>
        public object Result
        {
            get; set;
        }
        public void Process()
            {
            var tasksDao = new TasksDao( SessionContext.SessionProvider.GetSession() );
            // A page number of 0 selects the overload without a page, so ScalarService(op, 0)
            // behaves like ScalarService(op); any other value, such as 3, is passed on as the
            // page.
            Result = _PageNum == 0 ? tasksDao.GetScalarValue( _ScalarOperation ) : tasksDao.GetScalarValue( _ScalarOperation, _PageNum );
            }

        #endregion IServiceProcessor Members

        public ScalarService( TasksDao.ScalarOperations scalarOperation )
            {
            _ScalarOperation = scalarOperation;
            }
        public ScalarService( TasksDao.ScalarOperations scalarOperation, int pageNum )
            {
            _ScalarOperation = scalarOperation;
            _PageNum = pageNum;
            }
        }
    }
