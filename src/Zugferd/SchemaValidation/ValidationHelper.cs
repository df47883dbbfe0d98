/*
 * Runs the validation style sheets of the e-invoice import: the schema's rules turn the invoice
 * into a validation report, and a second sheet turns the report into text. Relative paths are
 * taken from the working directory, the output file is overwritten. The transforms run with the
 * framework's XSLT processor (XSLT 1.0, document() and embedded scripts off).
 */
using System.Xml;
using System.Xml.Xsl;

namespace SelteFen.Zugferd.SchemaValidation
{
    public class ValidationHelper
    {
        public void SaxonXslt(string pInputXml, string pXslt, string pOutputFile)
        {
            var vTransform = new XslCompiledTransform();
            vTransform.Load(pXslt, XsltSettings.Default, new XmlUrlResolver());
            vTransform.Transform(pInputXml, pOutputFile);
        }
    }
}
