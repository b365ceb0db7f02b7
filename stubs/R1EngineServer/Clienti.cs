// Stand-in for the R1Engine server's customer, customer type, article and store endpoints.
using TelnoVex.R1Engine.BL.Contracts;

namespace R1EngineServer
{
    public static partial class ServerR1Engine
    {
        private static void MappaClienti(WebApplication app, Archivio a)
        {
            ClienteContract ConCarte(ClienteContract c)
            {
                c.Fidelities = a.Carte.Where(f => f.ClienteId == c.Id).ToList();
                return c;
            }
            IResult Risposta(ClienteContract c, string membro, object valore) => c == null ? NonTrovato(membro, valore) : Json(ConCarte(c));

            app.MapGet("/api/cliente/{id:int}", (int id) => Risposta(a.Clienti.Find(c => c.Id == id), "Cliente", id));
            app.MapGet("/api/cliente/bynumcard/{numCard:long}", (long numCard) => Risposta(a.Clienti.Find(c => c.NumCard == numCard), "NumCard", numCard));
            app.MapPost("/api/cliente", async (HttpRequest req) =>
            {
                var cliente = await Corpo<ClienteContract>(req);
                if (a.Clienti.Any(c => c.NumCard == cliente.NumCard))
                    return Errore(StatusCodes.Status400BadRequest, nameof(cliente.NumCard), $"NumCard {cliente.NumCard} già utilizzato");
                cliente.Id = a.NuovoId();
                var indirizzi = cliente.Indirizzi;
                var negozi = cliente.Negozi;
                cliente.Indirizzi = new();
                cliente.Negozi = new();
                Unisci(a, cliente, indirizzi, negozi, cliente.Fidelities);
                a.Clienti.Add(cliente);
                return Json(ConCarte(cliente));
            });
            app.MapPut("/api/cliente", async (HttpRequest req) =>
            {
                var modifica = await Corpo<ClienteContract>(req);
                var cliente = a.Clienti.Find(c => c.Id == modifica.Id);
                if (cliente == null)
                    return NonTrovato("Cliente", modifica.Id);
                var indirizzi = cliente.Indirizzi;
                var negozi = cliente.Negozi;
                Popola(modifica, cliente);
                cliente.Indirizzi = indirizzi;
                cliente.Negozi = negozi;
                Unisci(a, cliente, modifica.Indirizzi, modifica.Negozi, modifica.Fidelities);
                return Json(ConCarte(cliente));
            });
            app.MapPost("/api/cliente/filter", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<SearchRequest>(req);
                return Json(Cerca(a.Clienti.Select(ConCarte), richiesta, richiesta.filter));
            });
            app.MapGet("/api/cliente/tipi/bycodice/{codice}", (string codice) =>
            {
                var tipo = a.TipiCliente.Find(t => t.Codice.Equals(codice, StringComparison.OrdinalIgnoreCase));
                return tipo == null ? NonTrovato("TipoCliente", codice) : Json(tipo);
            });
            app.MapGet("/api/cliente/tipi/{id:int}", (int id) =>
            {
                var tipo = a.TipiCliente.Find(t => t.Id == id);
                return tipo == null ? NonTrovato("TipoCliente", id) : Json(tipo);
            });
            app.MapPost("/api/Articoli/filter", async (HttpRequest req) =>
            {
                var richiesta = await Corpo<SearchRequest>(req);
                return Json(Cerca(a.Articoli, richiesta, richiesta.filter));
            });
            app.MapGet("/api/negozi/{codice}", (string codice) =>
            {
                var negozio = a.Negozi.Find(n => n.Codice.Equals(codice, StringComparison.OrdinalIgnoreCase));
                return negozio == null ? NonTrovato("Negozio", codice) : Json(negozio);
            });
        }

        /// <summary>
        /// Addresses by Tipo, store links by CodiceNegozio and cards by CodFidelity are updated
        /// when the customer has them, else added with a new id.
        /// </summary>
        private static void Unisci(Archivio a, ClienteContract cliente, List<IndirizzoClienteContract> indirizzi, List<NegozioClienteContract> negozi, List<FidelityClienteContract> carte)
        {
            foreach (var indirizzo in indirizzi ?? new())
            {
                var esistente = cliente.Indirizzi.Find(i => i.Tipo == indirizzo.Tipo);
                indirizzo.Id = esistente?.Id ?? a.NuovoId();
                indirizzo.ClienteId = cliente.Id;
                cliente.Indirizzi.Remove(esistente);
                cliente.Indirizzi.Add(indirizzo);
            }
            foreach (var negozio in negozi ?? new())
            {
                if (cliente.Negozi.Any(n => n.CodiceNegozio == negozio.CodiceNegozio))
                    continue;
                negozio.Id = a.NuovoId();
                negozio.ClienteId = cliente.Id;
                cliente.Negozi.Add(negozio);
            }
            foreach (var carta in carte ?? new())
            {
                var esistente = a.Carte.Find(f => f.CodFidelity == carta.CodFidelity);
                if (esistente == null)
                {
                    carta.Id = a.NuovoId();
                    a.Carte.Add(esistente = carta);
                }
                else
                {
                    var id = esistente.Id;
                    Popola(carta, esistente);
                    esistente.Id = id;
                }
                esistente.ClienteId = cliente.Id;
            }
        }
    }
}
