using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts
{
    /// <summary>
    /// Public fields, not properties. PuntiPromozioni starts empty and SoloPuntiPromozioni starts
    /// false.
    /// </summary>
    public class PuntiFidelityResponse
    {
        /// <summary>
        /// Costruttore standard
        /// </summary>
        public PuntiFidelityResponse()
        {
            PuntiPromozioni = new List<FidelityResult>();
            SoloPuntiPromozioni = false;
        }

        /// <summary>
        /// Dettaglio delle promozioni fidelity attive
        /// </summary>
        public List<FidelityResult> PuntiPromozioni;

        /// <summary>
        /// rappresenta la posizione dell'importo a fidelity
        /// </summary>
        public bool SoloPuntiPromozioni;
    }
}
