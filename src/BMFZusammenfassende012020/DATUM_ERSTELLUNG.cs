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
    public class DATUM_ERSTELLUNG
    {

        private datumtype typeField;

        private System.DateTime valueField;

        [XmlAttribute()]
        public datumtype type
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

        [XmlText(DataType = "date")]
        public System.DateTime Value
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
