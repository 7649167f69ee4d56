/*
 * Steps a tutorial overlay through the rows of XMLTableManager.tutorialTable: idx is the current
 * row and arrowIdx the arrow child of trStepParent last shown, both static so they outlive this
 * component. Each advance hides the old arrow, moves to the next row, waits as that row requires,
 * then shows a speech popup, an arrow or both, by row type. The state field blocks a second
 * advance while one is waiting. Ending hides the overlay, records the main tutorial as cleared and
 * destroys this object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XMLTable;
using FenbeNia;

public class UI_Tutorial : MonoBehaviour
{
    private enum State
    {
        None,
        Ready,
        Start,
        Ing,
        End,
    }

    /// <summary>
    /// Static, so progress carries across instances; -1 means no row shown yet, and the first
    /// advance makes it 0.
    /// </summary>
    public static int idx = -1;
    static int arrowIdx = -1;
    public static bool flag4toggle = false;

    State state;

    // ===================================================
    public Sprite[] puTutorial_sp;
    public GameObject puTutorial_go;
    public UI2DSprite puTutorial_sp2d;
    public UILabel puTutorial_lbl;
    public Transform trStepParent;

    void Start()
    {
        Init();
        InitUI();
        Debug.Log("====================Start Tutorial");
        PrinoToSingletonNewGameObject<UIManager>.Instance.isTutorials = true;
    }

    void OnDisable()
    {
        // Disabling stops a row that is still waiting, so the next advance runs again.
        state = State.Ready;
    }

    void Init()
    {
        // Resets only when a Scene_ingame is present; otherwise idx and arrowIdx keep whatever
        // earlier instances left.
        if(FindObjectOfType<Scene_ingame>()) // 진입위치는 씬에 따라 다값이 됨
        {
            idx = arrowIdx = -1; // Scene_ingame = -1, else는 클라 시작이 메인부터라고 가정
        }
    }

    void InitUI()
    {
        NextTutorial();
    }

    #region Script
    public void NextTutorial()  // ↓버튼
    {
        // A row still waiting for its delay takes no second advance.
        if (state == State.Ing) return;
        state = State.Ing;
        StartCoroutine(_NextTutorial());
    }

    IEnumerator _NextTutorial() // ↓함수
    {
        if (arrowIdx > -1)
        {
            trStepParent.GetChild(arrowIdx).gameObject.SetActive(false);
        }

        idx++;

        // 딜레이
        float delay;
        // The delay comes from the previous row's ment_delay and applies only when it parses as a
        // float; if row 4 holds 1.5, reaching row 5 waits 1.5 s, while text in that field gives no
        // wait.
        if (idx >= 1 && float.TryParse(XMLTableManager.tutorialTable[idx - 1].ment_delay, out delay)) { yield return new WaitForSeconds(delay); }

        // Row 28 hides the popup and lets Scene_ingame refresh its tutorial UI one second before
        // the row shows; row 55 waits 4 s instead.
        if (idx == 28)
        {
            puTutorial_go.SetActive(false);
            Scene_ingame ingame = FindObjectOfType<Scene_ingame>();
            if(ingame)
            {
                ingame.SetTutorialUI();
            }
            yield return new WaitForSeconds(1.0f);
        }
        else if (idx == 55)
        {
            yield return new WaitForSeconds(4.0f);
        }

        // Set back to Ready before the row is shown, so a click during the popup can advance
        // again.
        state = State.Ready;
        if (XMLTableManager.tutorialTable == null)
        {
            yield break;
        }
        // Type 0 shows only the popup, 1 only the next arrow, 2 both; any other type shows
        // nothing.
        switch (XMLTableManager.tutorialTable[idx].type)
        {
            case 0: // 단순멘트
                OpenMentPu();
                break;
            case 1: // 단순화살표
                NextStep();
                break;
            case 2: // 멘트+화살표
                NextStep();
                OpenMentPu();
                break;
        }

        // Rows 66 to 68 refresh Scene_ingame's tutorial UI after the row is shown.
        if (idx == 66 || idx == 67 || idx == 68)
        {
            Scene_ingame ingame = FindObjectOfType<Scene_ingame>();
            if (ingame)
            {
                ingame.SetTutorialUI();
            }
        }
    }

    void NextStep()
    {
        puTutorial_go.SetActive(false);
        // Arrows are taken in child order, one per row of type 1 or 2; rows of types 0, 1, 2 take
        // arrowIdx from -1 to 0 to 1.
        trStepParent.GetChild(++arrowIdx).gameObject.SetActive(true);
    }

    void OpenMentPu()
    {
        puTutorial_go.SetActive(true);
        // The row's posY sets the vertical position of popup child 1, with x fixed at 20;
        // chr_btnName must parse as an index into puTutorial_sp, and ment_delay is shown as the
        // text.
        puTutorial_go.transform.GetChild(1).localPosition = new Vector2(20, XMLTableManager.tutorialTable[idx].posY);
        puTutorial_sp2d.sprite2D = puTutorial_sp[int.Parse(XMLTableManager.tutorialTable[idx].chr_btnName)];
        puTutorial_lbl.text = XMLTableManager.tutorialTable[idx].ment_delay;
        // Fades the label in from 0 to 1 over 0.5 s.
        TweenAlpha.Begin(puTutorial_lbl.gameObject, 0.5f, 1.0f).from = 0f;
        Prisalin.TweenResetStart(puTutorial_lbl.gameObject);
    }

    public void PrevTutorial()  // ←버튼
    {
        // Blocked while an advance is waiting and on the first row, where there is nothing to go
        // back to.
        if (state == State.Ing || idx < 1) return;

        if (arrowIdx > -1)
        {
            trStepParent.GetChild(arrowIdx).gameObject.SetActive(false);
        }

        // Steps back two because NextTutorial adds one again, which lands on the previous row. The
        // arrow steps back once for each of the two rows that shows one.
        arrowIdx -= (XMLTableManager.tutorialTable[idx].type > 0 ? 1 : 0) + (XMLTableManager.tutorialTable[idx - 1].type > 0 ? 1 : 0);
        // Example: at row 5 of type 1 after row 4 of type 2, arrowIdx drops from 3 to 1 and idx to
        // 3; the advance then shows row 4 with its arrow at index 2.
        idx -= 2;

        NextTutorial();
    }

    public void EndTutorialDel(object o) // 튜토리얼종료
    {
        trStepParent.gameObject.SetActive(false);
        puTutorial_go.SetActive(false);
        PrinoToSingletonNewGameObject<UIManager>.Instance.isTutorials = false;
        // A throwaway object named clearTutorial goes through the same OnClick branch as a click;
        // Destroy is deferred to the end of the frame, so the line after OnClick still runs.
        GameObject clear = new GameObject("clearTutorial");
        OnClick(clear);
        Destroy(clear);
    }
    #endregion

    void OnClick(GameObject gui)
    {
        if (gui.name == string.Empty) return;

        if (gui.name == "nextTutorial")
        {
            // On the last row, where idx equals the row count minus 1, the button ends the
            // tutorial instead of advancing.
            if(idx >= XMLTableManager.tutorialTable.GetLength(0) -1)
            {
                EndTutorialDel(null);
                return;
            }
            NextTutorial();
        }
        else if (gui.name == "clearTutorial") // scene 넘어가기 전에 튜토리얼을 다하면 clear
        {
            if (!PDataBase.isClearTutorial[(int)Enums.Tutorial.main])
            {
                // The clear is recorded only once.
                PDataBase.ClearTutorial((int)Enums.Tutorial.main);
            }
            Destroy(this.gameObject);
        }
        else if (gui.name == "skipTutorial")
        {
            Scene_ingame ingame = FindObjectOfType<Scene_ingame>();
            if (ingame)
            {
                // Skipping turns every component in ingame.sv and the showhide collider back on
                // before ending.
                foreach (var item in ingame.sv)
                {
                    item.enabled = true;
                }
                GameObject.Find("showhide").GetComponent<BoxCollider>().enabled = true;
            }
            EndTutorialDel(null);
        }
        else if (gui.name != string.Empty)
        {
            if (gui.name.Contains("asdf"))
            {
            }
        }
    }
    void OnDragOver(GameObject gui)
    {
        print("gui.name : " + gui.name);
        if (gui.name == string.Empty) return;
    }
}
