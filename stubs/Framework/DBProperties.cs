// Stand-in for TadOne's settings reader (TadOne.Common.Data.DBProperties): the SYS_PROPERTIES table of the ERP database.
using System.Collections.Generic;
using Microsoft.Data.Sqlite;

namespace TadOne.Common.Data
{
    public class DBProperties
    {
        private static readonly DBProperties istanza = new DBProperties();
        private readonly Dictionary<(string Section, string WhsCode, string Name), string> valori = new();

        public static DBProperties GetInstance()
        {
            return istanza;
        }

        public void LoadConfiguration(string connectionString)
        {
            lock (valori)
            {
                valori.Clear();
                using var conn = new SqliteConnection(connectionString);
                conn.Open();
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "SELECT Section, WhsCode, Name, Value FROM SYS_PROPERTIES";
                using var reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    valori[(DataUtils.ReadString(reader[0]), DataUtils.ReadString(reader[1]), DataUtils.ReadString(reader[2]))] = DataUtils.ReadString(reader[3]);
                }
            }
        }

        /// <summary>
        /// The store's own value, else the value with an empty WhsCode, else "".
        /// </summary>
        public string GetStringValue(string whsCode, string name, string section)
        {
            lock (valori)
            {
                if (valori.TryGetValue((section, whsCode, name), out var valore))
                    return valore;
                return valori.TryGetValue((section, "", name), out valore) ? valore : "";
            }
        }
    }
}
