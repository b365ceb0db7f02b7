using TelnoVex.R1Engine.BL.Enums;
namespace TelnoVex.R1Engine.BL.Contracts
{
    /// <summary>
    /// Result of recording a visit. Punti is a short, unlike the decimal points used elsewhere.
    /// </summary>
    public class RegistrazioneVisitaResponse
    {
        /// <summary>
        /// Codice fidelity entry/first visit
        /// </summary>
        public string CodFidelity { get; set; }

        /// <summary>
        /// Valore dei punti associate alla causale di accrediti/scarico.
        /// </summary>
        public short Punti { get; set; }

        /// <summary>
        /// Riferimento della causale associate all'operazione di accreditio/scarico punti.
        /// </summary>
        public OperazioneCausaleEnum Causale { get; set; }

        /// <summary>
        /// Parametro per capire se l'operazione e' stata compelta o negativa.
        /// </summary>
        public bool Completata { get; set; }

        /// <summary>
        /// Parametro per capire se la visita e' stata ACQUISTO.
        /// </summary>
        public bool ConAcquisto { get; set; }

        /// <summary>
        /// Parametro per capire se la visita e' stata fatta in visita.
        /// </summary>
        public bool PrimaVisita { get; set; }
    }
}
