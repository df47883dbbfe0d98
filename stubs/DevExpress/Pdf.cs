// Stand-in for DevExpress.Pdf (DevExpress is not served by any package registry): the document
// processor that the program uses to read the files attached to a PDF (the ZUGFeRD / Factur-X /
// XRechnung XML of an e-invoice). Reading is handed on to the PdfPig package.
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
        public IEnumerable<PdfFileAttachment> FileAttachments { get; internal set; }
    }

    public class PdfDocumentProcessor : IDisposable
    {
        public PdfDocument Document { get; private set; }

        /// <summary>Reads the PDF file and its embedded files.</summary>
        public void LoadDocument(string path)
        {
            var vAttachments = new List<PdfFileAttachment>();
            using (var vPdf = UglyToad.PdfPig.PdfDocument.Open(path))
            {
                if (vPdf.Advanced.TryGetEmbeddedFiles(out var vFiles))
                {
                    foreach (var vFile in vFiles)
                    {
                        var vName = string.IsNullOrEmpty(vFile.FileSpecification) ? vFile.Name : vFile.FileSpecification;
                        vAttachments.Add(new PdfFileAttachment { FileName = vName, Data = vFile.Bytes.ToArray() });
                    }
                }
            }

            Document = new PdfDocument { FileAttachments = vAttachments };
        }

        public void Dispose() { }
    }
}
