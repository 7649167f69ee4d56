/*
 * Marks a package's buy button as bought. Each enable takes idx from the object's name through
 * Prisalin.StringRemove0UptoWord with "pkg". CheckPkg then looks up the purchase state, and
 * UpdateBtn swaps the button's children, turns off its collider and sets it to Disabled.
 */
using UnityEngine;
using XMLTable;
using FenbeNia;

public class UI_Package : MonoBehaviour {

    int idx;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnEnable()
    {
        idx = Prisalin.StringRemove0UptoWord(gameObject.name, "pkg");
        CheckPkg();
    }

    public void CheckPkg()
    {

        // Package 3 is looked up by key in buyPkgExtra; any other idx indexes buyPkg.
        if (idx == 3) // 로맨스패키지
        {
            if (PDataBase.buyPkgExtra.ContainsKey("rental_glo_package_confession"))
            {
                UpdateBtn();
            }
        }
        else // 나머지 패키지
        {
            if(PDataBase.buyPkg[idx])
            {
                UpdateBtn();
            }
        }
    }

    void UpdateBtn()
    {
        transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
        transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
        transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
        transform.GetChild(0).GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
    }
}
