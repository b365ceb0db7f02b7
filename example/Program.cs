/*
 * Builds a throwaway SQLite copy of the store's ERP database, passes it to the gateway's Init, and
 * then runs one scripted pass of gateway calls, printing each result. DatabaseDelNegozio creates
 * the schema from erp.sql and fills it through Scrivi. Main then runs the calls in order, because
 * each one uses a value from an earlier one. The customer's card from MakeCard gives the sale its
 * CodFidelity, which the points query then uses. The local sale id feeds the voucher's CustomID.
 * Gateway results are read through their contract member, which the code treats as possibly null.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.Practices.EnterpriseLibrary.Data;
using TadOne.BusinessObjects;
using TelnoVex.R1Engine.BL;
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Contracts.Voucher;
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.Esempio
{
    /// <summary>
    /// The point-of-sale program's part: the store's ERP database with its R1ENGINE* settings, the
    /// gateway initialised once, then a customer, a sale, its points, a voucher and the queue.
    /// Usage: Esempio URL STORE (the stand-in server answers the credentials written here).
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // With no arguments the program uses the local address and store NEG01. A single
            // argument replaces only the URL.
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080";
            var negozio = args.Length > 1 ? args[1] : "NEG01";
            // The database is built before Init because Init takes it as an argument, together
            // with the store code.
            var database = DatabaseDelNegozio(url, negozio);
            var gateway = R1EngineGatewayAPI.GetInstance();
            gateway.Init(negozio, database);
            // R1engineON is read as a static member after Init, while HasMicroservice is asked of
            // the instance.
            Console.WriteLine($"== Init {negozio} su {url}: motore attivo {R1EngineGatewayAPI.R1engineON}, CRM installato {gateway.HasMicroservice(TelnoVex.R1Engine.Enums.MicroserviceEnum.CRM)}");

            const long numCard = 4000001;
            // For store NEG01 this gives "FID-NEG01-0001", which is the card code of a newly
            // created customer.
            var codFidelity = "FID-" + negozio + "-0001";
            // A null contract counts as "no such customer", so the customer is created only when
            // the card number is unknown. A later run finds the same customer again.
            var cliente = gateway.ClienteByNumCard<ClienteContract>(numCard).contract;
            if (cliente == null)
            {
                var nuovo = new ClienteContract { NumCard = numCard, Nome = "Giovanna", Cognome = "Ferri", CodiceNegozio = negozio, FidelityAttiva = true };
                // The new customer gets one card: active, the default one, in cluster 1.
                nuovo.Fidelities.Add(new FidelityClienteContract { CodFidelity = codFidelity, ClusterId = 1, Attivo = true, Predefinita = true });
                // The Id printed below comes from the contract that SaveCliente returns, not from
                // nuovo.
                cliente = gateway.SaveCliente(nuovo).contract;
                Console.WriteLine($"== Cliente {numCard} salvato: id {cliente.Id}, carta {codFidelity}");
            }
            else
            {
                Console.WriteLine($"== Cliente {numCard} trovato: id {cliente.Id}, {cliente.Nome} {cliente.Cognome}");
            }

            // Seconds since 0001-01-01, reduced modulo 1,000,000, so the value fits in an int from
            // 0 to 999999. For example, 63,850,000,123 seconds gives 123. The same value comes
            // back every 1,000,000 seconds.
            var idLocale = (int)(DateTime.Now.Ticks / TimeSpan.TicksPerSecond % 1000000);
            // NumSco keeps the last three digits of idLocale (456789 gives 789). TotSco and TotPag
            // both equal the single row's NetRiga, paid by code CON. Pagamenti stays empty.
            var vendita = new Vendita { ID = idLocale, ID_Locale = idLocale, CodMag = negozio, NumCas = 1, NumSco = idLocale % 1000, RtType = "V", DatSco = DateTime.Now,
                TotSco = 59.90m, TotQta = 1, TotPag = 59.90m, CodPag = "CON", DocCur = "EUR", CardRef = gateway.MakeCard(cliente) };
            // The sale's fidelity code is taken from the card MakeCard built, so the points
            // balance below is asked for that same card.
            vendita.CodFidelity = vendita.CardRef.CardID;
            // IndTag 2 is the size index that DatabaseDelNegozio gives size M and a barcode for
            // article A001. Barcode itself is left empty.
            vendita.Righe.Add(new VenditaRiga { ID_Riga = 1, TipRiga = TipoRiga.Vendita, ItemCode = "A001", ItemName = "Camicia lino", IndTag = 2, Barcode = "",
                Qta = 1, PrzLst = 59.90m, UnitPrice = 59.90m, NetRiga = 59.90m, PrcIva = 22m });
            // The null second argument goes to RegistraVendita as it is. The returned id is then
            // used to read the sale back through Sale.
            var idServer = gateway.RegistraVendita(vendita, null);
            var salvata = gateway.Sale(idServer).contract;
            // The null-conditional operators print nothing when no sale came back, but Righe[0]
            // still needs the returned sale to have at least one row.
            Console.WriteLine($"== Vendita {idLocale} registrata: id sul server {idServer}, riga {salvata?.Righe[0].CodiceArticolo} taglia {salvata?.Righe[0].Misura} SKU {salvata?.Righe[0].SKU}");
            Console.WriteLine($"== Saldo punti della carta {vendita.CodFidelity}: {gateway.GetTotalePuntiByCodFidelity(vendita.CodFidelity).contract}");

            // CustomID joins the store code and the local sale id, for example "GC-NEG01-123". Its
            // 50 amount is matched by the single cash payment added next.
            var richiesta = new VoucherEmessoRequest { CustomID = "GC-" + negozio + "-" + idLocale, Importo = 50m, NumCard = numCard, Nome = cliente.Nome, Cognome = cliente.Cognome,
                CodiceNegozio = negozio, Canale = CanaleEnum.Negozio, DataEmissione = DateTime.Today, Descrizione = "Gift card" };
            richiesta.Pagamenti.Add(new PagamentoRequest { CodicePagamento = "CON", Importo = 50m, Tipo = TipoPagamentoEnum.Contanti });
            var voucher = gateway.EmettiVoucher(richiesta).contract;
            // The :d format prints the expiry as a short date. Any member that is null prints as
            // empty text.
            Console.WriteLine($"== Voucher {voucher?.CustomID} emesso: importo {voucher?.Importo}, residuo {voucher?.Residuo}, cliente {voucher?.Cliente}, scade il {voucher?.DataScadenza:d}");

            var movimenti = gateway.GetMovimentiPhygital(negozio).contract;
            Console.WriteLine($"== Movimenti omnicanale non letti di {negozio}: {movimenti?.Count}");
            // When the call returns null, the count prints empty and the loop runs over an empty
            // sequence instead of throwing.
            foreach (var movimento in movimenti ?? Enumerable.Empty<MovimentoPhygitalContract>())
                Console.WriteLine($"==   {movimento.Id} {movimento.TipoMovimento} del {movimento.Data:d}, totale {movimento.Totale}");
        }

        /// <summary>
        /// The store's ERP database, made from erp.sql: its R1ENGINE* settings and the rows that
        /// give an article its size, barcode and season, and a payment code its type.
        /// </summary>
        private static Database DatabaseDelNegozio(string url, string negozio)
        {
            // CreateTempSubdirectory makes a new folder, prefixed "erp", on each run. The database
            // therefore always starts empty, and the schema script can create its tables without
            // finding old ones.
            var database = new Database("Data Source=" + Path.Combine(Directory.CreateTempSubdirectory("erp").FullName, "erp.db"));
            // This connection is used only to fill the tables. The using declaration closes it
            // when the method returns, before the gateway uses the Database object.
            using var conn = new SqliteConnection(database.ConnectionString);
            conn.Open();
            using (var schema = conn.CreateCommand())
            {
                // erp.sql is read from the program's own folder, so it has to sit next to the
                // executable. The whole script runs as one command.
                schema.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "erp.sql"));
                schema.ExecuteNonQuery();
            }
            // Each row is Section, WhsCode, Name, Value. URL and on-switch are tied to this store,
            // while credentials, company and scheme have an empty WhsCode. DBProperties falls back
            // to those empty-WhsCode rows for any store.
            Scrivi(conn, "SYS_PROPERTIES", new object[] { "RetailOne", negozio, "R1ENGINEURL", url }, new object[] { "RetailOne", negozio, "R1ENGINEON", "1" },
                new object[] { "RetailOne", "", "R1ENGINEUID", "cassa" }, new object[] { "RetailOne", "", "R1ENGINEPWD", "cassa-r1" },
                new object[] { "RetailOne", "", "R1ENGINECMP", "TELNOVEX" }, new object[] { "RetailOne", "", "R1ENGINESCH", "Bearer" });
            // Article A001 is linked to size grid TG1 and season code C24PE. The rows that follow
            // resolve those codes: C24PE to "PE", TG1 index 2 to size M, A001 size 2 to a barcode,
            // and CON to payment type "C".
            Scrivi(conn, "TD1_OITM_S1", new object[] { "A001", "TG1", "C24PE" });
            Scrivi(conn, "TD1_CAMPACQU", new object[] { "C24PE", "PE" });
            Scrivi(conn, "TD1_TAGLIE", new object[] { "TG1", 1, "S" }, new object[] { "TG1", 2, "M" });
            Scrivi(conn, "TD1_BARCODE", new object[] { "A001", 2, "8001234567892" });
            Scrivi(conn, "TD1_CONDPAG", new object[] { "CON", "C" }, new object[] { "BAN", "B" });
            return database;
        }

        /// <summary>
        /// Writes the rows of one ERP table, every value as a parameter.
        /// </summary>
        private static void Scrivi(SqliteConnection conn, string tabella, params object[][] righe)
        {
            // Each row is a separate INSERT. An empty righe writes nothing.
            foreach (var riga in righe)
            {
                using var cmd = conn.CreateCommand();
                // Without a column list, every row must give all of the table's columns in the
                // order erp.sql declares them. A three-value row becomes "INSERT INTO TD1_OITM_S1
                // VALUES (@p0, @p1, @p2)". Only the table name is concatenated into the text.
                cmd.CommandText = "INSERT INTO " + tabella + " VALUES (" + string.Join(", ", riga.Select((_, i) => "@p" + i)) + ")";
                for (int i = 0; i < riga.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, riga[i]);
                cmd.ExecuteNonQuery();
            }
        }
    }
}
