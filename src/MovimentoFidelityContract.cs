/*
 * Describes a fidelity points movement and its per-promotion breakdown. A movement records points,
 * value, store, till, sale references, voucher state, type, channel and causal code, and
 * references the card it belongs to; each detail row holds a multiplier, a promotion code and
 * points.
 */
using TelnoVex.R1Engine.BL.Enums;
using System;
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class MovimentoFidelityContract : ContractBase
    {
        public string Descrizione { get; set; }

        public DateTime Data { get; set; }

        public decimal Punti { get; set; }

        public decimal Valore { get; set; }

        public string Note { get; set; }

        public FidelityClienteContract Fidelity { get; set; }

        public string CodiceNegozio { get; set; }

        public int NumeroCassa { get; set; }

        public int IdVendita { get; set; }

        public Nullable<int> IdVenditaBase { get; set; }

        public string Barcode { get; set; }

        public Nullable<bool> StatoBuono { get; set; }

        public Nullable<DateTime> DataUtilizzoBuono { get; set; }

        public Nullable<bool> BuonoStampato { get; set; }

        /// <summary>
        /// Type defaults to Entrata and channel to Negozio, so a movement built without them reads
        /// as an incoming in-store one unless a caller overrides or nulls them.
        /// </summary>
        public Nullable<TipoMovimentoFidelityEnum> Tipo { get; set; } = TipoMovimentoFidelityEnum.Entrata;

        public Nullable<CanaleEnum> Canale { get; set; } = CanaleEnum.Negozio;

        public int ConcorsoId { get; set; }

        public CausaleFidelityContract CausaleFidelity { get; set; }

        /// <summary>
        /// DettagliMovimento is not initialised, so it is null until assigned and callers must
        /// check before iterating.
        /// </summary>
        public List<MovimentoFidelityDettaglioContract> DettagliMovimento { get; set; }
    }

    public class MovimentoFidelityDettaglioContract : ContractBase
    {
        public decimal Moltiplicatore { get; set; }

        public string CodicePromozione { get; set; }

        public decimal Punti { get; set; }

        /// <summary>
        /// A detail row's type defaults to Valore when not set.
        /// </summary>
        public Nullable<TipoDettaglioMovimentoFidelity> Tipo { get; set; } = TipoDettaglioMovimentoFidelity.Valore;
    }
}
