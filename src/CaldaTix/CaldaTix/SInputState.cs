/*
 * Holds one boolean flag per input action in a public value-type struct, so default(SInputState)
 * has every flag false. Gameplay actions such as SelectCard, Deal and Undo sit beside separate
 * Menu-prefixed flags, and each flag can be set independently.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;

namespace CaldaTix
{
    public struct SInputState
    {
        public bool Up;
        public bool Down;
        public bool Left;
        public bool Right;
        public bool SelectCard;
        public bool DeselectCard;
        public bool Deal;
        public bool MoveToFoundation;
        public bool Undo;
        public bool MenuUp;
        public bool MenuDown;
        public bool MenuLeft;
        public bool MenuRight;
        public bool MenuA;
        public bool MenuB;
        public bool MenuX;
        public bool MenuStart;
        public bool MenuBack;
        public bool MenuAOrStart;
        public bool MenuBOrBack;
        public bool AnyMenuPressed;
    }
}
