using System;
using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts
{
    /// <summary>
    /// Request to book or cancel prizes. IdPremi is not initialized and may be null.
    /// </summary>
    public class GestionePremioContract
    {
        /// <summary>
        /// Note di prenotazione/annullamento
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Data dell'evento da tracciare
        /// </summary>
        public Nullable<DateTime> DataEvento { get; set; }

        /// <summary>
        /// Riferimento identificativo della vendita qualora necessario
        /// </summary>
        public Nullable<int> IdVendita { get; set; }

        /// <summary>
        /// Array dei premi da gestire
        /// </summary>
        public List<int> IdPremi { get; set; }
    }
}
