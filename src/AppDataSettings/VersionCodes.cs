/*
 * The editions of the program. Demo, the evaluation licence CheckFeatures names, is the same value
 * as Normal, the value before any licence has been checked and the one VersionSettings keeps when
 * the licence names no edition; App then opens the first-run setup, the start or the
 * demo-expired window instead of the main window.
 */
namespace SelteFen.AppDataSettings
{
    public enum VersionCodes
    {
        Demo,
        Normal = Demo,
        None,
        TRIAL,
        Standard,
        Premium,
        Ultimate
    }
}
