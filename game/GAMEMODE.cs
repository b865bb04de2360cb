/*
 * Game modes; declaration order sets each value, starting with NORMAL at 0.
 */
using System;

[Serializable]
public enum GAMEMODE
{
	NORMAL,
	THREE_POINTER,
    LEVELS,
    COIN_RAMPAGE
}
