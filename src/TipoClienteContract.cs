/*
 * Describes a customer type with code, name, notes, footer discount, price list code, optional
 * DataDa and DataA dates and a Fido amount; the non-nullable numbers read 0 when unset.
 */
using System;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class TipoClienteContract : ContractBase
    {
        public string Codice { get; set; }

        public string Nome { get; set; }

        public string Note { get; set; }

        public decimal ScontoDiPiede { get; set; }

        public int CodiceListinoPrezzi { get; set; }

        public Nullable<DateTime> DataDa { get; set; }

        public Nullable<DateTime> DataA { get; set; }

        public decimal Fido { get; set; }
    }
}
