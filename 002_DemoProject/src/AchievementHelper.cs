/*
 * Records achievements in the AchievementData loaded once from GameData, and saves that data type
 * after each addition.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementHelper {
    private static AchievementData achievementData;

    static AchievementHelper()
    {
        achievementData = GameData.GetData<AchievementData>();
    }

    public static List<AchievementInfo> AchievementInfos {
        get {
            return achievementData.achievements;
        }
    }

    /// <summary>
    /// Appends and saves only when IsExist returns true, so a name already stored, or unloaded
    /// data, gives false with nothing saved.
    /// </summary>
    public static bool Add(string name, AchievementStage achievementStage = AchievementStage.Achieve) {
        if (!IsExist(name)) {
            return false;
        }

        achievementData.achievements.Add(new AchievementInfo() { name = name, achievementStage = achievementStage });

        GameData.SaveData(typeof(AchievementData));

        return true;
    }

    /// <summary>
    /// Returns true only if data is loaded and no stored entry has this name; null data or list
    /// gives false, an empty list gives true.
    /// </summary>
    public static bool IsExist(string name) {
        if (achievementData == null || achievementData.achievements == null) {
            return false;
        }

        if(achievementData.achievements.Count == 0) {
            return true;
        }

        foreach(var a in achievementData.achievements) {
            if (a.name.Equals(name)) {
                return false;
            }
        }

        return true;
    }
}
