/*
 * Closing request for a phygital movement: an optional closing date, a closing identifier and the
 * inherited Id.
 */
using System;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class ChiudiMovimentoPhygitalContract : ContractBase
    {
        public Nullable<DateTime> DataChiusura { get; set; }

        public string ChiusuraId { get; set; }
    }
}
