/*
 * Reads puzzle text files from a Puzzles folder next to the game's data folder, builds the menu of
 * difficulty and puzzle buttons, and tracks solved puzzles. Awake restores three stores from
 * PlayerPrefs: the solved set, per-folder solved counts and solve times. Start then splits the
 * files into puzzles and builds the buttons. A click on a puzzle button records it in the static
 * _last fields before passing its text to PuzzleManager. SetLastAsSolved later reads those fields
 * to update counts, labels and unlocks, then saves the stores by calling OnDestroy.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class PuzzleLoader : Singleton<PuzzleLoader>
{
	/// <summary>
	/// When set, every difficulty and puzzle button is made interactable regardless of progress. It
	/// is read only while Load builds the buttons.
	/// </summary>
	public bool AllUnlocked = false;

	#region Puzzle Folders
	[System.Serializable]
	public class PuzzleFolder
	{
		public string Name;
		/// <summary>
		/// After BuildCache runs, these entries hold puzzle text rather than file paths.
		/// </summary>
		public string[] Puzzles;
	}

	public PuzzleFolder[] Folders;
	#endregion

	#region Prefabs
	public Transform DifficultyPrefab;
	public Transform DifficultyParent;
	public Transform PuzzlesParent;
	public Transform GameParent;
	public Material GameMaterial;

	public Color DisabledColor;

	/// <summary>
	/// Holds the colors last pushed to the menu buttons. Update compares it with DisabledColor so a
	/// color changed at run time is applied to every button.
	/// </summary>
	ColorBlock buttonColors;

	public Sprite[] Backgrounds;
	public Sprite[] PuzzleBackgounds;
	public Color[] PuzzleColors;
	#endregion

	#region Solved
	[System.Serializable]
	public class SolvedCount
	{
		public int Key;
		public int Value;

		public SolvedCount()
		{
		}

		public SolvedCount(int key, int value)
		{
			Key = key;
			Value = value;
		}
	}

	[System.Serializable]
	public class SolvedTime
	{
		public float Key;
		public float Value;

		public SolvedTime()
		{
		}

		public SolvedTime(float key, float value)
		{
			Key = key;
			Value = value;
		}
	}

	/// <summary>
	/// Holds (folder index, puzzle index) pairs. _solvedCount holds each folder's number of solved
	/// puzzles, which also decides how far that folder is unlocked. _solvedTimes maps
	/// PuzzleIndicesToNumber keys to the seconds taken.
	/// </summary>
	static HashSet<KeyValuePair<int, int>> _solved;
	static Dictionary<int, int> _solvedCount;
	static Dictionary<float, float> _solvedTimes;

	/// <summary>
	/// A puzzle button click sets _last and _lastText, and a difficulty button click sets
	/// _lastDifficulty. SetLastAsSolved depends on all three.
	/// </summary>
	static KeyValuePair<int, int> _last;
	static Text _lastDifficulty;
	static Text _lastText;

	public void Awake()
	{
		// Each store falls back to an empty collection, so the first run starts with nothing
		// solved. Pairs are kept as SolvedCount, since XML leaves KeyValuePair's read-only members out.
		_solved = new HashSet<KeyValuePair<int, int>>("Solved".Load<SolvedCount[]>(new SolvedCount[] { }).Select(s => new KeyValuePair<int, int>(s.Key, s.Value)));

		var loadedSolvedCount = "SolvedCount".Load<SolvedCount[]>(new SolvedCount[] { });
		_solvedCount = loadedSolvedCount.ToDictionary(k => k.Key, v => v.Value);

		var loadedSolvedTimes = "SolvedTimes".Load<SolvedTime[]>(new SolvedTime[] { });
		_solvedTimes = loadedSolvedTimes.ToDictionary(k => k.Key, v => v.Value);
	}
	#endregion

	protected void Start()
	{
		buttonColors = ColorBlock.defaultColorBlock;

		BuildCache();
		Load();
	}

	/// <summary>
	/// Reseeding with this value makes the background picks repeat identically on every run.
	/// </summary>
	private const int Seed = 571907613;

	protected void Update()
	{
		if (buttonColors.disabledColor != DisabledColor)
		{
			buttonColors.disabledColor = DisabledColor;
			foreach (Button button in DifficultyParent.GetComponentsInChildren<Button>())
			{
				button.colors = buttonColors;
			}
			foreach (Button button in PuzzlesParent.GetComponentsInChildren<Button>())
			{
				button.colors = buttonColors;
			}
		}
	}

	protected void OnDestroy()
	{
		// Also called directly by SetLastAsSolved, so progress is written after every solve, not
		// only on teardown.
		_solved.Select(k => new SolvedCount(k.Key, k.Value)).ToArray().Save("Solved");
		_solvedCount.Keys.ToArray().Select(k => new SolvedCount(k, _solvedCount[k])).ToArray().Save("SolvedCount");
		_solvedTimes.Keys.ToArray().Select(k => new SolvedTime(k, _solvedTimes[k])).ToArray().Save("SolvedTimes");
	}

	#region Loading
	public static void BuildCache()
	{
		var filesLoc = Application.dataPath;
		// Drops the last path segment of the data path, e.g. /game/App_Data becomes /game/Puzzles.
		filesLoc = filesLoc.Substring(0, filesLoc.LastIndexOf('/'));
		filesLoc += "/Puzzles";

		if (!Directory.Exists(filesLoc))
		{
			// Without the folder, Folders keeps whatever it already held.
			return;
		}

		// Sorted, as the folders' number prefixes give the order; the file system's order is not.
		var directories = Directory.GetDirectories(filesLoc).OrderBy(d => d, System.StringComparer.Ordinal).ToArray();
		Instance.Folders = new PuzzleFolder[directories.Length];

		for (int i = 0; i < directories.Length; i++)
		{
			var folder = directories[i];
			var puzzleFolder = new PuzzleFolder();

			// Strips the path and everything up to the first underscore, then capitalises, so a
			// folder named 2_MEDIUM becomes Medium.
			var name = folder.Substring(filesLoc.Length + 1);
			name = name.Substring(name.IndexOf('_') + 1);
			name = name[0].ToString().ToUpper() + name.Substring(1).ToLower();
			puzzleFolder.Name = name;

			// Each path is overwritten by its file's first puzzle, and further puzzles are
			// inserted after it. Advancing j past the inserts makes the loop resume at the next
			// original file.
			var files = Directory.GetFiles(folder).OrderBy(f => f, System.StringComparer.Ordinal).ToList();
			for (int j = 0; j < files.Count; j++)
			{
				var first = true;

				var lines = File.ReadAllLines(files[j]);

				var puzzle = string.Empty;
				foreach (var line in lines)
				{
					// A line made only of commas, including an empty line, ends a puzzle.
					// Consecutive separators add nothing, because empty puzzles are skipped.
					if (line.Count((c) => c == ',') == line.Length)
					{
						if (puzzle.Length > 0)
						{
							if (first)
							{
								first = false;
								files[j] = Rescale(puzzle);
							}
							else
							{
								files.Insert(j + 1, Rescale(puzzle));
								j++;
							}
						}
						puzzle = string.Empty;
					}
					else
					{
						puzzle += line + '\n';
					}
				}
				// Keeps the last puzzle of a file that has no trailing separator line.
				if (puzzle.Length > 0)
				{
					if (first)
					{
						files[j] = Rescale(puzzle);
					}
					else
					{
						files.Insert(j + 1, Rescale(puzzle));
						j++;
					}
				}
			}

			puzzleFolder.Puzzles = files.ToArray();
			Instance.Folders[i] = puzzleFolder;
		}
	}

	/// <summary>
	/// While every line after the first ends in a comma, strips one trailing character from every
	/// line and repeats; e.g. "1,2,\n3,\n" becomes "1,2\n3\n". A single line is kept as it is; an
	/// empty line makes Last() throw.
	/// </summary>
	static string Rescale(string csv)
	{
		// Trim removes the trailing newline added when rebuilding below, so recursion never sees
		// an empty last line.
		var lines = csv.Trim().Split('\n');

		var endOfLine = lines.Length > 1;
		for (int k = 1; k < lines.Length; k++)
		{
			var line = lines[k];
			if (line.Last() != ',')
			{
				endOfLine = false;
				break;
			}
		}
		if (endOfLine) // rescalling
		{
			csv = string.Empty;
			for (int k = 0; k < lines.Length; k++)
			{
				csv += lines[k].Substring(0, lines[k].Length - 1) + '\n';
			}
			return Rescale(csv);
		}
		return csv;
	}

	void Load()
	{
		// Deleting from the last child down keeps the remaining child indices valid.
		for (int i = DifficultyParent.childCount - 1; i >= 0; i--)
		{
			Destroy(DifficultyParent.GetChild(i).gameObject);
		}

		var manager = GetComponent<PuzzleManager>();

		Random.seed = Seed;

		// Decides whether the current difficulty button is unlocked. It is true for the first
		// folder, and after that only when the previous folder was fully solved.
		bool activate = true;
		var colors = ColorBlock.defaultColorBlock;
		colors.disabledColor = DisabledColor;

		var index = Random.Range(0, PuzzleBackgounds.Length);

		for (int i = 0; i < Folders.Length; i++)
		{
			// Per-iteration copy, so each closure captures its own folder index.
			var ii = i;

			Transform difficulty = Instantiate(DifficultyPrefab);
			difficulty.SetParent(DifficultyParent);
			difficulty.localScale = Vector3.one;

			difficulty.gameObject.name = Folders[i].Name;
			difficulty.GetComponent<Image>().sprite = Backgrounds[i % Backgrounds.Length];
			difficulty.GetChild(0).GetComponent<Text>().text = Folders[i].Name;
			difficulty.GetChild(1).GetComponent<Text>().text = (_solvedCount.ContainsKey(i) ? _solvedCount[i] : 0) + "/" + Folders[i].Puzzles.Length;

			// Reseeded per folder. The running index still carries over from earlier folders.
			Random.seed = Seed + i;

			Transform[] puzzles = new Transform[Folders[i].Puzzles.Length];

			for (int j = 0; j < puzzles.Length; j++)
			{
				puzzles[j] = Instantiate(DifficultyPrefab);
				puzzles[j].gameObject.name = Folders[i].Name + (j + 1);
				puzzles[j].SetParent(PuzzlesParent);
				puzzles[j].localScale = Vector3.one;

				// A step of 1 to Length-2 never lands on the same background twice in a row. For
				// example, with Length 5, index 4 and step 2, the next index is 1. PuzzleColors
				// shares this index, so it must be at least as long.
				index += Random.Range(1, PuzzleBackgounds.Length - 1);
				index %= PuzzleBackgounds.Length;
				puzzles[j].GetComponent<Image>().sprite = PuzzleBackgounds[index];
				puzzles[j].GetChild(0).GetComponent<Text>().text = (j + 1).ToString();

				var jj = j;
				var data = Folders[i].Puzzles[j];

				var curText = puzzles[j].GetChild(1).GetComponent<Text>();
				var curKvp = new KeyValuePair<int, int>(ii, jj);

				var curColor = PuzzleColors[index];

				puzzles[j].GetChild(1).GetComponent<Text>().text = _solved.Contains(curKvp) ? "Solved" : string.Empty;

				Button button = puzzles[j].GetComponent<Button>();
				button.colors = colors;
				// Listeners run in the order added. The sound plays only when the game view is not
				// already showing, and _last and _lastText are set before the puzzle loads.
				button.onClick.AddListener(() => Letter.Color = curColor);
				button.onClick.AddListener(() =>
				{
					if (!PuzzleManager.GetInstance().GamePivot.gameObject.activeInHierarchy)
					{
						AudioManager.Play("1_button");
					}
				});
				button.onClick.AddListener(() => GameMaterial.color = curColor);
				button.onClick.AddListener(() => GameParent.gameObject.SetActive(true));
				button.onClick.AddListener(() => _last = curKvp);
				button.onClick.AddListener(() => _lastText = curText);
				button.onClick.AddListener(() => manager.LoadFromString(data));
				button.onClick.AddListener(() => PuzzlesParent.root.gameObject.SetActive(false));
				button.onClick.AddListener(() => GetPuzzleColor.Event.Invoke());

				// Unlocks the solved puzzles plus one. With a count of 3, puzzles 0 to 3 are
				// interactable; with no entry, only the first is.
				button.interactable = AllUnlocked || (!_solvedCount.ContainsKey(i) ? j == 0 : j <= _solvedCount[i]);
			}

			var difficultyText = difficulty.GetChild(1).GetComponent<Text>();
			Button difficultyButton = difficulty.GetComponent<Button>();
			difficultyButton.colors = colors;
			difficultyButton.interactable = AllUnlocked || activate;

			// Clamps a stored count that exceeds the folder's current puzzle count.
			if (_solvedCount.ContainsKey(i) && _solvedCount[i] > puzzles.Length)
			{
				_solvedCount[i] = puzzles.Length;
			}

			activate = _solvedCount.ContainsKey(i) && _solvedCount[i] > 0 && !(_solvedCount[i] < puzzles.Length);

			if (activate)
			{
				difficulty.GetChild(1).GetComponent<Text>().text = "Solved";
			}

			difficultyButton.onClick.AddListener(() =>
			{
				AudioManager.Play("1_button");

				foreach (Transform child in PuzzlesParent)
				{
					child.gameObject.SetActive(false);
				}

				foreach (Transform child in puzzles)
				{
					child.gameObject.SetActive(true);
				}

				// Lists of more than 8 puzzles scroll by 147 per solved puzzle beyond the first.
				// For example, 5 solved gives y = 588.
				int rows = _solvedCount.ContainsKey(ii) ? _solvedCount[ii] : 0;
				Vector3 pos = PuzzlesParent.localPosition;
				if (puzzles.Length <= 8)
				{
					pos.y = 0;
				}
				else
				{
					pos.y = (rows - 1) * 147;
				}
				PuzzlesParent.localPosition = pos;

				PuzzlesParent.root.gameObject.SetActive(true);
				DifficultyParent.root.gameObject.SetActive(false);

				_lastDifficulty = difficultyText;
			});
		}
		// Reseeds from the clock so later Random use elsewhere is not fixed by Seed.
		Random.seed = (int)System.DateTime.Now.Ticks;
	}

	public static void SetLastAsSolved()
	{
		var indexInValue = PuzzleIndicesToNumber(_last.Key, _last.Value);
		var beginDateTimeString = PuzzleManager.SavedPuzzle.beginDateTimeString;
		// A time is stored only on the first solve, and only when a start time was saved.
		if (!string.IsNullOrEmpty(beginDateTimeString) && !_solvedTimes.ContainsKey(indexInValue))
		{
			_solvedTimes.Add(indexInValue, (float)System.DateTime.Now.Subtract(System.DateTime.Parse(beginDateTimeString)).TotalSeconds);
		}

		Analytics.CustomEvent("Level_Finished", new Dictionary<string, object>
		{
			{ "PuzzleID", PuzzleLoader.GetLastPuzzleIdForAnalytics() },
		});

		// Puzzle buttons are named folder name plus (index + 1), so _last.Value + 2 names the
		// puzzle after the one just solved. The folder name comes from the difficulty object
		// holding _lastDifficulty.
		var nextPuzzleButton = GetInstance().PuzzlesParent.Find(_lastDifficulty.transform.parent.gameObject.name + (_last.Value + 2));
		if (nextPuzzleButton != null)
		{
			PuzzleManager.NextPuzzle = nextPuzzleButton.GetComponent<Button>();
			PuzzleManager.NextPuzzle.interactable = true;
		}
		else
		{
			PuzzleManager.NextPuzzle = null;
		}

		// Stops a repeat solve, or a second call for the same click, from counting twice.
		// _lastText is cleared below once the solve has been counted.
		if (_solved.Contains(_last) || _lastText == null)
		{
			return;
		}

		if (!_solvedCount.ContainsKey(_last.Key)) _solvedCount[_last.Key] = 0;

		_solvedCount[_last.Key]++;

		// Running out of puzzles here means the folder is complete, which grants the achievement
		// and 5 hints.
		var curNextPuzzle = GetInstance().PuzzlesParent.Find(_lastDifficulty.transform.parent.gameObject.name + (_solvedCount[_last.Key] + 1));
		if (curNextPuzzle != null)
		{
			PuzzleManager.NextPuzzle = curNextPuzzle.GetComponent<Button>();
			PuzzleManager.NextPuzzle.interactable = true;
		}
		else
		{
			PuzzleManager.NextPuzzle = null;
			Achievement.Save("For completing " + _lastDifficulty.transform.parent.gameObject.name + " you will receive <size=36><b><color=#87D7FDFF>5</color></b></size> Free Hints!");
			HintManager.Count += 5;
			Debug.Log("Achievement saved");
		}

		// Keeps the list scrolled with progress. For example, 10 solved raises y to at least 441.
		if (GetInstance().PuzzlesParent.localPosition.y < (_solvedCount[_last.Key] - 7) * 147)
		{
			Vector3 pos = GetInstance().PuzzlesParent.localPosition;
			pos.y = (_solvedCount[_last.Key] - 7) * 147;
			GetInstance().PuzzlesParent.localPosition = pos;
		}

		_solved.Add(_last);
		_lastText.text = "Solved";
		_lastText = null;
		// Replaces the count before the "/", so "3/10" becomes "4/10".
		_lastDifficulty.text = _solvedCount[_last.Key] + _lastDifficulty.text.Substring(_lastDifficulty.text.IndexOf("/", System.StringComparison.Ordinal));

		if (PuzzleManager.NextPuzzle == null)
		{
			_lastDifficulty.text = "Solved";
			// Unlocks the next difficulty, found by its folder name, unless this was the last
			// folder.
			if (_last.Key < GetInstance().Folders.Length - 1)
			{
				GetInstance().DifficultyParent.Find(GetInstance().Folders[_last.Key + 1].Name).GetComponent<Button>().interactable = true;
			}
		}

		GetInstance().OnDestroy();
	}

	public static string GetLastPuzzleId()
	{
		// Zero-based, e.g. "1:4". The analytics form below is one-based, e.g. "2-5".
		return string.Empty + _last.Key + ":" + _last.Value;
	}

	public static string GetLastPuzzleIdForAnalytics()
	{
		return string.Empty + (_last.Key + 1) + "-" + (_last.Value + 1);
	}

	/// <summary>
	/// Folder 1, puzzle 4 gives 2 + 0.04 + 0.01 = 2.05. Keys stay distinct only while index is
	/// below 100, since folder 0, puzzle 100 equals folder 1, puzzle 0.
	/// </summary>
	public static float PuzzleIndicesToNumber(int folder, int index)
	{
		return folder + 1f + index * 0.01f + 0.01f;
	}
	#endregion
}
