// Stand-in for the R1Engine server's loyalty endpoints: cards, clusters, points, movements and prizes.
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;

namespace R1EngineServer
{
    public static partial class ServerR1Engine
    {
        private static void MappaFidelity(WebApplication app, Archivio a)
        {
            IEnumerable<string> CodiciCliente(long numCard) =>
                a.Carte.Where(f => a.Clienti.Any(c => c.Id == f.ClienteId && c.NumCard == numCard)).Select(f => f.CodFidelity);

            app.MapGet("/api/fidelity/bycode/{codice}", (string codice) =>
            {
                var carta = a.Carte.Find(f => f.CodFidelity == codice);
                return carta == null ? NonTrovato("CodFidelity", codice) : Json(carta);
            });
            app.MapPost("/api/Fidelity", async (HttpRequest req) =>
            {
                var carta = await Corpo<FidelityClienteContract>(req);
                if (a.Carte.Any(f => f.CodFidelity == carta.CodFidelity))
                    return Errore(StatusCodes.Status400BadRequest, nameof(carta.CodFidelity), $"CodFidelity {carta.CodFidelity} già presente");
                carta.Id = a.NuovoId();
                a.Carte.Add(carta);
                return Json(carta);
            });
            app.MapGet("/api/Fidelity/Clusters/list", () => Json(a.Cluster));
            app.MapGet("/api/fidelity/totalepunti/{codice}", (string codice) =>
                Json(a.MovimentiFidelity.Where(m => m.Fidelity.CodFidelity == codice).Sum(m => m.Punti)));
            app.MapGet("/api/fidelity/totalepunti/bynumcard/{numCard:long}", (long numCard) =>
                Json(a.MovimentiFidelity.Where(m => CodiciCliente(numCard).Contains(m.Fidelity.CodFidelity)).Sum(m => m.Punti)));
            app.MapPost("/api/fidelity/Movimenti/calcolapunti", async (HttpRequest req) =>
            {
                var movimento = Punti(a, await Corpo<VenditaContract>(req), out _);
                if (movimento == null)
                    return Errore(StatusCodes.Status400BadRequest, "CodFidelity", "Carta fidelity sconosciuta");
                movimento.Id = a.NuovoId();
                a.MovimentiFidelity.Add(movimento);
                return Json(movimento);
            });
            app.MapPost("/api/fidelity/Movimenti/calcolapuntinomov", async (HttpRequest req) =>
            {
                var movimento = Punti(a, await Corpo<VenditaContract>(req), out _);
                return movimento == null ? Errore(StatusCodes.Status400BadRequest, "CodFidelity", "Carta fidelity sconosciuta") : Json(movimento);
            });
            app.MapPost("/api/Promozioni/applica/valutapuntifidelity", async (HttpRequest req) =>
            {
                var vendita = await Corpo<VenditaContract>(req);
                var movimento = Punti(a, vendita, out var cluster);
                if (movimento == null)
                    return Errore(StatusCodes.Status400BadRequest, "CodFidelity", "Carta fidelity sconosciuta");
                var risultato = new FidelityResult { ClusterId = cluster?.Id ?? 0, Moltiplicatore = cluster?.Moltiplicatore ?? 0, Punti = movimento.Punti };
                risultato.Righe.AddRange(vendita.Righe.Where(r => r.TipoRiga == TipoRigaVenditaEnum.Vendita)
                    .Select(r => new FidelityProdottoResult { NumeroRiga = r.NumeroRiga, CodiceArticolo = r.CodiceArticolo, Importo = r.Totale }));
                var risposta = new PuntiFidelityResponse();
                risposta.PuntiPromozioni.Add(risultato);
                return Json(risposta);
            });
            app.MapPost("/api/Fidelity/Movimenti/bycodfidelity", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<SearchMovByCodFidelityRequest>(req);
                return Json(Cerca(a.MovimentiFidelity.Where(m => m.Fidelity.CodFidelity == richiesta.codicefidelity), richiesta));
            });
            app.MapPost("/api/Fidelity/Movimenti/bynumcard", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<SearchMovByNumCardRequest>(req);
                return Json(Cerca(a.MovimentiFidelity.Where(m => CodiciCliente(richiesta.numcard).Contains(m.Fidelity.CodFidelity)), richiesta));
            });
            app.MapPost("/api/Fidelity/Movimenti/byidvendita", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<SearchMovByIdVenditaRequest>(req);
                var movimento = a.MovimentiFidelity.Find(m => m.IdVendita == richiesta.IdVendita);
                return movimento == null ? NonTrovato("IdVendita", richiesta.IdVendita) : Json(movimento);
            });
            app.MapPost("/api/Premio/Movimenti/bycodfidelity", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<SearchMovByCodFidelityRequest>(req);
                return Json(Cerca(a.Premi.Where(p => p.Fidelity?.CodFidelity == richiesta.codicefidelity), richiesta));
            });
            app.MapPost("/api/Premio/Movimenti/bynumcard", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<SearchMovByNumCardRequest>(req);
                return Json(Cerca(a.Premi.Where(p => CodiciCliente(richiesta.numcard).Contains(p.Fidelity?.CodFidelity)), richiesta));
            });
            app.MapPost("/api/Premio/Movimenti/byidvendita", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<SearchMovByIdVenditaRequest>(req);
                var premio = a.Premi.Find(p => p.IdVenditaRitiro == richiesta.IdVendita);
                return premio == null ? NonTrovato("IdVendita", richiesta.IdVendita) : Json(premio);
            });
            app.MapPost("/api/Premio/Movimenti/ritiro", async (HttpRequest req) =>
            {
                var ritiro = await Corpo<GestionePremioContract>(req);
                var premi = (ritiro.IdPremi ?? new()).Select(id => a.Premi.Find(p => p.Id == id)).ToList();
                if (premi.Any(p => p?.Stato != StatoPremioEnum.Aperto))
                    return Errore(StatusCodes.Status400BadRequest, nameof(ritiro.IdPremi), "Premio sconosciuto o non aperto");
                foreach (var premio in premi)
                {
                    premio.Stato = StatoPremioEnum.Consegnato;
                    premio.DataRitiroPremio = ritiro.DataEvento;
                    premio.IdVenditaRitiro = ritiro.IdVendita;
                    premio.Note = ritiro.Note;
                }
                return Json(premi);
            });
        }

        /// <summary>
        /// The points of a sale: its Totale times the Moltiplicatore of the sale's cluster, or of
        /// the card's, truncated. Null when the card is unknown.
        /// </summary>
        private static MovimentoFidelityContract Punti(Archivio a, VenditaContract vendita, out ClusterFidelityContract cluster)
        {
            var carta = a.Carte.Find(f => f.CodFidelity == vendita.CodFidelity);
            var clusterId = vendita.ClusterFidelityID > 0 ? vendita.ClusterFidelityID : carta?.ClusterId;
            cluster = a.Cluster.Find(c => c.Id == clusterId);
            if (carta == null)
                return null;
            var punti = Math.Truncate(vendita.Totale * (cluster?.Moltiplicatore ?? 0));
            return new MovimentoFidelityContract
            {
                IdVendita = vendita.Id,
                Valore = vendita.Totale,
                Punti = punti,
                Fidelity = carta,
                CodiceNegozio = vendita.Negozio,
                NumeroCassa = vendita.NumCassa ?? 0,
                Data = vendita.Data,
                Tipo = punti < 0 ? TipoMovimentoFidelityEnum.Uscita : TipoMovimentoFidelityEnum.Entrata
            };
        }
    }
}
