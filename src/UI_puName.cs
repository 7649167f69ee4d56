/*
 * Name-entry popup layer. It prefills the two inputs from the saved name, or sets placeholder
 * texts when no name exists. On "ok" with both fields filled, it saves the name and then either
 * refreshes the settings screen and closes, or moves on to the asset bundle download.
 */
using UnityEngine;
using FenbeNia;

public class UI_puName : PrinotoLayer
{
	private enum State
	{
		None = 0,
	}
	private State state;
	
	private int idx;

	public GameObject go;
	public UIInput[] myname;
	
	void Start()
	{
		Init();
		InitUI();
	}
		
	void Init()
	{
		if(PData.FullName != string.Empty)
		{
			// Field 0 holds name part 0 and field 1 holds part 1, the same order `SetName`
			// receives them.
			myname[0].value = PDataBase.name[0];
			myname[1].value = PDataBase.name[1];
		}
	}
	
	void InitUI()
	{
		if(PData.FullName == string.Empty)
		{
			switch(Application.systemLanguage)
			{
			// For Japanese and Traditional Chinese the same two placeholder texts are assigned,
			// listing field 1 first in the code.
			case SystemLanguage.Japanese:
			case SystemLanguage.ChineseTraditional:
				myname[1].label.text = Localization.Get("text231");
				myname[0].label.text = Localization.Get("text230");
				break;
			default:
				myname[0].label.text = Localization.Get("text230");
				myname[1].label.text = Localization.Get("text231");
				break;
			}
		}
	}

	public override void EndLayer()
	{
		base.EndLayer ();
		UIManager.ClosePu(1);
	}
	
	/********************** UI EVENT ************************/
	public void OnClick(GameObject gui)
	{
		if (gui.name == string.Empty) return;
		
		else if (gui.name == "ok")
		{
			// Both parts are required; if either is empty a toast is shown and nothing is saved.
			if(myname[0].value != string.Empty && myname[1].value != string.Empty)
			{
				PDataBase.SetName(myname[0].value, myname[1].value);
				// With the settings popup open, only the settings view is refreshed and this layer
				// closed.
				if(UIManager.IsPuContains("Panel_puSetting"))
				{
					FindObjectOfType<Scene_main>().UpdateUISetting();
					EndLayer();
				}
				else
				{
					// If the bundles are not cached, a two-button popup asks first and
					// `DoOnClickOK` starts the download; otherwise the download starts at once.
					if(!Singleton<AssetBundleManager>.Instance.isCashedFileArray(Constants.GetABUrls(), Constants.GetABVersion()))
					{
						string s = "To play the game, additional resource download is required. \n(59.9MB)";
						PrinoToSingletonGameObject<UIFramework>.Instance.OpenPopup(s, null, UIFramework.ButtonType.two, DoOnClickOK);
					}
					else
					{
						UIManager.DownloadAssetBundle();
					}
				}
			}
			else PrinoToSingletonGameObject<UIFramework>.Instance.SetToast(Localization.Get("text30"));
		}
		else if (gui.name == "closePuName")
		{
			EndLayer();
		}
		else if (gui.name.Contains("asdf"))
		{
		}
	}
	
	void DoOnClickOK(object o)
	{
		UIManager.DownloadAssetBundle();
	}
}
