/*
 * One line of a phygital movement, holding its type, article, promotion, voucher and tax codes,
 * quantity, prices, discount, total, size index and SKU.
 */
using System;
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class MovimentoPhygitalRigaContract : ContractBase
    {
        /// <summary>
        /// MovimentoId is nullable, so a line can exist before it is attached to a movement.
        /// </summary>
        public Nullable<int> MovimentoId { get; set; }

        public int NumeroRiga { get; set; }

        public TipoRigaVenditaEnum TipoRiga { get; set; }

        public string CodiceArticolo { get; set; }

        public string CodicePromozione { get; set; }

        public string CodiceBruciatura { get; set; }

        public string CodiceBuono { get; set; }

        public string Descrizione { get; set; }

        public string CodiceIva { get; set; }

        public decimal VAT { get; set; }

        public decimal Qta { get; set; }

        public decimal PrezzoUnitario { get; set; }

        /// <summary>
        /// PrezzoListino and Sconto are nullable, so null means not given, unlike the plain
        /// decimals that read as 0; nothing here checks that Totale equals Qta times
        /// PrezzoUnitario.
        /// </summary>
        public Nullable<decimal> PrezzoListino { get; set; }

        public Nullable<decimal> Sconto { get; set; }

        public decimal Totale { get; set; }

        public int IndiceTaglia { get; set; }

        public string SKU { get; set; }

    }
}
