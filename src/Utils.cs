/// <summary>
/// Text helpers. UpperFirstLetter capitalises the first character in the current culture.
/// SecondsToDisplayMinutes drops leftover seconds, so 3599 gives "59 min" and 3600 gives "1 h 00".
/// </summary>
public static class Utils
{
    public static string UpperFirstLetter(string pText)
    {
        return string.IsNullOrEmpty(pText) ? pText : char.ToUpper(pText[0]) + pText.Substring(1);
    }

    // "12 min", "1 h 05"
    public static string SecondsToDisplayMinutes(int pSeconds)
    {
        int lMinutes = pSeconds / 60;
        return lMinutes < 60 ? lMinutes + " min" : lMinutes / 60 + " h " + (lMinutes % 60).ToString("00");
    }
}
