/*
 * A plain store record with no logic: the opening and closing dates are kept as strings, and the
 * group codes are held twice, as the single GruppiConcat string and as the Gruppi list.
 */
using System.Collections.Generic;

namespace TelnoVex.R1Engine.DSP.Contracts.Base
{
    /// <summary>
    /// A store, with the columns NegozioHelper's query selects and its group codes.
    /// </summary>
    public class NegozioContract
    {
        public string Codice { get; set; }
        public string Descrizione { get; set; }
        public string CodiceNazione { get; set; }
        public string CodiceCluster { get; set; }
        public string CodiceListino { get; set; }
        public string DataApertura { get; set; }
        public string DataChiusura { get; set; }
        public string CodiceTipo { get; set; }
        public string Stato { get; set; }
        public string CodiceRegione { get; set; }
        public string Nazione { get; set; }
        public string GruppiConcat { get; set; }
        public List<string> Gruppi { get; set; }
    }
}
