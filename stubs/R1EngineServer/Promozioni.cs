// Stand-in for the R1Engine server's promotion endpoints: promotions, rewarded visits, burn codes and coupons.
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;
using TelnoVex.R1Engine.PRM.Contracts.Clusters.VisitaPremiata;
using TelnoVex.R1Engine.PRM.Contracts.Requests;
using TelnoVex.R1Engine.PRM.Contracts.Responses;

namespace R1EngineServer
{
    public static partial class ServerR1Engine
    {
        private static void MappaPromozioni(WebApplication app, Archivio a)
        {
            app.MapGet("/api/promozione/entity/{codice}", (string codice) =>
            {
                var promozione = a.Promozioni.Find(p => p.Codice.Equals(codice, StringComparison.OrdinalIgnoreCase));
                return promozione == null ? NonTrovato("Promozione", codice) : Json(promozione);
            });
            app.MapPost("/api/promozioni/applica/vp/registravisita", async (HttpRequest req) =>
            {
                var vendita = await Corpo<VenditaContract>(req);
                if (!a.Carte.Any(f => f.CodFidelity == vendita.CodFidelity))
                    return Errore(StatusCodes.Status400BadRequest, nameof(vendita.CodFidelity), "Carta fidelity sconosciuta");
                var prima = !a.Visite.Any(v => v.CodFidelity == vendita.CodFidelity);
                var visita = new Visita
                {
                    Id = a.NuovoId(),
                    CodFidelity = vendita.CodFidelity,
                    Data = vendita.Data.Date,
                    CodiceNegozio = vendita.Negozio,
                    ConAcquisto = vendita.Righe.Any(r => r.TipoRiga == TipoRigaVenditaEnum.Vendita)
                };
                a.Visite.Add(visita);
                return Json(new RegistrazioneVisitaResponse
                {
                    CodFidelity = visita.CodFidelity,
                    Punti = a.PuntiVisita,
                    Causale = OperazioneCausaleEnum.Aggiungi,
                    Completata = true,
                    ConAcquisto = visita.ConAcquisto,
                    PrimaVisita = prima
                });
            });
            app.MapPost("/api/promozioni/applica/vp/visitaindata", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<VerificaVisitaInDataRequest>(req);
                var visita = a.Visite.Find(v => v.CodFidelity == richiesta.CodFidelity && v.Data == richiesta.Data.Date);
                return visita == null ? NonTrovato("Visita", richiesta.Data.ToShortDateString()) : Json(visita.Id.ToString());
            });
            app.MapPost("/api/promozioni/applica/vp/visiteperiodo", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<VisiteNelPeriodoRequest>(req);
                return Json(a.Visite.Where(v => v.CodFidelity == richiesta.CodFidelity && v.Data >= richiesta.DataDa.Date && v.Data <= richiesta.DataA.Date)
                    .Select(v => new DettaglioVisitaResponse { CodFidelity = v.CodFidelity, Data = v.Data, CodiceNegozio = v.CodiceNegozio, ConAcquisto = v.ConAcquisto }));
            });
            app.MapPost("/api/promozioni/applica/vp/riepilogo", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<RiepilogoVisitaPremiataRequest>(req);
                return Json(a.Visite.Where(v => v.CodFidelity == richiesta.CodFidelity).GroupBy(v => v.CodiceNegozio)
                    .Select(g => new RiepilogoVisitaPremiataResponse { CodiceNegozio = g.Key, NumeroVisite = g.Count(), NumeroVisiteConAcquisto = g.Count(v => v.ConAcquisto) }));
            });
            app.MapPost("/api/promozioni/applica/vendita/registra", async (HttpRequest req) =>
            {
                var vendita = await Corpo<VenditaContract>(req);
                var bruciature = vendita.Righe.Select(r => r.CodiceBruciatura).Where(c => !string.IsNullOrEmpty(c)).ToList();
                var usata = bruciature.FirstOrDefault(c => a.Bruciature.TryGetValue(c, out var id) && id != vendita.Id);
                if (usata != null)
                    return Errore(StatusCodes.Status400BadRequest, "CodiceBruciatura", $"Codice {usata} già utilizzato");
                bruciature.ForEach(c => a.Bruciature[c] = vendita.Id);
                a.BuoniUsati.UnionWith(vendita.Righe.Select(r => r.CodiceBuono).Where(c => !string.IsNullOrEmpty(c)));
                foreach (var buono in vendita.Buoni)
                {
                    var valido = new BuonoValidoContract();
                    Popola(buono, valido);
                    a.Buoni.RemoveAll(b => b.Codice == valido.Codice);
                    a.Buoni.Add(valido);
                }
                return Json(new List<ValidationResult>());
            });
            app.MapGet("/api/promozioni/applica/buono/{codice}", (string codice) =>
            {
                var buono = a.Buoni.Find(b => b.Codice == codice && b.InizioValidita.Date <= DateTime.Today && DateTime.Today <= b.FineValidita.Date && !a.BuoniUsati.Contains(codice));
                return buono == null ? NonTrovato("Buono", codice) : Json(buono);
            });
            app.MapGet("/api/promozioni/applica/cartolina/verificauso/{codice}", (string codice) =>
            {
                var usato = a.Bruciature.TryGetValue(codice, out var idVendita);
                return Json(new VerificaBruciaturaResponse { Codice = codice, Utilizzato = usato, IdVendita = usato ? idVendita : null });
            });
        }
    }
}
