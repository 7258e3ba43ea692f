/*
 * Fills the level-select menu. Start builds twenty row labels of ten levels each and reads the
 * highest level and a star string from PlayerPrefs. Each row then sets the matching levelButton: a
 * medal or lock sprite, a score icon, label text and clickability. Sprites come from instantiating
 * prefabs under Resources. levelButton needs at least as many entries as there are labels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Platformer;

public class MainSetup : MonoBehaviour {

	public List<string> SettingsName;
	public List<int> SettingsValue;
	public List<Button> levelButton;
	// Use this for initialization
	void Start () {
	
		// The lists are rebuilt here, replacing inspector values; the order of names decides which
		// button each row fills.
		SettingsValue = new List<int>();
		SettingsName = new List<string> ();
		SettingsName.Add("1");
		SettingsValue.Add (1);
		SettingsName.Add ("2");
		SettingsValue.Add (2);
		SettingsName.Add ("3");
		SettingsValue.Add (3);
		SettingsName.Add ("4");
		SettingsValue.Add (4);
		SettingsName.Add ("5");
		SettingsValue.Add (5);
		SettingsName.Add ("6");
		SettingsValue.Add (6);
		SettingsName.Add ("7");
		SettingsValue.Add (7);
		SettingsName.Add ("8");
		SettingsValue.Add (8);
		SettingsName.Add ("9");
		SettingsValue.Add (9);
		SettingsName.Add ("10");
		SettingsValue.Add (10);
		SettingsName.Add ("Island 10");
		SettingsValue.Add (11);
		SettingsName.Add ("Island 11");
		SettingsValue.Add (12);
		SettingsName.Add ("Island 12");
		SettingsValue.Add (13);
		SettingsName.Add ("Island 13");
		SettingsValue.Add (14);
		SettingsName.Add ("Island 14");
		SettingsValue.Add (15);
		SettingsName.Add ("Island 15");
		SettingsValue.Add (16);
		SettingsName.Add ("Island 16");
		SettingsValue.Add (17);
		SettingsName.Add ("Island 17");
		SettingsValue.Add (18);
		SettingsName.Add ("Island 18");
		SettingsValue.Add (19);
		SettingsName.Add ("Island 19");
		SettingsValue.Add (20);

		int maxlv = GetMaxLevel ();
		string stars = GetStars();
		int r = 1;

		int height = Screen.height / 17;

		foreach (string level in SettingsName) {

			string nl = level;

			// Row r covers levels l+1 to l+10, so r = 3 gives 21 to 30.
			int l = (r - 1) * 10;

			// A whole unlocked row gets "i" and an unstarted row gets nothing. A partly unlocked
			// row gets '`' plus maxlv % 10, which is 1 to 9 here. With maxlv 23, row 3 becomes
			// "3c".
			if (l + 10 <= maxlv) {
				nl += "i";
			} else if (l >= maxlv) {
				nl += "";
			} else {
				nl += (char)('`' + (maxlv % 10));
			}

			int count = 0;
			// Sums the single-digit star counts for the row's levels, with blanks or short strings
			// counting 0. Integer division follows, so a total of 25 gives 2.
			for (int xx = l + 1; xx < l + 11; xx++) {
				int cnt = 0;
				if (xx < stars.Length) {
					int.TryParse (stars.Substring (xx, 1), out cnt);
				}
				count += cnt;
			}
			count = count / 10;
			bool b = true;
			// Only rows starting above maxlv lock, so with maxlv 20 row 3 (l = 20) stays
			// clickable.
			if (l > maxlv) {
				b = false;
			}
			Button bl = levelButton [r - 1];
			if (bl != null) {

				Image[] images = bl.GetComponentsInChildren<Image>();

				Image icon = null;
				Image star = null;

				// GetComponentsInChildren includes the button's own Image at index 0. With two
				// Images the icon is [1]; with more, [1] is the star slot and [2] the icon.
				if (images.Length==2) {
					icon = images[1];
				}

				if (images.Length>2) {
					icon = images[2];
					star = images[1];
				}

				if (star!=null) {
					if (b) {
						// Labels starting "G" or "B" take the Gold or Ghost sprite and other
						// unlocked labels hide the star. Locked rows show the Locked sprite.
						if (nl.StartsWith("G")) {
							Object prefab = Resources.Load ("Prefabs/Gold");
							GameObject gold = (GameObject)Instantiate (prefab);
							star.sprite = gold.GetComponent<SpriteRenderer> ().sprite;
							star.color = Color.white;
						} else if (nl.StartsWith("B")) {
							Object prefab = Resources.Load ("Prefabs/Ghost");
							GameObject ghost = (GameObject)Instantiate (prefab);
							star.sprite = ghost.GetComponent<SpriteRenderer> ().sprite;
							star.color = Color.white;
						} else {
							star.enabled = false;
						}
					} else {
						Object prefab = Resources.Load ("Prefabs/Locked");
						GameObject lockit = (GameObject)Instantiate (prefab);
						star.sprite = lockit.GetComponent<SpriteRenderer> ().sprite;
						star.color = Color.white;
					}
				}

				if (icon!=null) {
					// Clamping to 3 keeps the switch within the Score0 to Score3 prefabs.
					if (count > 3) {
						count = 3;
					}
					switch (count) {
					case 0: 
						{
							Object prefab = Resources.Load ("Prefabs/Score0");
							GameObject c0 = (GameObject)Instantiate (prefab);
							icon.sprite = c0.GetComponent<SpriteRenderer> ().sprite;
							icon.color = Color.white;
							break;
						}

					case 1: 
						{
							Object prefab = Resources.Load ("Prefabs/Score1");
							GameObject c1 = (GameObject)Instantiate (prefab);
							icon.sprite = c1.GetComponent<SpriteRenderer> ().sprite;
							icon.color = Color.white;
							break;
						}
					case 2: 
						{
							Object prefab = Resources.Load ("Prefabs/Score2");
							GameObject c2 = (GameObject)Instantiate (prefab);
							icon.sprite = c2.GetComponent<SpriteRenderer> ().sprite;
							icon.color = Color.white;
							break;
						}
					case 3: 
						{
							Object prefab = Resources.Load ("Prefabs/Score3");
							GameObject c3 = (GameObject)Instantiate (prefab);
							icon.sprite = c3.GetComponent<SpriteRenderer> ().sprite;
							icon.color = Color.white;
							break;
						}
					default:
						{
							icon.sprite = null;
							icon.color = Color.clear;
							break;
						}
					}
				}
					
				// The label text shows only on unlocked rows whose label does not start with "G"
				// or "B".
				Text t = bl.GetComponentInChildren<Text> ();
				if (b) {
					if (nl.StartsWith ("G") || nl.StartsWith ("B")) {
						t.enabled = false;
					} else {
						t.text = nl;
						t.enabled = true;
					}
				} else {
					t.enabled = false;
				}
				bl.interactable = b;
			}
			r++;
		}
	}
	/// <summary>
	/// Defaults to 1 when unsaved, turns negatives into 1 and caps at Map.MaxLevel; a saved 0 stays
	/// 0.
	/// </summary>
	public int GetMaxLevel()
	{
		int x = 1;
		if (PlayerPrefs.HasKey("MaxLevel")) {
			x = PlayerPrefs.GetInt("MaxLevel");
		}
		if (x < 0) {
			x = 1;
		} else {
			if (x > Map.MaxLevel) {
				x = Map.MaxLevel;
			}
		}
		return x;
	}
		
	/// <summary>
	/// Returns the saved string, or 200 spaces when it is missing or empty, and a space parses as
	/// zero stars.
	/// </summary>
	public string GetStars() 
	{
		string star = new string (' ', 200);
		if (PlayerPrefs.HasKey("Stars")) {
			star = PlayerPrefs.GetString("Stars");
		}
		if (star.Length == 0) {
			star = new string (' ', 200);
		}
		return star;
	}

	// Update is called once per frame
	void Update () {
	
	}
}
