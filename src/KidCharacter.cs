/*
 * Holds lookup data: character and game enums with readable-name helpers, a map from character to
 * JSON path, and a map from game piece to game. It also holds the Chat replacement tokens and two
 * serializable JSON-backed classes for options and persistent progress. The name helpers mostly
 * return the enum name or a short fixed string. Both JSON classes restore defaults by passing a
 * TextAsset from Resources to the inherited Load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Assets.PrototypingKit.Patterns;
using UnityEngine;

using PrototypingKit.UnityJSON;
using UnityEngine.Events;
using Random = UnityEngine.Random;

#region KidDictionary classes
namespace KidDictionary
{
    [SuppressMessage("ReSharper", "CheckNamespace")]
    public class KidByName
    {
        public enum CharacterName
        {
            Blythe,
            Janey,
            AnthonyAmber,
            Donna,
            Jimmy,
            Harold,
            Linda,
            Dana,
            Kimmy,
            KimmyMom,
            Mom,
            Dean,
            Joshua,
            Dog
        }

        /// <summary>
        /// Returns the enum name unchanged except for two members: AnthonyAmber gives "Anthony and
        /// Amber" and KimmyMom gives "Kimmy's Mom". Dog, for example, gives "Dog".
        /// </summary>
        public static string GetReadableName(CharacterName forKid)
        {
            var output = forKid.ToString();
            if (forKid == CharacterName.AnthonyAmber)
            {
                output = "Anthony and Amber";
            }

            if (forKid == CharacterName.KimmyMom)
            {
                output = "Kimmy's Mom";
            }

            return output;
        }

        /// <summary>
        /// Only seven of the fourteen names have an entry, so indexing with any other name, such as
        /// Dana, throws KeyNotFoundException. The paths use the same form as the JSON/options and
        /// JSON/persistent resources loaded below.
        /// </summary>
        public static readonly IDictionary<CharacterName, string> JSONPath = new  Dictionary<CharacterName, string>
        {
            { CharacterName.AnthonyAmber,   "JSON/anthonyamber" },
            { CharacterName.Janey,          "JSON/janey" },
            { CharacterName.Blythe,         "JSON/blythe" },
            { CharacterName.Donna,          "JSON/donna" },
            { CharacterName.Jimmy,          "JSON/jimmy" },
            { CharacterName.Harold,         "JSON/harold" },
            { CharacterName.Linda,          "JSON/linda" },
        };
    }
}
#endregion

#region Chat

namespace Chat
{
    [SuppressMessage("ReSharper", "CheckNamespace")]
    public class Replace
    {
        public enum With
        {
            KidName,
            Day,
            ItemChosen,
            GamePlayed,
            Item,
            KidKnownGames
        }
    }
}
#endregion

#region Options

/// <summary>
/// SetDefault overwrites these option fields with the contents of the JSON/options resource.
/// </summary>
[System.Serializable]
public class OptionsJson : MonoJson<OptionsJson>
{
    public float VolumeMaster;
    public float VolumeMusic;
    public float VolumeEffects;
    public float VolumeAmbient;

    public int TextDelayMillis;
    public int AutoModeDelayMillis;

    public bool AutoDisplayModeAlwaysAvailable;
    public bool SkipSeenDialogue;

    public void SetDefault()
    {
        // If the resource is missing or is not a TextAsset, the as cast passes null to Load.
        Load(Resources.Load("JSON/options") as TextAsset);
    }
}

#endregion

#region Persistent

[System.Serializable]
public class PersistentJson : MonoJson<PersistentJson>
{
    public int CompletePlaythroughs;
    public float Playtime;
    /// <summary>
    /// One sticker array per kid, each sized to 5 by InitArrays.
    /// </summary>
    public int[] StickersJimmy;
    public int[] StickersBlythe;
    public int[] StickersHarold;
    public int[] StickersAnthonyAmber;
    public int[] StickersLinda;
    public int[] StickersJaney;
    public int[] StickersDonna;
    public string[] ViewedDialogue;

    public void SetDefault()
    {
        var defaultJson = Resources.Load("JSON/persistent")as TextAsset;
        Load(defaultJson);
    }

    /// <summary>
    /// Builds empty containers instead of loading: five zeroed sticker slots per kid and an empty
    /// ViewedDialogue. CompletePlaythroughs and Playtime are left untouched.
    /// </summary>
    public void InitArrays()
    {
        StickersAnthonyAmber = new int[5];
        StickersBlythe = new int[5];
        StickersDonna = new int[5];
        StickersHarold = new int[5];
        StickersJaney = new int[5];
        StickersJimmy = new int[5];
        StickersLinda = new int[5];
        ViewedDialogue = new string[0];
    }
}
#endregion

#region Games
namespace KidDictionary
{
    [SuppressMessage("ReSharper", "CheckNamespace")]
    public class Games
    {
        public enum Game
        {
            Yahtzee,
            Catch,
            Jax,
            Hopscotch,
            TicTacToe,
            TugOfWar,
            CootieCatcher,
            KickTheCan,
            Marbles,
            Horseshoe,
            AppleBobbing,
            BloodyKnuckles,
            CatsCradle,
            DoubleDutch,
            Limbo,
            Dodgeball,
            WiffleBall,
            HotPotato,
            PaddleBall,
            Horse
        }

        /// <summary>
        /// Each of the 20 games appears exactly once as a value, so every game has one piece, and
        /// the entry order does not follow the Game enum. A duplicate key would make the static
        /// initializer throw.
        /// </summary>
        public static readonly IDictionary<GamePieces, Game> GameByPiece = new Dictionary<GamePieces, Game>
        {
            { GamePieces.Dice, Game.Yahtzee },
            { GamePieces.Frisbee, Game.Catch },
            { GamePieces.BouncyBall, Game.Jax },
            { GamePieces.Chalk, Game.Hopscotch },
            { GamePieces.PenPaper, Game.TicTacToe },
            { GamePieces.Rope, Game.TugOfWar },
            { GamePieces.CootieCatcher, Game.CootieCatcher },
            { GamePieces.PopCan, Game.KickTheCan },
            { GamePieces.Marbles, Game.Marbles },
            { GamePieces.Horseshoe, Game.Horseshoe },
            { GamePieces.Apple, Game.AppleBobbing },
            { GamePieces.BandAids, Game.BloodyKnuckles },
            { GamePieces.Twine, Game.CatsCradle },
            { GamePieces.Baton, Game.Limbo },
            { GamePieces.SportsBall, Game.Dodgeball },
            { GamePieces.WiffleBall, Game.WiffleBall },
            { GamePieces.Beanbag, Game.HotPotato },
            { GamePieces.PaddleBall, Game.PaddleBall },
            { GamePieces.Basketball, Game.Horse },
            { GamePieces.Jumprope, Game.DoubleDutch },
        };
        
        /// <summary>
        /// Returns lower-case text except "Yahtzee", and several results differ from the enum name:
        /// Jax gives "jacks" and BloodyKnuckles gives "bloody knuckles". Undefined values throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string GetReadableName(Game whichGame)
        {
            switch (whichGame)
            {
                case Game.Yahtzee:
                    return "Yahtzee";
                case Game.Catch:
                    return "catch";
                case Game.Jax:
                    return "jacks";
                case Game.Hopscotch:
                    return "hopscotch";
                case Game.TicTacToe:
                    return "tic-tac-toe";
                case Game.TugOfWar:
                    return "tug-of-war";
                case Game.CootieCatcher:
                    return "cootie catcher";
                case Game.KickTheCan:
                    return "kick the can";
                case Game.Marbles:
                    return "marbles";
                case Game.Horseshoe:
                    return "horseshoe";
                case Game.AppleBobbing:
                    return "apple bobbing";
                case Game.BloodyKnuckles:
                    return "bloody knuckles";
                case Game.CatsCradle:
                    return "cat's cradle";
                case Game.DoubleDutch:
                    return "double-dutch";
                case Game.Limbo:
                    return "limbo";
                case Game.Dodgeball:
                    return "dodgeball";
                case Game.WiffleBall:
                    return "wiffle ball";
                case Game.HotPotato:
                    return "hot potato";
                case Game.PaddleBall:
                    return "paddle ball";
                case Game.Horse:
                    return "horse";
                default:
                    throw new ArgumentOutOfRangeException("whichGame", whichGame, null);
            }
        }
    }
}

#endregion
