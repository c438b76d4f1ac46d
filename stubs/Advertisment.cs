// Stand-in for the game's ad and no-ads-purchase component, whose ad and store services are not
// rebuilt: it shows no ad, and the no-ads purchase is never made unless a test's own call sets noadv.
using UnityEngine;

public class Advertisment : MonoBehaviour
{
    public static Advertisment AD;
    public bool noadv; // куплено отключение рекламы; the no-ads purchase
    public bool Is_Chinese; // build flags, set in the scene
    public bool For_Distribution;
    public int interstitials_asked; // how often ShowInterstitial was called

    void Awake()
    {
        AD = this;
    }

    public void ShowInterstitial()
    {
        interstitials_asked++;
    }
}
