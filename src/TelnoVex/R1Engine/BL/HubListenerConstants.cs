/*
 * Holds fixed string names for hub listeners, each lowercase and ending in "_listener".
 */
namespace TelnoVex.R1Engine.BL
{
    /// <summary>
    /// These are const, so C# copies the values into referencing assemblies at compile time, and
    /// changing one means rebuilding those callers.
    /// </summary>
    public class HubListenerConstants
    {
        public const string MovimentiListener = "movimento_listener";
        public const string VouchersListener = "voucher_listener";
        public const string AcquistiListener = "acquisto_listener";
        public const string FattureListener = "fattura_listener";
        public const string TaxFreeListener = "taxfree_listener";
        public const string MovimentiCassaListener = "movimento_cassa_listener";
        /// <summary>
        /// Stampa names add "_stampa" before the suffix, so acquisto_listener becomes
        /// acquisto_stampa_listener.
        /// </summary>
        public const string StampaAcquistiListener = "acquisto_stampa_listener";
        public const string StampaFattureListener = "fattura_stampa_listener";
        public const string StampaTaxFreeListener = "taxfree_stampa_listener";
    }
}
