/*
 * Reads and writes unlock state as PlayerPrefs ints through one shared instance. Each setter saves
 * at once, and flags count as set only when stored as 1.
 */
using UnityEngine;

/// <summary>
/// What the player has unlocked, kept in PlayerPrefs: the map level, completed levels, the rating, the full
/// version and video unlocks by key.
/// </summary>
public class UnlockManager
{
    public static readonly UnlockManager instance = new UnlockManager();

    const string MapLevelKey = "UnlockMapLevel";
    const string LvCompleteKey = "LvCompleteCount";
    const string RateKey = "RateUsed";
    const string FullVersionKey = "UnlockFullVersion";

    public int GetUnlockMapLevel()
    {
        // Defaults to level 1 when nothing is saved.
        return PlayerPrefs.GetInt(MapLevelKey, 1);
    }

    public void SetMapLevel(int level)
    {
        PlayerPrefs.SetInt(MapLevelKey, level);
        PlayerPrefs.Save();
    }

    public int GetLvCompleteCount()
    {
        return PlayerPrefs.GetInt(LvCompleteKey, 0);
    }

    public void SaveLvCompleteCount()
    {
        // Reads, adds one and writes back, so the first completion stores 1.
        PlayerPrefs.SetInt(LvCompleteKey, GetLvCompleteCount() + 1);
        PlayerPrefs.Save();
    }

    public bool GetRateused()
    {
        return PlayerPrefs.GetInt(RateKey, 0) == 1;
    }

    public void SetRateused()
    {
        // Once set, nothing here clears it.
        PlayerPrefs.SetInt(RateKey, 1);
        PlayerPrefs.Save();
    }

    public bool GetUnlockFullVersion()
    {
        return PlayerPrefs.GetInt(FullVersionKey, 0) == 1;
    }

    public void SetUnlockFullVersion()
    {
        PlayerPrefs.SetInt(FullVersionKey, 1);
        PlayerPrefs.Save();
    }

    public bool GetVedioStatueByID(string key)
    {
        // Video unlocks use the caller's key as it is, in the same PlayerPrefs store as the keys
        // above.
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    public void SaveById(string key)
    {
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
    }
}
