/*
 * Drives the top-score list and name entry. Rows are built from HighScoreComms.TopPlayers, and
 * fetches are throttled to one a minute. Static flags keep the button state and the
 * fetched-this-session mark across scene reloads. Sending a score posts it with the current ball
 * index, then forces a refresh one second later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The character field is a 1-based ball index kept as text.
/// </summary>
public class TopPlayer {
	public string playerName;
	public string score;
	public string character;
	public TopPlayer(string player, string newScore, string newCharacter) {
		playerName = player;
		score = newScore;
		character = newCharacter;
	}
}

public class HighScoreController : MonoBehaviour {

	public GameObject ScoresBG;
	public InputField nameField;
	public Button submitButton;
	public int newHighScore;

	public GameObject TopPlayerPrefab;
	public GameObject TopParent;
	public Sprite[] characterImages;

	public GameObject topListButton;
	public static System.Action<bool> TopListClicked = null;

	/// <summary>
	/// Static, so after the first fetch in a session later Start calls reuse the existing list.
	/// </summary>
	static bool updatedThisSession = false;
	static bool topListButtonWasEnabled = false;

	System.DateTime lastUpdated;
	HighScoreComms highScoreComms;

	void Start() {
		SetTopListButton(topListButtonWasEnabled);
		highScoreComms = GetComponent<HighScoreComms>();

		if (!updatedThisSession) {
			RefreshScores();
		}

		nameField.onValueChanged.AddListener(ValidateInput); 

		if (HighScoreComms.TopPlayers.Count > 0) {
			CreateTopUI();
		}

	}

	/// <summary>
	/// Old rows with Top in their name are destroyed after 0.1 s. New rows are numbered from 1 in
	/// list order.
	/// </summary>
	public void CreateTopUI() {
		//clean up old top list
		for (int i = 0; i < TopParent.transform.childCount; i++) {
			if(TopParent.transform.GetChild(i).name.Contains("Top")) {
				Destroy(TopParent.transform.GetChild(i).gameObject, 0.1f);
			}
		}
		int position = 1;
		//create a prefab with the info
		foreach (TopPlayer t in HighScoreComms.TopPlayers) {
			GameObject item = Instantiate(TopPlayerPrefab);
			item.transform.SetParent(TopParent.transform, false);

			item.transform.Find("Name").GetComponent<Text>().text = t.playerName;
			item.transform.Find("Score").GetComponent<Text>().text = t.score;
			item.transform.Find("Position").GetComponent<Text>().text = "#" + position;
			// A character of "1" maps to characterImages[0].
			item.transform.Find("Character").GetComponent<Image>().sprite = characterImages[int.Parse(t.character)-1];

			position++;
		}
	}

	public void SetTopListButton(bool enabled) {
		topListButton.SetActive(enabled);
		topListButtonWasEnabled = enabled;
	}

	public void ToggleHighScores() {
		ScoresBG.SetActive(!ScoresBG.activeInHierarchy);
		if(TopListClicked != null) {
			TopListClicked(ScoresBG.activeInHierarchy);
		}
	}

	public void RefreshScores() {
		// lastUpdated starts at DateTime.MinValue, so the first call always fetches.
		if((System.DateTime.Now - lastUpdated).TotalMinutes > 1) {
			highScoreComms.GetScores();
			lastUpdated = System.DateTime.Now;
			updatedThisSession = true;
		}
	}

	public void SendScore() {
		if(newHighScore > 0) {
			highScoreComms.PostScores(nameField.text, newHighScore, GameStateController.instance.CurrentBall);
			newHighScore = 0;
			// Backdating by two minutes lets the AutoRefresh call pass the one-minute throttle.
			lastUpdated = System.DateTime.Now.AddMinutes(-2);
			StartCoroutine(AutoRefresh());
		}

		else {
			Debug.Log("highscore = 0");
		}
	}

	System.Collections.IEnumerator AutoRefresh() {
		yield return new WaitForSeconds(1);
		RefreshScores();
	}

	/// <summary>
	/// Reads the field rather than the argument. The button is enabled only for 2 to 10 characters
	/// with no forbidden word in the lower-cased text, so "A" leaves it disabled.
	/// </summary>
	public void ValidateInput(string newText) {
		Debug.Log("Value changed");

		bool valid = true;

		string currentText = nameField.text;

		if (currentText.Length < 2 || currentText.Length > 10) {
			valid = false;
		}
		Debug.Log("length valid: " + valid);

		foreach (string s in ForbiddenWords.List) {
			if (currentText.ToLower().Contains(s)) {
				valid = false;
			}
		}

		Debug.Log("words valid: " + valid);

		if (valid) {
			submitButton.interactable = true;
		}
		else {
			submitButton.interactable = false;
		}
	}
}
