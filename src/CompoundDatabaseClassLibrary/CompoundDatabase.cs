using Microsoft.Data.Sqlite;

namespace CompoundDatabaseClassLibrary
{
    /// <summary>
    /// The compound database: an SQLite file made from CompoundDatabase.sql.
    /// </summary>
    public class CompoundDatabase
    {
        /// <summary>
        /// The direction of a transfer between the database and method files.
        /// </summary>
        public enum TransMode
        {
            Import,
            Export
        }

        private string connectionString;

        public CompoundDatabase(string databaseFile)
        {
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            builder.DataSource = databaseFile;
            builder.Mode = SqliteOpenMode.ReadWrite;
            connectionString = builder.ToString();
        }

        /// <summary>
        /// Opens a new connection to the database file; the caller disposes it.
        /// </summary>
        public SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection(connectionString);
            connection.Open();
            return connection;
        }
    }
}
