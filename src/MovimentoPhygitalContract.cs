/*
 * Represents a phygital sale movement: header data such as sales clerk, store, date, totals,
 * customer, fidelity code and cluster, till, origin references and currency, plus collections of
 * lines and payments. Stato starts as Aperto.
 */
using System;
using System.Collections.Generic;
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class MovimentoPhygitalContract : ContractBase
    {
        public string CodiceAddettoVendite { get; set; }

        public TipoMovimentoEnum TipoMovimento { get; set; }

        // TelnoVex.R1Engine.DSP.Contracts.Base.NegozioContract
        public string CodiceNegozio { get; set; }

        public DateTime Data { get; set; }

        public decimal Totale { get; set; }

        public decimal TotaleQta { get; set; }

        public int ClienteId { get; set; }

        public string CodiceClienteCanale { get; set; }

        public decimal Sconto { get; set; }

        public Nullable<bool> NuovoCliente { get; set; }

        public string CodFidelity { get; set; }

        public Nullable<int> ClusterFidelityId { get; set; }

        public StatoEnum Stato { get; set; } = StatoEnum.Aperto;

        public Nullable<TipoVenditaEnum> RtType { get; set; }

        public Nullable<int> NumCassa { get; set; }

        public Nullable<int> BaseVenditaId { get; set; }

        public int NumeroVenditaPhygital { get; set; }

        public string Divisa { get; set; }

        /// <summary>
        /// Righe and Pagamenti are typed as ICollection, but the constructor fills them with
        /// HashSet instances, so adding an item equal to one already present does nothing; these
        /// contract classes do not override Equals, so equality is by reference.
        /// </summary>
        public ICollection<MovimentoPhygitalRigaContract> Righe { get; set; }

        public ICollection<MovimentoPhygitalPagamentoContract> Pagamenti { get; set; }

        public Nullable<DateTime> DataLettura { get; set; }

        public string CodicePagamento { get; set; }

        public string CodiceApplicazioneOrigine { get; set; }

        public string IDDocumentoOrigine { get; set; }

        /// <summary>
        /// Ensures both collections are non-null empty sets on every new instance.
        /// </summary>
        public MovimentoPhygitalContract()
        {
            Righe = new HashSet<MovimentoPhygitalRigaContract>();
            Pagamenti = new HashSet<MovimentoPhygitalPagamentoContract>();
        }
    }
}
