/*
 * Records usage and licence events (start of a trial, licence checks, key validation, setup data)
 * under a four-letter code. No usage server exists for the program, so every event is written to
 * the program's log file through Common.WriteToLogfile, with the licence state when one is known.
 */
using System;
using System.Threading.Tasks;
using LogicNP.CryptoLicensing;

namespace SelteFen.Konfig
{
    public static class UsageReporter
    {
        /// <summary>
        /// Kind of an event; the callers log information.
        /// </summary>
        public enum LogType
        {
            I
        }

        private static CryptoLicense _license;

        /// <summary>
        /// Keeps the licence so later events can name its state.
        /// </summary>
        public static void Init(CryptoLicense pLicense)
        {
            _license = pLicense;
        }

        /// <summary>
        /// Writes the event on a worker thread; callers do not wait for it.
        /// </summary>
        public static Task LogInfoAsync(string pCode, string pInfo, LogType pLogType = LogType.I)
        {
            return Task.Run(() => Common.WriteToLogfile($"{pLogType} {pCode} {pInfo}", _license));
        }

        /// <summary>
        /// Writes a licence event with the state of the given licence and the reason, if any.
        /// </summary>
        public static void LogLicenseInfo(string pCode, CryptoLicense pLicense, Exception pException = null)
        {
            Common.WriteToLogfile($"{LogType.I} {pCode}" + (pException != null ? " " + pException.Message : string.Empty), pLicense ?? _license);
        }
    }
}
