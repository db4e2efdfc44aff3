/*
 * Holds one playing card's number, suit and texture, which are fixed at construction, plus a
 * public IsDownturned flag that the rest of the game can change. Color is worked out from Suit on
 * every read.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
namespace CaldaTix
{
    class CGameCard
    {
        int PNumber;
        public int Number
        {
            get
            {
                return PNumber; //Getter: Access to reading
            }

            private set
            {
                PNumber = value;
            }
        }
        ECardSuit PSuit;
        public ECardSuit Suit
        {
            get
            {
                return PSuit; //Getter: Access to reading
            }

            private set
            {
                PSuit = value;
            }
        }
        Texture2D PImage;
        public Texture2D Image
        {
            get
            {
                return PImage; //Getter: Access to reading
            }

            private set
            {
                PImage = value;
            }
        }
        /// <summary>
        /// A plain public field with no accessor, so any code can turn the card over; Clone copies
        /// its current value.
        /// </summary>
        public bool IsDownturned;
        /// <summary>
        /// Computed on each read and never stored, so it cannot drift from Suit: C or S give Black,
        /// any other suit value gives Red.
        /// </summary>
        public ECardColor Color
        {
            get
            {
                if (Suit == ECardSuit.C || Suit == ECardSuit.S)
                {
                    return ECardColor.Black;
                }
                else
                {
                    return ECardColor.Red;
                }
            }
        }

        public CGameCard(int number, ECardSuit suit, Texture2D image)
        {
            Number = number;
            Suit = suit;
            Image = image;
        }
        /// <summary>
        /// MemberwiseClone makes a shallow copy: Number, Suit and IsDownturned are copied as
        /// values, while Image still refers to the same Texture2D.
        /// </summary>
        public CGameCard Clone()
        {
            return (CGameCard)this.MemberwiseClone();
        }
    }
}
