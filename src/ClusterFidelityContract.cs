/*
 * Defines a fidelity cluster with a description, a decimal multiplier and a validity window whose
 * non-nullable dates hold DateTime.MinValue when unset.
 */
using System;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class ClusterFidelityContract : ContractBase
    {
        public string Descrizione { get; set; }

        public decimal Moltiplicatore { get; set; }

        public DateTime DataInizio { get; set; }

        public DateTime DataScadenza { get; set; }
    }
}
