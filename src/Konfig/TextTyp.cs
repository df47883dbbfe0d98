/*
 * The names under which the screens pick document texts by DokText.TextTyp. They are the values
 * of DAL.DokumentTextTyp: the e-mail text, and the extra text that also carries the payment terms.
 */
namespace SelteFen.Konfig
{
    public enum TextTyp
    {
        ExtraText = DAL.DokumentTextTyp.Extratext,
        Zahlungsbedingungen = DAL.DokumentTextTyp.Extratext,
        DokEMailText = DAL.DokumentTextTyp.EMail
    }
}
