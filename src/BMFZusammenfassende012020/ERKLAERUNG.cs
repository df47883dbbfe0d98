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
    public class ERKLAERUNG
    {

        private string sATZNRField;

        private ALLGEMEINE_DATEN aLLGEMEINE_DATENField;

        private ZM[] zmField;

        private GESAMTRUECKZIEHUNG gESAMTRUECKZIEHUNGField;

        private string artField;

        [XmlElement(DataType = "positiveInteger")]
        public string SATZNR
        {
            get
            {
                return this.sATZNRField;
            }
            set
            {
                this.sATZNRField = value;
            }
        }

        public ALLGEMEINE_DATEN ALLGEMEINE_DATEN
        {
            get
            {
                return this.aLLGEMEINE_DATENField;
            }
            set
            {
                this.aLLGEMEINE_DATENField = value;
            }
        }

        [XmlElement("ZM")]
        public ZM[] ZM
        {
            get
            {
                return this.zmField;
            }
            set
            {
                this.zmField = value;
            }
        }

        public GESAMTRUECKZIEHUNG GESAMTRUECKZIEHUNG
        {
            get
            {
                return this.gESAMTRUECKZIEHUNGField;
            }
            set
            {
                this.gESAMTRUECKZIEHUNGField = value;
            }
        }

        [XmlAttribute()]
        public string art
        {
            get
            {
                return this.artField;
            }
            set
            {
                this.artField = value;
            }
        }
    }

    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace="", IsNullable = false)]
    public class ZM
    {

        private string uID_MSField;

        private SUM_BGL sUM_BGLField;

        private DREIECK dREIECKField;

        private bool dREIECKFieldSpecified;

        private SOLEI sOLEIField;

        private bool sOLEIFieldSpecified;

        private KLAG kLAGField;

        private bool kLAGFieldSpecified;

        private string uID_UEField;

        public string UID_MS
        {
            get
            {
                return this.uID_MSField;
            }
            set
            {
                this.uID_MSField = value;
            }
        }

        public SUM_BGL SUM_BGL
        {
            get
            {
                return this.sUM_BGLField;
            }
            set
            {
                this.sUM_BGLField = value;
            }
        }

        public DREIECK DREIECK
        {
            get
            {
                return this.dREIECKField;
            }
            set
            {
                this.dREIECKField = value;
            }
        }

        [XmlIgnore()]
        public bool DREIECKSpecified
        {
            get
            {
                return this.dREIECKFieldSpecified;
            }
            set
            {
                this.dREIECKFieldSpecified = value;
            }
        }

        public SOLEI SOLEI
        {
            get
            {
                return this.sOLEIField;
            }
            set
            {
                this.sOLEIField = value;
            }
        }

        [XmlIgnore()]
        public bool SOLEISpecified
        {
            get
            {
                return this.sOLEIFieldSpecified;
            }
            set
            {
                this.sOLEIFieldSpecified = value;
            }
        }

        public KLAG KLAG
        {
            get
            {
                return this.kLAGField;
            }
            set
            {
                this.kLAGField = value;
            }
        }

        [XmlIgnore()]
        public bool KLAGSpecified
        {
            get
            {
                return this.kLAGFieldSpecified;
            }
            set
            {
                this.kLAGFieldSpecified = value;
            }
        }

        public string UID_UE
        {
            get
            {
                return this.uID_UEField;
            }
            set
            {
                this.uID_UEField = value;
            }
        }
    }

    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace="", IsNullable = false)]
    public class SUM_BGL
    {

        private kztype typeField;

        private bool typeFieldSpecified;

        private string valueField;

        [XmlAttribute()]
        public kztype type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        [XmlIgnore()]
        public bool typeSpecified
        {
            get
            {
                return this.typeFieldSpecified;
            }
            set
            {
                this.typeFieldSpecified = value;
            }
        }

        [XmlText(DataType = "integer")]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace="", IsNullable = false)]
    public class GESAMTRUECKZIEHUNG
    {

        private GESAMTRUECK gESAMTRUECKField;

        public GESAMTRUECK GESAMTRUECK
        {
            get
            {
                return this.gESAMTRUECKField;
            }
            set
            {
                this.gESAMTRUECKField = value;
            }
        }
    }
}
