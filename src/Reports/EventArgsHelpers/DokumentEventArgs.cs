/*
 * Carries one DAL.Dokument as the payload of a plain event, set by whoever raises it.
 */
namespace SelteFen.Reports.EventArgsHelpers;

/// <summary>
///     Wird für Windows verwendet, als Übergabeobjekt zwischen Listview und Child-Control.
/// </summary>
public class DokumentEventArgs : System.EventArgs
{
    public DAL.Dokument Dokument { get; set; }
}
