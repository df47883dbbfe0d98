/*
 * Removes the activations recorded for one serial code from one of two licensing databases, with
 * one method per database. Each call opens its own SqlConnection, runs a single parameterized
 * DELETE and closes the connection when the using block ends. Errors are not caught, so they reach
 * the caller.
 */
using System;
using System.Data.SqlClient;

namespace SelteFen.DAL
{
    public static class LicenseDal
    {
        public static int? DeleteEf2License(string pDbConnStringTo, string pLicense)
        {
            // Activation rows are matched by ID against the IDs that SerialValidation lists for
            // the serial code, so one code can remove several activations.
            string vStrSql = @"Delete FROM [Ef2LicDB].[dbo].[Activation] WHERE ID IN (SELECT DISTINCT ID FROM[Ef2LicDB].[dbo].[SerialValidation] WHERE SerialCode = @serialcode)";
            Int32? funcResult = null;

            using (var vSqlCon = new SqlConnection(pDbConnStringTo))
            {
                SqlCommand vSqlCommand = new SqlCommand(vStrSql, vSqlCon);

                vSqlCommand.Parameters.AddWithValue("@serialcode", pLicense);
                vSqlCon.Open();
                // ExecuteNonQuery returns the number of deleted rows, which is 0 when nothing
                // matches, so a normal return is never null.
                funcResult = vSqlCommand.ExecuteNonQuery();
            }

            return funcResult;
        }

        public static int? DeleteEf3License(string pDbConnStringTo, string pLicense)
        {
            string vStrSql = @"Delete FROM [Ef3LicDB].[dbo].[Activation] WHERE ID IN (SELECT DISTINCT ID FROM[Ef3LicDB].[dbo].[SerialValidation] WHERE SerialCode = @serialcode)";
            Int32? funcResult = null;

            using (var vSqlCon = new SqlConnection(pDbConnStringTo))
            {
                SqlCommand vSqlCommand = new SqlCommand(vStrSql, vSqlCon);

                vSqlCommand.Parameters.AddWithValue("@serialcode", pLicense);
                vSqlCon.Open();
                funcResult = vSqlCommand.ExecuteNonQuery();
            }

            return funcResult;
        }

    }
}
