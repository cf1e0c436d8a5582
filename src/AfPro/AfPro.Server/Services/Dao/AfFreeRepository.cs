/*
 * Configures NHibernate for an encrypted SQL Server Compact file and hands out per-thread
 * stateless sessions and transactions. LoadConfiguration rebuilds one static session factory
 * shared by every instance, so each new repository replaces it for all threads. The session and
 * transaction slots are thread-static, so a caller begins a transaction, works on
 * CurrentStatelessSession and commits on the same thread, and that commit closes the session.
 */
using System;
using System.Collections.Generic;

using NHibernate;
using NHibernate.Cfg;

namespace AfPro.Server.Services.Dao
    {
    public class AfFreeRepository
        {
        private static ISessionFactory _SessionFactory = default( ISessionFactory );
        [ThreadStatic]
        public static IStatelessSession _CurrentStatelessSession;
        [ThreadStatic]
        public static ITransaction _CurrentTransaction;

        public AfFreeRepository()
            {
            // Resolves to AutoFocus\Database\Autofocus.sdf under the roaming application data
            // folder.
            LoadConfiguration( System.IO.Path.Combine( System.Environment.GetFolderPath( System.Environment.SpecialFolder.ApplicationData ), "AutoFocus", "Database", "Autofocus.sdf" ) );
            }
        public AfFreeRepository( string fileNameAndPath )
            {
            LoadConfiguration ( fileNameAndPath );
            }
            #region Configuration
		/// <summary>
		/// configures NHibernate for the encrypted database located in the given sdf file
		/// </summary>
		/// <param name="file">the name of the sdf file where the database is located</param>
		public static void LoadConfiguration( String file )
			{
			// The password slot {1} is filled by the string.Format call that follows.
			string connectionString = @"Data Source=" + file + ";Encrypt Database=True;Password={1};Persist Security Info=False;";
			connectionString = string.Format( connectionString, "", "<database-password>" );
			var cfg = new Configuration();
			IDictionary<string, string> properties = new Dictionary<string, string>();
			properties.Add( "connection.driver_class", "NHibernate.Driver.SqlServerCeDriver, NHibernate" );
			properties.Add( "proxyfactory.factory_class", "NHibernate.ByteCode.LinFu.ProxyFactoryFactory, NHibernate.ByteCode.LinFu" );
			properties.Add( "dialect", "NConstruct.Server.Data.Core.Utils.NcMsSqlCeDialect, NConstruct.Server" );
			properties.Add( "connection.provider", "NHibernate.Connection.DriverConnectionProvider, NHibernate" );
			properties.Add( "connection.connection_string", connectionString );
			cfg.SetProperties( properties );
			cfg.AddAssembly( "AfPro.Server" );
			_SessionFactory = cfg.BuildSessionFactory( );
			}

		private static IStatelessSession GetCurrentStatelessSession()
			{
			IStatelessSession session = _CurrentStatelessSession;
			if ( session == null )
				{
				session = _SessionFactory.OpenStatelessSession();
				_CurrentStatelessSession = session;
				}
			else
				{
				session = _SessionFactory.OpenStatelessSession();
				}
			return session;
			}

		public IStatelessSession CurrentStatelessSession
			{
			get
				{
				// Opens a session on the first read on each thread; later reads return that
				// session until it is closed or set to null.
				if ( _CurrentStatelessSession == null )
					{
					_CurrentStatelessSession = GetCurrentStatelessSession();
					}
				return _CurrentStatelessSession;
				}
			set
				{
				_CurrentStatelessSession = value;
				}
			}

		public void CloseStatelessSession()
			{
			IStatelessSession s = _CurrentStatelessSession;
			// Clearing the slot first makes later reads open a new session rather than return the
			// closed one.
			_CurrentStatelessSession = null;
			if ( s != null )
				s.Close();
			}

		public void BeginTransactionOnStatelessSession()
			{
			ITransaction tx = _CurrentTransaction;
			try
			{
			// If a transaction is already stored, this call does nothing, so repeated begins share
			// one transaction that the next commit ends.
			if ( tx == null )
				{
				if ( _CurrentStatelessSession == null )
					_CurrentStatelessSession = GetCurrentStatelessSession();
				tx = _CurrentStatelessSession.BeginTransaction();
				_CurrentTransaction = tx;
				}
			}
			catch ( HibernateException ex )
			{
			throw new ApplicationException( "Transaction could not be started. " + ex );
			}
			}

		public void CommitTransactionOnStatelessSession()
			{
			ITransaction tx = _CurrentTransaction;
			try
			{
			// An already committed or rolled-back transaction is skipped, yet the slot is still
			// cleared.
			if ( tx != null && !tx.WasCommitted && !tx.WasRolledBack )
				tx.Commit();
			_CurrentTransaction = null;
			}
			catch ( HibernateException ex )
			{
			throw new ApplicationException( "Transaction could not be commited. " + ex );
			}
			finally
			{
			// Runs even when commit throws, so the session is closed on both success and failure.
			CloseStatelessSession();
			}
			}

		public void ClearConfiguration()
			{
			DestroySession();
			// Until LoadConfiguration runs again, opening a session fails because the factory is
			// null.
			_SessionFactory = null;
			}

		public void CreateNewDatabaseSchema()
			{
			DestroySession();
			}

		private void DestroySession()
			{
			// Reading the property opens a session when none is stored, so this may open a session
			// only to close it.
			if ( CurrentStatelessSession != null )
				CurrentStatelessSession.Close();
			CurrentStatelessSession = null;
			}
			#endregion Configuration
        }
    }
