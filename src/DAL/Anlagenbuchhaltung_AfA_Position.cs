/*
 * One depreciation (AfA) amount of a fixed asset at a date, as the XPO object layer of the
 * expense screen stores it; AfAReverse marks a reversed amount.
 */
using System;

namespace SelteFen.DAL;

public class Anlagenbuchhaltung_AfA_Position
{
    public decimal? AfABetrag { get; set; }
    public bool? AfAReverse { get; set; }
    public DateTime? AfADatum { get; set; }
    public Anlagenbuchhaltung Anlagenbuchhaltung { get; set; }
}
