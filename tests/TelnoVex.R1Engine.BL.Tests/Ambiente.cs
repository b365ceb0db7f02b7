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
        private static int ultimaCarta = 7000000;

        public Ambiente()
        {
            var porta = new TcpListener(IPAddress.Loopback, 0);
            porta.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)porta.LocalEndpoint).Port;
            porta.Stop();
            Server = ServerR1Engine.Crea(new[] { "--urls", Url });
            Server.StartAsync().Wait();
            Database = new Database("Data Source=" + Path.Combine(Directory.CreateTempSubdirectory("erp").FullName, "erp.db"));
            Esegui(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "erp.sql")));
            var impostazioni = new[] { (Negozio, "R1ENGINEURL", Url), (Negozio, "R1ENGINEON", "1"), ("", "R1ENGINEUID", Archivio.UserName),
                ("", "R1ENGINEPWD", Archivio.Password), ("", "R1ENGINECMP", Archivio.CompanyKey), ("", "R1ENGINESCH", Archivio.Schema) };
            foreach (var (negozio, nome, valore) in impostazioni)
                Esegui("INSERT INTO SYS_PROPERTIES VALUES ('RetailOne', @p0, @p1, @p2)", negozio, nome, valore);
            Esegui("INSERT INTO TD1_OITM_S1 VALUES ('A001','TG1','C24PE'), ('A002','TG1','C24AI'), ('A003','TG2','C24CO'), ('A004','TG1','C24SS')");
            Esegui("INSERT INTO TD1_CAMPACQU VALUES ('C24PE','PE'), ('C24AI','FW'), ('C24CO','XX'), ('C24SS','SS')");
            Esegui("INSERT INTO TD1_TAGLIE VALUES ('TG1',1,'S'), ('TG1',2,'M'), ('TG2',1,'UNICA')");
            Esegui("INSERT INTO TD1_BARCODE VALUES ('A001',2,'8001234567892'), ('A002',1,'8001234567908')");
            Esegui("INSERT INTO TD1_CONDPAG VALUES ('CON','C'), ('BAN','B'), ('CCR','R'), ('ASS','A')");
            // Sale 1 (local id 10, on the server as 7001), its return 2 by an intercompany store
            // code written in other case, and its cancellation 3.
            Esegui("INSERT INTO TD1_VEN_T VALUES (1,10,1,'NEG01',7001,NULL), (2,11,1,'NEG01',0,NULL), (3,12,1,'NEG01',0,10)");
            Esegui("INSERT INTO TD1_VEN_R VALUES (2,5,10,1)");
            Esegui("INSERT INTO SYS_WHSINTERCOMP VALUES (5,'neg01')");
            Gateway.Init(Negozio, Database);
        }

        public string Url { get; }
        public Database Database { get; }
        public WebApplication Server { get; }
        public Archivio Archivio => Server.Services.GetRequiredService<Archivio>();
        public R1EngineGatewayAPI Gateway => R1EngineGatewayAPI.GetInstance();

        public void Esegui(string sql, params object[] valori)
        {
            using var conn = new SqliteConnection(Database.ConnectionString);
            conn.Open();
            using var cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < valori.Length; i++)
                cmd.Parameters.AddWithValue("@p" + i, valori[i]);
            cmd.ExecuteNonQuery();
        }

        public static long NuovaCarta()
        {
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
            Assert.True(risultato.httpResult);
            return risultato.contract;
        }

        /// <summary>
        /// A second copy of the library, in its own AssemblyLoadContext, so its gateway starts
        /// uninitialised; it shares this environment's Database type.
        /// </summary>
        public static object NuovoGateway()
        {
            var contesto = new AssemblyLoadContext("gateway", true);
            var libreria = contesto.LoadFromAssemblyPath(typeof(R1EngineGatewayAPI).Assembly.Location);
            return libreria.GetType(typeof(R1EngineGatewayAPI).FullName).GetMethod("GetInstance").Invoke(null, null);
        }

        public static object Chiama(object gateway, string metodo, params object[] argomenti)
        {
            try
            {
                return gateway.GetType().GetMethod(metodo, argomenti.Select(a => a.GetType()).ToArray()).Invoke(gateway, argomenti);
            }
            catch (TargetInvocationException ex)
            {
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
