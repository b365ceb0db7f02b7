/*
 * Loads one store's details by warehouse code into a NegozioContract using Dapper.
 * GetNegozioContract creates a connection from the Enterprise Library Database, runs the store
 * query with the code as a parameter, and takes the first row or null. When a row exists, it fills
 * the store's group list with a second query on the same connection. Both queries bind the code
 * through @WhsCode rather than building SQL text.
 */
using Dapper;
using Microsoft.Practices.EnterpriseLibrary.Data;
using TelnoVex.R1Engine.DSP.Contracts.Base;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace TelnoVex.R1Engine.BL.Helpers
{
    public static class NegozioHelper
    {
        #region Constants
        /// <summary>
        /// ISNULL turns missing columns into empty strings, so the mapped string fields never
        /// arrive null. GruppiConcat builds a string from the store's group codes with FOR XML PATH
        /// plus a trailing semicolon: groups A and B give ';A;B;', and no groups give ''. The inner
        /// JOIN on TD1_OWHS_S1 means a store without a row there returns nothing.
        /// </summary>
        private const string NEGOZIOQUERY = @"
             SELECT 
	            ISNULL(o.WhsCode, '') as Codice, 
	            ISNULL(WhsName, '') as Descrizione, 
	            ISNULL(s1.CodeNazione, '') as CodiceNazione,
	            ISNULL(s1.Cluster , '') as CodiceCluster, 
                ISNULL(CAST(s1.ListPrezzi as nvarchar), '') as CodiceListino, 
	            ISNULL(U_SYS_APERTUDATA, '') as DataApertura, 
	            ISNULL(U_SYS_ChiusData, '') as DataChiusura,
	            ISNULL(CAST(s1.TipoMagazzino as nvarchar), '') as CodiceTipo, 
	            ISNULL(U_SYS_Stato, '') as Stato, 
	            ISNULL(U_SYS_Regione,'') as CodiceRegione,
	            ISNULL(naz.Name, '') as Nazione , ISNULL(T.GruppiConcat, '') as GruppiConcat
            FROM OWHS o
            JOIN TD1_OWHS_S1 s1 on o.WhsCode = s1.WhsCode
            LEFT JOIN OCRY naz on naz.Code = s1.CodeNazione
            LEFT JOIN (SELECT
	            [WhsCode] AS CdNegozio,

		            (SELECT
				            ';' + [Code]
			            FROM
				            dbo.SYS_GRUPPIMAG
			            WHERE
				            [WhsCode] = GruppiMag.WhsCode
			            FOR XML PATH(''),TYPE).value('(./text())[1]','VARCHAR(MAX)') + ';'
                AS GruppiConcat
            FROM
	            dbo.SYS_GRUPPIMAG GruppiMag
            GROUP BY
	            [WhsCode]) T ON o.WhsCode = T.CdNegozio
            WHERE o.WhsCode = @WhsCode";

        /// <summary>
        /// DISTINCT returns each group code once, as a list kept beside the concatenated string.
        /// </summary>
        private const string GRUPPINEGOZIOQUERY = @"SELECT Distinct Code as Codice FROM SYS_GRUPPIMAG WHERE WhsCode = @WhsCode";
        #endregion

        #region Methods
        public static NegozioContract GetNegozioContract(Database database, string whsCode)
        {
            NegozioContract res = null;
            using (var conn = database.CreateConnection())
            {
                // FirstOrDefault yields null when no row matches, and the method then returns null
                // without running the group query.
                res = conn.Query<NegozioContract>(NEGOZIOQUERY, new { WhsCode = whsCode }).FirstOrDefault();
                if (res != null)
                {
                    // Runs inside the using block so it reuses the connection before it is
                    // disposed.
                    res.Gruppi = GetGruppiNegozio(conn, whsCode);
                }
            }
            return res;
        }

        private static List<string> GetGruppiNegozio(DbConnection conn, string whsCode)
        {
            return conn.Query<string>(GRUPPINEGOZIOQUERY, new { WhsCode = whsCode }).ToList();
        }
        #endregion
    }
}
