/*
 * Grants offline earnings for the time the game spent paused or out of focus. On pause, focus loss
 * or quit, the current time is saved into SaveData.CURRENT_TIME. On resume, a repeating unscaled
 * 0.1 s tween polls CheckOfflineEarnings until no blocking panel is open, the game has loaded and
 * the tutorial controller exists. That check turns the elapsed minutes into coin and cube amounts,
 * shows the panel, saves a fresh time, stops the poll and broadcasts "ui-offline-checkdone". A
 * finished ad doubles both amounts, and closing the panel drops the coins as gold units and flies
 * a cube icon to the cube counter.
 */
using DG.Tweening;
using DoozyUI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Messenger = ixvenia.messengers.Messenger;
using TMPro;

public class OfflineManager : DLSingleton<OfflineManager>
{
    public Text coinAmountText;
    public Text cubeAmountText;
    public TextMeshProUGUI cubeLevelText;
    public Button doubleCoinButton, closeButton;
    public UIElement offlineEarningPanel, waitingForIAP_Panel;
    public GameObject cubeIcon;

    /// <summary>
    /// Amounts from the latest check. WatchAdFinished doubles them and OnClickCloseButton pays them
    /// out.
    /// </summary>
    private uint coinAmountValue = 0, cubeAmountValue = 0;
    /// <summary>
    /// The repeating poll tween; null means no poll is running, which is what keeps UpdateOffline
    /// from starting a second one.
    /// </summary>
    private Tween detectTimer = null;

    // Use this for initialization
    void Start()
    {
        // A stored value of 0 means no time has been saved yet, so one is saved now to give the
        // first check a real starting point.
        if (LoadUnbiasedTime().ToBinary().Equals(0))
        {
            SaveUnbiasedTime();
        }
    }

    void OnEnable()
    {
        this.cubeLevelText.text = SaveData.GET_UPGRADES_LEVEL(UpgradeData.UpgradeDataType.CubeCrater).ToString();
        closeButton.onClick.AddListener(OnClickCloseButton);
    }

    void OnDisable()
    {
        closeButton.onClick.RemoveListener(OnClickCloseButton);
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        Debug.LogFormat("OfflineManager.OnApplicationFocus {0}", focusStatus);
        // Losing focus counts as paused. Focus and pause events can both arrive on one resume, so
        // UpdateOffline may run twice.
        UpdateOffline(!focusStatus);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        Debug.LogFormat("OfflineManager.OnApplicationPause {0}", pauseStatus);
        UpdateOffline(pauseStatus);
    }

    public void UpdateOffline(bool isPaused)
    {
        if (!isPaused)
        {
            // CheckOfflineEarnings hides this layer again on every tick, including ticks that
            // return early.
            UICaller.SHOW_WAITING_LAYER();
            if (null == detectTimer)
            {
                // Fires every 0.1 s on unscaled time, SetLoops(-1) repeating it without end, until
                // StopDetectTimer kills it.
                this.detectTimer = DOVirtual.DelayedCall(0.1f, this.CheckOfflineEarnings, true).SetUpdate(true).SetLoops(-1);
            }
        }
        else
        {
            this.StopDetectTimer();
            Debug.Log("DLAC +++++ Game-- Is No Focus.");
            // The saved time marks the start of the offline interval that the next check measures.
            SaveUnbiasedTime();
        }
    }

    protected override void OnDestroy()
    {
        // Kills the poll so it cannot call back into a destroyed object.
        this.StopDetectTimer();
        base.OnDestroy();
    }

    void StopDetectTimer()
    {
        if (null != this.detectTimer)
        {
            this.detectTimer.Kill();
            this.detectTimer = null;
        }
        Debug.Log("OfflineManager.StopDetectTimer");
    }

    void OnApplicationQuit()
    {
        SaveUnbiasedTime();
    }

    DateTime LoadUnbiasedTime()
    {
        return DateTime.FromBinary(SaveData.CURRENT_TIME.VALUE);
    }

    public void SaveUnbiasedTime()
    {
        // Reads the same clock that CheckOfflineEarnings reads, so both ends of the interval come
        // from one source.
        SaveData.CURRENT_TIME.VALUE = UnbiasedTime.Instance.Now().ToBinary();
    }

    private void CheckOfflineEarnings()
    {
        UICaller.HIDE_WAITING_LAYER();
        // if show offline earning panel don't check again
        if (offlineEarningPanel.isVisible)
        {
            return;
        }

        // Early returns here leave the timer running, so the check is retried on the next 0.1 s
        // tick.
        if (this.waitingForIAP_Panel.isVisible)
        {
            return;
        }

        if (false == DLSingleton<GameManager>.Instance.GameIsLoadCompleted)
        {
            return;
        }

        if (null == TutorialController.Instance)
        {
            return;
        }

        // Before tutorial phase 600 no reward is given, but the time is still reset, so time spent
        // offline during the tutorial is never paid later.
        if (TutorialController.Instance.IsTutorialEnabled && (SaveData.TUTORIAL_PHASE.VALUE < 600))
        {
            this.StopDetectTimer();
            SaveUnbiasedTime();
            Messenger.Broadcast("ui-offline-checkdone");
            return;
        }

        DateTime loadTime = LoadUnbiasedTime();
        DateTime curTime = UnbiasedTime.Instance.Now();

        Debug.LogFormat("check time: {0} {1}", loadTime, curTime);
        var diff = curTime - loadTime;
        // Only absences over one minute pay out. For 90.5 minutes, the cast truncates to 90 and
        // that value goes to both earning functions.
        if (diff.TotalMinutes > 1d)
        {
            // Re-enabled so the new reward can be doubled once; WatchAdFinished disables it again.
            doubleCoinButton.interactable = true;
            this.coinAmountValue = GameSettings.GET_OFFLINE_EARNING_COIN((uint)diff.TotalMinutes, GameSettings.OfflineEarningType.Offline);
            this.cubeAmountValue = GameSettings.GET_OFFLINE_EARNING_CUBE((uint)diff.TotalMinutes);
            // The panel appears only when coins are earned; cubes alone never show it.
            if (this.coinAmountValue > 0)
            {
                Debug.Log("DLAC +++++ Show Offline Earnings.");
                UICaller.SHOW_OFFLINE_EARNINGS();
                this.coinAmountText.text = DLUtils.ConvertIntToString(this.coinAmountValue, 2);
                this.cubeAmountText.text = "x" + DLUtils.ConvertIntToString(cubeAmountValue, 2);

                DOVirtual.DelayedCall(0.05f, () =>
                {
                    this.coinAmountText.text = DLUtils.ConvertIntToString(this.coinAmountValue, 2);
                    this.cubeAmountText.text = "x" + DLUtils.ConvertIntToString(cubeAmountValue, 2);
                }, true).SetLoops(4);
            }
        }

        // Runs whether or not a reward was shown, so the next absence is measured from now, and
        // stopping the timer limits each resume to one completed check.
        SaveUnbiasedTime();
        this.StopDetectTimer();
        Messenger.Broadcast("ui-offline-checkdone");
    }

    public void WatchAdFinished()
    {
        Debug.Log("DLAC +++++ AD PlayFinished: DoubleCoin");
        doubleCoinButton.interactable = false;
        // The locals start at the old amounts and the tweens count them up to the doubled fields
        // over 2 s unscaled time, for example from 150 to 300, rewriting the text on each update.
        uint shownCoins = coinAmountValue, shownCubes = cubeAmountValue;
        coinAmountValue *= 2;
        cubeAmountValue *= 2;
        DOTween.To(() => shownCoins, x => shownCoins = x, coinAmountValue, 2f).SetUpdate(true).SetEase(Ease.OutSine).OnUpdate(() => this.coinAmountText.text = DLUtils.ConvertIntToString(shownCoins, 2));
        DOTween.To(() => shownCubes, x => shownCubes = x, cubeAmountValue, 2f).SetUpdate(true).SetEase(Ease.OutSine).OnUpdate(() => this.cubeAmountText.text = "x" + DLUtils.ConvertIntToString(shownCubes, 2));
    }

    private void OnClickCloseButton()
    {
        // Random.Range with ints excludes the upper bound, so the coins are split into at most 10
        // to 24 drops.
        DropGold(UnityEngine.Random.Range(10, 25), coinAmountValue);
        // A copy of the cube icon is placed on the master canvas at the original's position and
        // size, then shrinks and moves to the cube counter icon.
        GameObject cube = Instantiate(cubeIcon, cubeIcon.GetComponent<RectTransform>().position, Quaternion.identity, UIManager.GetMasterCanvas().Canvas.transform);
        cube.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cubeIcon.GetComponent<RectTransform>().rect.width);
        cube.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cubeIcon.GetComponent<RectTransform>().rect.height);
        cube.transform.DOScale(0.7f, 1.2f).SetEase(Ease.OutSine);
        cube.transform.DOMove(DLSingleton<UIMainButtons>.Instance.CubeCreaterIcon.transform.position, 1.1f).SetEase(Ease.OutSine).SetUpdate(true).OnComplete(() =>
        {
            // Cubes are credited only when the flight finishes, after which the copy is removed.
            DLSingleton<UIMainButtons>.Instance.ModifyOverageCube((int)this.cubeAmountValue);
            Destroy(cube);
        });
        UICaller.HIDE_OFFLINE_EARNINGS();
        DoozyUI.UIManager.PlaySound("Click");
    }

    /// <summary>
    /// Splits coinAmount into at most dropCount random parts and spawns each one as a small gold
    /// unit above a turret container, stopping early once every coin is placed.
    /// </summary>
    public void DropGold(int dropCount, uint coinAmount)
    {
        uint totalCoinAmount = coinAmount;
        Vector3 startPos = new Vector3(UnityEngine.Random.Range(100f, Screen.width - 100f), UnityEngine.Random.Range(Screen.height + 100f, Screen.height + 600f), 0);
        startPos = Camera.main.ScreenToWorldPoint(startPos);
        startPos = new Vector3(startPos.x, startPos.y, 0);
        for (int i = 0; i < dropCount; i++)
        {
            uint randomCount = 0;
            // True when at least one coin is left per remaining drop, so a random share is taken.
            // Otherwise there are fewer coins than drops left, and all of them go into this drop.
            if (coinAmount > Convert.ToUInt32(dropCount - i) - 1)
            {
                randomCount = GetRandomCount(coinAmount, Convert.ToUInt32(dropCount - i));
            }
            else
            {
                randomCount = coinAmount;
            }

            coinAmount -= randomCount;
            if (randomCount > 0)
            {
                // The int overload excludes 4, so only containers 1 to 3 are used.
                Vector3 dropPos = DLSingleton<GameManager>.Instance.CubeManager.ContainerOnTurretList[UnityEngine.Random.Range(1, 4)].transform.position;
                dropPos = new Vector3(dropPos.x, dropPos.y + 10.0f, dropPos.z);

                float time = UnityEngine.Random.Range(2.5f, 5.0f);
                DLSingleton<GameManager>.Instance.AddGoldUnit(randomCount, GameSettings.GOLD_SIZE_VALUE_SMALL, dropPos, time);
            }

            // coinAmount is unsigned, so this is true only at exactly zero.
            if (coinAmount <= 0)
            {
                break;
            }
        }

        // Reports the whole payout once rather than once per drop.
        brivario.sdk.AnalyticsHelper.TrackAddCoin("金币", "离线奖励", (int)totalCoinAmount, SaveData.GOLD.GetGold() + totalCoinAmount);

    }

    /// <summary>
    /// The last drop takes everything left. Otherwise the result is drawn from 1 up to one and a
    /// half average shares. For 100 coins over 10 drops, count is 10 and Range(1, 15f), truncated,
    /// gives 1 to 15. Callers pass totalValue of at least num, so count is at least 1.
    /// </summary>
    private uint GetRandomCount(uint totalValue, uint num)
    {
        if (1 == num)
        {
            return totalValue;
        }
        else
        {
            uint count = totalValue / num;
            return (uint)UnityEngine.Random.Range(1, (float)(count + count / 2));
        }
    }
}
