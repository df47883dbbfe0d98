/*
 * The number of an enum value, as Dokument.Typ and Dokument.Status store it.
 */
using System;

namespace SelteFen.Konfig;

public static class EnumExtensions
{
    public static int GetIntValue(this Enum pValue)
    {
        return Convert.ToInt32(pValue);
    }
}
