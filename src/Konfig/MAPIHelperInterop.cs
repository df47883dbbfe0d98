/*
 * Hands an e-mail to the user's mail program through Simple MAPI (MAPISendMail in MAPI32.DLL):
 * MapiMailMessage collects subject, body, recipients and attached files, and ShowDialog opens the
 * mail program's compose window with them on a thread of its own, so the caller's window stays
 * responsive. The recipients are marshalled by RecipientCollection (MapiMailMessage.cs).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using MessageBox = SelteFen.Windows.MessageBox;

namespace SelteFen.Konfig
{
    /// <summary>
    /// Kind of a recipient; the values are the MAPI recipient classes.
    /// </summary>
    public enum RecipientType
    {
        /// <summary>
        /// MAPI reads these numbers as a recipient's class (the RecipientClass field of
        /// MapiRecipDesc), so renumbering them would move recipients between To, CC and BCC.
        /// </summary>
        To = 1,
        CC = 2,
        BCC = 3
    }

    /// <summary>
    /// An e-mail opened in the user's mail program.
    /// </summary>
    public class MapiMailMessage
    {
        public MapiMailMessage(string pSubject)
        {
            Subject = pSubject;
        }

        public MapiMailMessage(string pSubject, string pBody)
        {
            Subject = pSubject;
            Body = pBody;
        }

        public string Subject { get; set; }

        public string Body { get; set; }

        /// <summary>
        /// Created once and never replaced; its Count becomes the message's RecipientCount in Send.
        /// </summary>
        public RecipientCollection Recipients { get; } = new RecipientCollection();

        /// <summary>
        /// Paths of the files to attach.
        /// </summary>
        public List<string> Files { get; } = new List<string>();

        /// <summary>
        /// Opens the compose window of the mail program and returns at once.
        /// </summary>
        public void ShowDialog()
        {
            // The background flag keeps this thread from holding the process open after the
            // program closes. ShowDialog returns before the mail program has opened, so the caller
            // never learns the outcome; Send reports failures itself.
            var vThread = new Thread(Send) { IsBackground = true };
            // The compose window needs a single-threaded apartment, and the apartment must be set
            // before Start.
            vThread.SetApartmentState(ApartmentState.STA);
            vThread.Start();
        }

        private void Send()
        {
            var vMessage = new MAPIHelperInterop.MapiMessage { Subject = Subject, NoteText = Body };
            // Obtained before the try so that the finally can dispose it.
            var vRecipients = Recipients.GetInteropRepresentation();
            // Stays zero until AllocFiles returns, so FreeFiles has nothing to release if the try
            // fails earlier.
            var vFiles = IntPtr.Zero;

            try
            {
                vMessage.Recipients = vRecipients.Handle;
                vMessage.RecipientCount = Recipients.Count;
                vFiles = AllocFiles(out var vFileCount);
                vMessage.Files = vFiles;
                vMessage.FileCount = vFileCount;

                // Passes no session and no parent window. MAPI_LOGON_UI lets the mail program ask
                // for a logon, and MAPI_DIALOG opens the compose window instead of sending at
                // once.
                var vResult = MAPIHelperInterop.MAPISendMail(IntPtr.Zero, IntPtr.Zero, vMessage,
                    MAPIHelperInterop.MAPI_LOGON_UI | MAPIHelperInterop.MAPI_DIALOG, 0);

                // The user closing the compose window (MAPI_USER_ABORT, 1) counts as normal; any
                // other non-zero code is logged and shown.
                if (vResult != MAPIHelperInterop.SUCCESS_SUCCESS && vResult != MAPIHelperInterop.MAPI_USER_ABORT)
                {
                    Common.WriteToLogfile("MAPISendMail Fehler " + vResult);
                    MessageBox.ShowError("Das E-Mail-Programm konnte nicht geöffnet werden (MAPI-Fehler " + vResult + ").");
                }
            }
            catch (Exception ex)
            {
                ex.HandleException(true);
            }
            finally
            {
                vRecipients.Dispose();
                // Uses the count stored in the message; it is set right after the block is
                // assigned, so the two always match.
                FreeFiles(vFiles, vMessage.FileCount);
            }
        }

        /// <summary>
        /// Builds one unmanaged block of consecutive MapiFileDesc entries, which Send must release
        /// with FreeFiles. With no files it returns a zero pointer and a count of 0.
        /// </summary>
        private IntPtr AllocFiles(out int pCount)
        {
            pCount = Files.Count;
            if (pCount == 0)
                return IntPtr.Zero;

            var vSize = Marshal.SizeOf(typeof(MAPIHelperInterop.MapiFileDesc));
            // For example, 3 files take 3 × the size of a MapiFileDesc in bytes, laid out back to
            // back.
            var vHandle = Marshal.AllocHGlobal(pCount * vSize);
            var vPtr = vHandle;
            foreach (var vFile in Files)
            {
                // A Position of -1 keeps the attachment out of the body text; FileName is the name
                // the mail program shows.
                var vDesc = new MAPIHelperInterop.MapiFileDesc { Position = -1, PathName = vFile, FileName = Path.GetFileName(vFile) };
                // Copies the path strings into unmanaged ANSI memory. The false is correct because
                // the block is fresh and holds nothing to free.
                Marshal.StructureToPtr(vDesc, vPtr, false);
                vPtr += vSize;
            }

            return vHandle;
        }

        private static void FreeFiles(IntPtr pHandle, int pCount)
        {
            if (pHandle == IntPtr.Zero)
                return;

            var vType = typeof(MAPIHelperInterop.MapiFileDesc);
            var vSize = Marshal.SizeOf(vType);
            var vPtr = pHandle;
            for (var i = 0; i < pCount; i++)
            {
                // Frees the strings that StructureToPtr copied; this must run before FreeHGlobal,
                // or those strings are lost.
                Marshal.DestroyStructure(vPtr, vType);
                vPtr += vSize;
            }

            Marshal.FreeHGlobal(pHandle);
        }
    }

    /// <summary>
    /// The Simple MAPI declarations.
    /// </summary>
    internal static class MAPIHelperInterop
    {
        public const int SUCCESS_SUCCESS = 0;
        public const int MAPI_USER_ABORT = 1;
        public const int MAPI_LOGON_UI = 0x00000001;
        public const int MAPI_DIALOG = 0x00000008;

        /// <summary>
        /// A class, so the message is passed to MAPISendMail by reference. The field order and the
        /// Ansi charset mirror the native layout, and reordering a field breaks the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public class MapiMessage
        {
            public int Reserved;
            public string Subject;
            public string NoteText;
            public string MessageType;
            public string DateReceived;
            public string ConversationID;
            public int Flags;
            public IntPtr Originator;
            public int RecipientCount;
            public IntPtr Recipients;
            public int FileCount;
            public IntPtr Files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MapiRecipDesc
        {
            public int Reserved;
            public int RecipientClass;
            public string Name;
            public string Address;
            public int EIDSize;
            public IntPtr EntryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MapiFileDesc
        {
            public int Reserved;
            public int Flags;
            public int Position;
            public string PathName;
            public string FileName;
            public IntPtr FileType;
        }

        /// <summary>
        /// Strings go to the mail program in the ANSI code page.
        /// </summary>
        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        public static extern int MAPISendMail(IntPtr pSession, IntPtr pUiParam, MapiMessage pMessage, int pFlags, int pReserved);
    }
}
