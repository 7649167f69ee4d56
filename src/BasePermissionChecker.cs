/*
 * Gates offerwall and Twitter-share actions behind a one-time Android runtime-permission prompt.
 * Each public PermissionCheck method reads its own PlayerPrefs flag. If the flag is set, or the
 * needed permissions are already granted, it runs the action at once. Otherwise it shows a notice
 * popup whose button sets the flag, requests the permissions and starts a coroutine that runs the
 * action half a second later. The two Twitter entry points share one flag, so answering either
 * prompt silences both. PostTwitter takes its text and image from the shared
 * UIManager.snsShareInfo, while PostTwitter2 uses the string table plus a language-specific
 * texture.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Day7AdPlugin;
using FenbeNia;

/// <summary>
/// The delayed actions are started with StartCoroutine on this instance, so they only run while
/// this object stays active.
/// </summary>
public class BasePermissionChecker : Singleton<BasePermissionChecker>
{


    public void PermissionCheckTNK()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so on a fresh install the flag reads 0
        // and the permission check below runs.
        int permissionAsked = PlayerPrefs.GetInt("ES2ID_pData_Permission_CheckKey1");

        if (permissionAsked > 0) // 권한확인,허용.
        {
            BecomeOfferwallAds.Instance.ShowOfferwall1();
        }
        else if (!AndroidInterface.checkPermission(PERMISSION.READ_PHONE_STATE)) //key:0,없을때.
        {
            // Reached only when the flag is 0 and the permission is missing; permissionCheck entry
            // 0 is the notice text, and nothing else happens until its single button is pressed.
            UIFramework.Instance.OpenPopup(XMLTable.StringTable.GetMent(Enums.StringTableType.permissionCheck, 0), "NOTICE", UIFramework.ButtonType.one, (obj) =>
            {
                // The flag is stored before the request and whatever the user then answers, so a
                // later call goes straight to the offerwall even if the permission was denied.
                PlayerPrefs.SetInt("ES2ID_pData_Permission_CheckKey1", 1);
                AndroidInterface.requestPermission(PERMISSION.READ_PHONE_STATE);
                // The coroutine does not wait for the permission answer; it only waits a fixed 0.5
                // seconds before showing the offerwall.
                StartCoroutine(DelayOfferwall1());
            }, null, false);
        }
        else
        {
            // Permission already granted but the flag never set: the offerwall opens without
            // writing the flag, so the next call checks the permission again.
            BecomeOfferwallAds.Instance.ShowOfferwall1();
        }
    }

    public void PermissionCheckAdPopcorn()
    {
        // Uses its own key, CheckKey2, and passes two permissions in one check; the popup shows
        // when checkPermission returns false for the pair.
        int permissionAsked = PlayerPrefs.GetInt("ES2ID_pData_Permission_CheckKey2");

        if (permissionAsked > 0)
        {
            BecomeOfferwallAds.Instance.ShowOfferwall3();
        }
        else if (!AndroidInterface.checkPermission(PERMISSION.GET_ACCOUNTS, PERMISSION.WRITE_EXTERNAL_STORAGE)) //key:0,없을때.
        {
            // Same flow as PermissionCheckTNK, with string entry 1 and offerwall 3.
            UIFramework.Instance.OpenPopup(XMLTable.StringTable.GetMent(Enums.StringTableType.permissionCheck, 1), "NOTICE", UIFramework.ButtonType.one, (obj) =>
            {
                PlayerPrefs.SetInt("ES2ID_pData_Permission_CheckKey2", 1);
                AndroidInterface.requestPermission(PERMISSION.GET_ACCOUNTS, PERMISSION.WRITE_EXTERNAL_STORAGE);
                StartCoroutine(DelayOfferwall3());
            }, null, false);
        }
        else
        {
            BecomeOfferwallAds.Instance.ShowOfferwall3();
        }
    }

    public void PermissionCheckNAS()
    {
        // Key 3, string entry 2 and offerwall 4, with the account and phone-state permissions.
        int permissionAsked = PlayerPrefs.GetInt("ES2ID_pData_Permission_CheckKey3");

        if (permissionAsked > 0)
        {
            BecomeOfferwallAds.Instance.ShowOfferwall4();
        }
        else if (!AndroidInterface.checkPermission(PERMISSION.GET_ACCOUNTS, PERMISSION.READ_PHONE_STATE)) //key:0,없을때.
        {
            UIFramework.Instance.OpenPopup(XMLTable.StringTable.GetMent(Enums.StringTableType.permissionCheck, 2), "NOTICE", UIFramework.ButtonType.one, (obj) =>
            {
                PlayerPrefs.SetInt("ES2ID_pData_Permission_CheckKey3", 1);
                AndroidInterface.requestPermission(PERMISSION.GET_ACCOUNTS, PERMISSION.READ_PHONE_STATE);
                StartCoroutine(DelayOfferwall4());
            }, null, false);
        }
        else
        {
            BecomeOfferwallAds.Instance.ShowOfferwall4();
        }
    }

    public void PermissionCheckTwitter()
    {
        // Shares CheckKey4 with PermissionCheckTwitter2, so confirming the popup in either method
        // makes both skip it afterwards.
        int permissionAsked = PlayerPrefs.GetInt("ES2ID_pData_Permission_CheckKey4");

        if (permissionAsked > 0)
        {
            PostTwitter();
        }
        else if (!AndroidInterface.checkPermission(PERMISSION.WRITE_EXTERNAL_STORAGE)) //key:0,없을때.
        {
            // Both Twitter paths show permissionCheck entry 3 and request only the storage write
            // permission.
            UIFramework.Instance.OpenPopup(XMLTable.StringTable.GetMent(Enums.StringTableType.permissionCheck, 3), "NOTICE", UIFramework.ButtonType.one, (obj) =>
            {
                PlayerPrefs.SetInt("ES2ID_pData_Permission_CheckKey4", 1);
                AndroidInterface.requestPermission(PERMISSION.WRITE_EXTERNAL_STORAGE);
                StartCoroutine(DelayPostTwitter());
            }, null, false);
        }
        else
        {
            PostTwitter();
        }
    }

    public void PermissionCheckTwitter2()
    {
        int permissionAsked = PlayerPrefs.GetInt("ES2ID_pData_Permission_CheckKey4");

        if (permissionAsked > 0)
        {
            PostTwitter2();
        }
        else if (!AndroidInterface.checkPermission(PERMISSION.WRITE_EXTERNAL_STORAGE)) //key:0,없을때.
        {
            UIFramework.Instance.OpenPopup(XMLTable.StringTable.GetMent(Enums.StringTableType.permissionCheck, 3), "NOTICE", UIFramework.ButtonType.one, (obj) =>
            {
                PlayerPrefs.SetInt("ES2ID_pData_Permission_CheckKey4", 1);
                AndroidInterface.requestPermission(PERMISSION.WRITE_EXTERNAL_STORAGE);
                StartCoroutine(DelayPostTwitter2());
            }, null, false);
        }
        else
        {
            PostTwitter2();
        }
    }

    IEnumerator DelayOfferwall1()
    {
        // WaitForSeconds counts scaled time, so the delay does not finish while Time.timeScale is
        // 0.
        yield return new WaitForSeconds(0.5f);
        BecomeOfferwallAds.Instance.ShowOfferwall1();
    }

    IEnumerator DelayOfferwall3()
    {
        yield return new WaitForSeconds(0.5f);
        BecomeOfferwallAds.Instance.ShowOfferwall3();
    }

    IEnumerator DelayOfferwall4()
    {
        yield return new WaitForSeconds(0.5f);
        BecomeOfferwallAds.Instance.ShowOfferwall4();
    }

    IEnumerator DelayPostTwitter()
    {
        yield return new WaitForSeconds(0.5f);
        PostTwitter();
    }

    void PostTwitter()
    {
        Debug.Log("=========== start : PostTwitter");

        // Share indexes from pDress_0_0 (20) upward get a fresh screenshot, which covers every
        // later dress, special and potion entry; lower indexes such as the date and ending entries
        // post whatever texture is already in snsShareInfo.tex.
        if((int)UIManager.snsShareInfo.idx >= (int)Enums.SNSShareList.pDress_0_0)
        {
            Debug.Log("=========== true : PostTwitter");
            // The captured texture is written back into the shared snsShareInfo before posting;
            // FindObjectOfType returns null when no screenShot component is in the scene, and the
            // call on it would then throw.
            UIManager.snsShareInfo.tex = FindObjectOfType<screenShot>().takeScreenShotTexture();
            TwitterManager.Instance.TwitterPostSend(UIManager.snsShareInfo.ment, UIManager.snsShareInfo.tex);
        }
        else
        {
            Debug.Log("=========== false : PostTwitter");
            TwitterManager.Instance.TwitterPostSend(UIManager.snsShareInfo.ment, UIManager.snsShareInfo.tex);
        }
                
    }

    IEnumerator DelayPostTwitter2()
    {
        yield return new WaitForSeconds(0.5f);
        PostTwitter2();
    }

    void PostTwitter2()
    {
        // Picks the image suffix from the system language: Japanese gives "jp", Traditional
        // Chinese gives "tw", and every other language, Simplified Chinese included, keeps "en".
        string lang = "en";
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Japanese:
                lang = "jp";
                break;
            case SystemLanguage.ChineseTraditional:
                lang = "tw";
                break;
        }
        
        // On a Japanese device this loads image/shareTW/twitter_jp from Resources; Resources.Load
        // returns null if no such asset exists, and that null is passed on to the post call.
        TwitterManager.Instance.TwitterPostSend(XMLTable.StringTable.GetMent(Enums.StringTableType.twMent, 0), Resources.Load<Texture2D>("image/shareTW/twitter_" + lang));

    }








}
