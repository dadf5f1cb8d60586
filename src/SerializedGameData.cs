/*
 * A lazily created holder of level lists that persists across scenes. The first read of instance
 * instantiates the SerializedGameData prefab from Resources and marks it DontDestroyOnLoad; later
 * reads reuse it. Levels are split into a parkour list and a killer list, selected by integer type
 * constants.
 */
using System.Collections.Generic;
using UnityEngine;
using BraneNor;

public class SerializedGameData : MonoBehaviour
{
    private static SerializedGameData _instance;
    public static SerializedGameData instance
    {
        get
        {
            // Unity's bool conversion is also false for a destroyed object, so a destroyed
            // instance is created again.
            if (!_instance)
            {
                Transform prefab = Instantiate(Resources.Load<Transform>("GameData/SerializedGameData"));
                _instance = prefab.GetComponent<SerializedGameData>();
                DontDestroyOnLoad(prefab.gameObject);
            }
            return _instance;
        }
    }

    public List<LevelData> parkourLevelsData;
    public List<LevelData> killerLevelsData;

    public const int parkourLevelType = 0;
    public const int killerLevelType = 1;

    public const int lockedLevel = 0;
    public const int unlockedLevel = 1;
    public const int completedLevel = 2;

    /// <summary>
    /// Returns the first entry with a matching id from the chosen list. An unknown type or id gives
    /// a new default LevelData instead of null, so a miss cannot be found with a null check.
    /// </summary>
    public LevelData GetLevelData(int levelType, int levelID)
    {
        if(levelType == parkourLevelType)
        {
            for (int i = 0; i < parkourLevelsData.Count; i++)
            {
                if (parkourLevelsData[i].id == levelID)
                    return parkourLevelsData[i];
            }
            return new LevelData();
        }
        else if (levelType == killerLevelType)
        {
            for (int i = 0; i < killerLevelsData.Count; i++)
            {
                if (killerLevelsData[i].id == levelID)
                    return killerLevelsData[i];
            }
            return new LevelData();
        }
        else
            return new LevelData();
    }

    /// <summary>
    /// Builds keys such as killer_level_3 for id 3.
    /// </summary>
    public string GetKillerFormat(int id)
    {
        return "killer_level_" + id;
    }

    public string GetParkourFormat(int id)
    {
        return "parkour_level_" + id;
    }
}
