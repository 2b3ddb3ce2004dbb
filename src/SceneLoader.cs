/*
 * Sets global run settings on startup: frame rate, DOTween capacity, time scale and the version
 * label. It then plays a one-second loading bar from 0 to 100. When the bar finishes, double game
 * speed is applied if it is switched on and no window has paused the game.
 */
using DG.Tweening;
using Messenger = ixvenia.messengers.Messenger;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using DoozyUI;

public class SceneLoader : MonoBehaviour
{
    public EnergyBar bar;
    public Text appVersionLabel;

    void Awake()
    {
        GameSettings.baseTimeScale = 1.0f;
        // Room for 280 tweens and 80 sequences.
        DOTween.SetTweensCapacity(280, 80);
        Application.targetFrameRate = 60;
        Time.timeScale = GameSettings.baseTimeScale;
        appVersionLabel.text = "v " + Application.version;
        bar.SetValueCurrent(0);
    }

    // Use this for initialization
    void Start()
    {
        // Item1 of the saved scene tuple is the level number passed on.
        LoadLevel(GameSettings.GET_SCENE_AND_WAY_CODE().Item1, false);
    }

    public void LoadLevel(int value, bool ignoreTimeScale)
    {
        Debug.Log("DLAC +++++ Start Load Scene: " + value);
        //清除game加载进度条
        bar.SetValueCurrent(0);
        DoozyUI.UIManager.SendGameEvent("LoadLevel_" + value);
        // The bar eases with OutExpo. When ignoreTimeScale is true, the bar also runs while the
        // time scale is 0.
        DOTween.To(() => bar.valueCurrent, x => bar.valueCurrent = x, 100, 1f).OnUpdate(() =>
        {
        })
        .SetEase(Ease.OutExpo).SetUpdate(ignoreTimeScale)
        .OnComplete(() =>
        {
            if (SaveData.DOUBLE_GAME_SPEED_SWITCH.VALUE && false == GameSettings.GAME_PAUSED_UI)
            {
                // The speed multiplier is applied on top of baseTimeScale, so a slider-set base is
                // kept.
                Time.timeScale = GameSettings.DOUBLE_GAME_SPEED * GameSettings.baseTimeScale;
            }
        });

    }

    public void UnloadLevel()
    {
        DoozyUI.UIManager.StopMusic();
        // Stops the music first, then unloads the active scene asynchronously.
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
    }
}
