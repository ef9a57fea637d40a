using System.Numerics;

public class UI_Sub
{
    private static string[] tani={"","万","億","兆","京","垓","𥝱","穣","溝","澗","正","載","極"};

    /// <summary>
    /// The number in four-digit units: under 10000 as it is, else the largest unit with the one
    /// below it where that is not zero (123456789 gives 1億2345万).
    /// </summary>
    public static string keta(BigInteger no)
    {
        if(no<10000)
        {
            return no.ToString();
        }
        int k=0;
        BigInteger unit=1;
        while(k<tani.Length-1 && no>=unit*10000)
        {
            unit*=10000;
            k++;
        }
        string text=(no/unit).ToString()+tani[k];
        BigInteger low=no/(unit/10000)%10000;
        if(low!=0)
        {
            text+=low.ToString()+tani[k-1];
        }
        return text;
    }

    // 未入手のコレクション数
    public static int nokori()
    {
        int n=0;
        foreach(int owned in Game_Main.collection)
        {
            if(owned==0)
            {
                n++;
            }
        }
        return n;
    }
}
