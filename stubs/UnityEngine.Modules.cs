// Stand-in for Unity's modules: events, scenes, UI and the event system. UI positions are screen
// points, and a rect is centred on its position.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;
        public void AddListener(Action call) => calls += call;
        public void RemoveListener(Action call) => calls -= call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T>
    {
        Action<T> calls;
        public void AddListener(Action<T> call) => calls += call;
        public void RemoveListener(Action<T> call) => calls -= call;
        public void Invoke(T arg) => calls?.Invoke(arg);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();

        /// <summary>
        /// Destroys every listed object at once; Unity's version returns an AsyncOperation and
        /// unloads over later frames.
        /// </summary>
        public static void UnloadSceneAsync(Scene scene) => Array.ForEach(GameObject.scene.ToArray(), Object.Destroy);
    }
}

namespace UnityEngine.UI
{
    // What the UI raycast hits.
    public class Graphic : Behaviour { }

    public class Text : Graphic { public string text; }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>
        /// Unclamped, and fires even when the value is unchanged; Unity's Slider clamps to 0–1 by
        /// default and fires only on a change.
        /// </summary>
        public float value { get => current; set { current = value; onValueChanged.Invoke(value); } }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current => FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled);

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (UI.Graphic g in FindObjectsOfType<UI.Graphic>())
            {
                if (g.enabled && g.transform is RectTransform r && Math.Abs(eventData.position.x - r.position.x) <= r.rect.width / 2
                    && Math.Abs(eventData.position.y - r.position.y) <= r.rect.height / 2)
                {
                    raycastResults.Add(new RaycastResult { gameObject = g.gameObject });
                }
            }
        }
    }

    public class PointerEventData
    {
        public Vector2 position, pressPosition;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public struct RaycastResult { public GameObject gameObject; }
}
