/*
 * Builds one shared test environment. The constructor starts the in-memory server from
 * ServerR1Engine.Crea on a free loopback port, makes a fresh SQLite file from erp.sql, writes the
 * ERP rows the gateway needs, and only then calls Gateway.Init. Through the "R1Engine" collection,
 * xUnit builds one Ambiente for every test class in it and disposes it after them, and those tests
 * do not run in parallel. Tests then use Esegui for extra SQL, NuovoCliente for customers saved
 * through the gateway, and NuovoGateway with Chiama for a gateway that is not yet initialised.
 */
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Microsoft.Data.Sqlite;
using Microsoft.Practices.EnterpriseLibrary.Data;
using R1EngineServer;
using TelnoVex.R1Engine.BL;
using TelnoVex.R1Engine.BL.Contracts;

namespace TelnoVex.R1Engine.BL.Tests
{
    /// <summary>
    /// One environment for the whole run, as the gateway initialises once per process: the
    /// stand-in server on a free port, and an ERP database made from erp.sql whose settings point
    /// the store NEG01 at it.
    /// </summary>
    public class Ambiente : IDisposable
    {
        public const string Negozio = "NEG01";
        /// <summary>
        /// Static, so card numbers stay unique across the whole process; the first NuovaCarta
        /// returns 7000001.
        /// </summary>
        private static int ultimaCarta = 7000000;

        public Ambiente()
        {
            // Port 0 lets the OS pick a free port; the listener is stopped at once so the server
            // can bind that port.
            var porta = new TcpListener(IPAddress.Loopback, 0);
            porta.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)porta.LocalEndpoint).Port;
            porta.Stop();
            // No --seed is passed, so Crea loads seed.json from the test's base directory.
            Server = ServerR1Engine.Crea(new[] { "--urls", Url });
            // Blocks until the server is listening, because Gateway.Init below runs against it in
            // this same constructor.
            Server.StartAsync().Wait();
            // A new temporary directory each run, so erp.db always starts empty before erp.sql
            // creates its tables.
            Database = new Database("Data Source=" + Path.Combine(Directory.CreateTempSubdirectory("erp").FullName, "erp.db"));
            Esegui(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "erp.sql")));
            // The credentials come from the server's own Archivio, so they always match the values
            // its sign-in endpoint compares. The URL and on flag rows carry the store code, while
            // the credential rows have an empty store code.
            Scrivi("SYS_PROPERTIES", new object[] { "RetailOne", Negozio, "R1ENGINEURL", Url }, new object[] { "RetailOne", Negozio, "R1ENGINEON", "1" },
                new object[] { "RetailOne", "", "R1ENGINEUID", Archivio.UserName }, new object[] { "RetailOne", "", "R1ENGINEPWD", Archivio.Password },
                new object[] { "RetailOne", "", "R1ENGINECMP", Archivio.CompanyKey }, new object[] { "RetailOne", "", "R1ENGINESCH", Archivio.Schema });
            Scrivi("TD1_OITM_S1", new object[] { "A001", "TG1", "C24PE" }, new object[] { "A002", "TG1", "C24AI" }, new object[] { "A003", "TG2", "C24CO" }, new object[] { "A004", "TG1", "C24SS" });
            Scrivi("TD1_CAMPACQU", new object[] { "C24PE", "PE" }, new object[] { "C24AI", "FW" }, new object[] { "C24CO", "XX" }, new object[] { "C24SS", "SS" });
            Scrivi("TD1_TAGLIE", new object[] { "TG1", 1, "S" }, new object[] { "TG1", 2, "M" }, new object[] { "TG2", 1, "UNICA" });
            Scrivi("TD1_BARCODE", new object[] { "A001", 2, "8001234567892" }, new object[] { "A002", 1, "8001234567908" });
            Scrivi("TD1_CONDPAG", new object[] { "CON", "C" }, new object[] { "BAN", "B" }, new object[] { "CCR", "R" }, new object[] { "ASS", "A" });
            // Sale 1 (local id 10, on the server as 7001), its return 2 by an intercompany store
            // code written in other case, and its cancellation 3.
            Scrivi("TD1_VEN_T", new object[] { 1, 10, 1, Negozio, 7001, DBNull.Value }, new object[] { 2, 11, 1, Negozio, 0, DBNull.Value }, new object[] { 3, 12, 1, Negozio, 0, 10 });
            Scrivi("TD1_VEN_R", new object[] { 2, 5, 10, 1 });
            Scrivi("SYS_WHSINTERCOMP", new object[] { 5, "neg01" });
            // Placed last, after the server is up and every table is written.
            Gateway.Init(Negozio, Database);
        }

        public string Url { get; }
        public Database Database { get; }
        public WebApplication Server { get; }
        /// <summary>
        /// Resolves the singleton the server registered, so tests read and change the same data its
        /// endpoints serve.
        /// </summary>
        public Archivio Archivio => Server.Services.GetRequiredService<Archivio>();
        public R1EngineGatewayAPI Gateway => R1EngineGatewayAPI.GetInstance();

        public void Esegui(string sql, params object[] valori)
        {
            // Each call opens its own connection to the file. The values bind to @p0, @p1 and so
            // on, in order.
            using var conn = new SqliteConnection(Database.ConnectionString);
            conn.Open();
            using var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < valori.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, valori[i]);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Writes the rows of one ERP table, every value as a parameter.
        /// </summary>
        private void Scrivi(string tabella, params object[][] righe)
        {
            foreach (var riga in righe)
                Esegui("INSERT INTO " + tabella + " VALUES (" + string.Join(", ", riga.Select((_, i) => "@p" + i)) + ")", riga);
        }

        public static long NuovaCarta()
        {
            // Atomic, so tests calling it at the same time still get distinct numbers.
            return Interlocked.Increment(ref ultimaCarta);
        }

        /// <summary>
        /// Saves through the gateway a customer of this store with one default card.
        /// </summary>
        public ClienteContract NuovoCliente(string codFidelity, int clusterId = 1, string nome = "Mario", string cognome = "Rossi")
        {
            var cliente = new ClienteContract { NumCard = NuovaCarta(), Nome = nome, Cognome = cognome, Nome_Cognome = nome + " " + cognome, CodiceNegozio = Negozio, FidelityAttiva = true };
            cliente.Fidelities.Add(new FidelityClienteContract { CodFidelity = codFidelity, ClusterId = clusterId, Attivo = true, Predefinita = true });
            var risultato = Gateway.SaveCliente(cliente);
            // Fails the calling test at once if the gateway did not save the customer.
            Assert.True(risultato.httpResult);
            return risultato.contract;
        }

        /// <summary>
        /// A second copy of the library, in its own AssemblyLoadContext, so its gateway starts
        /// uninitialised; it shares this environment's Database type.
        /// </summary>
        public static object NuovoGateway()
        {
            // Loading the same assembly again gives it its own static state, so GetInstance
            // returns an instance unrelated to this environment's Gateway. Its type lives in the
            // other context, so tests reach it only by reflection through Chiama.
            var contesto = new AssemblyLoadContext("gateway", true);
            var libreria = contesto.LoadFromAssemblyPath(typeof(R1EngineGatewayAPI).Assembly.Location);
            return libreria.GetType(typeof(R1EngineGatewayAPI).FullName).GetMethod("GetInstance").Invoke(null, null);
        }

        public static object Chiama(object gateway, string metodo, params object[] argomenti)
        {
            try
            {
                // The overload is picked by the exact runtime types of the arguments.
                return gateway.GetType().GetMethod(metodo, argomenti.Select(a => a.GetType()).ToArray()).Invoke(gateway, argomenti);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the gateway's own exception with its stack trace, so tests see that
                // type rather than TargetInvocationException. The throw after it only satisfies
                // the language's need for a return or throw on every path.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        public static DataTable Tabella(DataSet dati, string nome, params string[] colonne)
        {
            var tabella = dati.Tables.Add(nome);
            foreach (var colonna in colonne)
                tabella.Columns.Add(colonna, typeof(object));
            return tabella;
        }

        public void Dispose()
        {
            Server.StopAsync().Wait();
        }
    }

    [CollectionDefinition("R1Engine")]
    public class CollezioneR1Engine : ICollectionFixture<Ambiente>
    {
    }
}
