/*
 * Holds game-wide static settings and counters. Controller.ResetGameSettings resets Round,
 * GameStep and the counts, and layoutDirection chooses which side PodiumCollider accepts.
 */
using UnityEngine;

public class GameConfig
{
    public const bool DEBUG = false;
    public const float TIMER_VALUE = 0.0001f;
    public const int SCORE_FACTOR = 5;

    public static int Round = 1;
    public static int GameStep = 0;
    public static int LastCount = 0;
    public static int LastTempCount = 0;
    public static bool OnGameStateChange = false;
    public static int layoutDirection = 0;
}
