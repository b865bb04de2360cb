/*
 * Game screens and phases; PowerUpController acts only when Globals.state is GAME.
 */
using System;

[Serializable]
public enum STATE
{
    MENU,
    GAME,
    POWER_SELECTION,
    BUY_COINS,
    SCORE,
    PAUSE,
    LOGROS,
    TOP,
    TOPGLOBAL,
    REQUESTS,
    LEVELS
}
