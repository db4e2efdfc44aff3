/*
 * Enumerations for card color, card location and suit, each numbered from zero upward.
 */
namespace CaldaTix
{
    enum ECardColor
    {
        Black = 0,
        Red = 1
    }

    enum ECardLocation
    {
        Pile = 0,
        Stock,
        Foundation,
        Waste
    }

    enum ECardSuit
    {
        C = 0,
        D,
        H,
        S
    }
}
