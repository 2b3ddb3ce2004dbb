/*
 * Persists game values through PlayerPrefs, each one stored as an invariant-culture string under
 * its key and converted back with Convert.ChangeType when read. A missing key reads as the value's
 * default, so nothing is written until a value is set. SaveData lists the game's keys as static
 * fields; GetInt and SetInt build a throwaway SavedValue for any other key, and upgrade levels use
 * their own key per type, defaulting to 1.
 */
using System;
using System.Globalization;
using UnityEngine;

public class SavedValue<T>
{
    readonly string key;
    readonly T defaultValue;

    public SavedValue(string key, T defaultValue)
    {
        this.key = key;
        this.defaultValue = defaultValue;
    }

    public T VALUE
    {
        // A stored string that does not parse as T makes ChangeType throw.
        get { string saved = PlayerPrefs.GetString(key, null); return null == saved ? defaultValue : (T)Convert.ChangeType(saved, typeof(T), CultureInfo.InvariantCulture); }
        // A bool is stored as "True" or "False", which ChangeType reads back.
        set { PlayerPrefs.SetString(key, Convert.ToString(value, CultureInfo.InvariantCulture)); }
    }
}

public class SavedGold : SavedValue<long>
{
    public SavedGold() : base("gold", 0) { }

    public long GetGold() { return VALUE; }

    public void AddGold(long amount) { VALUE += amount; }
}

public static class SaveData
{
    public static readonly SavedValue<long> CURRENT_TIME = new SavedValue<long>("current-time", 0);
    public static readonly SavedValue<int> TUTORIAL_PHASE = new SavedValue<int>("tutorial-phase", 0);
    public static readonly SavedValue<bool> CUBE_SELLING_PASSED = new SavedValue<bool>("cube-selling-passed", false);
    public static readonly SavedValue<bool> SOLD_CUBE = new SavedValue<bool>("sold-cube", false);
    public static readonly SavedValue<bool> DOUBLE_GAME_SPEED_SWITCH = new SavedValue<bool>("double-game-speed-switch", false);
    // Spare cubes, waiting in the cube creator.
    public static readonly SavedValue<int> OVERAGE_CUBE = new SavedValue<int>("overage-cube", 0);
    public static readonly SavedValue<int> MISSION_LEVEL = new SavedValue<int>("mission-level", 1);
    public static readonly SavedGold GOLD = new SavedGold();

    public static int GET_UPGRADES_LEVEL(UpgradeData.UpgradeDataType type)
    {
        // CubeCrater gives the key "upgrades-level-CubeCrater".
        return GetInt("upgrades-level-" + type, 1);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return new SavedValue<int>(key, defaultValue).VALUE;
    }

    public static void SetInt(string key, int value)
    {
        new SavedValue<int>(key, 0).VALUE = value;
    }
}

public class UpgradeData
{
    public enum UpgradeDataType
    {
        CubeCrater,
    }
}
