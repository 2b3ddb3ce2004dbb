using UnityEngine;

public static class GameSettings
{
    public enum OfflineEarningType
    {
        Offline,
    }

    public const float DOUBLE_GAME_SPEED = 2.0f;
    public const float GOLD_SIZE_VALUE_SMALL = 0.5f;
    public const uint OFFLINE_COIN_PER_MINUTE = 20;
    public const uint OFFLINE_MINUTES_PER_CUBE = 30;
    public const int SCENE_COUNT = 5;
    public const string RES_ASHCAN_TIP = "Prefabs/AshcanTip";
    public const string RES_SELL_CUBE_TIP = "Prefabs/SellCubeTip";
    public const string LAYER_CUBE = "Cube";
    public const string LAYER_UFO = "UFO";
    public static readonly Vector3 DRAG_OFFSET = new Vector3(0, 0, 0.5f);

    public static float baseTimeScale = 1.0f;
    private static bool gamePausedUI;

    // Set while a pausing window is open: the game stops. Clearing it restores the base speed,
    // doubled where double speed is on.
    public static bool GAME_PAUSED_UI
    {
        get { return gamePausedUI; }
        set
        {
            gamePausedUI = value;
            Time.timeScale = value ? 0 : baseTimeScale * (SaveData.DOUBLE_GAME_SPEED_SWITCH.VALUE ? DOUBLE_GAME_SPEED : 1.0f);
        }
    }

    public static uint GET_OFFLINE_EARNING_COIN(uint minutes, OfflineEarningType type)
    {
        return minutes * OFFLINE_COIN_PER_MINUTE;
    }

    public static uint GET_OFFLINE_EARNING_CUBE(uint minutes)
    {
        return minutes / OFFLINE_MINUTES_PER_CUBE * (uint)SaveData.GET_UPGRADES_LEVEL(UpgradeData.UpgradeDataType.CubeCrater);
    }

    // Levels run through the scenes in turn; the way code counts the rounds.
    public static (int, int) GET_SCENE_AND_WAY_CODE()
    {
        int level = SaveData.MISSION_LEVEL.VALUE - 1;
        return (level % SCENE_COUNT + 1, level / SCENE_COUNT);
    }
}
