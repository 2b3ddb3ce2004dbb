/*
 * Singleton holding the Camera assigned to uiCamera, reachable through Instance.
 */
using UnityEngine;

public class UICamera : DLSingleton<UICamera>
{
    public Camera uiCamera;
}
