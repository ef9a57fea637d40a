/*
 * Reports online whenever Unity says the internet is reachable by any route.
 */
using UnityEngine;

public class UnityNetwork
{
    public static bool isConnecting
    {
        get { return Application.internetReachability!=NetworkReachability.NotReachable; }
    }
}
