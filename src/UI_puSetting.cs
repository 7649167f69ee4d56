/*
 * Settings panel. `Start` points the notice link at a page chosen by system language, and
 * `OnEnable` hides the restore button and shows either the logout or the login button from the
 * login flag.
 */
using UnityEngine;

public class UI_puSetting : MonoBehaviour
{
	public GameObject mRestoreBtn;
	public GameObject[] loginBtns;
	public Transform label1;
	public Transform label2;
	
	void Start()
	{
		// Traditional Chinese gets one notice page and every other language the other.
		if(Application.systemLanguage == SystemLanguage.ChineseTraditional)
			label2.GetComponent<SAOpenUrlOnClick>().url = "http://notice.example/api/notice/view?noticeId=notice-a";
		else
			label2.GetComponent<SAOpenUrlOnClick>().url = "http://notice.example/api/notice/view?noticeId=notice-b";
	}
	
	void OnEnable() 
	{
		mRestoreBtn.SetActive(false);
		UpdateLoginBtn();
	}
	
	public void UpdateLoginBtn()
	{
		// Any flag other than 1 or 2 leaves both buttons as they were.
		if(PDataBase.LoginFlag == 1)	// login = google (facebook은 로컬 고려는 가지고 있음)
		{
			loginBtns[0].SetActive(true);	// logout
			loginBtns[1].SetActive(false);	// login btn
		}
		else if(PDataBase.LoginFlag == 2)	// login = apple
		{
			loginBtns[0].SetActive(false);	// logout
			loginBtns[1].SetActive(true);	// login btn
		}
	}
}
