/*
 * Represents a menu entry with its text, a disabled flag and an event raised when the entry is
 * chosen. Execute does nothing for a disabled item or one with no handler. Otherwise it plays the
 * select sound, keeps that sound in CGameMenu.LastPlayingSound, and then raises the event.
 */
using System;
using Microsoft.Xna.Framework;

namespace CaldaTix
{
    internal class SMenuItem
    {
        public delegate void ExecuteEventHandler();

        public event ExecuteEventHandler ExecuteEvent;

        public String Text;

        public Boolean Disabled;

        public void Execute()
        {
            if (!Disabled && ExecuteEvent != null)
            {
                CGameMenu.LastPlayingSound = Sounds.MenuSelect.CreateInstance();
                CGameMenu.LastPlayingSound.Play();

                ExecuteEvent();
            }
        }

        /// <summary>
        /// The handler is optional; an item created without one neither plays a sound nor acts when
        /// executed.
        /// </summary>
        public static SMenuItem CreateNew(string Text, ExecuteEventHandler ExecuteMethod = null, Boolean Disabled = false)
        {
            SMenuItem NewMenuItem = new SMenuItem();

            NewMenuItem.Text = Text;
            NewMenuItem.Disabled = Disabled;

            if (ExecuteMethod != null)
            {
                NewMenuItem.ExecuteEvent += ExecuteMethod;
            }

            return NewMenuItem;
        }
    }
}
