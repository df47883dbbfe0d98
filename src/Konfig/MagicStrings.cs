/*
 * Account numbers of the chart of accounts that the balance report of the expense screen sorts
 * a booking's counter account (GKonto) into its report groups by.
 */
namespace SelteFen.Konfig;

/// <summary>
/// All values are strings, not numbers, so each keeps the exact digits of its account number.
/// </summary>
public static class MagicStrings
{
    /// <summary>
    /// Each name repeats its number, so a new account must be added with its name and value
    /// matching, or callers comparing by name will find the wrong account.
    /// </summary>
    public const string BuchungGKonto4001 = "4001";
    public const string BuchungGKonto4190 = "4190";
    public const string BuchungGKonto4400 = "4400";
    public const string BuchungGKonto4500 = "4500";
    public const string BuchungGKonto4510 = "4510";
    public const string BuchungGKonto4520 = "4520";
    public const string BuchungGKonto4600 = "4600";
    public const string BuchungGKonto4670 = "4670";
    /// <summary>
    /// Being const, each value is compiled into the code that uses it; a changed number only takes
    /// effect in callers that are rebuilt.
    /// </summary>
    public const string BuchungGKonto6000 = "6000";
    public const string BuchungGKonto6020 = "6020";
    public const string BuchungGKonto6021 = "6021";
    public const string BuchungGKonto6022 = "6022";
    public const string BuchungGKonto6023 = "6023";
    public const string BuchungGKonto6024 = "6024";
    public const string BuchungGKonto6025 = "6025";
    public const string BuchungGKonto6026 = "6026";
    public const string BuchungGKonto6027 = "6027";
    public const string BuchungGKonto6030 = "6030";
    public const string BuchungGKonto6031 = "6031";
    public const string BuchungGKonto6040 = "6040";
    public const string BuchungGKonto6046 = "6046";
    public const string BuchungGKonto6050 = "6050";
    public const string BuchungGKonto6200 = "6200";
    public const string BuchungGKonto6202 = "6202";
    public const string BuchungGKonto6205 = "6205";
    public const string BuchungGKonto6210 = "6210";
    public const string BuchungGKonto6220 = "6220";
    public const string BuchungGKonto6224 = "6224";
    public const string BuchungGKonto6240 = "6240";
    public const string BuchungGKonto6244 = "6244";
    public const string BuchungGKonto6301 = "6301";
    public const string BuchungGKonto6303 = "6303";
    public const string BuchungGKonto6305 = "6305";
    public const string BuchungGKonto6306 = "6306";
    public const string BuchungGKonto6310 = "6310";
    public const string BuchungGKonto6315 = "6315";
    public const string BuchungGKonto6319 = "6319";
    public const string BuchungGKonto6320 = "6320";
    public const string BuchungGKonto6336 = "6336";
    public const string BuchungGKonto6390 = "6390";
    public const string BuchungGKonto6400 = "6400";
    public const string BuchungGKonto6420 = "6420";
    public const string BuchungGKonto6430 = "6430";
    public const string BuchungGKonto6435 = "6435";
    public const string BuchungGKonto6440 = "6440";
    public const string BuchungGKonto6450 = "6450";
    public const string BuchungGKonto6468 = "6468";
    public const string BuchungGKonto6470 = "6470";
    public const string BuchungGKonto6530 = "6530";
    public const string BuchungGKonto6535 = "6535";
    public const string BuchungGKonto6640 = "6640";
    public const string BuchungGKonto6750 = "6750";
    public const string BuchungGKonto6780 = "6780";
    public const string BuchungGKonto6831 = "6831";
    public const string BuchungGKonto6832 = "6832";
    public const string BuchungGKonto6842 = "6842";
    public const string BuchungGKonto6845 = "6845";
    public const string BuchungGKonto6849 = "6849";
    public const string BuchungGKonto6850 = "6850";
    public const string BuchungGKonto6854 = "6854";
    public const string BuchungGKonto6930 = "6930";
    public const string BuchungGKonto6994 = "6994";
    public const string BuchungGKonto6998 = "6998";
    public const string BuchungGKonto7510 = "7510";
    /// <summary>
    /// Only these 65 numbers have constants here; the gaps between them carry no meaning in this
    /// class.
    /// </summary>
    public const string BuchungGKonto8400 = "8400";
}
