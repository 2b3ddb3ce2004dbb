/*
 * Holds the buy-cube message name and formats counts with K, M or B suffixes.
 */
using System.Globalization;

public static class DLEvents
{
    public const string UI_SWITCH_BUY_CUBE_BUTTON = "ui-switch-buy-cube-button";
}

public static class DLUtils
{
    // 999 stays as it is; 1500 with 2 decimals gives "1.50K".
    public static string ConvertIntToString(uint value, int decimals)
    {
        if (value < 1000)
        {
            return value.ToString();
        }
        double shown = value;
        int unit = -1;
        // 2500000 with 1 decimal is divided twice to 2.5, unit 1, giving "2.5M"; the uint maximum
        // ends in B.
        while (shown >= 1000)
        {
            shown /= 1000;
            unit++;
        }
        return shown.ToString("F" + decimals, CultureInfo.InvariantCulture) + "KMB"[unit];
    }
}
