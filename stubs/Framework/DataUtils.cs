// Stand-in for TadOne's data helpers (TadOne.Common.Data.DataUtils).
using System;

namespace TadOne.Common.Data
{
    public static class DataUtils
    {
        public static string ReadString(object valore)
        {
            return valore == null || valore == DBNull.Value ? "" : Convert.ToString(valore);
        }

        public static int ReadInt(object valore)
        {
            return valore == null || valore == DBNull.Value ? 0 : Convert.ToInt32(valore);
        }

        /// <summary>
        /// The four percentages applied one after another, as one percentage: 10 and 10 give 19.
        /// </summary>
        public static decimal CalcolaScontiInCascata(decimal sconto1, decimal sconto2, decimal sconto3, decimal sconto4)
        {
            decimal residuo = 1m;
            foreach (var sconto in new[] { sconto1, sconto2, sconto3, sconto4 })
            {
                residuo *= 1m - sconto / 100m;
            }
            return (1m - residuo) * 100m;
        }
    }
}
