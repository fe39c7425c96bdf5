/*
 * Static tables and helpers for surfer equipment. The dictionaries map each board, hat and weapon
 * value to an animation clip name, using null where there is no clip. The Apply methods adjust a
 * SurferController's movement fields for the chosen gear. They change the surfer's current values
 * rather than setting fixed ones, so each result depends on the starting values and repeats if the
 * same gear is applied again.
 */
using UnityEngine;
using System.Collections.Generic;

public class SurfGear
{
    public static Dictionary<Boards, string> boardAnimLookup = new Dictionary<Boards, string>() 
    {
        { Boards.Default, "Default" },
        { Boards.Flame, "Flame" },
        { Boards.Arrow, "Arrow" },
        { Boards.Dolphin, "Dolphin" },
        { Boards.Rocket, "Rocket" }
    };
    /// <summary>
    /// Only Dolphin has a separate underside clip name; every other board maps to null.
    /// </summary>
    public static Dictionary<Boards, string> boardUnderAnimLookup = new Dictionary<Boards, string>()
    {
        { Boards.Default, null },
        { Boards.Flame, null },
        { Boards.Arrow, null },
        { Boards.Dolphin, "DolphinBottom" },
        { Boards.Rocket, null }
    };

    public static Dictionary<Hats, string> hatAnimLookup = new Dictionary<Hats, string>() 
    {
        { Hats.None, null },
        { Hats.BackwardsHat, "BackwardsHat" },
        { Hats.Sombrero, "Sombrero" },
        { Hats.TopHat, "TopHat" },
        { Hats.SpaceHelmet, "SpaceHelmet" }
    };

    public static Dictionary<Weapons, string> weaponAnimLookup = new Dictionary<Weapons, string>() 
    {
        { Weapons.None, null },
        { Weapons.Wrench, "Wrench" },
        { Weapons.Weap3, null },
        { Weapons.Weap4, null },
        { Weapons.Weap5, null },
    };

    /// <summary>
    /// Default and Arrow match no branch and leave the surfer unchanged. Most changes are
    /// additions, but Rocket multiplies the air turn speed, so a turnSpeedInAir of 10 becomes 15.
    /// </summary>
    public static void ApplyBoardProps(SurferController surfer, Boards board)
    {
        if (board == Boards.Flame)
        {
            surfer.turnSpeedInAir += 3;
            surfer.surfSpeedConstantMultiplier += 0.0001f;
        }
        else if (board == Boards.Dolphin)
        {
            surfer.turnSpeedInAir += 4.5f;
            surfer.gravity -= 100;
            surfer.turnSpeed *= 1.5f;
            surfer.topSurfSpeed += 200;
            surfer.surfSpeedConstantMultiplier += 0.0003f;
        }
        else if (board == Boards.Rocket)
        {
            surfer.turnSpeedInAir *= 1.5f;
            surfer.gravity -= 100;
            surfer.topSurfSpeed += 500;
            surfer.surfSpeedConstantMultiplier += 0.005f;
        }
    }

    public static void ApplyHatProps(SurferController surfer, Hats hat)
    {
        if (hat == Hats.BackwardsHat)
        {
            surfer.surfSpeedConstantMultiplier += 0.0001f;
        }
    }

    public static void ApplyTrickProps(SurferController surfer, Tricks trick)
    {
        // Any trick other than None marks the surfer as knowing a trick.
        if (trick != Tricks.None)
        {
            surfer.knowsTrick = true;
        }

        if (trick == Tricks.Superbro)
        {
            
        }
    }

    public static void ApplyWeaponProps(SurferController surfer, Weapons weapon)
    {
        // hasWrench is set for every weapon value other than None.
        if (weapon != Weapons.None)
        {
            surfer.hasWrench = true;
        }

        if (weapon == Weapons.Wrench)
        {

        }
    }
}
