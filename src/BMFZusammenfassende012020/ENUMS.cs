/*
 * The enumerations of the BMF schema for the summary declaration (Zusammenfassende Meldung,
 * version 01/2020) that the element classes beside this file use, with the values the schema
 * allows.
 */
namespace SelteFen.BMFZusammenfassende012020
{
    using System;
    using System.Xml.Serialization;

    /// <summary>
    /// Each enum here has a single member, so an element of this type can hold only that one value;
    /// without an XmlEnum attribute the serializer writes the member name itself, here FASTNR.
    /// </summary>
    [Serializable()]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public enum ART_IDENTIFIKATIONSBEGRIFF
    {
        FASTNR,
    }

    [Serializable()]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public enum ANBRINGEN
    {
        U13,
    }

    /// <summary>
    /// Unlike the anonymous types above, this is a named XML type in the empty namespace and has no
    /// XmlRoot attribute.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "")]
    public enum datumtype
    {
        datum,
    }

    [Serializable()]
    [XmlType(Namespace = "")]
    public enum uhrzeittype
    {
        uhrzeit,
    }

    [Serializable()]
    [XmlType(Namespace = "")]
    public enum jahrmonattype
    {
        jahrmonat,
    }

    [Serializable()]
    [XmlType(Namespace = "")]
    public enum kztype
    {
        kz,
    }

    /// <summary>Dreiecksgeschäft</summary>
    [Serializable()]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public enum DREIECK
    {
        /// <summary>
        /// A C# identifier cannot start with a digit, so XmlEnum maps Item1 to the text "1" for
        /// both writing and reading; SOLEI and KLAG below follow the same pattern.
        /// </summary>
        [XmlEnum("1")]
        Item1,
    }

    /// <summary>Sonstige Leistung</summary>
    [Serializable()]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public enum SOLEI
    {
        [XmlEnum("1")]
        Item1,
    }

    /// <summary>Konsignationslager</summary>
    [Serializable()]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public enum KLAG
    {
        [XmlEnum("1")]
        Item1,
    }

    /// <summary>Rückziehung der gesamten Meldung</summary>
    [Serializable()]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public enum GESAMTRUECK
    {
        /// <summary>
        /// With no XmlEnum attribute, J is written and read as the letter J.
        /// </summary>
        J,
    }
}
