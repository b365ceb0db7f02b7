/*
 * Holds one customer's master record: identity, contacts, personal and fiscal data, nine nullable
 * privacy flags, eight measure strings, identity-document fields, and child lists for addresses,
 * fidelity cards and linked stores. It inherits Id from ContractBase. Nullable types separate an
 * unset answer from a false or zero one, while the plain int and double fields read as 0 when
 * absent. The three collections start empty and IsPhygital starts false, so a new instance carries
 * null for them only if a caller assigns it.
 */
using TelnoVex.R1Engine.BL.Enums;
using System;
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts
{
    // az. SYS_CLIENTE
    public class ClienteContract : ContractBase
    {
        public Nullable<DateTime> DataIns { get; set; }

        public Nullable<DateTime> DataUpd { get; set; }

        /// <summary>
        /// DEPRECATO. Non viene più utilizzato. Associazione tra cliente e numero di carta di fidelity.
        /// Viene tenuto solo per retrocompatibilità con le richieste di inserimento/modifica.
        /// Al suo posto utilizzare Fidelity (FidelityClienteContract).
        /// Restituito per retrocompatibilità il primo elemento di Fidelity in caso di anagrafica
        /// a fidelity.
        /// </summary>
        public long NumCard { get; set; }

        public string CodiceNegozio { get; set; }

        // TelnoVex.R1Engine.DSP.Entities.BusinessObjects.TipoClienteDTO
        public Nullable<int> TipoClienteId { get; set; }

        public Nullable<TitoloEnum> Titolo { get; set; }

        public string Nome { get; set; }

        public string SecondoNome { get; set; }

        public string Cognome { get; set; }

        public string Cellulare { get; set; }

        public string Telefono { get; set; }

        public string Fax { get; set; }

        public string Email { get; set; }

        public Nullable<DateTime> DataNascita { get; set; }

        public Nullable<DateTime> DataRegistrazione { get; set; }

        public Nullable<DateTime> DataScadenza { get; set; }

        public Nullable<DateTime> DataAttivazione { get; set; }

        public Nullable<int> LinkedCardId { get; set; }

        public Nullable<SessoEnum> Sesso { get; set; }

        public string Nationality { get; set; }

        public Nullable<StatoCivileEnum> StatoCivile { get; set; }

        public string Professione { get; set; }

        public string ProfAltro { get; set; }

        /// <summary>
        /// NFigli and NucleoFam are plain ints, so a missing value arrives as 0 and cannot be told
        /// apart from an explicit zero.
        /// </summary>
        public int NFigli { get; set; }

        public int NucleoFam { get; set; }

        public string Reparto { get; set; }

        public double Sconto1Tot { get; set; }

        /// <summary>
        /// Each privacy flag is tri-state: null means no answer recorded, which differs from an
        /// explicit false.
        /// </summary>
        public Nullable<bool> Privacy0 { get; set; }

        public Nullable<bool> Privacy1 { get; set; }

        public Nullable<bool> Privacy2 { get; set; }

        public Nullable<bool> Privacy3 { get; set; }

        public Nullable<bool> Privacy4 { get; set; }

        public Nullable<bool> Privacy5 { get; set; }

        public Nullable<bool> Privacy6 { get; set; }

        public Nullable<bool> Privacy7 { get; set; }

        public Nullable<bool> Privacy8 { get; set; }

        public string Misura1 { get; set; }

        public string Misura2 { get; set; }

        public string Misura3 { get; set; }

        public string Misura4 { get; set; }

        public string Misura5 { get; set; }

        public string Misura6 { get; set; }

        public string Misura7 { get; set; }

        public string Misura8 { get; set; }

        // TelnoVex.R1Engine.DSP.Entities.Base.IndirizzoClienteDTO
        public List<IndirizzoClienteContract> Indirizzi { get; set; } = new List<IndirizzoClienteContract>();

        public string CodFiscale { get; set; }

        public string PIva { get; set; }

        public string PassPortNum { get; set; }

        public Nullable<DateTime> PassPortScad { get; set; }

        public Nullable<TipoPersonaEnum> PersonaFisica { get; set; }

        public string RagSociale { get; set; }

        public string EsenzioneIVA { get; set; }

        /// <summary>
        /// Numero del documento del cliente
        /// </summary>
        public string DocumentoNum { get; set; }

        /// <summary>
        /// Tipo del documento del cliente
        /// </summary>
        public string TipoDocumento { get; set; }

        /// <summary>
        /// Descrizione della tipo del documento del cliente
        /// </summary>
        public string TipoDocumentoOther { get; set; }

        /// <summary>
        /// Scadenza del documento del cliente
        /// </summary>
        public Nullable<DateTime> ScadDocumento { get; set; }

        public string CardID { get; set; }

        public string Note { get; set; }

        public double ScontoRaggiunto { get; set; }

        /// <summary>
        /// FidelityAttiva is a separate nullable flag; nothing in this class keeps it consistent
        /// with the Attivo flags inside Fidelities.
        /// </summary>
        public Nullable<bool> FidelityAttiva { get; set; }

        public string TFDocumentNumber { get; set; }

        public string TFDocumentType { get; set; }

        public string TFDocumentCountry { get; set; }

        public string IndirizzoPEC { get; set; }

        public string CodDestinatario { get; set; }

        /// <summary>
        /// Nome_Cognome is stored on its own; nothing here derives it from Nome and Cognome, so the
        /// fields can disagree.
        /// </summary>
        public string Nome_Cognome { get; set; }

        public Nullable<CanaleEnum> Canale { get; set; }

        public Nullable<DateTime> TFDocumentExpiryDate { get; set; }

        /// <summary>
        /// Initialised to false, so a new instance reports not phygital rather than unknown; a
        /// caller can still set it to null.
        /// </summary>
        public Nullable<bool> IsPhygital { get; set; } = false;

        // Fidelity
        public List<FidelityClienteContract> Fidelities { get; set; } = new List<FidelityClienteContract>();

        /// <summary>
        /// Store links start as an empty list; each NegozioClienteContract carries its own
        /// ClienteId, which this class does not keep in sync with Id.
        /// </summary>
        public List<NegozioClienteContract> Negozi { get; set; } = new List<NegozioClienteContract>();

        #region Metodi
        #endregion
    }
}
