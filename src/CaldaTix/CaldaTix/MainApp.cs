/*
 * Declares the gameplay state enumeration, numbered from zero with NoGame as the default, and two
 * structs that each pair a Texture2D with a file name string. SBackground adds a second
 * ThumbnailTexture field.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;

namespace CaldaTix
{
    enum EGameplayState
    {
        NoGame = 0,
        PopulatingPiles,
        Playing,
        Completing
    }

    struct SCardBack
    {
        public Texture2D Texture;
        public string FileName;
    }

    struct SBackground
    {
        public Texture2D Texture;
        public Texture2D ThumbnailTexture;
        public string FileName;
    }
}
