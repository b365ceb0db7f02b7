// Stand-in for the R1Engine server's queues of omnichannel documents per store, and its voucher endpoints.
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Contracts.Voucher;
using TelnoVex.R1Engine.BL.Enums;

namespace R1EngineServer
{
    public static partial class ServerR1Engine
    {
        private static void MappaDocumenti(WebApplication app, Archivio a)
        {
            Coda(app, a, "movimenti", a.Movimenti, d => d.Id, d => d.CodiceNegozio);
            Coda(app, a, "acquisti", a.Acquisti, d => d.Id, d => d.CodiceNegozio);
            Coda(app, a, "fatture", a.Fatture, d => d.Id, d => d.CodiceNegozio);
            Coda(app, a, "taxfree", a.TaxFree, d => d.Id, d => d.CodiceNegozio);
            Coda(app, a, "movimenticassa", a.MovimentiCassa, d => d.Id, d => d.CodiceNegozio);
            Coda(app, a, "voucher", a.Voucher, d => d.Id, d => d.CodiceNegozio);
            app.MapPost("/api/movimenti/chiudi", async (HttpRequest req) =>
            {
                var chiusura = await Corpo<ChiudiMovimentoPhygitalContract>(req);
                var movimento = a.Movimenti.Find(m => m.Id == chiusura.Id);
                if (movimento == null)
                    return NonTrovato("Movimento", chiusura.Id);
                if (movimento.Stato == StatoEnum.Chiuso)
                    return Errore(StatusCodes.Status400BadRequest, "Stato", $"Movimento {chiusura.Id} già chiuso");
                movimento.Stato = StatoEnum.Chiuso;
                return Json(new List<ValidationResult>());
            });

            VoucherContract Voucher(string customId) => a.Voucher.Find(v => v.CustomID == customId);
            decimal Emesso(VoucherContract v) => v.Movimenti.Where(m => m.TipoDocumentoUtilizzo == null).Sum(m => m.Importo);
            decimal Residuo(VoucherContract v) => Emesso(v) - v.Movimenti.Where(m => m.TipoDocumentoUtilizzo != null).Sum(m => m.Importo);
            IResult Info(VoucherContract v, object chiave) => v == null ? NonTrovato("Voucher", chiave) : Json(new VoucherInfoResponse
            {
                CustomID = v.CustomID,
                Tipo = v.Tipo,
                TipoAccontoFinanziario = v.TipoAcconto,
                NumCard = a.Clienti.Find(c => c.Id == v.ClienteId)?.NumCard ?? 0,
                Descrizione = v.Descrizione,
                DataEmissione = v.DataEmeissione,
                Importo = Emesso(v),
                Residuo = Residuo(v),
                CodiceCategoria = v.CodiceCategoria,
                CodiceNegozio = v.CodiceNegozio,
                Cliente = v.Nome + " " + v.Cognome,
                CartaSconto = v.CartaSconto,
                DataScadenza = v.DataScadenza
            });

            app.MapGet("/api/voucher/info/{id:int}", (int id) => Info(a.Voucher.Find(v => v.Id == id), id));
            app.MapGet("/api/voucher/info/bycustomid/{customId}", (string customId) => Info(Voucher(customId), customId));
            app.MapPost("/api/voucher/emetti", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<VoucherEmessoRequest>(req);
                if (Voucher(richiesta.CustomID) != null || richiesta.Importo <= 0)
                    return Errore(StatusCodes.Status400BadRequest, nameof(richiesta.CustomID), "CustomID già emesso o importo non positivo");
                var voucher = new VoucherContract();
                Popola(richiesta, voucher);
                voucher.Id = a.NuovoId();
                voucher.ClienteId = a.Clienti.Find(c => c.NumCard == richiesta.NumCard)?.Id;
                voucher.Tipo = TipoVoucherEnum.GiftCard;
                voucher.StatoVoucher = StatoVoucherEnum.Attivo;
                voucher.DataEmeissione = richiesta.DataEmissione;
                voucher.DataScadenza = richiesta.DataEmissione.AddYears(1);
                var emissione = new MovimentoVoucherContract();
                Popola(richiesta, emissione);
                emissione.Id = a.NuovoId();
                emissione.Data = richiesta.DataEmissione;
                emissione.Pagamenti.ForEach(p => p.Id = a.NuovoId());
                voucher.Movimenti.Add(emissione);
                a.Voucher.Add(voucher);
                a.Letti.Add("voucher" + voucher.Id);
                return Info(voucher, voucher.CustomID);
            });
            app.MapPost("/api/voucher/riscuoti", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<VoucherRiscossoRequest>(req);
                var voucher = Voucher(richiesta.CustomID);
                if (voucher == null || voucher.StatoVoucher == StatoVoucherEnum.Cancellato || richiesta.Data.Date > voucher.DataScadenza.Date || richiesta.Importo > Residuo(voucher))
                    return Errore(StatusCodes.Status400BadRequest, nameof(richiesta.CustomID), "Voucher sconosciuto, annullato, scaduto o con residuo insufficiente");
                var riscossione = new MovimentoVoucherContract();
                Popola(richiesta, riscossione);
                riscossione.Id = a.NuovoId();
                voucher.Movimenti.Add(riscossione);
                return Json(new List<ValidationResult>());
            });
            app.MapPost("/api/voucher/annulla/{customId}", (string customId) =>
            {
                var voucher = Voucher(customId);
                if (voucher != null)
                    voucher.StatoVoucher = StatoVoucherEnum.Cancellato;
                return Info(voucher, customId);
            });
        }

        /// <summary>
        /// One queue of documents for the stores: the unread ones of a store, and marking one read.
        /// </summary>
        private static void Coda<T>(WebApplication app, Archivio a, string nome, List<T> documenti, Func<T, int> id, Func<T, string> negozio)
        {
            app.MapGet($"/api/{nome}/unread/{{codiceNegozio}}", (string codiceNegozio) =>
                Json(documenti.Where(d => negozio(d) == codiceNegozio && !a.Letti.Contains(nome + id(d)))));
            app.MapPost($"/api/{nome}/smarca/{{idDocumento:int}}", (int idDocumento) =>
            {
                var documento = documenti.Find(d => id(d) == idDocumento);
                if (documento == null)
                    return NonTrovato(nome, idDocumento);
                a.Letti.Add(nome + idDocumento);
                return Json(documento);
            });
        }
    }
}
