/*
 * Names the three DoozyUI windows and wraps showing or hiding them through UIManager, which acts
 * on every element whose elementName matches.
 */
using DoozyUI;

public static class UICaller
{
    public const string WAITING_LAYER = "WaitingLayer";
    public const string OFFLINE_EARNINGS = "OfflineEarnings";
    public const string UFO_AD_WINDOW = "UFOAdWindow";

    public static void SHOW_WAITING_LAYER() { UIManager.ShowUiElement(WAITING_LAYER); }

    public static void HIDE_WAITING_LAYER() { UIManager.HideUiElement(WAITING_LAYER); }

    public static void SHOW_OFFLINE_EARNINGS() { UIManager.ShowUiElement(OFFLINE_EARNINGS); }

    public static void HIDE_OFFLINE_EARNINGS() { UIManager.HideUiElement(OFFLINE_EARNINGS); }

    public static void SHOW_UFO_AD_WINDOW() { UIManager.ShowUiElement(UFO_AD_WINDOW); }
}
