/*
 * Stand-in for AsignTseExampleClient, the vendor's wrapper over the native library of a fiscal
 * signature device (TSE), which no registry serves. The device is not rebuilt: every device
 * call answers that no secure element is attached and hands back empty buffers, so the
 * program's export and receipt code runs and writes empty files. The helpers that need no
 * device (buffer copies, the C time structure, the receipt's process data) do their work.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;

namespace AsignTseExampleClient
{
    public static class SEApiImpl
    {
        /// <summary>The answer of every device call: no secure element is attached.</summary>
        public const int ErrorSecureElementNotFound = -1;

        /// <summary>The C library's struct tm: the fields the program's dates fill and show.</summary>
        public struct cpp_tm
        {
            public int tm_sec;
            public int tm_min;
            public int tm_hour;
            public int tm_mday;
            public int tm_mon;
            public int tm_year;
        }

        public enum UpdateVariants
        {
            signedAndUnsignedUpdate,
            signedUpdate,
            unsignedUpdate
        }

        public static int exportSerialNumbers(ref IntPtr pData, ref ulong pSize) => NoDevice(ref pData, ref pSize);

        public static int exportCertificates(ref IntPtr pData, ref ulong pSize) => NoDevice(ref pData, ref pSize);

        public static int exportData(long pMaximumNumberRecords, ref IntPtr pData, ref ulong pSize) => NoDevice(ref pData, ref pSize);

        public static int exportDataFilteredByPeriodOfTime(ref cpp_tm pStart, ref cpp_tm pEnd, long pMaximumNumberRecords, ref IntPtr pData, ref ulong pSize) => NoDevice(ref pData, ref pSize);

        public static int exportDataFilteredByTransactionNumber(ulong pTransactionNumber, ref IntPtr pData, ref ulong pSize) => NoDevice(ref pData, ref pSize);

        public static int startTransaction(byte[] pClientId, ulong pClientIdLength, byte[] pProcessData, ulong pProcessDataLength,
            byte[] pProcessType, ulong pProcessTypeLength, byte[] pAdditionalData, ulong pAdditionalDataLength,
            ref ulong pTransactionNumber, ref cpp_tm pLogTime, ref IntPtr pSerialNumber, ref ulong pSerialNumberLength,
            ref ulong pSignatureCounter, ref IntPtr pSignatureValue, ref ulong pSignatureValueLength)
        {
            NoDevice(ref pSerialNumber, ref pSerialNumberLength);
            return NoDevice(ref pSignatureValue, ref pSignatureValueLength);
        }

        public static int finishTransaction(byte[] pClientId, ulong pClientIdLength, ulong pTransactionNumber,
            byte[] pProcessData, ulong pProcessDataLength, byte[] pProcessType, ulong pProcessTypeLength,
            byte[] pAdditionalData, ulong pAdditionalDataLength, ref cpp_tm pLogTime,
            ref IntPtr pSignatureValue, ref ulong pSignatureValueLength, ref ulong pSignatureCounter)
        {
            return NoDevice(ref pSignatureValue, ref pSignatureValueLength);
        }

        public static int getMaxNumberOfClients(ref ulong pValue) => ErrorSecureElementNotFound;

        public static int getCurrentNumberOfClients(ref ulong pValue) => ErrorSecureElementNotFound;

        public static int getMaxNumberOfTransactions(ref ulong pValue) => ErrorSecureElementNotFound;

        public static int getCurrentNumberOfTransactions(ref ulong pValue) => ErrorSecureElementNotFound;

        public static int getSupportedTransactionUpdateVariants(ref UpdateVariants pValue) => ErrorSecureElementNotFound;

        /// <summary>Copies pSize bytes from the buffer; an empty buffer gives an empty array.</summary>
        public static byte[] CharStarStarToByteArray(ref IntPtr pData, ulong pSize)
        {
            var vBytes = new byte[pData == IntPtr.Zero ? 0 : (int)pSize];
            if (vBytes.Length > 0)
                Marshal.Copy(pData, vBytes, 0, vBytes.Length);
            return vBytes;
        }

        public static string CharStarStarToB64String(ref IntPtr pData, ulong pSize) => Convert.ToBase64String(CharStarStarToByteArray(ref pData, pSize));

        /// <summary>The buffer as a big-endian unsigned number.</summary>
        public static ulong CharStarStarToInt(ref IntPtr pData, ulong pSize) => CharStarStarToByteArray(ref pData, pSize).Aggregate(0UL, (vValue, vByte) => (vValue << 8) | vByte);

        /// <summary>The stand-in allocates no buffers, so there is nothing to release.</summary>
        public static void se_free(ref IntPtr pData)
        {
            pData = IntPtr.Zero;
        }

        private static int NoDevice(ref IntPtr pData, ref ulong pSize)
        {
            pData = IntPtr.Zero;
            pSize = 0;
            return ErrorSecureElementNotFound;
        }
    }

    public static class Util
    {
        public static void DateTime2cpp_tm(DateTime pDate, ref SEApiImpl.cpp_tm pTm)
        {
            pTm.tm_sec = pDate.Second;
            pTm.tm_min = pDate.Minute;
            pTm.tm_hour = pDate.Hour;
            pTm.tm_mday = pDate.Day;
            pTm.tm_mon = pDate.Month - 1;
            pTm.tm_year = pDate.Year - 1900;
        }

        public static string cpp_tm2String(SEApiImpl.cpp_tm pTm) =>
            string.Format(CultureInfo.InvariantCulture, "{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}", pTm.tm_year + 1900, pTm.tm_mon + 1, pTm.tm_mday, pTm.tm_hour, pTm.tm_min, pTm.tm_sec);
    }

    /// <summary>One payment of a receipt: the amount in cent, cash or not, and a currency other than EUR.</summary>
    public class PaymentItem
    {
        public int Amount { get; set; }
        public bool Bar { get; set; }
        public string Currency { get; set; }
    }

    /// <summary>
    /// The process data of a receipt (Kassenbeleg-V1): "Beleg^" then the gross amounts of the
    /// five VAT rates (in cent) and then the payments, e.g. "Beleg^10.00_0.00_0.00_0.00_0.00^10.00:Bar".
    /// </summary>
    public class Receipt
    {
        private readonly int[] mTaxes;
        private readonly List<string> mPayments = new List<string>();

        public Receipt(int pTax1, int pTax2, int pTax3, int pTax4, int pTax5)
        {
            mTaxes = new[] { pTax1, pTax2, pTax3, pTax4, pTax5 };
        }

        public void addPayment(int pAmount, bool pBar, string pCurrency)
        {
            var vPayment = Cents(pAmount) + ":" + (pBar ? "Bar" : "Unbar");
            if (!string.IsNullOrEmpty(pCurrency) && pCurrency != "EUR")
                vPayment += ":" + pCurrency;
            mPayments.Add(vPayment);
        }

        public string getFormatedReceipt() => "Beleg^" + string.Join("_", mTaxes.Select(Cents)) + "^" + string.Join("_", mPayments);

        private static string Cents(int pCents) => (pCents / 100m).ToString("0.00", CultureInfo.InvariantCulture);
    }
}
