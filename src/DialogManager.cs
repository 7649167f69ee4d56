using System;
using System.Linq;
using System.Collections;
using UnityEngine;

using FenbeNia;

/// <summary>
/// Base of the story screen. SetDialog, called before the story scene is pushed, keeps which story
/// it plays; the scene then runs the story's rows (XMLTable.StoryTable) one at a time, and the
/// derived scene shows each row through the callback given to StartDialog.
/// Rows sharing a scene value make one scene of the story: a story starts with the scene of its
/// first row, a label names another, and the story ends after the last row of the scene played.
/// </summary>
public abstract class DialogManager : MonoBehaviour {

	protected enum State {
		none, play, end
	}

	protected static Enums.ChrList chrIdx;
	protected static int typeIdx;
	protected static Enums.StoryType storyType;
	private static string storyFilePath;

	public GameObject goChr;
	public UILabel lblName;
	public UILabel lblLine;
	public UILabel[] lblChoice;

	protected XMLTable.StoryTable[] table;
	protected XMLTable.StoryTable curTable;
	protected int curDialogIdx;
	protected int lastChoiceIdx;

	private State dialogState;
	private Action<object> onReady;

	/// <summary>
	/// Without a filePath the story's file is this character's StoryFilePathTable row at typeIdx.
	/// </summary>
	public static void SetDialog (Enums.StoryType type, Enums.ChrList chr, int typeIdx, string filePath = null) {
		storyType = type;
		chrIdx = chr;
		DialogManager.typeIdx = typeIdx;
		storyFilePath = filePath ?? XMLTable.StoryFilePathTable.GetTable(chr, typeIdx).filePath;
	}

	/// <summary>
	/// Plays the scene named label, or the story's first scene, from its first row; onReady shows
	/// that row and each row Next moves to.
	/// </summary>
	protected void StartDialog (Action<object> onReady, string label = null) {
		var rows = XMLTableManager.Load<XMLTable.StoryTable>(storyFilePath);
		if (label == null)
			label = rows[0].scene;
		table = rows.Where(t => t.scene == label).ToArray();
		this.onReady = onReady;
		dialogState = State.play;
		Next(0);
	}

	/// <summary>
	/// Moves to row idx of the scene, or with -1 to the row after the current one. Past the last
	/// row the story ends. A row with no lines whose lineDetail holds labels is where the story
	/// branches to other scenes: it is not shown, and NextStory decides.
	/// </summary>
	protected void Next (int idx = -1) {
		if (dialogState != State.play)
			return;
		curDialogIdx = idx < 0 ? curDialogIdx + 1 : idx;
		if (curDialogIdx >= table.Length) {
			dialogState = State.end;
			EndStory();
			return;
		}
		curTable = table[curDialogIdx];
		if (curTable.Line.All(string.IsNullOrEmpty) && !string.IsNullOrEmpty(curTable.lineDetail0))
			NextStory();
		else
			onReady(curTable);
	}

	/// <summary>
	/// Ends the story at once, as after its last row.
	/// </summary>
	protected void Skip () {
		if (dialogState == State.end)
			return;
		dialogState = State.end;
		EndStory();
	}

	/// <summary>
	/// Shows or hides the dialog box (name and line) for the row about to play, a frame before its
	/// animations start.
	/// </summary>
	protected IEnumerator SetScene (bool show) {
		lblName.gameObject.SetActive(show);
		lblLine.gameObject.SetActive(show);
		yield return null;
	}

	/// <summary>
	/// Shows the speaker's name and the row's lines, one under another. A question row's lines are
	/// its choices, so the question, the line of the row before, stays.
	/// </summary>
	protected void SetNameAndLine () {
		lblName.text = curTable.name;
		if (curTable.ani[0] != (int)Enums.StoryAniType.question && curTable.ani[1] != (int)Enums.StoryAniType.question)
			lblLine.text = string.Join("\n", curTable.Line.Where(l => !string.IsNullOrEmpty(l)).ToArray());
	}

	/// <summary>
	/// The three lines of a question row are the texts of its three choices.
	/// </summary>
	protected void SetChoice () {
		for (int i = 0; i < lblChoice.Length; i++)
			lblChoice[i].text = curTable.Line[i];
	}

	/// <summary>
	/// A row's bgm becomes the music from that row on; its sfx plays once.
	/// </summary>
	protected void PlaySound () {
		if (!string.IsNullOrEmpty(curTable.bgm))
			UIManager.AudioPlayMusic(curTable.bgm);
		if (!string.IsNullOrEmpty(curTable.sfx))
			UIManager.AudioPlay(curTable.sfx);
	}

	/// <summary>
	/// Closes the dialog: the portrait and the dialog box go, then the screen fades to black, and
	/// the caller fades in on what follows.
	/// </summary>
	protected IEnumerator EndDialogAni () {
		goChr.SetActive(false);
		yield return StartCoroutine(SetScene(false));
		yield return new WaitForSeconds(PrinoToSingletonGameObject<UIFramework>.Instance.AniFadeIn(false));
	}

	protected virtual void NextStory () {
	}

	protected virtual void EndStory () {
	}
}
