/*
 * Holds game-wide state in static fields: tag names, tuning numbers, pattern and sequence lists,
 * powerup flags, and score and pause state. Any code can read or write these without an instance.
 * init swaps the lists for new empty ones and puts the flags back to their starting values. It
 * leaves SCORE and the numeric tuning values unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class Utilities {

	/// <summary>
	/// The members are in the same order as the tags array, so an ordinal indexes the matching
	/// name. For example, eTags.BadEnergy is 3 and tags[3] is "BadEnergy".
	/// </summary>
	public enum eTags
    {
        SmallEnergy, MediumEnergy, LargeEnergy, BadEnergy, Obstacle, EnergyDeplete, PowerupSlow, PowerupEnergySave, PowerupShield, BG, Particles, StarTrail, ChasingCircle
    }
	public static string[] tags = {"SmallEnergy", "MediumEnergy", "LargeEnergy", "BadEnergy", "Obstacle", "EnergyDeplete", "PowerupSlow", "PowerupEnergySave", "PowerupShield", "BG", "Particles", "StarTrail", "ChasingCircle"};

    #region Constants
    /// <summary>
    /// These are plain static fields, not const, so other code can change them at runtime. Of this
    /// group, init restores only CAN_CREATE_PATH.
    /// </summary>
    public static int ENERGY_CONSUME = 1;
    public static int ENERGY_REGENERATE = 4;
    public static bool CAN_CREATE_PATH = true;

    public static int PLAYER_MOVE_SPEED = 18;

    public static int SMALL_CRYSTAL_ENERGY = 25;
    public static int MEDIUM_CRYSTAL_ENERGY = 50;
    public static int LARGE_CRYSTAL_ENERGY = 100;
    public static int BAD_ENERGY = 50;
    public static int BAD_ENERGY_LARGE = 500;

    public static int POWERUP_TIME = 10;
    public static int POWERUP_SLOW_DECREASE_TIME = 12;
    public static int POWERUP_ENERGY_SAVE_ENERGY_CONSUME = 0;
    public static int POWERUP_SHILED_SHADOW_SPHERE_ENERGY = 0;

    /// <summary>
    /// Each pattern is a two-dimensional string grid. init replaces these lists instead of clearing
    /// them, so a reference someone kept to an old list still holds its contents.
    /// </summary>
    public static List<string[,]> patternsEasy = new List<string[,]>();
    public static List<string[,]> patternsMedium = new List<string[,]>();
    public static List<string[,]> patternsHard = new List<string[,]>();

    public static List<string[]> sequences = new List<string[]>();

    public static bool SNOWBALL_EXISTS = false;
    public static bool POWERUP_EFFECT = false;
    public static bool SLOWER_TIME = false;
    public static bool SHIELD = false;
    public static bool SAFE_ENERGY = false;

    #endregion

    #region GameVariables

    // Keep track of the score.
    public static int SCORE;
    public static bool MOUSE_GAME_ENABLED = true;
    public static bool IS_GAME_PAUSED = false;
    #endregion

    public static void init()
    {
        patternsEasy = new List<string[,]>();
        patternsMedium = new List<string[,]>();
        patternsHard = new List<string[,]>();

        sequences = new List<string[]>();

        SNOWBALL_EXISTS = false;
        POWERUP_EFFECT = false;
        SLOWER_TIME = false;
        SHIELD = false;
        SAFE_ENERGY = false;
        MOUSE_GAME_ENABLED = true;
        CAN_CREATE_PATH = true;
        IS_GAME_PAUSED = false;
    }
}
