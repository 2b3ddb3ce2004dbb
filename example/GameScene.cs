// The host, Unity's part: builds in code the scene that Unity would load, fills the fields as the
// scene file does, and feeds frames, touches, pauses and clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DoozyUI;
using LeTai.Asset.TranslucentImage;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Public fields are what the session reads or drives; root and canvas are the parents that Make
/// and Ui attach new objects to.
/// </summary>
public class GameScene
{
    /// <summary>
    /// One frame at 60 per second, about 0.0167 s; Run, Touch and Release all step the player loop
    /// by this amount.
    /// </summary>
    public const float Frame = 1f / 60;

    public Camera MainCamera;
    public SceneLoader Loader;
    public Text VersionLabel;
    public GameManager GameManager;
    public CubeManager CubeManager;
    /// <summary>
    /// Filled in creation order, so Cubes[0] starts on Merge0, Cubes[1] on Merge1 and Cubes[2] on
    /// Turret0.
    /// </summary>
    public List<Cube> Cubes = new List<Cube>();
    public GameObject Ufo, BuyCubeButton;
    public UIElement WaitingLayer, OfflinePanel, UfoWindow;
    public OfflineManager OfflineManager;
    public Slider SpeedSlider;
    public PlayerController PlayerController;
    public UmengSDKController Umeng;
    GameObject root, canvas;

    public static GameScene Build() => new GameScene();

    // A new device with no earlier scene; every object is filled first, then all wake together.
    GameScene()
    {
        // Destroys objects left from any earlier build; with PlayerPrefs cleared next, every
        // SaveData value reads its default until it is set.
        SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
        PlayerPrefs.DeleteAll();
        Input.touches = new Touch[0];
        // Going through the setter also sets Time.timeScale: with the double-speed switch now
        // false, it becomes baseTimeScale.
        GameSettings.GAME_PAUSED_UI = false;
        root = new GameObject("Scene");
        root.SetActive(false);

        MainCamera = Make<Camera>("Main Camera", new Vector3(0, 20, 0));
        // The tag lets Camera.main, which GameManager.MainCamera returns, find this camera.
        MainCamera.gameObject.tag = "MainCamera";
        MainCamera.orthographicSize = 10;
        MainCamera.gameObject.AddComponent<TranslucentImageSource>().enabled = false;
        UICamera uiCamera = Make<UICamera>("UI Camera");
        uiCamera.uiCamera = uiCamera.gameObject.AddComponent<Camera>();
        // Centred at (540, 960) with size 1080 by 1920, which covers a full 1080x1920 screen.
        canvas = Ui<Canvas>("MasterCanvas", null, 540, 960, 1080, 1920).gameObject;
        canvas.AddComponent<UICanvas>();
        Make<EventSystem>("EventSystem");
        VersionLabel = Ui<Text>("Version", canvas, 540, 40, 300, 60);
        UIMainButtons buttons = Make<UIMainButtons>("MainButtons");
        buttons.CubeCreaterIcon = Ui<RectTransform>("CubeCreaterIcon", canvas, 150, 1800, 150, 150).gameObject;
        // Also UIMainButtons' button; its Text is a Graphic, so the UI raycast can hit it.
        BuyCubeButton = buttons.buyCubeButton = Ui<Text>("BuyCubeButton", canvas, 930, 1800, 200, 120).gameObject;
        BuyCubeButton.AddComponent<Button>();
        SpeedSlider = Ui<Slider>("SpeedSlider", canvas, 540, 1700, 600, 60);
        // Strength 80 pauses and hides the buy button, 120 pauses and keeps it, and no strength
        // does not pause.
        WaitingLayer = Window(UICaller.WAITING_LAYER);
        OfflinePanel = Window(UICaller.OFFLINE_EARNINGS, 80f, true);
        UfoWindow = Window(UICaller.UFO_AD_WINDOW, 120f, false);

        Loader = Make<SceneLoader>("Loader");
        Loader.bar = Loader.gameObject.AddComponent<EnergyBar>();
        Loader.appVersionLabel = VersionLabel;
        GameManager = Make<GameManager>("GameManager");
        CubeManager = GameManager.CubeManager = GameManager.gameObject.AddComponent<CubeManager>();
        for (int i = 0; i < 4; i++)
        {
            CubeManager.ContainerOnTurretList.Add(Make<ContainerOnTurret>("Turret" + i, new Vector3(3 * i - 4.5f, 0, 2)));
        }
        for (int i = 0; i < 3; i++)
        {
            CubeManager.ContainerOnMergeList.Add(Make<ContainerOnMerge>("Merge" + i, new Vector3(3 * i - 3, 0, -6)));
        }
        // About 3.16 on the ground from Merge2, more than twice the 1.5 drop reach, so no point
        // lies within reach of both.
        CubeManager.AshcanContainer = Make<Container>("Ashcan", new Vector3(4, 0, -9));
        foreach (Container container in new Container[] { CubeManager.ContainerOnMergeList[0], CubeManager.ContainerOnMergeList[1], CubeManager.ContainerOnTurretList[0] })
        {
            Cube cube = Make<Cube>("Cube" + Cubes.Count, container.transform.position, typeof(BoxCollider), typeof(FIMSpace.Jiggling.FJiggling_Simple));
            cube.gameObject.layer = LayerMask.NameToLayer(GameSettings.LAYER_CUBE);
            // Both ends are set, since DropCube clears the old slot through cube.Container.
            cube.Container = container;
            container.Cube = cube;
            Cubes.Add(cube);
        }
        // AdsManager.DestroyUFO destroys this object; the session checks it through its bool
        // value.
        Ufo = Make<BoxCollider>("UFO", new Vector3(0, 5, 7)).gameObject;
        Ufo.GetComponent<BoxCollider>().size = new Vector3(2, 1, 2);
        Ufo.layer = LayerMask.NameToLayer(GameSettings.LAYER_UFO);
        Make<AdsManager>("AdsManager").ufo = Ufo;
        Make<TutorialController>("TutorialController");
        PlayerController = Make<PlayerController>("PlayerController");
        PlayerController.speedSliderForEditor = SpeedSlider;

        OfflineManager offline = OfflineManager = Make<OfflineManager>("OfflineManager");
        GameObject panel = OfflinePanel.gameObject;
        offline.offlineEarningPanel = OfflinePanel;
        offline.waitingForIAP_Panel = Window("WaitingForIAP");
        // The panel's widgets are its children, so they stay inactive while it is hidden and Click
        // ignores its buttons until it is shown.
        offline.coinAmountText = Ui<Text>("CoinAmount", panel, 540, 1100, 300, 80);
        offline.cubeAmountText = Ui<Text>("CubeAmount", panel, 640, 1000, 200, 80);
        offline.cubeLevelText = Ui<TextMeshProUGUI>("CubeLevel", panel, 640, 920, 200, 60);
        offline.cubeIcon = Ui<RectTransform>("CubeIcon", panel, 440, 1000, 120, 120).gameObject;
        offline.doubleCoinButton = Ui<Button>("DoubleCoinButton", panel, 400, 600, 250, 100);
        offline.closeButton = Ui<Button>("CloseButton", panel, 680, 600, 250, 100);
        // The scene's ad button reports the watched ad here.
        offline.doubleCoinButton.onClick.AddListener(offline.WatchAdFinished);
        Umeng = Make<UmengSDKController>("UmengSDKController");

        root.SetActive(true);
    }

    /// <summary>
    /// Returns the T on a new object under root; more adds extra component types.
    /// </summary>
    T Make<T>(string name, Vector3 position = default, params Type[] more) where T : Component
    {
        Type[] types = more.Prepend(typeof(T)).ToArray();
        GameObject obj = new GameObject(name, types);
        obj.transform.parent = root.transform;
        obj.transform.position = position;
        Array.ForEach(types.Where(t => t != typeof(RectTransform)).ToArray(), t => obj.AddComponent(t));
        return obj.GetComponent<T>();
    }

    /// <summary>
    /// x and y are the centre in screen points, width and height the size; a null parent puts the
    /// element under root.
    /// </summary>
    T Ui<T>(string name, GameObject parent, float x, float y, float width, float height) where T : Component
    {
        T ui = Make<T>(name, new Vector3(x, y, 0), typeof(RectTransform));
        ui.transform.parent = (parent ?? root).transform;
        ((RectTransform)ui.transform).rect = new Rect { width = width, height = height };
        return ui;
    }

    // A hidden window; a pausing one has its private fields filled as Unity's loader fills them,
    // its window name left blank.
    UIElement Window(string name, float backgroundStrength = 0, bool hideBuyCubeButton = false)
    {
        UIElement window = Ui<UIElement>(name, canvas, 540, 960, 900, 1200);
        window.gameObject.SetActive(false);
        // The name that UIManager.ShowUiElement and HideUiElement match, so UICaller's names reach
        // these windows.
        window.elementName = name;
        if (backgroundStrength > 0)
        {
            PauseGameWhenOpenWindow pausing = window.gameObject.AddComponent<PauseGameWhenOpenWindow>();
            // Writes a non-public instance field by name; a misspelt name makes GetField return
            // null and SetValue throw.
            void Set(string field, object value) => typeof(PauseGameWhenOpenWindow).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pausing, value);
            Set("windowName", "");
            Set("hideBuyCubeButton", hideBuyCubeButton);
            Set("backgroundStrength", backgroundStrength);
        }
        return window;
    }

    /// <summary>
    /// Runs round(seconds / Frame) frames: 1.1 s gives 66, 0.3 s gives 18, and anything under half
    /// a frame gives none.
    /// </summary>
    public void Run(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
        {
            PlayerLoop.RunFrame(Frame);
        }
    }

    // A finger on a point of the world for one frame.
    public void Touch(Vector3 world, TouchPhase phase = TouchPhase.Began)
    {
        // Converts the world point through the main camera to screen coordinates, as a touch
        // reports them.
        Input.touches = new[] { new Touch { position = MainCamera.WorldToScreenPoint(world), phase = phase } };
        PlayerLoop.RunFrame(Frame);
    }

    public void Release()
    {
        Input.touches = new Touch[0];
        PlayerLoop.RunFrame(Frame);
    }

    // Picks the cube, moves it, lets go and waits while it settles.
    public void DragAndDrop(Cube cube, Vector3 to)
    {
        Touch(cube.transform.position);
        Touch(to, TouchPhase.Moved);
        Release();
        // 0.3 s is 18 frames, longer than CubeManager.moveTime of 0.2 s, so at time scale 1 a
        // slide back onto a slot has finished.
        Run(0.3f);
    }

    // The device goes to the background while its clock moves on.
    public void Away(TimeSpan time)
    {
        // The clock jump falls between pause and resume, so code that reads UnbiasedTime on resume
        // sees it.
        PlayerLoop.SendMessage("OnApplicationFocus", false);
        PlayerLoop.SendMessage("OnApplicationPause", true);
        // UnbiasedTime.Now then runs this far ahead of the real clock; each call adds to the
        // offset left by earlier ones.
        UnbiasedTime.Instance.clockOffset += time;
        PlayerLoop.SendMessage("OnApplicationPause", false);
        PlayerLoop.SendMessage("OnApplicationFocus", true);
    }

    // The event system delivers a click only to an active, interactable button.
    public static void Click(Button button)
    {
        if (button.interactable && button.gameObject.activeInHierarchy)
        {
            button.onClick.Invoke();
        }
    }
}
