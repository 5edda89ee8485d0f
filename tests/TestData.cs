using System;
using System.IO;
using Microsoft.Data.Sqlite;
using Xunit;

// The method-file replacement, the dialog and the generator's state are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace QuantifyClassLibrary.Tests
{
    static class TestData
    {
        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "quantify-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Writes a method file: each record is given as its "Key=Value" lines.
        /// </summary>
        public static string WriteMethod(string folder, string name, params string[] records)
        {
            string file = Path.Combine(folder, name);
            File.WriteAllText(file, "[Compound]\n" + string.Join("\n[Compound]\n", records) + "\n");
            return file;
        }

        /// <summary>
        /// Makes a compound database from the shipped schema and runs the given inserts on it.
        /// </summary>
        public static string MakeDatabase(string folder, string inserts)
        {
            string file = Path.Combine(folder, "compounds.db");
            string schema = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                "CompoundDatabaseClassLibrary", "CompoundDatabase.sql"));
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                using (SqliteCommand command = new SqliteCommand(schema + inserts, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            return file;
        }
    }
}
