// Stand-in for the Naver Cafe SDK (GLink): opening the cafe home is shown as a request, as there is no cafe screen here.
using UnityEngine;

public class GLink
{
    static GLink s_Instance;

    public static GLink sharedInstance()
    {
        return s_Instance ?? (s_Instance = new GLink());
    }

    public void executeHome()
    {
        Debug.Log("GLink: cafe home requested");
    }
}
