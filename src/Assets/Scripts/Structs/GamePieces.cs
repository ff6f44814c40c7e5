/*
 * Enumerates the game piece kinds, numbered in declaration order from Dice as 0 to Candy as 20.
 */
using System.Security.Cryptography;
using UnityEngine;

public enum GamePieces
{
    Dice,
    Frisbee,
    BouncyBall,
    Chalk,
    PenPaper,
    Rope,
    CootieCatcher,
    PopCan,
    Marbles,
    Horseshoe,
    Apple,
    BandAids,
    Twine,
    Jumprope,
    Baton,
    SportsBall,
    WiffleBall,
    Beanbag,
    PaddleBall,
    Basketball,
    Candy
}
