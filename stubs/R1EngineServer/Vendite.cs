// Stand-in for the R1Engine server's sale endpoints.
using TelnoVex.R1Engine.BL.Contracts;

namespace R1EngineServer
{
    public static partial class ServerR1Engine
    {
        private static void MappaVendite(WebApplication app, Archivio a)
        {
            VenditaContract ConId(VenditaContract vendita)
            {
                foreach (var riga in vendita.Righe.Where(r => r.Id == 0))
                    riga.Id = a.NuovoId();
                foreach (var pagamento in vendita.Pagamenti.Where(p => p.Id == 0))
                    pagamento.Id = a.NuovoId();
                vendita.Righe.ForEach(r => r.VenditaId = vendita.Id);
                vendita.Pagamenti.ForEach(p => p.VenditaId = vendita.Id);
                return vendita;
            }

            app.MapGet("/api/vendite/{id:int}", (int id) =>
            {
                var vendita = a.Vendite.Find(v => v.Id == id);
                return vendita == null ? NonTrovato("Vendita", id) : Json(vendita);
            });
            app.MapPost("/api/vendite", async (HttpRequest req) =>
            {
                var vendita = await Corpo<VenditaContract>(req);
                vendita.Id = a.NuovoId();
                vendita.Righe.ForEach(r => r.Id = 0);
                vendita.Pagamenti.ForEach(p => p.Id = 0);
                a.Vendite.Add(ConId(vendita));
                return Json(vendita);
            });
            app.MapPut("/api/vendite", async (HttpRequest req) =>
            {
                var vendita = await Corpo<VenditaContract>(req);
                var indice = a.Vendite.FindIndex(v => v.Id == vendita.Id);
                if (indice < 0)
                    return NonTrovato("Vendita", vendita.Id);
                a.Vendite[indice] = ConId(vendita);
                return Json(vendita);
            });
            app.MapGet("/api/vendite/single", (int idLocale, string negozio, int numCassa, string canale) =>
            {
                var vendita = a.Vendite.Find(v => v.IdLocale == idLocale && v.Negozio == negozio && v.NumCassa == numCassa && v.Canale.ToString() == canale);
                return vendita == null ? NonTrovato("Vendita", idLocale) : Json(vendita);
            });
        }
    }
}
