using System;

/// <summary>
/// Turns gold, damage and health into the short texts the panels show: below 1000 the number
/// itself, above it thousands grouped under a unit (K, M, B, T, then aa, ab, ... az, ba, ...).
/// Two decimals are kept and cut, never rounded up, so 999,999 shows "999.99K" and not "1000K".
/// </summary>
public static class CCurrencyConverter
{
    //========== [멤버 변수 선언부]
    private static readonly string[] UNITS = { "", "K", "M", "B", "T" };
    //==========



    //========== [함수 선언부]
    /// <summary>
    /// Example: 950 gives "950", 1500 gives "1.5K", 2,345,678 gives "2.34M", 1e15 gives "1aa".
    /// Values under 1000 are shown as whole numbers.
    /// </summary>
    public static string get_currency_into_string(double value)
    {
        return convert(value, "0");
    }

    /// <summary>
    /// Same as get_currency_into_string, but values under 1000 keep up to two decimals, for small
    /// per-level gains: 0.35 gives "0.35", 12 gives "12".
    /// </summary>
    public static string get_currency_into_string_v2(double value)
    {
        return convert(value, "0.##");
    }

    private static string convert(double value, string small_format)
    {
        if (double.IsNaN(value) || double.IsInfinity(value))
        {
            return value.ToString();
        }

        string sign = value < 0 ? "-" : string.Empty;
        double abs = Math.Abs(value);

        if (abs < 1000.0)
        {
            return sign + floor_decimals(abs, small_format == "0" ? 0 : 2).ToString(small_format);
        }

        int unit = (int)Math.Floor(Math.Log10(abs) / 3.0);
        double scaled = abs / Math.Pow(1000.0, unit);
        // Log10 can land just below a power of 1000; the division then gives 1000 and moves up.
        if (scaled >= 1000.0)
        {
            scaled /= 1000.0;
            unit += 1;
        }

        return sign + floor_decimals(scaled, 2).ToString("0.##") + unit_name(unit);
    }

    /// <summary>
    /// Cuts to the given number of decimals.
    /// </summary>
    private static double floor_decimals(double value, int decimals)
    {
        double scale = Math.Pow(10.0, decimals);
        return Math.Floor(value * scale + 1e-9) / scale;
    }

    /// <summary>
    /// 1 to 4 are K, M, B, T; from 5 on two letters count up from "aa".
    /// </summary>
    private static string unit_name(int unit)
    {
        if (unit < UNITS.Length)
        {
            return UNITS[unit];
        }

        int index = unit - UNITS.Length;
        char first = (char)('a' + index / 26);
        char second = (char)('a' + index % 26);
        return new string(new char[] { first, second });
    }
    //==========
}
