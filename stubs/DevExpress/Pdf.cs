// Stand-in for DevExpress.Pdf (DevExpress is not served by any package registry): a PDF document
// processor that the program uses to read the files attached to a PDF (ZUGFeRD / Factur-X XML).
using System;
using System.Collections.Generic;

namespace DevExpress.Pdf
{
    public class PdfFileAttachment
    {
        public string FileName { get; internal set; }
        public byte[] Data { get; internal set; }
    }

    public class PdfDocument
    {
        public IEnumerable<PdfFileAttachment> FileAttachments { get; internal set; } = new List<PdfFileAttachment>();
    }

    public class PdfDocumentProcessor : IDisposable
    {
        public PdfDocument Document { get; private set; }

        public void LoadDocument(string path)
        {
            Document = new PdfDocument();
        }

        public void Dispose() { }
    }
}
