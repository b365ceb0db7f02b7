/*
 * Represents a sale with header totals, channel, customer, fidelity code, receipt and till
 * numbers, currency and cluster, plus lists of lines, vouchers, payments and addresses.
 */
using System;
using System.Collections.Generic;
using TelnoVex.R1Engine.BL.Enums;

namespace TelnoVex.R1Engine.BL.Contracts
{
    public class VenditaContract : ContractBase
    {
        /// <summary>
        /// Creates all four lists empty, so callers can add to them at once; each becomes null only
        /// if a caller assigns null.
        /// </summary>
        public VenditaContract()
        {
            Righe = new List<VenditaRigaContract>();
            Buoni = new List<BuonoRetailContract>();
            Pagamenti = new List<PagamentoVenditaContract>();
            Indirizzi = new List<IndirizzoVenditaContract>();
        }

        public string Negozio { get; set; }

        public DateTime Data { get; set; }

        public decimal Totale { get; set; }

        public CanaleEnum Canale { get; set; }

        public decimal TotaleQta { get; set; }

        public int ClienteID { get; set; }

        public decimal Sconto { get; set; }

        /// <summary>
        /// NuovoCliente and RtType are non-nullable here, unlike in MovimentoPhygitalContract, so
        /// an unset value reads as false or as the enum's zero value.
        /// </summary>
        public bool NuovoCliente { get; set; }

        public string CodFidelity { get; set; }

        public TipoVenditaEnum RtType { get; set; }

        public int? NumCassa { get; set; }

        public int NumeroScontrino { get; set; }

        public string Divisa { get; set; }

        public int IdLocale { get; set; }

        public int? BaseVenditaId { get; set; }

        /// <summary>
        /// ClusterFidelityID is a plain int where MovimentoPhygitalContract uses int?, so no
        /// cluster reads as 0.
        /// </summary>
        public int ClusterFidelityID { get; set; }

        public List<VenditaRigaContract> Righe { get; set; }

        public List<BuonoRetailContract> Buoni { get; set; }

        public List<PagamentoVenditaContract> Pagamenti { get; set; }

        public List<IndirizzoVenditaContract> Indirizzi { get; set; }
    }
}
