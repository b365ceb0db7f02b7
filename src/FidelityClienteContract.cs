/*
 * Links a fidelity card code to a customer, with active and default flags, channel, cluster,
 * deactivation details and audit dates.
 */
using TelnoVex.R1Engine.BL.Enums;
using System;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class FidelityClienteContract : ContractBase
    {
        public Nullable<int> ClienteId { get; set; }

        public string CodFidelity { get; set; }

        /// <summary>
        /// Attivo is nullable, as is Predefinita, so null means unspecified rather than false.
        /// </summary>
        public Nullable<bool> Attivo { get; set; }

        public Nullable<DateTime> DataAssociazioneCliente { get; set; }

        /// <summary>
        /// ClusterId is a plain int, so a card without a cluster carries 0 rather than null.
        /// </summary>
        public int ClusterId { get; set; }

        public Nullable<bool> Predefinita { get; set; }

        public Nullable<CanaleEnum> Canale { get; set; }

        public Nullable<DateTime> DataDisattivazione { get; set; }

        public string CodiceNegozioDisattivazione { get; set; }

        public Nullable<DateTime> DataInserimento { get; set; }

        public Nullable<DateTime> DataAggiornamento { get; set; }
    }
}
