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
    public class UHRZEIT_ERSTELLUNG
    {

        private uhrzeittype typeField;
        private System.DateTime valueField;

        [XmlAttribute()]
        public uhrzeittype type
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

        [XmlText(DataType = "time")]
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
