/*
 * Drives cube dragging and UFO taps from the first touch. Each frame after the game has loaded, a
 * new touch not over UI first raycasts the cube layer and only falls back to the UFO layer when no
 * cube was picked. A picked cube follows the finger at a fixed height. When all touches lift, it
 * is handed to CubeManager.DropCube. Pickup is refused for locked cubes and, by container type,
 * when TurretsPickable or CubesPickable is off. Past tutorial phase 600, pickup also shows an
 * ashcan particle and sometimes a sell tip. An optional slider sets the time scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Messenger = ixvenia.messengers.Messenger;
using Opencoding.Console;
using DG.Tweening;

public class PlayerController : DLSingleton<PlayerController>
{
    public GameObject ui_gold_icon, ui_timemachine_icon, ui_main_gem_icon, ui_attackx2_icon, ui_coinx2_icon;
    public Slider speedSliderForEditor;
    /// <summary>
    /// Transform of the cube being dragged, or null; set in TryPickupCube and cleared in DropCube.
    /// </summary>
    private Transform pickedCube = null;
    public bool TurretsPickable { get { return turretsPickable; } set { turretsPickable = value; } }
    public bool CubesPickable { get { return cubesPickable; } set { cubesPickable = value; } }
    private bool turretsPickable = true;
    private bool cubesPickable = true;

    private GameObject sellCubeTip = null;
    private GameObject ashcanTipRes, ashcanTip;

    void Start()
    {
        // Loaded once here; PickupCube creates the instance on first use and reuses it afterward.
        ashcanTipRes = Resources.Load<GameObject>(GameSettings.RES_ASHCAN_TIP);
    }

    void OnEnable()
    {
        if(null != speedSliderForEditor)
        {
            speedSliderForEditor.onValueChanged.AddListener(OnSpeedSliderValueChanged);
            // The slider stays hidden until SwitchSpeedSlider(true) is called.
            SwitchSpeedSlider(false);
        }
    }

    void OnDisable()
    {
        if (null != speedSliderForEditor)
        {
            speedSliderForEditor.onValueChanged.RemoveListener(OnSpeedSliderValueChanged);
        }
    }

    private void OnSpeedSliderValueChanged(float value)
    {
        // A slider value of 10 gives a base scale of 2. It is stored in GameSettings so later
        // speed changes scale from it.
        GameSettings.baseTimeScale = value / 5;
        Time.timeScale = GameSettings.baseTimeScale;
    }

    public void SwitchSpeedSlider(bool value)
    {
        if(null != speedSliderForEditor)
        {
            speedSliderForEditor.gameObject.SetActive(value);
        }
    }

   

    void Update()
    {
        if (!DLSingleton<GameManager>.Instance.GameIsLoadCompleted)
            return;

        if (IsTouchDown)
        {
            TryPickupCube();
            if(null == pickedCube)
            {
                TryTouchUFO();
            }
        }
        else if (IsTouchUp)
        {
            // IsTouchUp stays true on every frame without touches, so the pickedCube check makes
            // the drop happen once.
            if (pickedCube)
            {
                DropCube(pickedCube.GetComponent<Cube>());
            }
        }
        // When touches end, the drop above has already cleared pickedCube, so TouchPosition is
        // read only while a touch exists.
        if (pickedCube)
        {
            MovePickedCube();
        }
    }

    private void TryTouchUFO()
    {
        Ray ray = GameManager.MainCamera.ScreenPointToRay(TouchPosition);
        RaycastHit hit;
        // Turns the layer index into a single-bit mask for the raycast.
        LayerMask layerMask = 1 << LayerMask.NameToLayer(GameSettings.LAYER_UFO);
        if (Physics.Raycast(ray, out hit, 1000.0f, layerMask))
        {
            DLSingleton<AdsManager>.Instance.DestroyUFO();
            UICaller.SHOW_UFO_AD_WINDOW();
            // The tap count is persisted, incremented and then broadcast with its new value.
            var evCount = SaveData.GetInt("exclickufo");
            evCount += 1;
            SaveData.SetInt("exclickufo", evCount);
            Messenger<string, int>.Broadcast("game-event-0", "clickufo", evCount);
        }
    }


    private void TryPickupCube()
    {
        if (pickedCube)
        {
            return;
        }
        Ray ray = GameManager.MainCamera.ScreenPointToRay(TouchPosition);
        RaycastHit hit;
        LayerMask layerMask = 1 << LayerMask.NameToLayer(GameSettings.LAYER_CUBE);
        if (Physics.Raycast(ray, out hit, 1000.0f, layerMask))
        {
            // Cubes on this layer are assumed to carry a Cube component. A locked one cannot be
            // picked, which also covers the cube already being dragged, since PickupCube locks it.
            if (hit.transform.GetComponent<Cube>().Locked)
            {
                pickedCube = null;
                return;
            }
            // Assigned before the container checks, so each refusal below must reset it to null.
            pickedCube = hit.transform;
            var cube = pickedCube.GetComponent<Cube>();
            if (cube.Container is ContainerOnTurret && false == turretsPickable)
            {
                pickedCube = null;
                return;
            }
            if (cube.Container is ContainerOnMerge && false == cubesPickable)
            {
                pickedCube = null;
                return;
            }

            PickupCube(cube);
        }
    }

    void PickupCube(Cube cube)
    {
        // Stops running tweens without completing them, so the drag starts from where the cube
        // currently is.
        cube.transform.DOKill(false);
        cube.Draging = true;
        cube.Locked = true;
        if (cube.Container is ContainerOnMerge)
        {
            // Only cubes in a merge container jiggle; both kinds broadcast "cube-picked" with 0.
            cube.GetComponent<FIMSpace.Jiggling.FJiggling_Simple>().StartJiggle();
            Messenger<Cube, int>.Broadcast("cube-picked", cube,0);
        }
        else if (cube.Container is ContainerOnTurret)
        {
            Messenger<Cube, int>.Broadcast("cube-picked", cube,0);
        }

        //show special effect.
        if (SaveData.TUTORIAL_PHASE.VALUE > 600 && SaveData.CUBE_SELLING_PASSED.VALUE && SaveData.SOLD_CUBE.VALUE == false)
        {   
            if ((UnityEngine.Random.Range(0, 1.0f) < 0.3f) && null == sellCubeTip)
            {
                Canvas master = DoozyUI.UIManager.GetMasterCanvas().Canvas;
                var sellCubeTipRes = Resources.Load<GameObject>(GameSettings.RES_SELL_CUBE_TIP);
                sellCubeTip = GameObject.Instantiate(sellCubeTipRes, master.transform);
                RectTransform parentRect = master.transform as RectTransform;
                // The ashcan's world position goes to screen space through the main camera, then
                // into master canvas space through the UI camera, and is raised 80 units above the
                // ashcan.
                Vector3 position = GameManager.MainCamera.WorldToScreenPoint(DLSingleton<GameManager>.Instance.CubeManager.AshcanContainer.transform.position);
                Camera uiCamera = DLSingleton<UICamera>.Instance.uiCamera;
                Vector2 localPoint;
                RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRect, position, uiCamera, out localPoint);
                localPoint.y += 80f;
                sellCubeTip.GetComponent<RectTransform>().anchoredPosition = localPoint;
                // Removes the tip after 3 s of unscaled time unless it is already gone.
                DOVirtual.DelayedCall(3, () =>
                {
                    if(null != sellCubeTip)
                    {
                        Destroy(sellCubeTip);
                        sellCubeTip = null;
                    }
                }, true);
            }
        }

        if (SaveData.TUTORIAL_PHASE.VALUE > 600)
        {
            if(null == ashcanTip)
            {
                // Created once at the ashcan container, turned 45 degrees about Y, and replayed on
                // later pickups.
                ashcanTip = GameObject.Instantiate(ashcanTipRes, DLSingleton<GameManager>.Instance.CubeManager.AshcanContainer.transform.position, Quaternion.Euler(new Vector3(0, 45, 0)));
            }
            ashcanTip.SetActive(true);
            ashcanTip.GetComponent<ParticleSystem>().Play();
        }
    }

    void DropCube(Cube cube)
    {
        // CubeManager decides where the cube lands; clearing pickedCube afterward ends the drag in
        // Update.
        DLSingleton<GameManager>.Instance.CubeManager.DropCube(cube);
        cube.Draging = false;
        pickedCube = null;
        if(null != ashcanTip)
        {
            ashcanTip.GetComponent<ParticleSystem>().Stop();
        }
    }

    void MovePickedCube()
    {
        // Keeps the cube's current screen depth, so the finger maps onto a plane at the cube's
        // distance. The cube is then held at height 3 plus DRAG_OFFSET.
        Vector3 position = new Vector3(TouchPosition.x, TouchPosition.y, GameManager.MainCamera.WorldToScreenPoint(pickedCube.position).z);
        Vector3 point = GameManager.MainCamera.ScreenToWorldPoint(position);
        pickedCube.position = new Vector3(point.x, 3, point.z) + GameSettings.DRAG_OFFSET;
    }

    private Vector3 TouchPosition { get { return Input.GetTouch(0).position; } }

    bool IsTouchDown
    {
        get
        {
            // Only the first touch's Began phase counts, and touches over UI are ignored.
            return !IsTouchedUI && Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began;
        }
    }

    bool IsTouchUp
    {
        get
        {
            return Input.touchCount < 1;
        }
    }

    private bool IsTouchedUI
    {
        get
        {
            if(Input.touchCount > 0)
            {
                foreach(Touch t in Input.touches)
                {
                    //限制触摸UI后，点击无效
                    if (IsPointerOverGameObject())
                        return true;
                }
            }
            return false;
        }
    }



    /// <summary>
    /// Raycasts every UI raycaster at the first touch's position; any hit at all counts as being
    /// over UI.
    /// </summary>
    public bool IsPointerOverGameObject()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);  //当前点击位置
        eventData.pressPosition = new Vector2(TouchPosition.x, TouchPosition.y);
        eventData.position = new Vector2(TouchPosition.x, TouchPosition.y);
        List<RaycastResult> list = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, list);

        return list.Count > 0;
    }
}
