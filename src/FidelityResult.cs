using TelnoVex.R1Engine.Enums.Promozioni;
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts
{
    /// <summary>
    /// Points from one loyalty promotion. Righe is created in the constructor, so it starts empty.
    /// </summary>
    public class FidelityResult
    {
        /// <summary>
        /// Costruttore standard
        /// </summary>
        public FidelityResult()
        {
            Righe = new List<FidelityProdottoResult>();
        }

        /// <summary>
        /// Id Promozione fidelity
        /// </summary>
        public int PromozioneID { get; set; }

        /// <summary>
        /// Codice Promozione fidelity
        /// </summary>
        public string CodicePromo { get; set; }

        /// <summary>
        /// Id Cluster Fedeltà
        /// </summary>
        public int ClusterId { get; set; }

        /// <summary>
        /// Cluster Promozione
        /// </summary>
        public ClusterPromozioneEnum Cluster { get; set; }

        /// <summary>
        /// Righe con i prodotti a fidelity
        /// </summary>
        public List<FidelityProdottoResult> Righe { get; set; }

        /// <summary>
        /// Flag che identifica le promozioni con best choice
        /// </summary>
        public bool BestChoice { get; set; }

        /// <summary>
        /// Punti fidleity 
        /// </summary>
        public decimal Punti { get; set; }

        /// <summary>
        ///  Flag che identifica le promozioni con punteggio unico applicato sul totale dell e vendite
        /// </summary>
        public bool PuntiSuDocumento { get; set; }

        /// <summary>
        ///  moltiplicatore da sconto portato a fidelity
        /// </summary>
        public decimal Moltiplicatore { get; set; }
    }

    /// <summary>
    /// One sale line counted for loyalty, with the amount it contributes.
    /// </summary>
    public class FidelityProdottoResult
    {
        /// <summary>
        /// Riga associata ai prodotti fidelity
        /// </summary>
        public int NumeroRiga { get; set; }

        /// <summary>
        /// Codice Articolo fidelity
        /// </summary>
        public string CodiceArticolo { get; set; }

        /// <summary>
        /// Importo a fidelity
        /// </summary>
        public decimal Importo { get; set; }
    }
    
}
