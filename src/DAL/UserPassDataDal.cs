/*
 * Reads, creates and deletes stored database logins, matches them to a customer's documents, and
 * has a remote server create a company database with fresh credentials. The read methods log
 * exceptions and return null or an empty list. Create, DeletePhysically and GenerateDatabase let
 * exceptions reach the caller. GenerateDatabase only returns the credentials; Create is what
 * stores a login with a document ID.
 */
using SelteFen.Konfig;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SelteFen.DAL
{
    public static class UserPassDataDal
    {
        /// <summary>
        /// Reads all UserPassData
        /// </summary>
        /// <param name="pCtx">The context (optional)</param>
        public static List<UserPassData> Read(DbDal pCtx = null)
        {
            Common.Dbg("UserPassData Read 1");
            // Stays null, not an empty list, when the query fails.
            List<UserPassData> vUserPassDatas = null;
            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");

                vUserPassDatas = vCtx.UserPassData
                    .ToList();
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx == null) vCtx?.Dispose();
            }
            Common.Dbg("UserPassData Read 2");

            return vUserPassDatas;
        }

        public static async Task<List<UserPassData>> ReadAsync(DbDal pCtx = null)
        {
            return await Task.Run(() => Read(pCtx));
        }

        /// <summary>
        /// Lists logins for a customer's documents, skipping documents with status 200 and
        /// documents without a login. Results are ordered newest Datum first, then by Typ. A null
        /// customer ID returns an empty list without touching the database.
        /// </summary>
        public static List<KundeUserPassData> ReadForKunde(int? pKundeId, DbDal pCtx = null)
        {
            Common.Dbg("UserPassData ReadForKunde 1");
            List<KundeUserPassData> vResult = new List<KundeUserPassData>();
            if (!pKundeId.HasValue) return vResult;
            DbDal vCtx = null;
            try
            {
                vCtx = pCtx ?? new DbDal("DbDal");

                var vDoks = vCtx.Dokumente
                    .Where(x => x.KundeID == pKundeId && x.Status != (int)DokumentStatus.Deleted)
                    .ToList();

                var vDoksId = vDoks.Select(x => x.ID)
                    .ToHashSet();

                // The ID set is sent as an IN list. Because the dictionary is keyed by document,
                // only the newest login by Created is kept for each document.
                var vUPs = vCtx.UserPassData
                    .Where(x=>x.DokumentID.HasValue && vDoksId.Contains(x.DokumentID.Value))
                    .ToList()
                    .GroupBy(pY => pY.DokumentID.Value)
                    .ToDictionary(pG => pG.Key, pG => pG.OrderByDescending(pZ => pZ.Created).First());

                // Documents keep the order here; the dictionary only supplies each one's login.
                foreach (var vDok in vDoks.OrderByDescending(x=>x.Datum).ThenBy(x=>x.Typ))
                {
                    if (vUPs.TryGetValue(vDok.ID, out var vUP))
                    {
                        var vNewItem = new KundeUserPassData()
                        {
                            KundeId = (int)pKundeId,
                            Dokument = vDok,
                            UserPassData = vUP
                        };
                        vResult.Add(vNewItem);
                    }
                }
            }
            catch (Exception vEx)
            {
                Common.LogException(vEx);
            }
            finally
            {
                if (pCtx == null) vCtx?.Dispose();
            }
            Common.Dbg("UserPassData ReadForKunde 2");
            return vResult;
        }

        public static async Task<List<KundeUserPassData>> ReadForKundeAsync(int pKundeId, DbDal pCtx = null)
        {
            return await Task.Run(() => ReadForKunde(pKundeId, pCtx));
        }
        #region methods
        /// <summary>
        /// Always saves in its own context without try/catch and returns the added object.
        /// </summary>
        public static UserPassData Create(string pCompanyName, string pDbName, string pPassword, string pUsername, int? pDokId)
        {
            UserPassData vNewItem;
            using (DbDal ctx = new DbDal("DbDal"))
            {
                vNewItem = CreateDefault(pCompanyName, pDbName, pPassword, pUsername, pDokId);
                ctx.UserPassData?.Add(vNewItem);
                ctx.SaveChanges();
            }
            return vNewItem;
        }

        public static UserPassData CreateDefault(string pCompanyName, string pDbName, string pPassword, string pUsername, int? pDokId)
        {
            var vResult = new UserPassData
            {
                Created = DateTime.Now,
                CompanyName = pCompanyName,
                DbName = pDbName,
                Password = pPassword,
                Username = pUsername,
                DokumentID = pDokId
            };
            return vResult;
        }

        /// <summary>
        /// Each item is looked up again by ID in a fresh context, so the passed objects need not be
        /// tracked there. IDs no longer present are skipped, and all removals are saved by one
        /// SaveChanges.
        /// </summary>
        public static void DeletePhysically(IEnumerable<UserPassData> pUserPassDatas)
        {
            using (DbDal ctx = new DbDal("DbDal"))
            {
                foreach (var vItem in pUserPassDatas.ToList())
                {
                    var vUserPassData = ctx.UserPassData.FirstOrDefault(pX => pX.ID == vItem.ID);
                    if (vUserPassData != null)
                    {
                        ctx.UserPassData.Remove(vUserPassData);
                    }
                }
                ctx.SaveChanges();
            }
        }

        public static async Task DeletePhysicallyAsync(IEnumerable<UserPassData> pBuchung)
        {
            await Task.Run(() => DeletePhysically(pBuchung));
        }
        #endregion

        /// <summary>
        /// Generate a Database on the Remote Server for a Company
        /// </summary>
        /// <param name="pCompanyName">the name of the Company</param>
        /// <param name="pConnString">the database connection string</param>
        public static UserPassData GenerateDatabase(string pCompanyName, string pConnString)
        {
            // Runs the AddCompany stored procedure on the given connection and returns its three
            // outputs, each up to 100 characters. The result is not saved and has no DokumentID.
            UserPassData vResult;
            using (System.Data.SqlClient.SqlConnection vConn = new System.Data.SqlClient.SqlConnection(pConnString))
            {
                using (System.Data.SqlClient.SqlCommand vCmd = new System.Data.SqlClient.SqlCommand("AddCompany", vConn))
                {
                    vCmd.CommandType = System.Data.CommandType.StoredProcedure;

                    vCmd.Parameters.Add("@CompanyName", System.Data.SqlDbType.VarChar).Value = pCompanyName;
                    vCmd.Parameters.Add("@DbnameOut", System.Data.SqlDbType.VarChar, 100);
                    vCmd.Parameters["@DbnameOut"].Direction = System.Data.ParameterDirection.Output;

                    vCmd.Parameters.Add("@UsernameOut", System.Data.SqlDbType.VarChar, 100);
                    vCmd.Parameters["@UsernameOut"].Direction = System.Data.ParameterDirection.Output;

                    vCmd.Parameters.Add("@PasswordOut", System.Data.SqlDbType.VarChar, 100);
                    vCmd.Parameters["@PasswordOut"].Direction = System.Data.ParameterDirection.Output;

                    vConn.Open();
                    vCmd.ExecuteNonQuery();

                    // Outputs are only filled after ExecuteNonQuery; a DBNull output becomes an
                    // empty string through Convert.ToString.
                    string vDbname = Convert.ToString(vCmd.Parameters["@DbnameOut"]?.Value);
                    string vUsername = Convert.ToString(vCmd.Parameters["@UsernameOut"]?.Value);
                    string vPassword = Convert.ToString(vCmd.Parameters["@PasswordOut"]?.Value);

                    vResult = new UserPassData
                    {
                        Password = vPassword,
                        DbName = vDbname,
                        Username = vUsername,
                        CompanyName = pCompanyName,
                        Created = DateTime.Now
                    };
                }
            }
            return vResult;
        }

        /// <summary>
        /// Loads a UserPassData from Remoteserver by the SqlId of the stored Dokument
        /// </summary>
        /// <param name="pId">the SqlId of the stored Dokument</param>
        public static UserPassData LoadUserPassData(int pId)
        {
            Common.Dbg("UserPassData LoadUserPassData 1");
            UserPassData vResult = null;
            try
            {
                using (var ctx = new DbDal("DbDal"))
                {
                    // Picks the newest login by Created for the document, or null when none
                    // exists.
                    vResult = ctx.UserPassData
                        .OrderByDescending(x=>x.Created)
                        .FirstOrDefault(x => x.DokumentID == pId);
                }
            }
            catch (Exception ex)
            {
                // Errors go to Common.HandleException and an exception message box; the result
                // then stays null.
                Common.HandleException(ex, true, null);
                Common.ShowExceptionMessageBox(ex);
            }
            Common.Dbg("UserPassData LoadUserPassData 2");
            return vResult;
        }
    }
}
