/*
 * Declares the menu identifiers as a public enumeration. None is zero, so an ECurrentMenu field
 * that is never assigned reads as None. The remaining values follow in declared order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace CaldaTix
{
    public enum ECurrentMenu
    {
        None = 0,
        Main,
        NewGame,
        NewGameConfirmation,
        ExitConfirmation,
        Congratulations,
        HighScores,
        Options,
        Background,
        CardBack,
        HelpController,
        HelpRules,
        Credits,
        DemoAdForMovementLimit,
        DemoAdForHighScores
    }
}
