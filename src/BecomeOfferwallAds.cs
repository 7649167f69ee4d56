/*
 * Routes offerwall, popup and analytics requests from the game to ad SDK handlers, and reports
 * earned points back through a static event. Start waits one second, then creates child objects
 * holding the Adpopcorn and Tapjoy handlers. It initialises both handlers with the same persistent
 * user id from getUserId. The show methods work through those handler fields, so they depend on
 * Start having run; the Send methods pass straight to the Adbrix plugin.
 */
using System.Collections;
using System.Collections.Generic;
using MelviRia;
using UnityEngine;

public class BecomeOfferwallAds : MonoBehaviour
{
    private static BecomeOfferwallAds _instance;

    /// <summary>
    /// Finds an existing component in the scene on first access and caches it; it never creates
    /// one, so it stays null when none is in the scene.
    /// </summary>
    public static BecomeOfferwallAds Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (BecomeOfferwallAds) FindObjectOfType(typeof(BecomeOfferwallAds));
            }

            return _instance;
        }
    }

    public static event System.Action<int> Event_OfferwallSuccess;
    /// <summary>
    /// Returns true only when at least one listener received the points, and false when nobody is
    /// subscribed.
    /// </summary>
    public bool GivePointForUser(int point)
    {
        if (Event_OfferwallSuccess != null)
        {
            Event_OfferwallSuccess(point);
            return true;
        }

        return false;
    }

    AdpopcornHandler _adpopcornHandler;
    TapjoyHandler _tapjoyHandler;
    
    GameObject AddChildObject(string componentName)
    {
        GameObject go = new GameObject();
        go.transform.parent = gameObject.transform;
        go.name = componentName;
        return go;
    }
        
    /// <summary>
    /// The handler fields stay null until this one-second wait ends, so ShowPopup and the
    /// show-offerwall methods must not be called before then.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1f);

        string userId = getUserId();

        _adpopcornHandler = AddChildObject("AdpopcornHandler").AddComponent<AdpopcornHandler>();
        _adpopcornHandler.InitOfferwall(userId);

        _tapjoyHandler = AddChildObject("TapjoyHandler").AddComponent<TapjoyHandler>();
        _tapjoyHandler.InitOfferwall(userId);
    }

    public void ShowPopup(string popupKey)
    {
        _adpopcornHandler.ShowPopup(popupKey);
    }

    /// <summary>
    /// ShowOfferwall1 to 3 all forward to ShowOfferwall4, which opens the Tapjoy offerwall.
    /// </summary>
    public void ShowOfferwall1()
    {
        ShowOfferwall4();
    }

    public void ShowOfferwall2()
    {
        ShowOfferwall4();
    }

    public void ShowOfferwall3()
    {
        ShowOfferwall4();
    }

    public void ShowOfferwall4()
    {
        ShowOfferwallTapjoy();
    }

    public void ShowOfferwallTnk()
    {
    }

    public void ShowOfferwallAdpopcorn()
    {
        _adpopcornHandler.ShowOfferwall();
    }

    public void ShowOfferwallNas()
    {
    }

    public void ShowOfferwallTapjoy()
    {
        _tapjoyHandler.ShowOfferwall();
    }

    public void SendFirstTimeExperience(string name)
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(name);
    }
    
    public void SendFirstTimeExperience(string name, string param)
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.firstTimeExperience(name, param);
    }

    public void SendBuy(string orderID, string productID, string productName, double price)
    {
        // Reports the purchase as a single unit, with the two trailing arguments left null.
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.purchase(orderID, productID, productName, price, 1, null, null);
    }

    public void SendBuy(string name)
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.buy(name);
    }
    
    public void SendBuy(string name, string param)
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.buy(name, param);
    }

    public void SendRetention(string name)
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(name);
    }
    
    public void SendRetention(string name, string param)
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Adbrix.retention(name, param);
    }

    /// <summary>
    /// Creates a GUID on the first call, stores it under SYSTEM_GUID and saves PlayerPrefs at once,
    /// so every later call and later launch returns the same id.
    /// </summary>
    public string getUserId()
    {
        string userId = PlayerPrefs.GetString("SYSTEM_GUID", string.Empty);
        if (userId.Length == 0)
        {
            userId = System.Guid.NewGuid().ToString();
            PlayerPrefs.SetString("SYSTEM_GUID", userId);
            PlayerPrefs.Save();
        }
        return userId;
    }
}
