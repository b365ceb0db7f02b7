using TelnoVex.R1Engine.BL.Enums;
using System;

namespace TelnoVex.R1Engine.BL.Contracts
{
    /// <summary>
    /// Prize movement. It defaults to a booking on the store channel with state Aperto.
    /// </summary>
    public class MovimentoPremioContract : ContractBase
    {
        public TipoMovimentoPremioEnum Tipo { get; set; }

        /// <summary>
        /// Codice della visita premiata.
        /// </summary>
        public string CodiceVisitaPremiata { get; set; }

        /// <summary>
        /// Entity associata.
        /// </summary>
        public virtual FidelityClienteContract Fidelity { get; set; }

        /// <summary>
        /// Codice del negozio da TelnoVex.R1Engine.DSP.Contracts.Base.NegozioContract
        /// </summary>
        public string CodiceNegozio { get; set; }

        /// <summary>
        /// Codice della prenotazione (valorizzato da query).
        /// </summary>
        public Nullable<int> CodicePrenotazione { get; set; }
        /// <summary>
        /// Nullable reference to the booking order.
        /// </summary>
        public Nullable<int> RifOrdinePrenotazione { get; set; }

        /// <summary>
        /// Contiene il codice della vendita di origine
        /// In caso di entrate fatte in (auto)ricarica punti contiene il codice dello 
        /// scarico su Visita Gratuita (campo RifOrigine)
        /// </summary>
        public string RifOrigine { get; set; }

        /// <summary>
        /// Data e ora della prenotazione.
        /// </summary>
        public Nullable<DateTime> DataPrenotazione { get; set; }

        /// <summary>
        /// Codice del premio selezionato. Contiene TelnoVex.R1Engine.DSP.Entities.BusinessObjects.PromozioniFidelityDTO
        /// </summary>
        public string CodiceArticoloPremio { get; set; }

        /// <summary>
        /// Codice da optional (contributo) selezionato se in IMPORTO VIENE VALORIZZATA la COLLECTION COPMPLESSA.
        /// </summary>
        public string CodiceArticoloContributo { get; set; }

        /// <summary>
        /// Valore del contributo se in Campo 4b (tipo riga movimento premio) è vlaorizzato con contributo allora è valorizzata la COLLECTION COMPLESSA CON ARTICOLO E IMPORTO.
        /// </summary>
        public decimal ImportoContributo { get; set; }

        /// <summary>
        /// book per eventuali note di gestione del premio
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Valore sconto per l'acquisto del premio.
        /// </summary>
        public decimal PuntiScalati { get; set; }

        /// <summary>
        /// Codice a barre del coupon.
        /// </summary>
        public string Barcode { get; set; }

        /// <summary>
        /// Tipo del movimento premio.
        /// </summary>
        public TipoRigaMovimentoPremioEnum TipoRiga { get; set; } = TipoRigaMovimentoPremioEnum.Prenotazione;

        /// <summary>
        /// Stato del movimento premio.
        /// </summary>
        public Nullable<StatoPremioEnum> Stato { get; set; } = StatoPremioEnum.Aperto;

        /// <summary>
        /// Data di evasione della prenotazione.
        /// </summary>
        public Nullable<DateTime> DataRitiroPremio { get; set; }

        /// <summary>
        /// Id della vendita di ritiro
        /// </summary>
        public Nullable<int> IdVenditaRitiro { get; set; }

        /// <summary>
        /// Data di annullamento del premio.
        /// </summary>
        public Nullable<DateTime> DataAnnullamento { get; set; }

        /// <summary>
        /// Data di reso del premio.
        /// </summary>
        public Nullable<DateTime> DataReso { get; set; }

        /// <summary>
        /// Data di blocco del premio.
        /// </summary>
        public Nullable<DateTime> DataBlocco { get; set; }

        /// <summary>
        /// Canale di appartenenza del movimento
        /// </summary>
        public CanaleEnum Canale { get; set; } = CanaleEnum.Negozio;

        /// <summary>
        /// Catalogo da cui proviene il proemio, se il movimento proviene dall'e-commerce
        /// </summary>
        public Nullable<TipoPremioEnum> TipoPremio { get; set; }
    }
}
