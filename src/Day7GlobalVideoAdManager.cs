/*
 * Preloads an AdMob rewarded video and notifies listeners through Day7VideoAdFinished when the
 * player watched it through to the reward. Handlers on the shared RewardBasedVideoAd are attached
 * in OnEnable and removed in OnDisable. A load is requested on enable and after every close.
 * ShowVideoAd polls for a loaded ad for up to five seconds. The reward callback sets a flag that
 * the close callback turns into a second flag, which Update consumes to fire the listeners half a
 * second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using MelviRia;

public class Day7GlobalVideoAdManager : Singleton<Day7GlobalVideoAdManager>
{
    public string AOSVideoId = "ca-app-pub-0000000000000000/0000000001";
    public string IOSVideoId = "ca-app-pub-0000000000000000/0000000002";

    /// <summary>
    /// Every load request uses the AOSVideoId field.
    /// </summary>
    string mVideoAdUnitId
    {
        get{ return AOSVideoId;}
    }

    RewardBasedVideoAd mRewardBasedVideo
    {
        get { return RewardBasedVideoAd.Instance; }
    }

    public System.Action Day7VideoAdFinished;

	/// <summary>
	/// Set by the reward callback and consumed by the close callback, so a video closed before its
	/// reward fires no completion.
	/// </summary>
	bool mVideoAdRewardFlag;	//보상형동영상광고 본 체크
	bool mVideoAdCloseFlag;		//보상형동영상광고 닫았는지 체크
	bool misVideoClose;
    /// <summary>
    /// Starting the delay from Update keeps it on Unity's frame loop rather than inside the ad
    /// callback; clearing the flag first makes one close fire one reward.
    /// </summary>
    void Update ()
    {
        if (mVideoAdCloseFlag)
        {
            mVideoAdCloseFlag = false;
            StartCoroutine(DelayVideoAdReward());
        }

        if (misVideoClose)
        {
            misVideoClose = false;
        }
    }

    void OnEnable()
    {
        // RewardBasedVideoAd is a singleton, so handlers should be added only once.
        mRewardBasedVideo.OnAdLoaded += OnRewardBasedVideoLoaded;
        mRewardBasedVideo.OnAdFailedToLoad += OnRewardBasedVideoFailedToLoad;
        mRewardBasedVideo.OnAdOpening += OnRewardBasedVideoOpened;
        mRewardBasedVideo.OnAdStarted += OnRewardBasedVideoStarted;
        mRewardBasedVideo.OnAdRewarded += OnRewardBasedVideoRewarded;
        mRewardBasedVideo.OnAdClosed += OnRewardBasedVideoClosed;
        mRewardBasedVideo.OnAdLeavingApplication += OnRewardBasedVideoLeftApplication;
        LoadRewardBasedVideo();
    }

    void OnDisable()
    {
        mRewardBasedVideo.OnAdLoaded -= OnRewardBasedVideoLoaded;
        mRewardBasedVideo.OnAdFailedToLoad -= OnRewardBasedVideoFailedToLoad;
        mRewardBasedVideo.OnAdOpening -= OnRewardBasedVideoOpened;
        mRewardBasedVideo.OnAdStarted -= OnRewardBasedVideoStarted;
        mRewardBasedVideo.OnAdRewarded -= OnRewardBasedVideoRewarded;
        mRewardBasedVideo.OnAdClosed -= OnRewardBasedVideoClosed;
        mRewardBasedVideo.OnAdLeavingApplication -= OnRewardBasedVideoLeftApplication;
    }

    private void LoadRewardBasedVideo()
    {
        AdRequest request = new AdRequest.Builder().Build();
        mRewardBasedVideo.LoadAd(request, mVideoAdUnitId);
    }
    
    /// <summary>  
    /// 광고 보기   
    /// </summary>   
    public void ShowVideoAd()
    {
		if (Application.internetReachability == NetworkReachability.NotReachable) {        // 네트워크오류
			return;
		}
        // Restarting by name cancels an earlier poll, so tapping twice restarts the five-second
        // window instead of running two polls side by side.
        StopCoroutine("CheckVideoAd");
        StartCoroutine("CheckVideoAd");
    }

    IEnumerator CheckVideoAd()
    {
        float startTime = Time.time;
        float timeout = 5f;
        while (true)
        {
            if (mRewardBasedVideo.IsLoaded())
            {
				mRewardBasedVideo.Show();
                yield break;
            }
            else
            {
                // Example: a poll started at Time.time 10.0 gives up on the first frame at or
                // after 15.0, then only requests a fresh load and shows nothing.
                if (Time.time >= (startTime + timeout))
                {
                    LoadRewardBasedVideo();
                    yield break;
                }

                yield return new WaitForEndOfFrame();
            }
        }
    }
    public void OnRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
		Debug.LogError("OnRewardBasedVideoClosed : " + mVideoAdRewardFlag);

		if (mVideoAdRewardFlag)
        {
            mVideoAdRewardFlag = false;
            mVideoAdCloseFlag = true;
		}

		// Reloads after every close, rewarded or not, so the next ShowVideoAd can find an ad
		// ready.
		LoadRewardBasedVideo();
    }

    IEnumerator DelayVideoAdReward()
    {
        yield return new WaitForSeconds(.5f);
		Debug.LogError("DelayVideoAdReward");
		if(Day7VideoAdFinished != null) Day7VideoAdFinished();
    }

    public void OnRewardBasedVideoRewarded(object sender, Reward reward)
    {
		mVideoAdRewardFlag = true;
    }

    public void OnRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
		Debug.LogError("OnRewardBasedVideoLoaded");
    }

    public void OnRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
		Debug.LogError("OnRewardBasedVideoFailedToLoad: " + args.Message);
    }

    public void OnRewardBasedVideoOpened(object sender, System.EventArgs args)
    {
		Debug.LogError("OnrewardBasedVideoOpened");
    }

    public void OnRewardBasedVideoStarted(object sender, System.EventArgs args)
    {
		Debug.LogError("OnRewardBasedVideoStarted");
    }

    public void OnRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
    {
		Debug.LogError("OnRewardBasedVideoLeftApplication");
    }
}
