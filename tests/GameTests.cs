using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DoozyUI;
using UnityEngine;
using Xunit;
using Messenger = ixvenia.messengers.Messenger;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The engine's state is static: each test starts from a fresh scene, one at a time.
public class GameTests
{
    readonly StringWriter log = new StringWriter();
    readonly GameScene s = GameScene.Build();
    readonly List<string> said = new List<string>();
    static readonly string[] panelEvents = { "panel-will-open", "panel-opened", "panel-will-close", "panel-closed" };

    public GameTests()
    {
        Console.SetOut(log);
        Messenger.AddListener("ui-offline-checkdone", () => said.Add("checkdone"));
        foreach (string name in panelEvents)
        {
            Messenger<string, GameObject>.AddListener(name, (window, obj) => said.Add(window == obj.name ? name : window));
        }
        Messenger<Cube, int>.AddListener("cube-picked", (cube, value) => said.Add(cube.gameObject.name));
        Messenger<string, int>.AddListener("game-event-0", (name, count) => said.Add(name + count));
    }

    bool TimeSaved => (UnbiasedTime.Instance.Now() - DateTime.FromBinary(SaveData.CURRENT_TIME.VALUE)).TotalSeconds < 1;
    Transform[] GoldUnits => Object.FindObjectsOfType<Transform>().Where(t => t.gameObject.name == "GoldUnit").ToArray();
    OfflineManager O => s.OfflineManager;

    void Away(double minutes, int phase = 700, float after = 0.2f)
    {
        SaveData.TUTORIAL_PHASE.VALUE = phase;
        s.Run(0.1f);
        s.Away(TimeSpan.FromMinutes(minutes));
        s.Run(after);
    }

    // The third case loads again, unscaled, while a pausing window is open: no double speed.
    [Theory]
    [InlineData(false, false, 1f)]
    [InlineData(true, false, 2f)]
    [InlineData(true, true, 0f)]
    public void LoadingRunsTheBarAndSetsTheSpeed(bool doubleSpeed, bool windowOpen, float timeScale)
    {
        Assert.Equal((1f, 60, "v 1.0", 0), (Time.timeScale, Application.targetFrameRate, s.VersionLabel.text, s.Loader.bar.valueCurrent));
        SaveData.DOUBLE_GAME_SPEED_SWITCH.VALUE = doubleSpeed;
        s.Run(0.5f);
        Assert.InRange(s.Loader.bar.valueCurrent, 1, 99);
        s.Run(0.55f);
        if (windowOpen)
        {
            UICaller.SHOW_UFO_AD_WINDOW();
            s.Loader.LoadLevel(1, true);
            s.Run(1.05f);
        }
        Assert.Equal((100, timeScale), (s.Loader.bar.valueCurrent, Time.timeScale));
        Assert.Contains("SendGameEvent LoadLevel_1", log.ToString());
    }

    [Fact]
    public void UnloadLevelStopsMusicAndDestroysTheScene()
    {
        s.Loader.UnloadLevel();
        Assert.Contains("StopMusic", log.ToString());
        Assert.Empty(Object.FindObjectsOfType<Transform>(true));
    }

    [Fact]
    public void OfflineEarningsShowAfterResumeOnceNoPanelIsOpen()
    {
        UIManager.ShowUiElement("WaitingForIAP");
        Away(90, 700, 0);
        Assert.True(s.WaitingLayer.isVisible);
        s.Run(0.5f);
        Assert.False(s.OfflinePanel.isVisible);
        UIManager.HideUiElement("WaitingForIAP");
        s.Run(0.2f);
        Assert.Equal((true, false, "1.80K", "x3", "1", 0f, true), (s.OfflinePanel.isVisible, s.WaitingLayer.isVisible, O.coinAmountText.text, O.cubeAmountText.text, O.cubeLevelText.text, Time.timeScale, TimeSaved));
        Assert.Equal(panelEvents.Take(2).Append("checkdone"), said);
    }

    [Theory]
    [InlineData(0.5, 700)]
    [InlineData(90, 599)]
    public void OfflineCheckPaysNothingButSavesTheTime(double minutes, int phase)
    {
        Away(minutes, phase);
        Assert.Equal((false, true), (s.OfflinePanel.isVisible, TimeSaved));
        Assert.Equal(new[] { "checkdone" }, said);
    }

    [Fact]
    public void DoubleCountsUpOnce()
    {
        Away(90);
        GameScene.Click(O.doubleCoinButton);
        Assert.False(O.doubleCoinButton.interactable);
        s.Run(1f);
        Assert.NotEqual("3.60K", O.coinAmountText.text);
        s.Run(1.1f);
        GameScene.Click(O.doubleCoinButton);
        s.Run(2.1f);
        Assert.Equal(("3.60K", "x6"), (O.coinAmountText.text, O.cubeAmountText.text));
    }

    [Fact]
    public void CollectDropsAllGoldOnTurretsAndAddsTheCubes()
    {
        Away(90);
        GameScene.Click(O.closeButton);
        Assert.False(s.OfflinePanel.isVisible);
        Assert.InRange(GoldUnits.Length, 10, 24);
        Assert.All(GoldUnits, g => Assert.Contains(g.position.x, new[] { -1.5f, 1.5f, 4.5f }));
        Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("AnalyticsHelper.TrackAddCoin") && l.EndsWith(" 1800 1800"));
        Assert.Contains("PlaySound Click", log.ToString());
        s.Run(1.2f);
        Assert.Equal(3, SaveData.OVERAGE_CUBE.VALUE);
        s.Run(4f);
        Assert.Equal(1800, SaveData.GOLD.GetGold());
    }

    [Fact]
    public void WindowPausesBlursAndHidesTheBuyCubeButton()
    {
        var blur = s.MainCamera.GetComponent<LeTai.Asset.TranslucentImage.TranslucentImageSource>();
        UICaller.SHOW_OFFLINE_EARNINGS();
        s.Run(0.1f);
        Assert.Equal((true, 80f, 0f, false), (blur.enabled, blur.Strength, Time.timeScale, s.BuyCubeButton.activeSelf));
        UICaller.HIDE_OFFLINE_EARNINGS();
        Assert.Equal((false, 1f, true), (blur.enabled, Time.timeScale, s.BuyCubeButton.activeSelf));
        Assert.Equal(panelEvents, said);
    }

    [Fact]
    public void DraggedCubesArePlacedSoldOrSentBack()
    {
        SaveData.TUTORIAL_PHASE.VALUE = 700;
        s.Run(0.1f);
        Cube cube = s.Cubes[0];
        Container from = cube.Container, to = s.CubeManager.ContainerOnMergeList[2];
        s.Touch(cube.transform.position);
        s.Touch(to.transform.position, TouchPhase.Moved);
        ParticleSystem ashcanTip = Object.FindObjectsOfType<ParticleSystem>().Single();
        Assert.Equal((true, 3f, 0.5f, true), (cube.Locked, cube.transform.position.y, cube.transform.position.z - to.transform.position.z, ashcanTip.isPlaying));
        Assert.Contains("StartJiggle Cube0", log.ToString());
        s.Release();
        s.Run(0.3f);
        Assert.Equal((to, cube, null, false, false), (cube.Container, to.Cube, from.Cube, cube.Locked, ashcanTip.isPlaying));
        s.DragAndDrop(cube, new Vector3(1.5f, 0, -2));
        s.DragAndDrop(cube, s.Cubes[1].transform.position);
        Assert.Equal((to, 3f, false), (cube.Container, cube.transform.position.x, cube.Locked));
        s.DragAndDrop(cube, from.transform.position);
        s.DragAndDrop(s.Cubes[1], s.CubeManager.AshcanContainer.transform.position);
        Assert.Equal((from, false, true), (cube.Container, (bool)s.Cubes[1], SaveData.SOLD_CUBE.VALUE));
        Assert.Equal(new[] { "Cube0", "Cube0", "Cube0", "Cube0", "Cube1" }, said);
    }

    [Theory]
    [InlineData("locked", 0)]
    [InlineData("over UI", 0)]
    [InlineData("not loaded", 0)]
    [InlineData("turrets off", 2)]
    [InlineData("merge area off", 0)]
    public void PickingIsRefused(string why, int index)
    {
        Cube cube = s.Cubes[index];
        s.GameManager.gameObject.SetActive(why != "not loaded");
        cube.Locked = why == "locked";
        if (why == "over UI")
        {
            s.VersionLabel.transform.position = s.MainCamera.WorldToScreenPoint(cube.transform.position);
        }
        s.PlayerController.TurretsPickable = why != "turrets off";
        s.PlayerController.CubesPickable = why != "merge area off";
        s.Touch(cube.transform.position);
        s.Touch(default, TouchPhase.Moved);
        Assert.Equal((false, 0f), (cube.Draging, cube.transform.position.y));
        Assert.Empty(said);
    }

    [Fact]
    public void TappingTheUfoOpensItsWindow()
    {
        s.Run(0.1f);
        s.Touch(s.Ufo.transform.position);
        Assert.Equal((false, true, 1, 0f), ((bool)s.Ufo, s.UfoWindow.isVisible, SaveData.GetInt("exclickufo"), Time.timeScale));
        Assert.Contains("clickufo1", said);
    }

    [Fact]
    public void SpeedSliderSetsTheSpeed()
    {
        Assert.False(s.SpeedSlider.gameObject.activeSelf);
        s.PlayerController.SwitchSpeedSlider(true);
        s.SpeedSlider.value = 10;
        Assert.Equal((true, 2f, 2f), (s.SpeedSlider.gameObject.activeSelf, GameSettings.baseTimeScale, Time.timeScale));
    }

    [Fact]
    public void AnalyticsLogsStartLevelsAndAds()
    {
        s.Run(0.1f);
        s.Umeng.StartLevel(3);
        s.Umeng.FailLevel(3);
        s.Umeng.FinishLevel(3);
        s.Umeng.SetUserMaxLevel(4);
        UmengSDKController.AdsEvent(UmengSDKController.ADS_CLICK, "ufo");
        foreach (string line in new[] { "ChannelId YOUR_UMENG_APP_KEY google", "StartLevel Level_3", "FailLevel Level_3", "FinishLevel Level_3", "SetUserLevel 4", "Event ads_click ufo" })
        {
            Assert.Contains(line + "\n", log.ToString());
        }
    }

    [Fact]
    public void BridgeResultFromJson()
    {
        BridgeResult r = BridgeResult.FromJson(@"{""status"":200,""errCode"":-1,""errMsg"":""e"",""excMsg"":""x""}");
        Assert.Equal((200, -1, "e", "x"), (r.status, r.errCode, r.errMsg, r.excMsg));
        Assert.Null(BridgeResult.FromJson(""));
        Assert.Null(BridgeResult.FromJson(null));
    }
}
