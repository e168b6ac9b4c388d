using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Level calculator.
/// </summary>
public class LevelCalculator
{
    /// <summary>
    /// The levels array with the ranges
    /// </summary>
    static SortedList<int, string> levels;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelCalculator"/> class.
    /// </summary>
    public LevelCalculator()
    { }

    /// <summary>
    /// Each key is the minimum total XP for its level. SortedList keeps the keys ascending, and the
    /// lookups below depend on that order.
    /// </summary>
    static LevelCalculator()
    {
        levels = new SortedList<int, string>();

        levels.Add(0, "level_1");
        levels.Add(50, "level_2");
        levels.Add(100, "level_3");
        levels.Add(200, "level_4");
        levels.Add(500, "level_5");
    }

    /// <summary>
    /// Nexts the level XP.
    /// </summary>
    /// <returns>The level XP.</returns>
    public static int GetNextLevelXP(int xp)
    {
        // Returns the first threshold above xp. If xp is 500 or more, the loop never breaks and
        // the last key comes back. Example: xp 120 gives 200, and xp 600 gives 500.
        int lastXP = 0;
        
        foreach (KeyValuePair<int, string> entry in levels)
        {
            lastXP = entry.Key;
            if (entry.Key > xp)
            {
                break;
            }
        }
        
        return lastXP;
    }
    
    /// <summary>
    /// Thises the level tag.
    /// </summary>
    /// <returns>The level tag.</returns>
    public static string ThisLevelTag()
    {
        int xp = XPManager.GetTotalXP();

        // Starts from the lowest tag, so a negative xp still reads as "level_1".
        string res = levels.Values[0];

        foreach (KeyValuePair<int, string> entry in levels)
        {
            if (xp >= entry.Key)
            {
                res = entry.Value;
            }
            else
            {
                break;
            }
        }

        return res;
    }

    /// <summary>
    /// Levels the number.
    /// </summary>
    /// <returns>The number.</returns>
    public static int LevelNumber()
    {
        int xp = XPManager.GetTotalXP();
        
        // Counts the thresholds reached. Example: xp 120 passes 0, 50 and 100, so this returns 3.
        // A negative xp returns 0.
        int level = 0;
        
        foreach (KeyValuePair<int, string> entry in levels)
        {
            if (xp >= entry.Key)
            {
                level++;
            }
            else
            {
                break;
            }
        }
        
        return level;
    }

}
