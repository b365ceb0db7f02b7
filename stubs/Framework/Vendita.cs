// Stand-in for TadOne's local sale (TadOne.BusinessObjects.Vendita, its rows and payments, TipoRiga): the properties the gateway reads.
using System;
using System.Collections.Generic;

namespace TadOne.BusinessObjects
{
    public enum TipoRiga
    {
        Vendita,
        Reso,
        Acconto,
        Rimborso,
        Buono,
        Testo,
        Omaggio,
        Promozione,
        Premio,
        ResoOmaggio,
        ResoPremio,
        Campione
    }

    public class Vendita
    {
        public int ID { get; set; }
        public int ID_Locale { get; set; }
        public int OnServer { get; set; }
        public string CodMag { get; set; }
        public int NumCas { get; set; }
        public int NumSco { get; set; }
        public string RtType { get; set; }
        public DateTime DatSco { get; set; }
        public decimal TotSco { get; set; }
        public double TotQta { get; set; }
        public decimal TotPag { get; set; }
        public decimal Sconto1 { get; set; }
        public string CodPag { get; set; }
        public string DocCur { get; set; }
        public string CodFidelity { get; set; }
        public Card CardRef { get; set; }
        public List<VenditaRiga> Righe { get; set; } = new List<VenditaRiga>();
        public List<VenditaPagamento> Pagamenti { get; set; } = new List<VenditaPagamento>();
    }

    public class VenditaRiga
    {
        public int ID_Riga { get; set; }
        public TipoRiga TipRiga { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public int IndTag { get; set; }
        public string Barcode { get; set; }
        public string BarcodePromo { get; set; }
        public string CodPromo { get; set; }
        public string CodBruciatura { get; set; }
        public int IdPremio { get; set; }
        public decimal Qta { get; set; }
        public decimal PrzLst { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal ScoRig1 { get; set; }
        public decimal ScoRig2 { get; set; }
        public decimal ScoRig3 { get; set; }
        public decimal ScoRig4 { get; set; }
        public decimal NetRiga { get; set; }
        public decimal PrcIva { get; set; }
    }

    public class VenditaPagamento
    {
        public string CodPag { get; set; }
        public decimal Importo { get; set; }
    }
}
