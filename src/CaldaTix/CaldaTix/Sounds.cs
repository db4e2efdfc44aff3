/*
 * Loads every sound effect once and wraps the card-game effects behind Play methods, while
 * MenuSelect, MenuMove and Congratulations are public so callers can play them directly.
 * LoadContent must run first: each Play method uses a field that it sets, and calling one earlier
 * throws on the null field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace CaldaTix
{
    static class Sounds
    {
        /// <summary>
        /// These stay private, so card-game sounds can only be started through the Play methods
        /// below.
        /// </summary>
        static SoundEffect InvalidAction;
        static SoundEffect SelectCard;
        static SoundEffect DeselectCard;
        static SoundEffect MoveCard;
        static SoundEffect UncoverCard;
        static SoundEffect Deal;
        static SoundEffect Undo;

        public static SoundEffect MenuSelect;
        public static SoundEffect MenuMove;
        public static SoundEffect Congratulations;

        public static void LoadContent(ContentManager contentManager)
        {
            // Asset names are passed to the ContentManager exactly as written, brackets and spaces
            // included, and must match the content names.
            Sounds.InvalidAction = contentManager.Load<SoundEffect>("Error");
            Sounds.SelectCard = contentManager.Load<SoundEffect>("[M]UI_Clicks01");
            Sounds.DeselectCard = contentManager.Load<SoundEffect>("[M]UI_Clicks02");
            Sounds.MoveCard = contentManager.Load<SoundEffect>("[M]UI_Misc03");
            Sounds.UncoverCard = contentManager.Load<SoundEffect>("[M]Cards flip over card");
            Sounds.Deal = contentManager.Load<SoundEffect>("[M]playin card single deal 2");
            Sounds.Undo = contentManager.Load<SoundEffect>("[M]UI_Misc04");

            Sounds.MenuMove = contentManager.Load<SoundEffect>("TALSATOR_MenuMove");
            Sounds.MenuSelect = contentManager.Load<SoundEffect>("TALSATOR_MenuSelect");

            Sounds.Congratulations = contentManager.Load<SoundEffect>("[M]big applause 2");
        }

        /// <summary>
        /// This is the only sound that is paired with a rumble; Vibration itself checks whether
        /// vibration is turned on in the options.
        /// </summary>
        public static void PlayInvalidAction()
        {
            Sounds.InvalidAction.Play();
            Vibration.CreateDamageVibration();
        }

        public static void PlaySelectCard()
        {
            Sounds.SelectCard.Play();
        }

        public static void PlayDeselectCard()
        {
            Sounds.DeselectCard.Play();
        }

        public static void PlayUncoverCard()
        {
            Sounds.UncoverCard.Play();
        }

        public static void PlayMoveCard()
        {
            Sounds.MoveCard.Play();
        }

        public static void PlayDeal()
        {
            Sounds.Deal.Play();
        }

        public static void PlayUndo()
        {
            Sounds.Undo.Play();
        }
    }
}
