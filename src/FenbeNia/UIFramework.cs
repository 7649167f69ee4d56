using System;
using System.Collections;
using UnityEngine;

namespace FenbeNia
{
    /// <summary>
    /// Screen-wide view shared by every scene: one popup, a toast, a notice, a full-screen fade and
    /// the ad banner, built as plain NGUI widgets under this object the first time one is used. The
    /// object itself sits in the first scene and is found there, not created.
    /// </summary>
    public class UIFramework : PrinoToSingletonGameObject<UIFramework>
    {
        /// <summary>
        /// one and ok show the OK button only; two and okcancel add Cancel.
        /// </summary>
        public enum ButtonType
        {
            one,
            two,
            ok,
            okcancel,
        }

        const float toastTime = 2f;
        const float noticeTime = 3f;
        const float fadeTime = 1f;

        GameObject goPopup, btnCancel, goBanner;
        UILabel lblTitle, lblMsg, lblToast, lblNotice;
        UISprite spFade;
        Layer_PrinotoPopup layerPopup;
        Action<object> okAct;
        object okArg;
        int fadeCnt;

        protected override void Awake()
        {
            base.Awake();
            if (Instance == this)
                DontDestroyOnLoad(gameObject);
        }

        //===============================================================================
        /// <summary>
        /// OK closes the popup, then runs ok with okArg; Cancel and the back key only close it.
        /// backKeyEnable false keeps the back key from closing it, so the player has to press a
        /// button. A popup already open is closed first, without running its OK.
        /// </summary>
        public void OpenPopup(string msg, string title, ButtonType type = ButtonType.one, Action<object> ok = null, object okArg = null, bool backKeyEnable = true)
        {
            Build();
            ClosePopup();
            lblTitle.text = title ?? "";
            lblTitle.gameObject.SetActive(!string.IsNullOrEmpty(title));
            lblMsg.text = msg;
            btnCancel.SetActive(type == ButtonType.two || type == ButtonType.okcancel);
            okAct = ok;
            this.okArg = okArg;
            layerPopup.backKeyEnable = backKeyEnable;
            goPopup.SetActive(true);
            PrinoToDebug.Log(PrinoToDebug.ScriptCode.UI_FRAMEWORK, "Popup " + (title ?? "") + " : " + msg + " [" + type + "]");
        }

        public void ClosePopup()
        {
            if (goPopup == null || !goPopup.activeSelf)
                return;
            goPopup.SetActive(false);
            okAct = null;
            okArg = null;
            // Leaves the scene's layer list; Layer_PrinotoPopup calls back here and finds it closed.
            layerPopup.EndLayer();
        }

        public void OnClick(GameObject gui)
        {
            if (gui.name == "btnOk")
            {
                Action<object> act = okAct;
                object arg = okArg;
                ClosePopup();
                if (act != null)
                    act(arg);
            }
            else if (gui.name == "btnCancel")
            {
                ClosePopup();
            }
        }

        //===============================================================================
        public void SetToast(string msg)
        {
            Build();
            Show(lblToast, msg, "HideToast", toastTime);
        }

        public void SetNotice(string msg)
        {
            Build();
            Show(lblNotice, msg, "HideNotice", noticeTime);
        }

        void Show(UILabel lbl, string msg, string hide, float time)
        {
            lbl.text = msg;
            lbl.gameObject.SetActive(true);
            CancelInvoke(hide);
            Invoke(hide, time);
            PrinoToDebug.Log(PrinoToDebug.ScriptCode.UI_FRAMEWORK, lbl.name + " : " + msg);
        }

        void HideToast() { lblToast.gameObject.SetActive(false); }
        void HideNotice() { lblNotice.gameObject.SetActive(false); }

        /// <summary>
        /// fadeIn true clears a black screen, false darkens the screen to black. A negative time
        /// uses the default fade time. Returns the time the fade takes; a later fade takes over
        /// from one still running.
        /// </summary>
        public float AniFadeIn(bool fadeIn, float time = -1)
        {
            Build();
            if (time < 0)
                time = fadeTime;
            StartCoroutine(Fade(++fadeCnt, fadeIn ? 1f : 0f, fadeIn ? 0f : 1f, time));
            return time;
        }

        IEnumerator Fade(int cnt, float from, float to, float time)
        {
            spFade.gameObject.SetActive(true);
            float start = Time.time;
            while (Time.time - start < time)
            {
                spFade.alpha = from + (to - from) * (Time.time - start) / time;
                yield return null;
                if (cnt != fadeCnt)
                    yield break;
            }
            spFade.alpha = to;
            spFade.gameObject.SetActive(to > 0f);
        }

        /// <summary>
        /// The banner shows only while the ad library runs and ads have not been bought off.
        /// </summary>
        public void SetActiveBanner(bool active)
        {
            Build();
            bool show = active && Day7ADLib.Instance.isUseDay7Ad() && !PDataBase.IsADFree;
            if (goBanner.activeSelf == show)
                return;
            goBanner.SetActive(show);
            PrinoToDebug.Log(PrinoToDebug.ScriptCode.UI_FRAMEWORK, "Banner ad " + (show ? "shown" : "hidden"));
        }

        //===============================================================================
        void Build()
        {
            if (goPopup != null)
                return;

            goPopup = AddChild("popup", transform);
            goPopup.SetActive(false);
            layerPopup = goPopup.AddComponent<Layer_PrinotoPopup>();
            goPopup.AddComponent<UISprite>().spriteName = "popup_bg";
            lblTitle = AddChild("lblTitle", goPopup.transform).AddComponent<UILabel>();
            lblMsg = AddChild("lblMsg", goPopup.transform).AddComponent<UILabel>();
            AddButton("btnOk", "OK");
            btnCancel = AddButton("btnCancel", "Cancel");

            lblToast = AddChild("toast", transform).AddComponent<UILabel>();
            lblToast.gameObject.SetActive(false);
            lblNotice = AddChild("notice", transform).AddComponent<UILabel>();
            lblNotice.gameObject.SetActive(false);

            spFade = AddChild("fade", transform).AddComponent<UISprite>();
            spFade.color = new Color(0f, 0f, 0f, 0f);
            spFade.gameObject.SetActive(false);

            goBanner = AddChild("banner", transform);
            goBanner.AddComponent<UISprite>().spriteName = "banner";
            goBanner.SetActive(false);
        }

        GameObject AddButton(string name, string text)
        {
            GameObject go = AddChild(name, goPopup.transform);
            go.AddComponent<UISprite>().spriteName = name;
            go.AddComponent<UIButton>();
            AddChild("lbl", go.transform).AddComponent<UILabel>().text = text;
            return go;
        }

        static GameObject AddChild(string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            return go;
        }
    }
}
