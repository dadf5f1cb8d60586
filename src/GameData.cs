/*
 * Game flow enums for events, results, states and mode types, a serializable per-level record, and
 * a GameData singleton whose money property goes straight to PlayerPrefs.
 */
using UnityEngine;

public enum GameEvent
{
    on_initialization,
    on_start_motion,
    on_start_gameplay,
    on_end_gameplay,
    on_restart
}

public enum GameResult
{
    none,
    win,
    lose
}

public enum GameState
{
    before_start,
    starting_motion,
    gameplay,
    after_gameplay
}

public enum GameType
{
    none,
    parkour,
    killer,
    Timed
}

[System.Serializable]
public struct LevelData
{
    public int id;
    public int type;
    public int firstReward;
    public int susequentReward;
}

public class GameData : SinglentonMonoBehaviour<GameData>
{
    /// <summary>
    /// Kept in PlayerPrefs under "money" and saved on every change.
    /// </summary>
    public int money
    {
        // Returns 0 when nothing has been saved yet; every read goes to PlayerPrefs, with no
        // cached copy.
        get { return PlayerPrefs.GetInt("money", 0); }
        set
        {
            PlayerPrefs.SetInt("money", value);
            PlayerPrefs.Save();
        }
    }
}
