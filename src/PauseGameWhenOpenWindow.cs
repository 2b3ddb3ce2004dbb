/*
 * Ties a DoozyUI window's open and close animations to shared game state. When the open animation
 * starts, it turns on the main camera's translucent-image source at backgroundStrength. Depending
 * on its flags, it also sets the UI pause flag and hides the buy-cube button. When the close
 * animation starts, it undoes each of these. At each animation start and finish it broadcasts a
 * panel message carrying the window name and this object.
 */
using UnityEngine;
using DoozyUI;
using Messenger = ixvenia.messengers.Messenger;
using DG.Tweening;

public class PauseGameWhenOpenWindow : MonoBehaviour
{
    [SerializeField]
    bool pauseGameWhenOpen = true;
    [SerializeField]
    bool hideBuyCubeButton = false;
    [SerializeField]
    float backgroundStrength = 120;

    [SerializeField]
    string windowName;
    /// <summary>
    /// Uses windowName when set, otherwise the UIElement's elementName. It returns null when
    /// neither exists, and a null name suppresses every panel message.
    /// </summary>
    string GetWindowName()
    {
        //if window name not set ,use element  name.
        if (!string.IsNullOrEmpty(windowName))
            return windowName;
        else
        {
            var element = this.GetComponent<UIElement>();
            if (element != null)
            {
                if (!string.IsNullOrEmpty(element.elementName))
                    return element.elementName;
            }
        }
        return null;
    }
    void OnEnable()
    {
        // Requires a UIElement on the same object; the listeners added here are removed in
        // OnDisable.
        this.GetComponent<UIElement>().OnInAnimationsStart.AddListener(OnInAnimationStart_listener);
        this.GetComponent<UIElement>().OnOutAnimationsStart.AddListener(OnOutAnimationsStart_listener);
        this.GetComponent<UIElement>().OnInAnimationsFinish.AddListener(OnInAnimationsFinish);
        this.GetComponent<UIElement>().OnOutAnimationsFinish.AddListener(OnOutAnimationsFinish);
    }

    private void OnDisable()
    {
        this.GetComponent<UIElement>().OnInAnimationsStart.RemoveListener(OnInAnimationStart_listener);
        this.GetComponent<UIElement>().OnOutAnimationsStart.RemoveListener(OnOutAnimationsStart_listener);
        this.GetComponent<UIElement>().OnInAnimationsFinish.RemoveListener(OnInAnimationsFinish);
        this.GetComponent<UIElement>().OnOutAnimationsFinish.RemoveListener(OnOutAnimationsFinish);
    }



    private void OnInAnimationStart_listener()
    {
        // Hiding the button is posted after a 0.001 s unscaled delay, while showing it again on
        // close happens at once.
        DOVirtual.DelayedCall(0.001f, () =>
        {
            if (hideBuyCubeButton)
            { 
                Messenger<bool>.Broadcast(DLEvents.UI_SWITCH_BUY_CUBE_BUTTON, false); 
            }
        }, true);

        // Strength is set before the source is enabled, so it takes effect when the source turns
        // on.
        GameManager.MainCamera.GetComponent<LeTai.Asset.TranslucentImage.TranslucentImageSource>().Strength = backgroundStrength;
        GameManager.MainCamera.GetComponent<LeTai.Asset.TranslucentImage.TranslucentImageSource>().enabled = true;
        if (pauseGameWhenOpen)
        {
            // Set here only when the flag is on, and cleared in OnOutAnimationsStart_listener
            // under the same condition.
            GameSettings.GAME_PAUSED_UI = true;
        }
        // Messages go out in this order: panel-will-open, panel-opened, panel-will-close,
        // panel-closed. Each is sent only when GetWindowName finds a name, and none requires a listener.
        if (GetWindowName() != null)
            Messenger<string, GameObject>.Broadcast("panel-will-open", GetWindowName(), this.gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnOutAnimationsStart_listener()
    {
        // Turns the background effect off as soon as the close animation starts rather than when
        // it ends.
        GameManager.MainCamera.GetComponent<LeTai.Asset.TranslucentImage.TranslucentImageSource>().enabled = false;
        if (pauseGameWhenOpen)
        {
            GameSettings.GAME_PAUSED_UI = false;
        }
        if (hideBuyCubeButton)
        {
            Messenger<bool>.Broadcast(DLEvents.UI_SWITCH_BUY_CUBE_BUTTON, true);
        }

        if (GetWindowName() != null)
            Messenger<string, GameObject>.Broadcast("panel-will-close", GetWindowName(), this.gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
    }
    private void OnInAnimationsFinish()
    {
        if (GetWindowName() != null)
            Messenger<string, GameObject>.Broadcast("panel-opened", GetWindowName(), this.gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnOutAnimationsFinish()
    {
        if (GetWindowName() != null)
            Messenger<string, GameObject>.Broadcast("panel-closed", GetWindowName(), this.gameObject, MessengerMode.DONT_REQUIRE_LISTENER);
    }
}
