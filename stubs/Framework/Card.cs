// Stand-in for TadOne's customer card (TadOne.BusinessObjects.Card, CardFidelity): the properties the gateway writes.
using System;
using System.Collections.Generic;

namespace TadOne.BusinessObjects
{
    public class Card
    {
        public bool IsServer { get; set; }
        public int OnServer { get; set; }
        public long NumCard { get; set; }
        public string CardID { get; set; }
        public string TipoCard { get; set; }
        public string WhsCode { get; set; }
        public string ToSync { get; set; }
        public string Nome { get; set; }
        public string SecNome { get; set; }
        public string Cognome { get; set; }
        public string RagSociale { get; set; }
        public string PersonaFisica { get; set; }
        public string CoFi { get; set; }
        public string PIva { get; set; }
        public string Sesso { get; set; }
        public string Cellulare { get; set; }
        public string Email { get; set; }
        public string Fax { get; set; }
        public string PECAddr { get; set; }
        public string IPACodePA { get; set; }
        public string EsenzioneIVA { get; set; }
        public string FidelityAttiva { get; set; }
        public string IsPhygital { get; set; }
        public string Nationality { get; set; }
        public string Note { get; set; }
        public string Professione { get; set; }
        public string ProfAltro { get; set; }
        public string Reparto { get; set; }
        public int NFigli { get; set; }
        public int NucleoFam { get; set; }
        public decimal Sconto1Tot { get; set; }
        public decimal ScontoRaggiunto { get; set; }
        public DateTime? DataNascita { get; set; }
        public DateTime? DataAttivazione { get; set; }
        public DateTime? DataAggiornamento { get; set; }
        public DateTime? DataInserimento { get; set; }
        public DateTime? DataRegistrazione { get; set; }
        public DateTime? DataScadenza { get; set; }
        public DateTime? ScadDocumento { get; set; }
        public string PassPortNum { get; set; }
        public DateTime? PassPortScad { get; set; }
        public string TFDocumentCountry { get; set; }
        public DateTime? TFDocumentExpiryDate { get; set; }
        public string TFDocumentNumber { get; set; }
        public string TFDocumentType { get; set; }
        public string Privacy0 { get; set; }
        public string Privacy1 { get; set; }
        public string Privacy2 { get; set; }
        public string Privacy3 { get; set; }
        public string Privacy4 { get; set; }
        public string Privacy5 { get; set; }
        public string Privacy6 { get; set; }
        public string Privacy7 { get; set; }
        public string Privacy8 { get; set; }
        public string Misura1 { get; set; }
        public string Misura2 { get; set; }
        public string Misura3 { get; set; }
        public string Misura4 { get; set; }
        public string Misura5 { get; set; }
        public string Misura6 { get; set; }
        public string Misura7 { get; set; }
        public string Misura8 { get; set; }
        public string Via { get; set; }
        public string NumCivico { get; set; }
        public string Cap { get; set; }
        public string Localita { get; set; }
        public string CodeProvincia { get; set; }
        public string CodeNazione { get; set; }
        public string ViaFiscale { get; set; }
        public string NumCivicoFisc { get; set; }
        public string CapFiscale { get; set; }
        public string LocalitaFisc { get; set; }
        public string CodeProvinciaFisc { get; set; }
        public string CodeNazioneFisc { get; set; }
        public string ViaAmminist { get; set; }
        public string NumCivicoAmminist { get; set; }
        public string CapAmminist { get; set; }
        public string LocalitaAmminist { get; set; }
        public string CodeProvinciaAmminist { get; set; }
        public string CodeNazioneAmminist { get; set; }
        public string ViaConsegna { get; set; }
        public string NumCivicoConsegna { get; set; }
        public string CapConsegna { get; set; }
        public string LocalitaConsegna { get; set; }
        public string CodeProvinciaConsegna { get; set; }
        public string CodeNazioneConsegna { get; set; }
        public List<CardFidelity> Fidelities { get; set; } = new List<CardFidelity>();
    }

    public class CardFidelity
    {
        public int OnServer { get; set; }
        public long NumCard { get; set; }
        public string CodFidelity { get; set; }
        public string Attivo { get; set; }
        public string Canale { get; set; }
        public string Predefinita { get; set; }
        public int ID_Cluster { get; set; }
        public string NegozioBlocco { get; set; }
        public DateTime? DataBlocco { get; set; }
        public DateTime? DataInserimento { get; set; }
        public DateTime? DataAggiornamento { get; set; }
        public DateTime? DataAssociazioneCliente { get; set; }
    }
}
