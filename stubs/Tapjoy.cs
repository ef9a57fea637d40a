// Stand-in for the Tapjoy SDK: prints a line for what it is asked to do.
using System;

namespace TapjoyUnity
{
    public class Tapjoy
    {
        public static void TrackPurchase(string productId, string currencyCode, double productPrice)
        {
            Console.WriteLine("Tapjoy: purchase tracked " + productId + " " + currencyCode + " " + productPrice);
        }
    }

    public class TJPlacement
    {
        string placementName;
        bool requested;
        public static TJPlacement CreatePlacement(string placementName) { return new TJPlacement { placementName = placementName }; }
        public void RequestContent() { requested = true; }
        public void ShowContent() { if (requested) Console.WriteLine("Tapjoy: offerwall shown (" + placementName + ")"); }
    }
}
