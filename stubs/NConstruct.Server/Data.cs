// Stand-in for the data classes of the NConstruct application framework, which no registry serves:
// the bases of the entities, DTOs and settings, and the part of the NConstruct server host that starts
// the back end on a database file.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization;
using NConstruct.Server.Services.SystemRemote;
using NHibernate.Cfg;
using NHibernate.Tool.hbm2ddl;

namespace NConstruct.Server.Data
{
    /// <summary>
    /// the server factory of an application; its assembly holds the NHibernate mappings
    /// </summary>
    public abstract class AXServerFactory
    {
    }

    public static class NcServerApplication
    {
        /// <summary>
        /// the connection string of the application's database
        /// </summary>
        public static string NetConnectionString { get; set; }

        /// <summary>
        /// starts the back end on the database file, as the NConstruct host does for its client:
        /// configures NHibernate, creates the schema when the file is new, and sets the session provider
        /// </summary>
        public static void Start(AXServerFactory serverFactory, string databaseFile)
        {
            bool isNew = !File.Exists(databaseFile);
            NetConnectionString = "Data Source=" + databaseFile;
            var cfg = new Configuration();
            cfg.SetProperty(NHibernate.Cfg.Environment.ConnectionDriver, "NHibernate.Driver.SqlServerCeDriver, NHibernate");
            cfg.SetProperty(NHibernate.Cfg.Environment.Dialect, typeof(Core.Utils.NcMsSqlCeDialect).AssemblyQualifiedName);
            cfg.SetProperty(NHibernate.Cfg.Environment.ConnectionString, NetConnectionString);
            cfg.AddAssembly(serverFactory.GetType().Assembly);
            if (isNew)
                new SchemaExport(cfg).Create(false, true);
            SessionContext.SessionProvider = new SessionProvider(cfg.BuildSessionFactory());
        }
    }
}

namespace NConstruct.Server.Data.Core.Utils
{
    /// <summary>
    /// NHibernate's SQLiteDialect under the name of NConstruct's SQL Server Compact dialect,
    /// because the System.Data.SqlServerCe stand-in speaks SQLite
    /// </summary>
    public class NcMsSqlCeDialect : NHibernate.Dialect.SQLiteDialect
    {
    }
}

namespace NConstruct.Server.Data.Core.Entity
{
    [Serializable]
    public class GenericBaseEntity
    {
        object _Id;

        public virtual object Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
    }
}

namespace NConstruct.Server.Data.Core.DTO
{
    [Serializable]
    public class GenericBaseDTO
    {
        public object Id { get; set; }
    }
}

namespace NConstruct.Server.Data.Core.Settings
{
    [DataContract]
    [Serializable]
    public class BaseApplicationSettings
    {
    }

    [DataContract]
    [Serializable]
    public class BaseUserSettings
    {
    }
}

namespace NConstruct.Server.Data.Core.SearchFilter
{
    /// <summary>
    /// the text that a search looks for
    /// </summary>
    public class SearchContext
    {
        public SearchContext(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}

namespace NConstruct.Server.Common.Core.Collections
{
    /// <summary>
    /// a list that runs an action on each item added to it
    /// </summary>
    public class ActionableList<T> : Collection<T>
    {
        readonly Action<T> _Action;

        public ActionableList(Action<T> action)
        {
            _Action = action;
        }

        protected override void InsertItem(int index, T item)
        {
            _Action(item);
            base.InsertItem(index, item);
        }
    }
}
