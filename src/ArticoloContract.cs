/*
 * Carries one article's catalogue data as a plain property bag: codes, descriptions, colour,
 * sixteen CARA01 to CARA16 fields, sale unit and dimensions, two flags, an image URL and the list
 * of its sizes.
 */
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class ArticoloContract
    {
        /// <summary>
        /// Starts as an empty list rather than null, so callers can add sizes or iterate without a
        /// null check unless a setter replaces it with null.
        /// </summary>
        public List<TaglieContract> Taglie { get; set; } = new List<TaglieContract>();

        public string Codice { get; set; }

        public string Descrizione { get; set; }

        public string Referenza { get; set; }

        public string Colore { get; set; }

        public string DescrizioneColore { get; set; }

        public string Variante { get; set; }

        public string CodiceTaglia { get; set; }

        public string CodiceStagione { get; set; }

        public string CodiceGruppoArticolo { get; set; }

        public string CodiceMarchio { get; set; }

        public string CodiceIvaAcquisto { get; set; }

        public string CodiceIvaVendita { get; set; }

        public string CodiceFornitore { get; set; }

        /// <summary>
        /// CARA01 through CARA16 are untyped strings with no validation or meaning attached in this
        /// class; null is their unset value.
        /// </summary>
        public string CARA01 { get; set; }

        public string CARA02 { get; set; }

        public string CARA03 { get; set; }

        public string CARA04 { get; set; }

        public string CARA05 { get; set; }

        public string CARA06 { get; set; }

        public string CARA07 { get; set; }

        public string CARA08 { get; set; }

        public string CARA09 { get; set; }

        public string CARA10 { get; set; }

        public string CARA11 { get; set; }

        public string CARA12 { get; set; }

        public string CARA13 { get; set; }

        public string CARA14 { get; set; }

        public string CARA15 { get; set; }

        public string CARA16 { get; set; }

        public string UnitaMisuraVendita { get; set; }

        /// <summary>
        /// The four sale measurements are doubles with no unit given here; an unset value reads as
        /// 0 and cannot be told apart from a real zero.
        /// </summary>
        public double LunghezzaVendita { get; set; }

        public double AltezzaVendita { get; set; }

        public double LarghezzaVendita { get; set; }

        public double PesoVendita { get; set; }

        /// <summary>
        /// Omaggio and Novita default to false when not set.
        /// </summary>
        public bool Omaggio { get; set; }

        public bool Novita { get; set; }

        public string CodiceBrand { get; set; }

        public string ImageUrl { get; set; }
    }
}
