/*
 * Shortens a big integer's digit string. The unit counts whole thousands, the leading digits stay
 * before the point, and up to _decimals truncated digits follow. For 1234567 with 2 decimals: unit
 * 2, whole 1, giving "1.23" plus "b".
 */
using System;

/// <summary>
/// Writes big numbers in letter units of a thousand: 1234 → "1.23a", 1234567 → "1.23b", … "z", "aa" ….
/// </summary>
public class csStringNumberConverter
{
    public static string ConvertStringToAlphabet(BigInteger _value, int _decimals)
    {
        string tDigits = _value.ToString();
        int tUnit = (tDigits.Length - 1) / 3;
        if (tUnit == 0)
        {
            return tDigits;
        }

        int tWhole = tDigits.Length - tUnit * 3;
        string tResult = tDigits.Substring(0, tWhole);
        if (_decimals > 0)
        {
            tResult += "." + tDigits.Substring(tWhole, Math.Min(_decimals, tUnit * 3));
        }

        string tLetters = string.Empty;
        // Bijective base 26: unit 26 gives "z", unit 27 gives "aa".
        for (int k = tUnit; k > 0; k = (k - 1) / 26)
        {
            tLetters = (char)('a' + (k - 1) % 26) + tLetters;
        }
        return tResult + tLetters;
    }
}
