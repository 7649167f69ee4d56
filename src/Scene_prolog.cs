using System.Linq;
using UnityEngine;

/// <summary>
/// Each NextStep, sent by the prologue animation through PrologAniEvent, shows the next of the five
/// prologue texts (prolog1 to prolog5), all its lines at once; the step after the last plays the
/// prologue story. When that story pops back to this screen the prologue is cleared and play goes
/// on as after the download.
/// </summary>
public class Scene_prolog : MonoBehaviour {

	public UILabel lblProlog;

	private int step;

	void Update () {
		if (step > 5 && BCSceneManager.Instance.CurrentScene().name == UIManager.Scene.prolog.ToString()) {
			step = 0;
			PDataBase.IsClearProlog = true;
			UIManager.onABDownloadComplete(true);
		}
	}

	public void NextStep () {
		if (step < 5) {
			lblProlog.text = string.Join("\n", XMLTableManager.stringTable.Where(t => t.type == (int)Enums.StringTableType.prolog1 + step).Select(t => t.ment).ToArray());
		} else if (step == 5) {
			// The prologue story is not one of a boy's stories, so its file is named here; it plays
			// with the first boy.
			DialogManager.SetDialog(Enums.StoryType.prolog, Enums.ChrList.text212, 0, "Story/prolog");
			UIManager.LoadLevel(BCSceneManager.ACTION.ACTION_PUSH, UIManager.Scene.story);
		}
		step++;
	}
}
