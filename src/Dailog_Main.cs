/// <summary>
/// Static holder for the current dialog message, which other scripts set and read.
/// </summary>
public class Dailog_Main
{
    public static string dailog_text;
}
