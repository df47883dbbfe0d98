/*
 * The rest of the program's proxy for the EU VIES checkVat SOAP service (VAT number check),
 * beside its enum and delegates in SelteFen.cs: the service class with the checkVat call that
 * Helpers.CheckUid makes, over the framework's SoapHttpClientProtocol, and the event-argument
 * classes the delegates name. The global using lets Helpers.cs, which does not import this
 * namespace, reach the service.
 */
global using EuVatChecker;

namespace EuVatChecker {
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [WebServiceBinding(Name = "checkVatBinding", Namespace = "urn:ec.europa.eu:taxud:vies:services:checkVat")]
    public class checkVatService : SoapHttpClientProtocol {

        public checkVatService() {
            Url = "https://ec.europa.eu/taxation_customs/vies/services/checkVatService";
        }

        /// <summary>
        /// Asks VIES whether the number is valid; the service answers with the date of the
        /// request and, where the member state gives them, the registered name and address.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = "urn:ec.europa.eu:taxud:vies:services:checkVat:types", ResponseNamespace = "urn:ec.europa.eu:taxud:vies:services:checkVat:types", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("requestDate", DataType = "date")]
        public DateTime checkVat(ref string countryCode, ref string vatNumber, out bool valid, [XmlElement(IsNullable = true)] out string name, [XmlElement(IsNullable = true)] out string address) {
            var results = Invoke("checkVat", new object[] { countryCode, vatNumber });
            countryCode = (string)results[1];
            vatNumber = (string)results[2];
            valid = (bool)results[3];
            name = (string)results[4];
            address = (string)results[5];
            return (DateTime)results[0];
        }
    }

    public class checkVatCompletedEventArgs : AsyncCompletedEventArgs {
        internal checkVatCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }

    public class checkVatApproxCompletedEventArgs : AsyncCompletedEventArgs {
        internal checkVatApproxCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState) {
        }
    }
}
