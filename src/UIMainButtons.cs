/*
 * Singleton for the main buttons: while enabled it listens for the buy-cube message and shows or
 * hides that button by its bool, and it adds to the saved spare-cube count. Unsubscribing in
 * OnDisable keeps an inactive object from receiving the message.
 */
using UnityEngine;

public class UIMainButtons : DLSingleton<UIMainButtons>
{
    public GameObject CubeCreaterIcon;
    public GameObject buyCubeButton;

    void OnEnable()
    {
        Messenger<bool>.AddListener(DLEvents.UI_SWITCH_BUY_CUBE_BUTTON, SwitchBuyCubeButton);
    }

    void OnDisable()
    {
        Messenger<bool>.RemoveListener(DLEvents.UI_SWITCH_BUY_CUBE_BUTTON, SwitchBuyCubeButton);
    }

    void SwitchBuyCubeButton(bool show)
    {
        buyCubeButton.SetActive(show);
    }

    public void ModifyOverageCube(int amount)
    {
        SaveData.OVERAGE_CUBE.VALUE += amount;
    }
}
