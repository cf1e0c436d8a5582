// Stand-in for the request handling of the NConstruct application framework, which no registry serves:
// each request of the client runs its service processor in an NHibernate session and transaction.
using System.Threading;
using NConstruct.Server.Data.Core.Request;
using NConstruct.Server.Data.Core.SearchFilter;
using NHibernate;

namespace NConstruct.Server.Data.Core.Request
{
    public interface IServiceProcessor
    {
        void Process();
    }

    public interface IRemoteHandler
    {
        void ProcessRequest(IServiceProcessor processor);
    }
}

namespace NConstruct.Server.Services.SystemRemote
{
    public static class SessionContext
    {
        public static SessionProvider SessionProvider { get; set; }
    }

    /// <summary>
    /// hands out the session of the current thread, opening one when there is none
    /// </summary>
    public class SessionProvider
    {
        readonly ISessionFactory _SessionFactory;
        readonly ThreadLocal<ISession> _Session = new ThreadLocal<ISession>();

        public SessionProvider(ISessionFactory sessionFactory)
        {
            _SessionFactory = sessionFactory;
        }

        public ISession GetSession()
        {
            if (_Session.Value == null)
                _Session.Value = _SessionFactory.OpenSession();
            return _Session.Value;
        }

        public void CloseSession()
        {
            if (_Session.Value != null)
                _Session.Value.Close();
            _Session.Value = null;
        }
    }

    public class RemoteRequestHandler : IRemoteHandler
    {
        /// <summary>
        /// the client's session id names its session on a remote host; in-process there is one
        /// </summary>
        public RemoteRequestHandler(object sessionId)
        {
        }

        /// <summary>
        /// runs the processor in a session and transaction, and commits them; an exception rolls them back
        /// </summary>
        public void ProcessRequest(IServiceProcessor processor)
        {
            SessionProvider sessionProvider = SessionContext.SessionProvider;
            try
            {
                using (ITransaction transaction = sessionProvider.GetSession().BeginTransaction())
                {
                    processor.Process();
                    transaction.Commit();
                }
            }
            finally
            {
                sessionProvider.CloseSession();
            }
        }
    }
}

namespace NConstruct.Server.Services.Core.Hql
{
    public static class FilterWhereProcessor
    {
        /// <summary>
        /// the value of a like parameter that finds the context's text anywhere in a field
        /// </summary>
        public static string CreateParameterValue(bool caseSensitive, SearchContext searchContext)
        {
            string text = caseSensitive ? searchContext.Text : searchContext.Text.ToLower();
            return "%" + text + "%";
        }
    }
}
