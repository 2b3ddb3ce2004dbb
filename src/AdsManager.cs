/*
 * Singleton holding the UFO object so DestroyUFO can remove it.
 */
using UnityEngine;

public class AdsManager : DLSingleton<AdsManager>
{
    public GameObject ufo;

    public void DestroyUFO()
    {
        Destroy(ufo);
    }
}
