/*
 * The editions of the program. Normal is the value before any licence has been checked and the
 * one VersionSettings keeps when the licence names no edition; App then opens the start or
 * demo-expired window instead of the main window.
 */
namespace SelteFen.AppDataSettings
{
    public enum VersionCodes
    {
        Normal,
        None,
        Demo,
        TRIAL,
        Standard,
        Premium,
        Ultimate
    }
}
