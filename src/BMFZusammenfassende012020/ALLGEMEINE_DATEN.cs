namespace SelteFen.BMFZusammenfassende012020
{
    using System;
    using System.Xml.Serialization;


    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ALLGEMEINE_DATEN
    {

        private ANBRINGEN aNBRINGENField;

        private ZRVON zRVONField;

        private ZRBIS zRBISField;

        private string fASTNRField;

        private string kUNDENINFOField;

        public ANBRINGEN ANBRINGEN
        {
            get
            {
                return this.aNBRINGENField;
            }
            set
            {
                this.aNBRINGENField = value;
            }
        }

        public ZRVON ZRVON
        {
            get
            {
                return this.zRVONField;
            }
            set
            {
                this.zRVONField = value;
            }
        }

        public ZRBIS ZRBIS
        {
            get
            {
                return this.zRBISField;
            }
            set
            {
                this.zRBISField = value;
            }
        }

        [XmlElement(DataType = "positiveInteger")]
        public string FASTNR
        {
            get
            {
                return this.fASTNRField;
            }
            set
            {
                this.fASTNRField = value;
            }
        }

        public string KUNDENINFO
        {
            get
            {
                return this.kUNDENINFOField;
            }
            set
            {
                this.kUNDENINFOField = value;
            }
        }
    }

    [Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ZRVON
    {

        private jahrmonattype typeField;

        private string valueField;

        [XmlAttribute()]
        public jahrmonattype type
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

        [XmlText(DataType = "gYearMonth")]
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
    public class ZRBIS
    {

        private jahrmonattype typeField;

        private string valueField;

        [XmlAttribute()]
        public jahrmonattype type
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

        [XmlText(DataType = "gYearMonth")]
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
}
