namespace SelteFen.BMFZusammenfassende012020
{
    using System;
    using System.Xml.Serialization;

    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace="", IsNullable = false)]
    public class ERKLAERUNGS_UEBERMITTLUNG
    {

        private INFO_DATEN iNFO_DATENField;

        private ERKLAERUNG[] eRKLAERUNGField;

        public INFO_DATEN INFO_DATEN
        {
            get
            {
                return this.iNFO_DATENField;
            }
            set
            {
                this.iNFO_DATENField = value;
            }
        }

        [XmlElement("ERKLAERUNG")]
        public ERKLAERUNG[] ERKLAERUNG
        {
            get
            {
                return this.eRKLAERUNGField;
            }
            set
            {
                this.eRKLAERUNGField = value;
            }
        }
    }

    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace="", IsNullable = false)]
    public class INFO_DATEN
    {

        private ART_IDENTIFIKATIONSBEGRIFF aRT_IDENTIFIKATIONSBEGRIFFField;

        private string iDENTIFIKATIONSBEGRIFFField;

        private string pAKET_NRField;

        private DATUM_ERSTELLUNG dATUM_ERSTELLUNGField;

        private UHRZEIT_ERSTELLUNG uHRZEIT_ERSTELLUNGField;

        private string aNZAHL_ERKLAERUNGENField;

        public ART_IDENTIFIKATIONSBEGRIFF ART_IDENTIFIKATIONSBEGRIFF
        {
            get
            {
                return this.aRT_IDENTIFIKATIONSBEGRIFFField;
            }
            set
            {
                this.aRT_IDENTIFIKATIONSBEGRIFFField = value;
            }
        }

        [XmlElement(DataType = "positiveInteger")]
        public string IDENTIFIKATIONSBEGRIFF
        {
            get
            {
                return this.iDENTIFIKATIONSBEGRIFFField;
            }
            set
            {
                this.iDENTIFIKATIONSBEGRIFFField = value;
            }
        }

        [XmlElement(DataType = "positiveInteger")]
        public string PAKET_NR
        {
            get
            {
                return this.pAKET_NRField;
            }
            set
            {
                this.pAKET_NRField = value;
            }
        }

        public DATUM_ERSTELLUNG DATUM_ERSTELLUNG
        {
            get
            {
                return this.dATUM_ERSTELLUNGField;
            }
            set
            {
                this.dATUM_ERSTELLUNGField = value;
            }
        }

        public UHRZEIT_ERSTELLUNG UHRZEIT_ERSTELLUNG
        {
            get
            {
                return this.uHRZEIT_ERSTELLUNGField;
            }
            set
            {
                this.uHRZEIT_ERSTELLUNGField = value;
            }
        }

        [XmlElement(DataType = "positiveInteger")]
        public string ANZAHL_ERKLAERUNGEN
        {
            get
            {
                return this.aNZAHL_ERKLAERUNGENField;
            }
            set
            {
                this.aNZAHL_ERKLAERUNGENField = value;
            }
        }
    }
}
