/*
 * Exercises the customer side of the gateway against the shared Ambiente fixture: saving, reading,
 * updating and searching customers, and converting between server contracts and local card rows.
 * Tests build unsaved customers through Nuovo, which draws a fresh card number, so tests sharing
 * one server do not clash on card numbers. MakeCard turns a server contract into a local card.
 * MakeClienteContract goes the other way, from a DataSet whose SYS_CLIENTI row RigaCliente fills:
 * first as an insert, then, once onServer holds the server id, as an update. The last tests check
 * article and store lookups.
 */
using System.Data;
using System.Net;
using TelnoVex.R1Engine.BL.Contracts;
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Tests
{
    /// <summary>
    /// Joining the R1Engine collection gives this class the same Ambiente instance as the other
    /// classes in it, and xUnit runs the collection's tests one at a time, so server state carries
    /// over between tests.
    /// </summary>
    [Collection("R1Engine")]
    public class ClientiTests
    {
        /// <summary>
        /// Columns of the SYS_CLIENTI table that RigaCliente builds: card data, privacy flags,
        /// measures, documents, and four address groups (plain, fiscal, administrative, delivery),
        /// each with street, number, postcode, town, province and nation.
        /// </summary>
        private static readonly string[] colonneCliente =
        {
            "onServer", "DataInserimento", "DataAggiornamento", "numcard", "whscode", "tipoCard", "titolo", "nome", "secnome", "cognome",
            "cellulare", "telefono", "fax", "email", "datanascita", "dataregistrazione", "datascadenza", "DataAttivazione", "sesso",
            "nationality", "statocivile", "professione", "profaltro", "nfigli", "nucleofam", "reparto", "sconto1tot",
            "privacy0", "privacy1", "privacy2", "privacy3", "privacy4", "privacy5", "privacy6", "privacy7", "privacy8",
            "misura1", "misura2", "misura3", "misura4", "misura5", "misura6", "misura7", "misura8", "cofi", "piva", "passportnum",
            "passportscad", "personafisica", "ragsociale", "esenzioneiva", "documentonum", "tipodocumento", "tipodocumentoother",
            "scaddocumento", "CardID", "Note", "ScontoRaggiunto", "FidelityAttiva", "TFDocumentCountry", "TFDocumentNumber",
            "TFDocumentType", "TFDocumentExpiryDate", "PECAddr", "IPACodePA", "IsPhygital",
            "via", "NumCivico", "cap", "localita", "codeprovincia", "codenazione",
            "viafiscale", "NumCivicoFisc", "capfiscale", "localitaFisc", "codeprovinciafisc", "codenazionefisc",
            "viaamminist", "NumCivicoAmminist", "capAmminist", "localitaAmminist", "codeprovinciaAmminist", "codenazioneAmminist",
            "viaConsegna", "NumCivicoConsegna", "capConsegna", "localitaConsegna", "codeprovinciaConsegna", "codenazioneConsegna"
        };
        private readonly Ambiente amb;

        public ClientiTests(Ambiente amb)
        {
            this.amb = amb;
        }

        /// <summary>
        /// Builds an unsaved customer at the fixture store with a new card number; Nome_Cognome is
        /// name, space, surname, which the full-name search in J10 relies on.
        /// </summary>
        private ClienteContract Nuovo(string nome, string cognome)
        {
            return new ClienteContract { NumCard = Ambiente.NuovaCarta(), Nome = nome, Cognome = cognome, Nome_Cognome = nome + " " + cognome, CodiceNegozio = Ambiente.Negozio };
        }

        [Fact]
        public void J6_ClientePerIdEPerNumeroCarta()
        {
            // Saving returns the server copy, whose Id and NumCard drive the two lookups below.
            var salvato = amb.Gateway.SaveCliente(Nuovo("Carla", "Fontana")).contract;
            Assert.Equal("Fontana", amb.Gateway.Cliente<ClienteContract>(salvato.Id).contract.Cognome);
            Assert.Equal(salvato.Id, amb.Gateway.ClienteByNumCard<ClienteContract>(salvato.NumCard).contract.Id);
            // Card number 1 is expected to be unassigned; a missing customer comes back as a
            // failed result with a null contract, not an exception.
            var assente = amb.Gateway.ClienteByNumCard<ClienteContract>(1);
            Assert.False(assente.httpResult);
            Assert.Null(assente.contract);
        }

        [Fact]
        public void J7_TipoClientePerCodice()
        {
            // Type code AZ is expected to resolve to type id 2, the pairing J11 relies on when
            // MakeCard turns TipoClienteId 2 into AZ; an unknown code gives a failed result.
            Assert.Equal(2, amb.Gateway.TipoClienteByCodice("AZ").contract.Id);
            Assert.False(amb.Gateway.TipoClienteByCodice("NESSUNO").httpResult);
        }

        [Fact]
        public void J8_SalvaCliente_NumeroCartaGiaUsatoRifiutato()
        {
            var cliente = Nuovo("Paolo", "Greco");
            cliente.Indirizzi.Add(new IndirizzoClienteContract { Tipo = TipoIndirizzoEnum.Domicilio, Via = "Via Roma" });
            var salvato = amb.Gateway.SaveCliente(cliente);
            // Saving assigns ids to the customer and to each nested address.
            Assert.True(salvato.contract.Id > 0);
            Assert.True(salvato.contract.Indirizzi.Single().Id > 0);

            var altro = Nuovo("Altro", "Cliente");
            // Reusing the first customer's card number must be refused with 400 and exactly one
            // validation result naming NumCard.
            altro.NumCard = cliente.NumCard;
            var doppio = amb.Gateway.SaveCliente(altro);
            Assert.False(doppio.httpResult);
            Assert.Equal(HttpStatusCode.BadRequest, doppio.StatusCode);
            Assert.Equal(nameof(ClienteContract.NumCard), Assert.Single(doppio.ValidationResults).MemberName);
        }

        [Fact]
        public void J9_AggiornaCliente()
        {
            var cliente = Nuovo("Elena", "Conti");
            cliente.Indirizzi.Add(new IndirizzoClienteContract { Tipo = TipoIndirizzoEnum.Domicilio, Via = "Via Po" });
            var salvato = amb.Gateway.SaveCliente(cliente).contract;
            var idIndirizzo = salvato.Indirizzi.Single().Id;

            salvato.Email = "elena.conti@example.com";
            // The address is edited in place, so the update must keep its id, as the tuple check
            // after reading back shows.
            salvato.Indirizzi.Single().Via = "Corso Francia";
            Assert.True(amb.Gateway.UpdateCliente(salvato).httpResult);

            var letto = amb.Gateway.Cliente<ClienteContract>(salvato.Id).contract;
            Assert.Equal("elena.conti@example.com", letto.Email);
            Assert.Equal((idIndirizzo, "Corso Francia"), (letto.Indirizzi.Single().Id, letto.Indirizzi.Single().Via));
            // An id the server does not hold gives 404 instead of creating a customer.
            Assert.Equal(HttpStatusCode.NotFound, amb.Gateway.UpdateCliente(new ClienteContract { Id = 999999 }).StatusCode);
        }

        [Fact]
        public void J10_RicercaClienti_ParoleLiberePerCampoNomeCognomeESoloPadri()
        {
            var padre = Nuovo("Ugo", "Zanardelli");
            padre.CodFiscale = "ZNRUGO80A01F205X";
            var salvatoPadre = amb.Gateway.SaveCliente(padre).contract;
            var figlio = Nuovo("Ada", "Zanardelli");
            // Linking to the saved father's id makes this customer a child, which the soloPadri
            // search must leave out.
            figlio.LinkedCardId = salvatoPadre.Id;
            figlio.IndirizzoPEC = "ada@pec.zanardelli.it";
            amb.Gateway.SaveCliente(figlio);
            amb.Gateway.SaveCliente(Nuovo("Ugo", "Bassi"));

            // Sorts the returned full names so the assertions do not depend on result order.
            List<string> Trovati(string chiave, bool soloPadri, string campi) =>
                amb.Gateway.ClientiFilter<ClienteContract>(chiave, soloPadri, campi).ContractSearchResponse.Results.Select(c => c.Nome_Cognome).OrderBy(n => n).ToList();

            // With an empty field list the lowercase surname finds both Zanardelli customers; with
            // soloPadri only the father remains.
            Assert.Equal(new[] { "Ada Zanardelli", "Ugo Zanardelli" }, Trovati("zanardelli", false, ""));
            Assert.Equal(new[] { "Ugo Zanardelli" }, Trovati("zanardelli", true, ""));
            // Fields are given as a slash-separated list: a fiscal code prefix matches only the
            // father, and a PEC fragment only the child, who alone has a PEC address.
            Assert.Equal(new[] { "Ugo Zanardelli" }, Trovati("ZNRUGO80", false, "CoFi/"));
            Assert.Equal(new[] { "Ada Zanardelli" }, Trovati("pec.zanardelli", false, "CoFi/PECAddr"));
            // Both words must fall within Nome_Cognome, so neither the other Ugo nor Ada matches.
            Assert.Equal(new[] { "Ugo Zanardelli" }, Trovati("ugo zanardelli", false, "Nome_Cognome"));
        }

        [Fact]
        public void J11_MakeCard_TipoIndirizziECarteConLeLoroDate()
        {
            // Two distinct timestamps let the test see each one carried into its own field of the
            // default card.
            var aggiornata = new DateTime(2026, 3, 4, 10, 0, 0);
            var associata = new DateTime(2025, 1, 2);
            var cliente = Nuovo("Franca", "Galli");
            cliente.TipoClienteId = 2;
            cliente.FidelityAttiva = true;
            cliente.Indirizzi.Add(new IndirizzoClienteContract { Tipo = TipoIndirizzoEnum.Domicilio, Via = "Via Verdi", Cap = "20121" });
            cliente.Indirizzi.Add(new IndirizzoClienteContract { Tipo = TipoIndirizzoEnum.Fiscale, Via = "Via Fisco" });
            // FIDJ11A is neither default nor active; FIDJ11B is default, active and on the WEB
            // channel, so it should become the card's CardID.
            cliente.Fidelities.Add(new FidelityClienteContract { CodFidelity = "FIDJ11A", ClusterId = 1, Predefinita = false, Attivo = false });
            cliente.Fidelities.Add(new FidelityClienteContract { CodFidelity = "FIDJ11B", ClusterId = 2, Predefinita = true, Attivo = true, Canale = CanaleEnum.WEB, DataAggiornamento = aggiornata, DataAssociazioneCliente = associata });
            var server = amb.Gateway.SaveCliente(cliente).contract;

            // MakeCard flattens the server contract: type id 2 becomes AZ, true becomes Y,
            // OnServer holds the server id, and each address type fills its own group of fields.
            var card = amb.Gateway.MakeCard(server);
            Assert.Equal(("AZ", "FIDJ11B", "Y", server.Id), (card.TipoCard, card.CardID, card.FidelityAttiva, card.OnServer));
            Assert.Equal(("Via Verdi", "20121", "Via Fisco"), (card.Via, card.Cap, card.ViaFiscale));
            // No delivery address was given, so the delivery fields stay null.
            Assert.Null(card.ViaConsegna);
            var predefinita = card.Fidelities.Single(f => f.Predefinita == "Y");
            // In the card's fidelity list flags and channel become single letters: WEB becomes W
            // and true becomes Y.
            Assert.Equal(("FIDJ11B", 2, "W", "Y"), (predefinita.CodFidelity, predefinita.ID_Cluster, predefinita.Canale, predefinita.Attivo));
            Assert.Equal((aggiornata, associata), (predefinita.DataAggiornamento.Value, predefinita.DataAssociazioneCliente.Value));
            // Both cards are listed, not only the default one.
            Assert.Equal(2, card.Fidelities.Count);
        }

        /// <summary>
        /// Adds one SYS_CLIENTI row holding the text codes that J12 expects turned into enums;
        /// onServer is left unset, so the row stands for a customer not yet on the server.
        /// </summary>
        private static DataRow RigaCliente(DataSet dati, long numCard)
        {
            var riga = Ambiente.Tabella(dati, "SYS_CLIENTI", colonneCliente).Rows.Add();
            riga["numcard"] = numCard;
            riga["whscode"] = Ambiente.Negozio;
            riga["tipoCard"] = "PRIV";
            riga["titolo"] = "Sig.ra";
            riga["nome"] = "Livia";
            riga["cognome"] = "Moro";
            riga["sesso"] = "F";
            riga["statocivile"] = "Married";
            riga["personafisica"] = "Y";
            riga["via"] = "Via Dante";
            riga["viafiscale"] = "Via Fisco";
            riga["sconto1tot"] = 5m;
            riga["dataregistrazione"] = new DateTime(2026, 1, 10);
            return riga;
        }

        [Fact]
        public void J12_MakeClienteContract_InInserimentoEInAggiornamento()
        {
            // Registers FIDJ12N on the server with cluster 2 as default, so the row's own cluster
            // 1 and N flag can be seen replaced by the server's values.
            var nota = amb.Gateway.SaveFidelity(new FidelityClienteContract { CodFidelity = "FIDJ12N", ClusterId = 2, Attivo = true, Predefinita = true }).contract;
            var dati = new DataSet();
            var riga = RigaCliente(dati, Ambiente.NuovaCarta());
            var carte = Ambiente.Tabella(dati, "SYS_CLIENTI_FIDELITY", "CodFidelity", "Canale", "NegozioBlocco", "DataAssociazioneCliente", "DataBlocco", "OnServer", "Attivo", "ID_Cluster", "Predefinita");
            // Values follow the column order above; FIDJ12N has channel N and an association date,
            // FIDJ12S has an empty channel and is unknown to the server.
            carte.Rows.Add("FIDJ12N", "N", DBNull.Value, new DateTime(2026, 1, 10), DBNull.Value, DBNull.Value, "Y", 1, "N");
            carte.Rows.Add("FIDJ12S", "", DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "Y", 1, "N");

            // True builds an insert: Id stays 0, Sig.ra, F and Married become enums, PRIV maps to
            // type 1, and the fixture store becomes the single linked store.
            var nuovo = amb.Gateway.MakeClienteContract(dati, riga, true, out var r1engine);
            Assert.True(r1engine);
            Assert.Equal((0, 1, TitoloEnum.Sig_ra, SessoEnum.Femmina, StatoCivileEnum.Coniugato, TipoPersonaEnum.Fisica), (nuovo.Id, nuovo.TipoClienteId, nuovo.Titolo, nuovo.Sesso, nuovo.StatoCivile, nuovo.PersonaFisica));
            // The decimal discount 5m arrives as the double 5, and the full name is built from
            // nome and cognome.
            Assert.Equal((CanaleEnum.Negozio, "Livia Moro", 5d), (nuovo.Canale, nuovo.Nome_Cognome, nuovo.Sconto1Tot));
            Assert.All(nuovo.Indirizzi, i => Assert.Equal(0, i.Id));
            Assert.Equal(Ambiente.Negozio, Assert.Single(nuovo.Negozi).CodiceNegozio);
            // For a card the server knows, id, cluster and default flag come from the server and
            // channel N means Negozio; an unknown card keeps the row's cluster, with id 0, no
            // default and no channel.
            var carta = nuovo.Fidelities.Single(f => f.CodFidelity == "FIDJ12N");
            Assert.Equal((nota.Id, 2, true, CanaleEnum.Negozio), (carta.Id, carta.ClusterId, carta.Predefinita, carta.Canale));
            var sconosciuta = nuovo.Fidelities.Single(f => f.CodFidelity == "FIDJ12S");
            Assert.Equal((0, 1, false, (CanaleEnum?)null), (sconosciuta.Id, sconosciuta.ClusterId, sconosciuta.Predefinita, sconosciuta.Canale));

            var server = amb.Gateway.SaveCliente(nuovo).contract;
            // Setting onServer to the server id turns the next build into an update of that
            // customer.
            riga["onServer"] = server.Id;
            riga["via"] = "Via Manzoni";
            riga["tipoCard"] = "NESSUNO";
            // False builds an update: no store link is added, and addresses and cards take the ids
            // the server already assigned instead of 0.
            var modifica = amb.Gateway.MakeClienteContract(dati, riga, false, out _);
            // A type code the server does not know leaves the type empty.
            Assert.Equal((server.Id, (int?)null), (modifica.Id, modifica.TipoClienteId));
            Assert.Empty(modifica.Negozi);
            var domicilio = modifica.Indirizzi.Single(i => i.Tipo == TipoIndirizzoEnum.Domicilio);
            Assert.Equal((server.Indirizzi.Single(i => i.Tipo == TipoIndirizzoEnum.Domicilio).Id, server.Id, "Via Manzoni"), (domicilio.Id, domicilio.ClienteId, domicilio.Via));
            Assert.Equal(server.Fidelities.Single(f => f.CodFidelity == "FIDJ12S").Id, modifica.Fidelities.Single(f => f.CodFidelity == "FIDJ12S").Id);
        }

        [Fact]
        public void J12_ConvertiStatoCivile_ItalianoIngleseTedescoAltrimentiLibero()
        {
            // Married in Italian, English or German maps to Coniugato whatever the letter case;
            // any other text, widowed included, maps to Libero.
            Assert.Equal(StatoCivileEnum.Coniugato, R1EngineGatewayAPI.ConvertiStatoCivile("CONIUGATO"));
            Assert.Equal(StatoCivileEnum.Coniugato, R1EngineGatewayAPI.ConvertiStatoCivile("married"));
            Assert.Equal(StatoCivileEnum.Coniugato, R1EngineGatewayAPI.ConvertiStatoCivile("Verheiratet"));
            Assert.Equal(StatoCivileEnum.Libero, R1EngineGatewayAPI.ConvertiStatoCivile("Single"));
            Assert.Equal(StatoCivileEnum.Libero, R1EngineGatewayAPI.ConvertiStatoCivile("vedovo"));
        }

        [Fact]
        public void J13_CollegaClienteAUnAltroNegozio()
        {
            var nuovo = Nuovo("Rita", "Sala");
            nuovo.Negozi.Add(new NegozioClienteContract { CodiceNegozio = Ambiente.Negozio });
            var cliente = amb.Gateway.SaveCliente(nuovo).contract;
            // For a store not yet linked the call succeeds, and its contract's only store is the
            // new one, tied to the customer's id.
            Assert.True(amb.Gateway.MakeClienteContractForAddNewWhs(cliente.NumCard, "NEG02", out var collegamento, out _));
            Assert.Equal(("NEG02", cliente.Id), (collegamento.Negozi.Single().CodiceNegozio, collegamento.Negozi.Single().ClienteId));
            // After this update, reading back must show both stores and the unchanged surname.
            Assert.True(amb.Gateway.UpdateCliente(collegamento).httpResult);

            var letto = amb.Gateway.Cliente<ClienteContract>(cliente.Id).contract;
            Assert.Equal(new[] { "NEG01", "NEG02" }, letto.Negozi.Select(n => n.CodiceNegozio).OrderBy(c => c));
            Assert.Equal("Sala", letto.Cognome);
            // For a store already linked the call still succeeds but gives a null contract; for an
            // unknown card number it fails.
            Assert.True(amb.Gateway.MakeClienteContractForAddNewWhs(cliente.NumCard, "NEG02", out var giaCollegato, out _));
            Assert.Null(giaCollegato);
            Assert.False(amb.Gateway.MakeClienteContractForAddNewWhs(1, "NEG02", out _, out _));
        }

        [Fact]
        public void J21_ArticoliPerCodice()
        {
            // The lowercase code is expected back in stored case, and FilteredResultsCount counts
            // the two matches.
            var articoli = amb.Gateway.ArticoliByCode(new List<string> { "A001", "a003" }).ContractSearchResponse;
            Assert.Equal(new[] { "A001", "A003" }, articoli.Results.Select(a => a.Codice));
            Assert.Equal(2, articoli.FilteredResultsCount);
        }

        [Fact]
        public void J22_NegozioDalServer()
        {
            // An unknown store code gives a failed result.
            Assert.Equal("Torino Porta Nuova", amb.Gateway.GetNegozio("NEG02").contract.Descrizione);
            Assert.False(amb.Gateway.GetNegozio("NEG99").httpResult);
        }
    }
}
