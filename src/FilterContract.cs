using System.Collections.Generic;

namespace TelnoVex.R1Engine.BL.Contracts
{
    /// <summary>
    /// Contratto del filtro da passare nella request
    /// </summary>
    public class FilterContract
    {
        /// <summary>
        /// Starts with no predicates, which means no filter.
        /// </summary>
        public FilterContract()
        {
            Predicates = new List<Predicate>();
        }

        /// <summary>
        /// Lista dei Predicati da aggiungere alla where clausole
        /// </summary>
        public List<Predicate> Predicates { get; set; }
    }

    /// <summary>
    /// Predicato per la costruzione della where clausole
    /// </summary>
    public class Predicate
    {
        /// <summary>
        /// Both lists start empty, so code reading them needs no null checks.
        /// </summary>
        public Predicate()
        {
            FilterValues = new List<string>();
            SubGroup = new List<string>();
        }

        /// <summary>
        /// nome del campo
        /// </summary>
        public string FilterName { get; set; }

        /// <summary>
        /// valore del campo
        /// </summary>
        public List<string> FilterValues { get; set; }

        /// <summary>
        /// operatore di comparazione
        /// </summary>
        public string Operator { get; set; }

        /// <summary>
        /// operatore logico
        /// </summary>
        public string LogicalOperator { get; set; }

        /// <summary>
        /// sottogruppo di filtri
        /// </summary>
        public List<string> SubGroup { get; set; }
    }
}
