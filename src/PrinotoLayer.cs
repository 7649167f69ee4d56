using UnityEngine;
using FenbeNia;

public class PrinotoLayer : BCLayer
{
	public void OnEnable()
	{
        // Registers with the current scene only once at least one scene exists.
        if (BCSceneManager.Instance.SceneCount() > 0)
            BCSceneManager.Instance.AddLayerForCurrentScene(this);
	}

	public override void EndLayer()
	{
		base.EndLayer();
	    // EndLayer may run after the object is gone; stop before touching it.
	    if (!this.gameObject) return;

		this.gameObject.SetActive(false);

		if(destroy)
		{
			Destroy(this.gameObject);
		}

		// UI정리 - 상단바에서 설정 및 이벤트 팝업의 stack을 넘고, 크로스프로모션 띄우기!!! (델리게이트에서 Parameter를 받으면 적용시킴!!)
		if( this.gameObject.name.Contains("Panel_puCharge") ){
			GameObject closePuCharge = new GameObject("closePuCharge");
			FenbeNia.PrinoToSingletonNewGameObject<UIManager>.Instance.OnClick(closePuCharge);
			Destroy(closePuCharge);
		}
		// PrinoTo - Cross Promotion 적재...
		else if (UIManager.IsPuName("Panel_puSetting")){				// EndLayer()는 UIManager.PuClose() 사용 시, Update에서 read를 못한다...!
			UIManager.ClosePu();
		}
		else if (UIManager.IsPuName("Panel_puEvent")){
			UIManager.ClosePu();
			Day7ADLib.Instance.ShowADMainIcon();
		}
	}
	public bool destroy = false;
}
