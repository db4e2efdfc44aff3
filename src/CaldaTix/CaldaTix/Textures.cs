/*
 * Loads every texture and sprite font from the content pipeline into static fields of Textures,
 * builds the master card list in Gameplay.OriginalCards, and fills two grids of selectable
 * backgrounds and card backs. All of this happens in the single LoadContent call. That call needs
 * a ready ContentManager and must run before anything reads these fields, which stay null until
 * then. Assets are looked up by name, so a missing or renamed asset makes Load throw and stops
 * loading partway.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace CaldaTix
{
    static class Textures
    {
        public static Texture2D Black;
        public static Texture2D White;
        public static Texture2D Title;
        public static Texture2D Congratulations;

        public static Texture2D Foundation;
        public static Texture2D StockArrows;
        public static Texture2D StockArrowsRed;
        public static Texture2D Cursor;

        public static Texture2D ButtonA;
        public static Texture2D ButtonB;
        public static Texture2D ButtonX;
        public static Texture2D ButtonA_BN;

        public static Texture2D HelpController;
        public static Texture2D HelpRules;

        public static Texture2D Bullet;

        public static Texture2D SelectedBackground;
        public static Texture2D SelectedCardBack;

        public static SpriteFont MenuSpriteFont;
        public static SpriteFont MenuBoldSpriteFont;
        public static SpriteFont MenuSmallSpriteFont;
        public static SpriteFont MenuSmallBoldSpriteFont;
        public static SpriteFont ScoreboardSpriteFont;


        /// <summary>
        /// Both grids are indexed [column, row], and LoadContent sizes them 5 by 4 and 7 by 3.
        /// </summary>
        public static SBackground[,] Backgrounds;
        public static SCardBack[,] CardBacks;

        public static void LoadContent(ContentManager contentManager)
        {
            Textures.Black = contentManager.Load<Texture2D>("Black");
            Textures.White = contentManager.Load<Texture2D>("White");

            Textures.Title = contentManager.Load<Texture2D>("Title");

            Textures.Congratulations = contentManager.Load<Texture2D>("Congratulations");

            Textures.Foundation = contentManager.Load<Texture2D>("Foundation");
            Textures.StockArrows = contentManager.Load<Texture2D>("StockArrows");
            Textures.StockArrowsRed = contentManager.Load<Texture2D>("StockArrowsRed");
            // The cursor texture comes from the asset named Arrow, not Cursor.
            Textures.Cursor = contentManager.Load<Texture2D>("Arrow");

            Textures.MenuSpriteFont = contentManager.Load<SpriteFont>("MenuSpriteFont");
            Textures.MenuBoldSpriteFont = contentManager.Load<SpriteFont>("MenuBoldSpriteFont");
            Textures.MenuSmallSpriteFont = contentManager.Load<SpriteFont>("MenuSmallSpriteFont");
            Textures.MenuSmallBoldSpriteFont = contentManager.Load<SpriteFont>("MenuSmallBoldSpriteFont");
            Textures.ScoreboardSpriteFont = contentManager.Load<SpriteFont>("ScoreboardSpriteFont");

            Textures.HelpController = contentManager.Load<Texture2D>("HelpController");
            Textures.HelpRules = contentManager.Load<Texture2D>("HelpRules");

            Textures.Bullet = contentManager.Load<Texture2D>("Bullet");

            Textures.ButtonA = contentManager.Load<Texture2D>("MICROSOFT_ButtonA");
            Textures.ButtonB = contentManager.Load<Texture2D>("MICROSOFT_ButtonB");
            Textures.ButtonX = contentManager.Load<Texture2D>("MICROSOFT_ButtonX");
            Textures.ButtonA_BN = contentManager.Load<Texture2D>("MICROSOFT_ButtonA_BN");

            Textures.SelectedBackground = contentManager.Load<Texture2D>("SelectedBackground");
            Textures.SelectedCardBack = contentManager.Load<Texture2D>("SelectedCardBack");

            // Each call replaces any earlier list with a new one. Cards are added suit by suit in
            // enum order from C through S, and within a suit by rank from FirstCardRank to
            // LastCardRank. The asset name is the suit's enum name followed by the rank, so suit C
            // with rank 12 loads "C12".
            Gameplay.OriginalCards = new List<CGameCard>();
            for (var suit = ECardSuit.C; suit <= ECardSuit.S; suit++)
            {
                for (var number = Constants.FirstCardRank; number <= Constants.LastCardRank; number++)
                {
                    var cardImage = contentManager.Load<Texture2D>(suit.ToString() + number.ToString());
                    var card = new CGameCard(number, suit, cardImage);

                    Gameplay.OriginalCards.Add(card);
                }
            }


            // Twenty backgrounds, named Background1 to Background20. The counter runs with x inner
            // and y outer, so the number is y * 5 + x + 1, and element [2, 1] gets 1 * 5 + 2 + 1 =
            // Background8. GetUpperBound returns the last index, 4 for x and 3 for y, which is why
            // the loops test with <=.
            Textures.Backgrounds = new SBackground[5, 4];

            {
                int backgroundNum = 1;
                for (var y = 0; y <= Textures.Backgrounds.GetUpperBound(1); y++)
                {
                    for (var x = 0; x <= Textures.Backgrounds.GetUpperBound(0); x++)
                    {
                        Textures.Backgrounds[x, y].FileName = "Background" + backgroundNum;
                        Textures.Backgrounds[x, y].Texture = contentManager.Load<Texture2D>(Textures.Backgrounds[x, y].FileName);
                        // Only Background1, at [0, 0], gets a thumbnail, loaded from
                        // Background1Thumbnail. Every other entry has ThumbnailTexture set to
                        // null, so readers must handle null.
                        if (backgroundNum == 1)
                        {
                            Textures.Backgrounds[x, y].ThumbnailTexture = contentManager.Load<Texture2D>(Textures.Backgrounds[x, y].FileName + "Thumbnail");
                        }
                        else
                        {
                            Textures.Backgrounds[x, y].ThumbnailTexture = null;
                        }

                        backgroundNum += 1;
                    }
                }
            }

            // Twenty-one card backs, Back1 to Back21, numbered y * 7 + x + 1 in the same row
            // order, so element [6, 2] gets 2 * 7 + 6 + 1 = Back21. Its counter is a separate
            // variable in its own block, so numbering restarts at 1.
            Textures.CardBacks = new SCardBack[7, 3];

            {
                int cardBackNum = 1;
                for (var y = 0; y <= Textures.CardBacks.GetUpperBound(1); y++)
                {
                    for (var x = 0; x <= Textures.CardBacks.GetUpperBound(0); x++)
                    {
                        Textures.CardBacks[x, y].FileName = "Back" + cardBackNum;
                        Textures.CardBacks[x, y].Texture = contentManager.Load<Texture2D>(Textures.CardBacks[x, y].FileName);

                        cardBackNum += 1;
                    }
                }
            }
        }
    }
}
