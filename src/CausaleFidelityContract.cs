/*
 * Describes a fidelity causal code: its description, operation, and an optional channel and sale
 * type that stay null when unset.
 */
using TelnoVex.R1Engine.BL.Enums;
using System;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class CausaleFidelityContract : ContractBase
    {
        public string Descrizione { get; set; }

        public OperazioneCausaleEnum Operazione { get; set; }

        public Nullable<CanaleEnum> Canale { get; set; }

        public Nullable<TipoVenditaEnum> Tipo { get; set; }
    }
}
