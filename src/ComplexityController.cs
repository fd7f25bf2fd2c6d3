/*
 * Stores the chosen difficulty and the unlock progress in PlayerPrefs, and holds fixed tuning
 * tables for the three levels. The selected level is read through ComplexityController.Complexity,
 * and the enemy uses it to pick one of NormalGameComplexity, HardGameComplexity or
 * InsameGameComplexity. Each UnlockComplexity call opens one more level, in the order Hard and
 * then Insane.
 */
using UnityEngine;


/// <summary>
/// Game complexity
/// </summary>
public enum GameQuality
{
    /// <summary>
    /// Complexity saves these values as their ints 0, 1 and 2, so reordering the members changes
    /// which level an existing save loads as.
    /// </summary>
    Normal = 0,
    Hard,
    Insane,
}

/// <summary>
/// Config with base values for game complexity
/// </summary>
public class ComplexityConfig
{
    /// <summary>
    /// Player speed [m / sec]
    /// </summary>
    public readonly float PlayerSpeed;

    /// <summary>
    /// Distance for interaction within player
    /// </summary>
    public readonly float PlayerInteractionDistance;

    /// <summary>
    /// The distance at which the butcher will try to open the door
    /// </summary>
    public readonly float DistanceForInteraction;

    /// <summary>
    /// Time for scanning [sec]
    /// </summary>
    public readonly float LookAroundTime;

    /// <summary>
    /// Speed during patrol
    /// </summary>    
    public readonly float PatrollingSpeed;

    /// <summary>
    /// Speed relative to his last known location
    /// </summary>
    public readonly float SpeedToLastPosition;

    /// <summary>
    /// Speed when chasing the player
    /// </summary>
    public readonly float MoveToPlayerSpeed;

    /// <summary>
    /// Player detect angle
    /// </summary>
    public readonly float DetectAngle;

    /// <summary>
    /// Player death distance
    /// </summary>
    public readonly float DeadDistance;

    /// <summary>
    /// Distance to detect player when player behind butcher
    /// </summary>
    public readonly float DistanceDetectWhenPlayerBack;

    /// <summary>
    /// Detect distance
    /// </summary>
    public readonly float DistanceDetect;

    /// <summary>
    /// Distance for noize detection
    /// </summary>
    public readonly float DistanceDetectNoize;
}


/// <summary>
/// Class to control game complecity and store complexity prefernces
/// </summary>
public static class ComplexityController
{
    /// <summary>
    /// PlayerPrefs key for the selected level. The unlock flags use the enum names "Hard" and
    /// "Insane" as their own keys.
    /// </summary>
    private static string _complexityName = "Complexity";

    /// <summary>
    /// Only the presence of the key counts as unlocked. The setter writes 1 or deletes the key, and
    /// the getter never reads the stored value.
    /// </summary>
    public static bool HardUnlocked
    {
        get => PlayerPrefs.HasKey(GameQuality.Hard.ToString());
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(GameQuality.Hard.ToString(), 1);
            }
            else
            {
                PlayerPrefs.DeleteKey(GameQuality.Hard.ToString());
            }
        }
    }

    public static bool InsaneUnlocked
    {
        get => PlayerPrefs.HasKey(GameQuality.Insane.ToString());
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt(GameQuality.Insane.ToString(), 1);
            }
            else
            {
                PlayerPrefs.DeleteKey(GameQuality.Insane.ToString());
            }
        }
    }

    public static GameQuality Complexity
    {
        get
        {
            // On first read the key is missing, so it is created with 0 and Normal is returned.
            if (!PlayerPrefs.HasKey(_complexityName))
            {
                PlayerPrefs.SetInt(_complexityName, 0);
                return GameQuality.Normal;
            }
            
            // A stored 1 gives Hard. Any other value that is not 0, including 2, negatives or
            // larger numbers, gives Insane.
            switch (PlayerPrefs.GetInt(_complexityName))
            {
                case 0:
                    return GameQuality.Normal;
                case 1:
                    return GameQuality.Hard;
                default:
                    return GameQuality.Insane;
            }
        }
        set
        {
            // Stores the enum's int without checking the unlock flags, so a level can be selected
            // while it is still locked.
            PlayerPrefs.SetInt(_complexityName, (int)value);
        }
    }

    /// <summary>
    /// Advances one step: nothing unlocked gives Hard, and Hard alone gives Insane. When both are
    /// unlocked, or Insane alone, nothing changes and Normal is returned, which callers can read as
    /// "nothing new".
    /// </summary>
    public static GameQuality UnlockComplexity()
    {
        var returnGQ = GameQuality.Normal;
        if(!HardUnlocked && !InsaneUnlocked)
        {
            HardUnlocked = true;
            returnGQ = GameQuality.Hard;
        }
        else if(HardUnlocked && !InsaneUnlocked)
        {
            InsaneUnlocked = true;
            returnGQ = GameQuality.Insane;
        }

        return returnGQ;
    }

    public static void UnlockAllComplexity()
    {
        HardUnlocked = true;
        InsaneUnlocked = true;
    }



}

/// <summary>
/// Hard tuning. GetOutChance is a percentage; EnemyController subtracts half the distance from
/// which the hiding was watched before rolling against it.
/// </summary>
public static class HardGameComplexity
{
    public static readonly float PlayerSpeed = 3.7f;
    public static readonly float PlayerInteractionDistance = 2.1f;
    public static readonly float LookAroundTime = 4f;
    public static readonly float PatrollingSpeed = 2f;
    public static readonly float SpeedToLastPosition = 3.5f;
    public static readonly float MoveToPlayerSpeed = 3.5f;
    public static readonly float DetectAngle = 120f;
    public static readonly float DeadDistance = 2.7f;
    public static readonly float DistanceDetectWhenPlayerBack = 0.5f;
    public static readonly float DistanceDetect = 25f;
    public static readonly float DistanceDetectNoize = 20;
    public static readonly float GetOutChance = 45;

}

/// <summary>
/// Insane tuning. A DetectAngle of 180 covers every angle the enemy computes from Acos, so the
/// player is seen from any direction within detection range.
/// </summary>
public static class InsameGameComplexity
{
    public static readonly float PlayerSpeed = 3.7f;
    public static readonly float PlayerInteractionDistance = 2.1f;
    public static readonly float LookAroundTime = 4f;
    public static readonly float PatrollingSpeed = 2f;
    public static readonly float SpeedToLastPosition = 3.7f;
    public static readonly float MoveToPlayerSpeed = 3.7f;
    public static readonly float DetectAngle = 180f;
    public static readonly float DeadDistance = 2.8f;
    public static readonly float DistanceDetectWhenPlayerBack = 5f;
    public static readonly float DistanceDetect = 30f;
    public static readonly float DistanceDetectNoize = 30;
    public static readonly float GetOutChance = 75;
}

/// <summary>
/// Normal tuning, and the fallback used when the stored value is 0 or missing.
/// </summary>
public static class NormalGameComplexity
{
    public static readonly float PlayerSpeed = 3.7f;
    public static readonly float PlayerInteractionDistance = 2.1f;
    public static readonly float LookAroundTime = 4f;
    public static readonly float PatrollingSpeed = 2f;
    public static readonly float SpeedToLastPosition = 3.1f;
    public static readonly float MoveToPlayerSpeed = 3.1f;
    public static readonly float DetectAngle = 60f;
    public static readonly float DeadDistance = 2.6f;
    public static readonly float DistanceDetectWhenPlayerBack = 0.5f;
    public static readonly float DistanceDetect = 15;
    public static readonly float DistanceDetectNoize = 8;
    public static readonly float GetOutChance = 25;
}
