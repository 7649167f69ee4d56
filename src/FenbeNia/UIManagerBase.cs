/*
 * Sets up device, frame rate and language settings when the UI manager starts, and offers mostly
 * static helpers for audio through AudioController, NGUI grid filling, particle parenting,
 * exclusive activation, camera input and shaking, and a server time request. The static helpers
 * share only the isCameraInput flag and write the fetched time into PDataBase.serverTime.
 * AudioPauseMusic and GetServerTimer are instance methods because their coroutines need this
 * MonoBehaviour to run on. SNSShareInfo bundles a share target, an image and a message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ClockStone;
using System;

public struct SNSShareInfo
{
    public Enums.SNSShareList idx;
    public Texture2D tex;
    public string ment;

    public SNSShareInfo(Enums.SNSShareList idx, Texture2D tex, string ment)
    {
        this.idx = idx;
        this.tex = tex;
        this.ment = ment;
    }
}

namespace FenbeNia
{
    /// <summary>
    /// Static members live on the generic type, so each distinct T keeps its own isCameraInput
    /// value.
    /// </summary>
    public class UIManagerBase<T> : PrinoToSingletonNewGameObject<T> where T : PrinoToSingletonNewGameObject<T>
    {
        protected override void Awake()
        {
            base.Awake();
        }

        protected virtual void Start()
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Input.multiTouchEnabled = false;
            UIManagerBase<T>.isCameraInput = true;
            // Logs the current vSync count and target frame rate before they are overwritten.
            MonoBehaviour.print("" + QualitySettings.vSyncCount + ", " + Application.targetFrameRate);
            // vSync is set to 0 first because Unity ignores targetFrameRate while vSync is on.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 50;
            string sLanguage = "";
            // Japanese and ChineseTraditional pass through as their enum names, and every other
            // system language falls back to "English", so only these three names reach
            // Localization.language.
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese:
                case SystemLanguage.ChineseTraditional:
                    {
                        sLanguage = Application.systemLanguage.ToString();
                    }
                    break;
                default:
                    {
                        sLanguage = "English";
                    }
                    break;
            }
            Localization.language = sLanguage;

        }

        protected virtual void Update()
        {

        }

        public static void SetMusic(bool isOn)
        {
            AudioController.EnableMusic(isOn);
        }

        public static void SetSound(bool isOn)
        {
            // MuteSound takes the inverse, so SetSound(true) unmutes.
            AudioController.MuteSound(!isOn);
        }

        public static void SetAudioVolume(Enums.AudioCategory ac, float f)
        {
            // The category is looked up by the enum member's name, so those names must match
            // AudioController category names.
            AudioController.SetCategoryVolume(ac.ToString(), f);
        }

        public static bool IsMusicEnabled()
        {
            return AudioController.IsMusicEnabled();
        }

        public static void AudioPlay(string audioID, float delay = 0.0f, bool overlap = true)
        {
            if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
            {
                if (AudioController.IsValidAudioID(audioID))
                {
                    // With overlap false, an ID that is already playing is skipped rather than
                    // restarted; a missing controller or an invalid ID is ignored without a log.
                    if (overlap || !AudioController.IsPlaying(audioID))
                    {
                        AudioController.Play(audioID, 1.0f, delay);
                    }
                }
            }
        }

        public static void AudioStopCategory(string s = "sound")
        {
            AudioController.StopCategory(s);
        }

        public static void AudioPlayMusic(string audioID)
        {
            if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist())
            {
                if (audioID != null)
                {
                    // Music that is already current is not restarted, and each newly started music
                    // object is forced to loop.
                    if (AudioController.GetCurrentMusic() == null || AudioController.GetCurrentMusic().audioID != audioID)
                    {
                        AudioObject ao = AudioController.PlayMusic(audioID);
                        if (ao != null)
                        {
                            ao.primaryAudioSource.loop = true;
                        }
                    }
                }
            }
        }

        public static void AudioStopMusic(float fadeOut = 0.0f)
        {
            AudioController.StopMusic(fadeOut);
        }

        public static float GetPlayingAudioTime(string playingAudioID)
        {
            // Returns the full length of the first sub-item's clip, not the time already played,
            // and needs at least one sub-item.
            return AudioController.GetAudioItem(playingAudioID).subItems[0].Clip.length;
        }

        public void AudioPauseMusic(float time, float fadeInOut = 0.0f)
        {
            StartCoroutine(_AudioPauseMusic(time, fadeInOut));
        }

        /// <summary>
        /// WaitForSeconds counts scaled time, so a time scale of 0 keeps the music paused; the same
        /// fade is used for the pause and the unpause.
        /// </summary>
        IEnumerator _AudioPauseMusic(float time, float fadeInOut)
        {
            AudioController.PauseMusic(fadeInOut);
            yield return new WaitForSeconds(time);
            AudioController.UnpauseMusic(fadeInOut);
        }

        public static IEnumerator AddGridChild(UIGrid grid, GameObject prefab, int length)
        {
            // A grid that already has children is left alone, so it is filled only once.
            if (grid.transform.childCount > 0)
            {
                MonoBehaviour.print("already added.");
                yield break;
            }
            DateTime dt = DateTime.Now;
            float time = Time.time;
            GameObject[] go = new GameObject[length];
            // Adds one child per frame, named by index, and repositions after each so the layout
            // grows visibly; a length of 3 finishes after three frames.
            for (int i = 0; i < length; i++)
            {
                go[i] = NGUITools.AddChild(grid.gameObject, prefab);
                go[i].name = i.ToString();
                grid.Reposition();
                yield return null;
            }
            // The first figure is wall-clock time and the second is game time from Time.time.
            MonoBehaviour.print("AddGridChild() run time : " + (DateTime.Now - dt).TotalMilliseconds + "ms.");
            MonoBehaviour.print("AddGridChild() run time : " + ((Time.time - time) * 1000.0f) + "ms.");
        }

        public static GameObject AddChildParticle(GameObject parent, GameObject prefab, Vector3 localScale)
        {
            // If parent is null, the instance stays at the scene root with the prefab's own
            // transform.
            GameObject go = Instantiate<GameObject>(prefab);
            if (go != null && parent != null)
            {
                Transform trans = go.transform;
                trans.parent = parent.transform;
                trans.localPosition = Vector3.zero;
                trans.localScale = localScale;
            }
            return go;
        }

        /// <summary>
        /// Deactivates all entries, then activates only index type; with type 2 on four objects
        /// only the third shows, and -1 leaves all off.
        /// </summary>
        public static void SetActive(GameObject[] go, int type)
        {
            foreach (GameObject g in go)
            {
                g.SetActive(false);
            }
            if (type == -1)
            {
                return;
            }
            go[type].SetActive(true);
        }

        public static bool isCameraInput { private set; get; }

        public static void CameraInput(bool on)
        {
            // The flag changes only when a UICamera is found.
            if (GameObject.FindObjectOfType<UICamera>())
            {
                GameObject.FindObjectOfType<UICamera>().useMouse = on;
                GameObject.FindObjectOfType<UICamera>().useTouch = on;
                UIManagerBase<T>.isCameraInput = on;
            }
            else
            {
                Debug.LogError("No MainCamera(Tag).");
            }
        }

        public static void CameraShake(string cameraName)
        {
            GameObject go = null;
            // The loop does not break, so the last camera with a matching name wins.
            foreach (Camera c in Camera.allCameras)
            {
                if (c.name.Equals(cameraName))
                {
                    go = c.gameObject;
                }
            }
            if (go != null)
            {
                // A shake starts only if no CameraShake is attached yet, so repeated calls while
                // one exists do nothing.
                if (!go.GetComponent<CameraShake>())
                {
                    go.AddComponent<CameraShake>().PlayCameraShake();
                }
            }
        }

        public static void ShakeGameObject(string goName)
        {
            // Unlike CameraShake, this adds a new component on every call.
            GameObject.Find(goName).AddComponent<CameraShake>().PlayCameraShake();
        }

        public void GetServerTimer()
        {
            StartCoroutine(_GetServerTimer());
        }

        public static IEnumerator _GetServerTimer()
        {
            WWW www = new WWW("http://billing.example/GetServerTimer");
            yield return www;
            // On error, serverTime keeps its previous value.
            if (www.error != null)
            {
                Debug.LogError(www.error);
                www.Dispose();
                yield break;
            }
            MonoBehaviour.print(www.text);
            JSONObject j = new JSONObject(www.text);
            // Expects an Item array whose first element holds a servertime string, parsed by
            // DateTime.Parse with the current culture.
            PDataBase.serverTime = DateTime.Parse(j["Item"][0]["servertime"].str);
            www.Dispose();
        }

    }
}
