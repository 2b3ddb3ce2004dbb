// Stand-in for DoozyUI: elements are shown and hidden at once, with no animation; sounds, music
// and game events are log lines.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DoozyUI;

public class UIElement : MonoBehaviour
{
    public string elementName;
    public bool isVisible;
    public UnityEvent OnInAnimationsStart = new UnityEvent(), OnInAnimationsFinish = new UnityEvent();
    public UnityEvent OnOutAnimationsStart = new UnityEvent(), OnOutAnimationsFinish = new UnityEvent();
}

public class UICanvas : MonoBehaviour
{
    public Canvas Canvas => GetComponent<Canvas>();
}

public static class UIManager
{
    public static UICanvas GetMasterCanvas() => Object.FindObjectsOfType<UICanvas>().FirstOrDefault();

    public static void ShowUiElement(string elementName) => Switch(elementName, true);
    public static void HideUiElement(string elementName) => Switch(elementName, false);

    // Showing activates the element first; hiding deactivates it last.
    static void Switch(string elementName, bool show)
    {
        foreach (UIElement element in Object.FindObjectsOfType<UIElement>(true).Where(e => e.elementName == elementName))
        {
            element.gameObject.SetActive(element.gameObject.activeSelf || show);
            element.isVisible = show;
            (show ? element.OnInAnimationsStart : element.OnOutAnimationsStart).Invoke();
            (show ? element.OnInAnimationsFinish : element.OnOutAnimationsFinish).Invoke();
            element.gameObject.SetActive(show);
        }
    }

    public static void PlaySound(string soundName) => Debug.Log("UIManager.PlaySound " + soundName);
    public static void StopMusic() => Debug.Log("UIManager.StopMusic");
    public static void SendGameEvent(string gameEvent) => Debug.Log("UIManager.SendGameEvent " + gameEvent);
}
