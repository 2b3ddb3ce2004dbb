// Stand-ins for plug-ins from the asset store: TextMesh Pro (TMPro), Translucent Image (LeTai),
// FJiggling (FIMSpace), the in-game console (Opencoding.Console, of which nothing is used),
// EnergyBar and UnbiasedTime.
using System;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text;
    }
}

namespace LeTai.Asset.TranslucentImage
{
    public class TranslucentImageSource : Behaviour
    {
        public float Strength;
    }
}

namespace FIMSpace.Jiggling
{
    public class FJiggling_Simple : MonoBehaviour
    {
        public void StartJiggle() => Debug.Log("FJiggling_Simple.StartJiggle " + gameObject.name);
    }
}

namespace Opencoding.Console
{
}

public class EnergyBar : MonoBehaviour
{
    public int valueCurrent;
    public void SetValueCurrent(int value) => valueCurrent = value;
}

// The device clock, which the host can move forward.
public class UnbiasedTime
{
    public static readonly UnbiasedTime Instance = new UnbiasedTime();
    public TimeSpan clockOffset;
    public DateTime Now() => DateTime.Now + clockOffset;
}
