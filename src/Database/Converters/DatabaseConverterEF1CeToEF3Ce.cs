/*
 * Converts the oldest database in two stages: first into the intermediate database, which is then
 * repaired and verified, and from there into the database at the configured absolute path. Both
 * stages share the cancellation token and progress window.
 */
using System;
using System.Threading;
using SelteFen.Konfig;
using SelteFen.Windows;

namespace SelteFen.Database.Converters;

public static class DatabaseConverterEF1CeToEF3Ce
{
    public static void DoConvert(string pEf1CeConnString, string pEf2CeConnString, CancellationTokenSource pCts, ConverterLoadingWindow pLoadingWindow)
    {
        try
        {
            //1 convert EF1 to EF2
            DatabaseConverterEF1CeToEF2Ce.DoConvert(pEf1CeConnString,pEf2CeConnString,pCts,pLoadingWindow);
                
            //ef2 to ef3
            DbHelpers.RepairAndVerifyCeDb(pEf2CeConnString);
            string vCeConnectionString = DbHelpers.GetCeConnectionStringFromPath(DbHelpers.GetAbsoluteConnectionStringPath());
            DatabaseConverterEF2CeToEF3Ce.DoConvert(pEf2CeConnString,vCeConnectionString, pCts,pLoadingWindow);

        }
        catch (Exception ex)
        {
            // The first stage catches its own errors, so the second stage still runs after it
            // fails or is cancelled.
            Common.HandleException(ex);
            Common.ShowExceptionMessageBox(ex);
        }
    }
}
