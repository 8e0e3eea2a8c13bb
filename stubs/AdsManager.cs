// Stand-in for the ad service: it shows no ad, and prints a line where an interstitial ad would
// show.
using System;

public class AdsManager
{
    static AdsManager mInstance = new AdsManager();

    public static AdsManager Instance
    {
        get { return mInstance; }
    }

    public void ShowInterestitial()
    {
        Console.WriteLine("ad: an interstitial ad would show here");
    }
}
