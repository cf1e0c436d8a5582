using System;
using System.Data;
using System.Data.SqlServerCe;

using NConstruct.Server.Data;

namespace AfPro.Server.Upgrade
    {
    /// <summary>
    /// Base class for the schema upgrade classes
    /// </summary>
    public class SchemaUpgrade
        {
        /// <summary>
        /// creates a new table from a string
        /// </summary>
        /// <param name="sql">the string (sql statement) that creates the table</param>
        public virtual void CreateTable(string sql)
            {
            // The statement text is executed as given, with no parameters.
            ExecuteUpdate( sql );
            }
        /// <summary>
        /// runs a query
        /// </summary>
        /// <param name="sql">the sql for the query</param>
        protected virtual void ExecuteUpdate(string sql)
            {
            // Each statement opens its own connection and runs outside any shared transaction. If
            // a later step fails, the earlier steps of an upgrade stay applied.
            using ( SqlCeConnection connection = new SqlCeConnection( NcServerApplication.NetConnectionString ) )
                {
                SqlCeCommand command = new SqlCeCommand( sql, connection );
                command.Connection.Open();
                command.ExecuteNonQuery();
                }
            }
        /// <summary>
        /// drops a table
        /// </summary>
        /// <param name="tableName">the name of the table to drop</param>
        protected virtual void DropTable(string tableName)
            {
            // Table, column and constraint names are pasted unquoted into the SQL text, so they
            // must be plain identifiers.
            ExecuteUpdate( "DROP TABLE " + tableName );
            }
        /// <summary>
        /// drops a key constraint from a table
        /// </summary>
        /// <param name="tableName">the table from which to drop the constraint</param>
        /// <param name="constraintName">the constraint name to drop</param>
        protected virtual void DropConstraint(string tableName, string constraintName)
            {
            ExecuteUpdate( "ALTER TABLE " + tableName + " DROP constraint " + constraintName );
            }
        /// <summary>
        /// adds a BOOLEAN column
        /// </summary>
        /// <param name="tableName">the table in which to add the new column</param>
        /// <param name="columnName">the column to add</param>
        /// <param name="value">the default value (null is not acceptable)</param>
        protected virtual void AddBooleanColumn(string tableName, string columnName, bool value)
            {
            // The order matters. The column is added as nullable so existing rows are accepted,
            // then every row is filled, then it is made NOT NULL. Adding it as NOT NULL first
            // would fail on a table that has rows.
            ExecuteUpdate( "ALTER TABLE " + tableName + " ADD " + columnName + " bit null" );
            using ( SqlCeConnection connection = new SqlCeConnection( NcServerApplication.NetConnectionString ) )
                {
                SqlCeCommand command = new SqlCeCommand( "UPDATE " + tableName + " SET " + columnName + " = @PrmValue", connection );
                // Passing the bool as a parameter keeps it out of the SQL text; size 1 matches
                // bit.
                var prm = command.Parameters.Add( new SqlCeParameter( "@PrmValue", SqlDbType.Bit, 1 ) );
                prm.Value = value;
                command.Connection.Open();
                command.ExecuteNonQuery();
                }
            // Runs only after every row holds a value, so the NOT NULL change cannot meet a null.
            AlterColumnNotNull( tableName, columnName, SqlDbType.Bit );
            }
        /// <summary>
        /// changes a table setting a column to be not nullable
        /// </summary>
        /// <param name="tableName">the name of the table containing the column</param>
        /// <param name="columnName">the name of the column</param>
        /// <param name="type">the data type of the column</param>
        protected virtual void AlterColumnNotNull(string tableName, string columnName, SqlDbType type)
            {
            // The type is written by its enum name, e.g. SqlDbType.Bit gives "ALTER COLUMN Done
            // Bit NOT NULL". Only members whose names are column type names work here.
            ExecuteUpdate( "ALTER TABLE " + tableName + " ALTER COLUMN " + columnName + " " + type + " NOT NULL" );
            }
        /// <summary>
        /// adds an INTEGER column
        /// </summary>
        /// <param name="tableName">the name of the table</param>
        /// <param name="columnName">the name of the new column</param>
        /// <param name="type">the column type (not used)</param>
        protected virtual void AddIntColumn(string tableName, string columnName, SqlDbType type)
            {
            // The column is always nullable, and existing rows get NULL.
            ExecuteUpdate( "ALTER TABLE " + tableName + " ADD " + columnName + " int null" );
            }
        /// <summary>
        /// adds a STRING column
        /// </summary>
        /// <param name="tableName">the table in which to add the new column</param>
        /// <param name="columnName">the name of the new column</param>
        /// <param name="length">the length of the string</param>
        protected virtual void AddStringColumn(string tableName, string columnName, int length)
            {
            // The length is written as given, e.g. 50 gives nvarchar(50). Existing rows get NULL.
            ExecuteUpdate( "ALTER TABLE " + tableName + " ADD " + columnName + " nvarchar(" + length + ") null" );
            }
        /// <summary>
        /// create a primary key named constraintName on table tableName on the field 'Id&lt;tableName without its last character&gt;'
        /// </summary>
        /// <param name="tableName">the name of the table in which to create the primary key</param>
        /// <param name="constraintName">the name of the primary key</param>
        public virtual void CreatePrimaryKeyConstraint(string tableName, string constraintName)
            {
            // Drops the last character of the table name, e.g. Tasks gives IdTask. An empty name
            // makes Substring throw ArgumentOutOfRangeException.
            string fields = "Id" + tableName.Substring( 0, tableName.Length - 1 );
            CreatePrimaryKeyConstraint( tableName, constraintName, fields );
            }
        /// <summary>
        /// create a primary key on table tableName having fields
        /// </summary>
        /// <param name="tableName">the name of the table in which to create the primary key</param>
        /// <param name="constraintName">the name of the primary key</param>
        /// <param name="fields">the fields of the primary key ('field1, field2, ... , fieldN' e.g. 'IdCar, IdDriver' or 'IdCountry')</param>
        public virtual void CreatePrimaryKeyConstraint(string tableName, string constraintName, string fields)
            {
            ExecuteUpdate( "ALTER TABLE " + tableName + " ADD CONSTRAINT " + constraintName + " PRIMARY KEY (" + fields + ")" );
            }
        /// <summary>
        /// create a unique constraint on table tableName having fields
        /// </summary>
        /// <param name="tableName">the name of the table in which to create the unique constraint</param>
        /// <param name="constraintName">the name of the unique constraint</param>
        /// <param name="fields">the fields of the unique constraint ('field1, field2, ... , fieldN' e.g. 'IdCar, IdDriver' or 'IdCountry')</param>
        public virtual void CreateUniqueConstraint(string tableName, string constraintName, string fields)
            {
            ExecuteUpdate( "ALTER TABLE " + tableName + " ADD CONSTRAINT " + constraintName + " UNIQUE (" + fields + ")" );
            }
        /// <summary>
        /// creates a foreign key constraint in table tableName having name constraintName using keys in table referencedTableName
        /// the fields for both keys are the same, i.e. the foreign key col is IDPITA @ PITES and the referenced key is IDPITA in TEST
        /// </summary>
        /// <param name="tableName">the table in which to create the constraint</param>
        /// <param name="constraintName">the constraint name</param>
        /// <param name="foreignKeyColumnName">the column name to use as foreign key</param>
        /// <param name="referencedTableName">the table containing fields with the same name as foreignKeyColumnName</param>
        protected virtual void CreateForeignKeyConstraint(string tableName, string constraintName, string foreignKeyColumnName, string referencedTableName)
            {
            // The referenced column has the same name as the foreign key column.
            CreateForeignKeyConstraint( tableName, constraintName, foreignKeyColumnName, referencedTableName, foreignKeyColumnName );
            }
        /// <summary>
        /// creates a foreign key constraint in table tableName having name constraintName using keys in table referencedTableName
        /// the key names need not be the same
        /// </summary>
        /// <param name="tableName">the table in which to create the constraint</param>
        /// <param name="constraintName">the constraint name</param>
        /// <param name="foreignKeyColumnName">the column name to use as foreign key</param>
        /// <param name="referencedTableName">the table containing the referenced key</param>
        /// <param name="referencedKeyColumnName">the column name to use as key in referenced table</param>
        protected virtual void CreateForeignKeyConstraint(string tableName, string constraintName, string foreignKeyColumnName, string referencedTableName, string referencedKeyColumnName)
            {
            // With no action on update or delete, changing or removing a referenced row that is
            // still in use is rejected.
            ExecuteUpdate( "ALTER TABLE " + tableName + " ADD CONSTRAINT " + constraintName + " FOREIGN KEY (" + foreignKeyColumnName + ") REFERENCES " + referencedTableName + "(" + referencedKeyColumnName + ") on update no action on delete no action" );
            }
        /// <summary>
        /// adds a datetime column
        /// </summary>
        /// <param name="tableName">the table in which to add the new column</param>
        /// <param name="columnName">the column to add</param>
        /// <param name="value">the default value (may be <code>DateTime.MinValue</code>)</param>
        /// <param name="notNull">true for not null column, false for nullable column</param>
        protected virtual void AddDateTimeColumn(string tableName, string columnName, DateTime value, bool notNull)
            {
            // DateTime.MinValue means "no initial value". A NOT NULL column without one would fail
            // on existing rows, so it is refused before anything changes.
            if ( value == DateTime.MinValue )
                {
                if ( notNull )
                    {
                    throw new InvalidOperationException( "Adding column with NOT NULL requires an initial value!" );
                    }
                }
            // Always added as nullable first; the NOT NULL step runs only after the rows are
            // filled.
            ExecuteUpdate( "ALTER TABLE " + tableName + " ADD " + columnName + " datetime null" );
            // With MinValue, every existing row keeps NULL in the new column.
            if ( value != DateTime.MinValue )
                {
                using ( SqlCeConnection connection = new SqlCeConnection( NcServerApplication.NetConnectionString ) )
                    {
                    SqlCeCommand command = new SqlCeCommand( "UPDATE " + tableName + " SET " + columnName + " = @PrmValue", connection );
                    var prm = command.Parameters.Add( new SqlCeParameter( "@PrmValue", SqlDbType.DateTime ) );
                    prm.Value = value;
                    command.Connection.Open();
                    command.ExecuteNonQuery();
                    }
                }
            // Reached with notNull only when a real value was written to every row above.
            if ( notNull )
                {
                AlterColumnNotNull( tableName, columnName, SqlDbType.DateTime );
                }
            }
        }
    }
