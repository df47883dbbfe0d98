/*
 * Wraps the fiscal signing module's native calls for a point-of-sale client and turns each result
 * into a text log for display. The export methods share one pattern: the native call fills a
 * pointer and a byte count passed by reference, that memory is read into a managed array and
 * written to a file, and then the native buffer is released with se_free. Receipts go through
 * do_receipt, which formats the sale with CreateReceipt and passes it to MakeTransaction.
 * MakeTransaction starts and then finishes one transaction with the same inputs. read_params
 * reports the module's limits and its current counts.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using AsignTseExampleClient;

namespace GermanKassa.KassaAPI
{
    public static class KassaApiMethods
    {
        /// <summary>
        /// Writes the serial-number export to export_serials.bin in the process's current working
        /// directory, replacing any earlier file, and returns a one-line report of the size.
        /// </summary>
        public static string do_export_serial()
        {
            StringBuilder sb = new StringBuilder();

            string fileName = "export_serials.bin";

            IntPtr data = IntPtr.Zero;
            ulong size = 0;
            SEApiImpl.exportSerialNumbers(ref data, ref size);
            // The native buffer is read here, before se_free runs, so its contents are taken while
            // that memory is still allocated.
            try
            {
                byte[] array = SEApiImpl.CharStarStarToByteArray(ref data, size);
                File.WriteAllBytes(fileName, array);
                // The reported count is the native size value rather than the array length, so both
                // numbers come from the same call.
                sb.AppendLine(string.Format("file {0} written: {1} bytes.", fileName, size));
            }
            finally
            {
                // Secure Element API Implementation -> allocated memory aus SEApi C++ müssen hier auch freed werden
                SEApiImpl.se_free(ref data);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Follows the same path as do_export_serial but uses the certificate export and the file
        /// export_certs.tar; the native return code is not checked or logged.
        /// </summary>
        public static string do_export_cert()
        {
            StringBuilder sb = new StringBuilder();

            string fileName = "export_certs.tar";

            IntPtr data = IntPtr.Zero;
            ulong size = 0;

            SEApiImpl.exportCertificates(ref data, ref size);
            try
            {
                byte[] array = SEApiImpl.CharStarStarToByteArray(ref data, size);
                File.WriteAllBytes(fileName, array);
                sb.AppendLine(string.Format("file {0} written: {1} bytes.", fileName, size));
            }
            finally
            {
                // Secure Element API Implementation -> allocated memory aus SEApi C++ müssen hier auch freed werden.
                SEApiImpl.se_free(ref data);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Exports the module's whole data set to the path the caller gives, so relative paths
        /// resolve against the current working directory.
        /// </summary>
        public static string export_all(string pPath)
        {
            StringBuilder sb = new StringBuilder();

            string fileName = pPath;
            // Passed unchanged to the native export; its meaning is defined by SEApiImpl, and this
            // method always sends 0.
            Int64 iTimeRange = 0;

            IntPtr exportData = IntPtr.Zero;
            ulong exportDataSize = 0;
            int ret = SEApiImpl.exportData(iTimeRange, ref exportData, ref exportDataSize);
            try
            {
                byte[] exportDataArray = SEApiImpl.CharStarStarToByteArray(ref exportData, exportDataSize);

                // This is the only export whose native return code appears in the report.
                sb.AppendLine(string.Format("ExportData returns: {0}", ret));
                File.WriteAllBytes(fileName, exportDataArray);
                sb.AppendLine(string.Format("file {0} written: {1} bytes.", fileName, exportDataSize));
            }
            finally
            {
                // Secure Element API Implementation -> allocated memory aus SEApi C++ müssen hier auch freed werden
                SEApiImpl.se_free(ref exportData);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Exports data between two instants into a file named after both dates.
        /// </summary>
        public static string export_in_range(DateTime pDtStart, DateTime pDtEnd)
        {
            StringBuilder sb = new StringBuilder();

            // ToLongDateString depends on the current culture and drops the time of day, so the
            // file name can contain spaces or commas, and two calls on the same days with
            // different times write to the same file.
            string strStart = pDtStart.ToLongDateString();
            string strStop = pDtEnd.ToLongDateString();

            string fileName = "exportPeriod_" + strStart + "-" + strStop + ".tar";


            Int64 iTimeRange = 0;

            IntPtr exportData = IntPtr.Zero;
            ulong exportDataSize = 0;

            SEApiImpl.cpp_tm start = new SEApiImpl.cpp_tm();
            SEApiImpl.cpp_tm stop = new SEApiImpl.cpp_tm();

            // The full DateTime values, including their time parts, are converted into the native
            // tm structures, so the filter uses more precision than the file name shows.
            Util.DateTime2cpp_tm(pDtStart, ref start);
            Util.DateTime2cpp_tm(pDtEnd, ref stop);

            // Each line logs the managed value next to its converted form, which lets a reader see
            // how the conversion came out.
            sb.AppendLine(string.Format("export last min - start: {0} -> {1}", pDtStart, Util.cpp_tm2String(start)));
            sb.AppendLine(string.Format("export last min - end  : {0} -> {1}", pDtEnd, Util.cpp_tm2String(stop)));

            SEApiImpl.exportDataFilteredByPeriodOfTime(ref start, ref stop,
                                                       iTimeRange,
                                                       ref exportData, ref exportDataSize);

            try
            {
                byte[] exportDataArray = SEApiImpl.CharStarStarToByteArray(ref exportData, exportDataSize);

                File.WriteAllBytes(fileName, exportDataArray);
                sb.AppendLine(string.Format("file {0} written: {1} bytes.", fileName, exportDataSize));
            }
            finally
            {
                // Secure Element API Implementation -> allocated memory aus SEApi C++ müssen hier auch freed werden
                SEApiImpl.se_free(ref exportData);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Exports one transaction into export_transaction_N.tar, where N is the given number; for
        /// example, 42 gives export_transaction_42.tar.
        /// </summary>
        public static string export_single_tn(ulong pTransactionNumber)
        {
            StringBuilder sb = new StringBuilder();

            IntPtr exportData = IntPtr.Zero;
            ulong exportDataSize = 0;

            string fileName = string.Format("export_transaction_{0}.tar", pTransactionNumber);

            SEApiImpl.exportDataFilteredByTransactionNumber(pTransactionNumber,
                                                            ref exportData, ref exportDataSize);
            try
            {
                byte[] exportDataArray = SEApiImpl.CharStarStarToByteArray(ref exportData, exportDataSize);
                File.WriteAllBytes(fileName, exportDataArray);
                sb.AppendLine(string.Format("file {0} written: {1} bytes.", fileName, exportDataSize));
            }
            finally
            {
                // Secure Element API Implementation -> allocated memory aus SEApi C++ müssen hier auch freed werden
                SEApiImpl.se_free(ref exportData);
            }
            return sb.ToString();
        }


        /// <summary>
        /// Builds a receipt from five tax values and the payment items, then signs its formatted
        /// text as one transaction. The returned log holds the receipt text followed by the
        /// transaction log, and the transaction number is passed out to the caller.
        /// </summary>
        public static string do_receipt(out ulong pTransactionNumber, int pTax1, int pTax2, int pTax3, int pTax4, int pTax5, string pProcessTypeString, string pClientIdString, int pTseId, List<PaymentItem> pPaymentItems)
        {
            StringBuilder sb = new StringBuilder();

            // The formatted receipt text becomes the process data that is sent to the module and
            // signed.
            string processDataString = CreateReceipt(pTax1, pTax2, pTax3, pTax4, pTax5, pPaymentItems).getFormatedReceipt();
            sb.AppendLine(processDataString);

            pTransactionNumber = 0;

            // pTseId is an int here and widens implicitly to the long parameter of
            // MakeTransaction.
            string Result = MakeTransaction(pTseId, pClientIdString, pProcessTypeString, processDataString, out pTransactionNumber);
            sb.AppendLine(Result);


            return sb.ToString();
        }

        /// <summary>
        /// Payments are added in list order, so the receipt lists them in that order; an empty list
        /// gives a receipt that holds only the five tax values.
        /// </summary>
        private static Receipt CreateReceipt(int pTax1, int pTax2, int pTax3, int pTax4, int pTax5, List<PaymentItem> pPaymentItems)
        {
            Receipt receipt = new Receipt(pTax1, pTax2, pTax3, pTax4, pTax5);

            foreach (PaymentItem item in pPaymentItems)
            {
                receipt.addPayment(item.Amount, item.Bar, item.Currency);
            }

            return receipt;
        }

        /// <summary>
        /// Runs startTransaction and then finishTransaction with the same client ID, process data
        /// and process type, and logs each step's return code, signature counter, transaction
        /// number and signature. The transaction number that start returns is the one passed to
        /// finish. Both calls always run, because neither result is checked.
        /// </summary>
        public static string MakeTransaction(long pTseId, string pClientIdString, string pProcessTypeString, string pProcessDataString, out ulong pTransactionNumber)
        {
            StringBuilder sb = new StringBuilder();

            //as defined by API
            byte[] clientId = System.Text.Encoding.UTF8.GetBytes(pClientIdString);
            byte[] processData = System.Text.Encoding.UTF8.GetBytes(pProcessDataString);
            byte[] processType = System.Text.Encoding.UTF8.GetBytes(pProcessTypeString);
            // Additional external data is always an empty array, so its length argument is 0.
            byte[] additionalExternalData = System.Text.Encoding.UTF8.GetBytes("");

            //Receipt------------------------------
            ulong signatureCounter = 0;
            SEApiImpl.cpp_tm logTime = new SEApiImpl.cpp_tm();
            pTransactionNumber = 0;
            IntPtr serialNumber = IntPtr.Zero;
            ulong serialNumberSize = 0;
            IntPtr signatureValue = IntPtr.Zero;
            ulong signatureValueSize = 0;

            //Ausgabe-------------------------------
            sb.AppendLine("*******Start transaction: " + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt") + " ********");
            int result = SEApiImpl.startTransaction(clientId, (ulong)clientId.Length,
                                                    processData, (ulong)processData.Length,
                                                    processType, (ulong)processType.Length,
                                                    additionalExternalData, (ulong)additionalExternalData.Length,
                                                    ref pTransactionNumber,
                                                    ref logTime,
                                                    ref serialNumber, ref serialNumberSize,
                                                    ref signatureCounter,
                                                    ref signatureValue, ref signatureValueSize);

            sb.AppendLine(string.Format("startTransaction returns: {0}", result));
            sb.AppendLine(string.Format("signatureCounter: {0}", signatureCounter));
            sb.AppendLine(string.Format("pTransactionNumber: {0}", pTransactionNumber));
            // The signature bytes are logged as Base64 and the serial number as an integer.
            sb.AppendLine(string.Format("\nsignatureValue: {0}", SEApiImpl.CharStarStarToB64String(ref signatureValue, signatureValueSize)));
            sb.AppendLine(string.Format("\nserialNumber: {0}", SEApiImpl.CharStarStarToInt(ref serialNumber, serialNumberSize)));

            // Secure Element API Implementation -> allocated memory aus SEApi C++ müssen hier auch freed werden
            SEApiImpl.se_free(ref signatureValue);
            SEApiImpl.se_free(ref serialNumber);

            sb.AppendLine("********Start transaction end: " + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt") + "********");


            sb.AppendLine("*******Finish transaction: " + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt") + " *******");

            // logTime still holds the value written by startTransaction when it is passed again
            // here by reference.
            result = SEApiImpl.finishTransaction(clientId, (ulong)clientId.Length,
                                                 pTransactionNumber,
                                                 processData, (ulong)processData.Length,
                                                 processType, (ulong)processType.Length,
                                                 additionalExternalData, (ulong)additionalExternalData.Length,
                                                 ref logTime,
                                                 ref signatureValue, ref signatureValueSize,
                                                 ref signatureCounter);

            sb.AppendLine(string.Format("finishTransaction returns: {0}", result));
            sb.AppendLine(string.Format("signatureCounter: {0}", signatureCounter));
            sb.AppendLine(string.Format("pTransactionNumber: {0}", pTransactionNumber));
            sb.AppendLine(string.Format("\nsignatureValue: {0}", SEApiImpl.CharStarStarToB64String(ref signatureValue, signatureValueSize)));

            sb.AppendLine("******Finish transaction end: " + System.DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt") + "*******");

            // Secure Element API Implementation -> allocated memory aus SEApi C++ müssen hier auch freed werden
            SEApiImpl.se_free(ref signatureValue);


            return sb.ToString();
        }

        /// <summary>
        /// Reads the module's client and transaction limits, its current counts and its supported
        /// update variants, and returns them as text. The return codes of the five queries are
        /// ignored.
        /// </summary>
        public static string read_params()
        {
            StringBuilder sb = new StringBuilder();

            ulong maxNumberClients = 0, currentNumberClients = 0, maxNumberTransactions = 0, currentNumberTransactions = 0;

            // The variable starts as signedUpdate, so that value is reported whenever the query
            // leaves uv unchanged.
            SEApiImpl.UpdateVariants uv = SEApiImpl.UpdateVariants.signedUpdate;

            SEApiImpl.getMaxNumberOfClients(ref maxNumberClients);
            SEApiImpl.getCurrentNumberOfClients(ref currentNumberClients);
            SEApiImpl.getMaxNumberOfTransactions(ref maxNumberTransactions);
            SEApiImpl.getCurrentNumberOfTransactions(ref currentNumberTransactions);
            SEApiImpl.getSupportedTransactionUpdateVariants(ref uv);

            sb.AppendLine(string.Format( "maxNumberClients: {0}", maxNumberClients));
            sb.AppendLine(string.Format("currentNumberClients: {0}", currentNumberClients));
            sb.AppendLine(string.Format("maxNumberTransactions: {0}", maxNumberTransactions)); ;
            sb.AppendLine(string.Format("currentNumberTransactions: {0}", currentNumberTransactions));
            // Append, not AppendLine, keeps the variant name on the same line; the AppendLine
            // after the switch ends that line.
            sb.Append(string.Format("getSupportedTransactionUpdateVariants: "));
            switch (uv)
            {
                case SEApiImpl.UpdateVariants.signedAndUnsignedUpdate:
                    sb.Append("signedAndUnsignedUpdate");
                    break;
                case SEApiImpl.UpdateVariants.signedUpdate:
                    sb.Append("signedUpdate");
                    break;
                case SEApiImpl.UpdateVariants.unsignedUpdate:
                    sb.Append("unsignedUpdate");
                    break;
                // A value outside the three known variants appends nothing, so the line ends right
                // after the colon.
                default:
                    break;
            }
            sb.AppendLine();
            return sb.ToString();
        }
    }
}
