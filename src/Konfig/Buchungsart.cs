/*
 * Kinds of booking that the expense screen keeps on their Soll and Haben sides: its swap of the
 * two accounts refuses a booking whose Typ is one of these. The values follow BuchungTyp, so they
 * are the bookings that recording a payment creates: the payment itself, the discount taken and
 * the bank fee.
 */
namespace SelteFen.Konfig;

public enum Buchungsart
{
    Zahlung,
    Ihr_Rg_Eingabe,
    Eigenbeleg
}
