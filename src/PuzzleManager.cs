/*
 * Builds a letter grid from CSV text and runs the end-of-puzzle flow. The first CSV line holds
 * hint and dictionary settings. Each later line is a row of comma-separated cells, each a letter
 * with an optional digit, and each cell is spawned as a Letter object into the static Graph. Found
 * words and per-cell numbers are loaded from Prefs into the static SavedPuzzle under the last
 * puzzle id, and saved again on every change. GameEnd plays the end sequence, which calls NextGame
 * to open the next puzzle or return to the difficulty menu; Start must run first because Reset
 * rewinds that sequence.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PuzzleManager : Singleton<PuzzleManager>
{
  /// <summary>
  /// Progress for one puzzle: the words found and the current number of each numbered cell. AddWord
  /// and SetNumber save at once through SavePuzzle, which writes the static SavedPuzzle under the
  /// current puzzle id.
  /// </summary>
  [System.Serializable]
  public class UnfinishedPuzzle
  {
    public SerializableHint Hint = null;
    public List<string> Wordbank;
    public List<UnfinishedLetter> Letters;
    public string beginDateTimeString;
    public string endDateTimeString;

    public UnfinishedPuzzle()
    {
      Wordbank = new List<string>();
      Letters = new List<UnfinishedLetter>();
      beginDateTimeString = System.DateTime.Now.ToString();
    }

    public void AddWord(string word)
    {
      if (!Wordbank.Contains(word))
        Wordbank.Add(word);

      PuzzleManager.SavePuzzle();
    }

    public void SetNumber(int x, int y, int number)
    {
      FindLetter(x, y, number).SetNumber(number);
      PuzzleManager.SavePuzzle();
    }

    /// <summary>
    /// A cell with no record gets one holding the passed default, so the first call returns that
    /// default and later calls return what was set; a cell with CSV digit 3 that was later set to 0
    /// returns 0.
    /// </summary>
    public int GetNumber(int x, int y, int number)
    {
      return FindLetter(x, y, number).GetNumber();
    }

    /// <summary>
    /// Linear search on the X and Y pair; number is used only for a newly appended record, and that
    /// append is not saved here.
    /// </summary>
    private UnfinishedLetter FindLetter(int x, int y, int number)
    {
      UnfinishedLetter letter = null;

      foreach (var l in Letters)
      {
        if (l.Compare(x, y))
        {
          letter = l;
          break;
        }
      }

      if (letter == null)
      {
        letter = new UnfinishedLetter(x, y, number);
        Letters.Add(letter);
      }

      return letter;
    }
  }

  [System.Serializable]
  public class UnfinishedLetter
  {
    public int X;
    public int Y;
    public int Number;

    public UnfinishedLetter()
    {
      X = Y = Number = 0;
    }

    public UnfinishedLetter(int x, int y, int number)
    {
      Number = number;
      X = x;
      Y = y;
    }

    public void SetNumber(int number)
    {
      Number = number;
    }

    public int GetNumber()
    {
      return Number;
    }

    public bool Compare(int x, int y)
    {
      return X == x && Y == y;
    }
  }

  public Transform LetterPrefab;
  public Transform PuzzleParent;
  public Text CurrentWord;
  public Text Wordbank;
  public GridLayoutGroup GridLayoutGroup;

  public GameObject LevelMenu;
  public GameObject DifficultyMenu;

  public Transform GamePivot;
  public Transform BarPivot;
  public Image Overlay;
  public Image End;

  public static UnfinishedPuzzle SavedPuzzle = null;
  /// <summary>
  /// Letter cells are keyed by their column and row (x, y), and blank cells by (-x, -y), so Reset
  /// can reach and destroy both kinds.
  /// </summary>
  public static Dictionary<KeyValuePair<int, int>, Letter> Graph = new Dictionary<KeyValuePair<int, int>, Letter>();

  public static Button NextPuzzle;
  public RectTransform CorrectAnimationPivot;

  Sequence gameEndSequence, nextPuzzleSequence;

  // Use this for initialization
  protected void Start()
  {
    this.gameEndSequence = this.gameEndSequence == null ? DOTween.Sequence() : this.gameEndSequence;

    this.gameEndSequence.SetAutoKill(false).Pause();
    // At 0.3s input stops and each cell's tweens play. At 0.7s GamePivot moves to y -5 while the
    // overlay fades in over 1s. At 1.7s the overlay blocks clicks and End fades in. At 3.2s
    // NextGame runs.
    this.gameEndSequence.InsertCallback(0.3f, () => { Letter.ReceiveInput = false; });
    this.gameEndSequence.InsertCallback(0.3f, () =>
    {
      if (PuzzleManager.Graph != null)
        foreach (Transform t in this.PuzzleParent)
        {
          var child = t.GetChild(1).transform;
          DOTween.Play(child.gameObject);
        }
    });

    this.gameEndSequence.Insert(0.7f, this.GamePivot.DOMoveY(-5f, 1.0f));
    this.gameEndSequence.Insert(0.7f, this.Overlay.DOFade(1.0f, 1.0f));
    this.gameEndSequence.InsertCallback(1.7f, () => { this.Overlay.raycastTarget = true; });
    this.gameEndSequence.InsertCallback(1.7f, () =>
    {
      this.End.gameObject.SetActive(true);
    });
    this.gameEndSequence.Insert(1.7f, this.End.DOFade(1.0f, 1.0f));
    this.gameEndSequence.InsertCallback(3.2f, () => this.NextGame());

    //Sometimes overlays color value is incorrectly set to 0 alpha (before the send doTween code)
    this.Overlay.color = Color.white;
    this.End.color = Color.white;

    //Quick fade in when starting new puzzle
    this.nextPuzzleSequence = this.nextPuzzleSequence == null ? DOTween.Sequence() : this.nextPuzzleSequence;
    this.nextPuzzleSequence.SetAutoKill(false).Pause();

    this.nextPuzzleSequence.Insert(0f, this.End.DOFade(0f, 1.0f));
    this.nextPuzzleSequence.Insert(0.5f, this.Overlay.DOFade(0f, 1.0f));
    this.nextPuzzleSequence.InsertCallback(1.5f, () =>
    {
      this.End.gameObject.SetActive(false);
    });
    
    //Complete without animating, for when the game starts (after the tweens are set)
    this.nextPuzzleSequence.Complete();
  }

  public void Load(TextAsset csvFile)
  {
    this.LoadFromString(csvFile.text);
  }

  public void LoadFromString(string csvFile)
  {
    var id = PuzzleLoader.GetLastPuzzleId();
    GetComponent<TutorialManager>().ShowTutorial(id);
    PuzzleManager.SavedPuzzle = Prefs.Load(id, new UnfinishedPuzzle());

    // SavedPuzzle must be loaded before Reset, which rebuilds the word bank text from it. Reset
    // must come before spawning and LoadSettings, since it clears Graph and sets the Letter
    // defaults that the header options then override.
    this.Reset();

    // Splits at the first newline only, so rows[0] is the settings header and rows[1] the grid;
    // the trim keeps a trailing newline from adding an empty row.
    var rows = csvFile.Split(new char[] { '\n' }, 2);
    var data = rows[1].Trim().Split(new char[] { '\n' }).Select(t => t.Split(new char[] { ',' })).ToArray();

    float spacingMultiplyer = data[0].Length >= 5 ? 1.04f : 1;
    for (int y = 0; y < data.Length; y++)
      for (int x = 0; x < data[y].Length; x++)
        this.SpawnLetter(data[y][x].Trim(), x, y, spacingMultiplyer);

    this.LoadSettings(rows[0]);

    // Column counts 2 to 4 all span 615 across, for example 3 × 205; any other count keeps the
    // previous cellSize.
    if (data[0].Length == 2)
      this.GridLayoutGroup.cellSize = new Vector2(307.5f, 337.5f);
    else if (data[0].Length == 3)
      this.GridLayoutGroup.cellSize = new Vector2(205f, 225f);
    else if (data[0].Length == 4)
      this.GridLayoutGroup.cellSize = new Vector2(153.75f, 168.75f);
    else if (data[0].Length == 5)
      this.GridLayoutGroup.cellSize = new Vector2(124.722f, 136.89f);

    this.GridLayoutGroup.constraintCount = data[0].Length;
  }

  private void LoadSettings(string data)
  {
    // Quotes and outer commas are removed, and the text splits at the first ';': the part before
    // it is the hint list and custom dictionary, the rest are options. For 'cat, dog;5;title=Pets'
    // the custom words are cat and dog, the minimum length becomes 5, and the name becomes 'Theme:
    // Pets' with only custom words allowed.
    var settings = data.Trim().Trim(',').Replace("\"", string.Empty).Split(new char[] { ';' }, 2);

    HintManager.GetInstance().Load(settings[0]);
    WordDatabase.GetInstance().SetDatabase(settings[0]);
    WordDatabase.GetInstance().UseOnlyCustom(false);

    if (settings.Length == 1)
      return;

    var options = settings[1].Split(new char[] { ';' });

    foreach (var option in options)
    {
      var opt = option.Split(new char[] { '=' });

      // A bare integer is shorthand for length; any other bare option falls to the switch by name,
      // as useHintsAsDictionary does.
      if (opt.Length == 1)
      {
        int minWord;
        if (int.TryParse(opt[0], out minWord))
        {
          Letter.MinWordLength = minWord;
          Letter.CustomPuzzleName = "Challenge: " + Letter.MinWordLength + " Letters or Longer";
          this.CurrentWord.text = Letter.CustomPuzzleName;
          continue;
        }
      }

      switch (opt[0].Trim())
      {
        case "useHintsAsDictionary":
          WordDatabase.GetInstance().UseOnlyCustom(true);
          break;
        case "title":
        case "t":
          Letter.CustomPuzzleName = opt[1].Trim();
          WordDatabase.GetInstance().UseOnlyCustom(true);
          // The check ignores case, so 'Animal theme' is kept as is while 'Pets' becomes 'Theme:
          // Pets'.
          if (!Letter.CustomPuzzleName.ToLower().Contains("theme"))
            Letter.CustomPuzzleName = "Theme: " + Letter.CustomPuzzleName;

          this.CurrentWord.text = Letter.CustomPuzzleName;
          break;
        case "length":
          // Unlike the bare form, this uses int.Parse, so a non-numeric value throws instead of
          // being skipped.
          Letter.MinWordLength = int.Parse(opt[1].Trim());
          Letter.CustomPuzzleName = "Challenge: " + Letter.MinWordLength + " Letters or Longer";
          this.CurrentWord.text = Letter.CustomPuzzleName;
          break;
        case "headline":
        case "h":
          Letter.CustomPuzzleName = opt[1].Trim();
          this.CurrentWord.text = Letter.CustomPuzzleName;
          break;
      }
    }
  }

  public void Reset()
  {
    //destroy game objects
    PuzzleManager.Graph.Values.All((g) =>
    {
      if (g != null)
      {
        Destroy(g.gameObject);
        return true;
      }

      return false;
    });

    PuzzleManager.Graph.Clear();

    Letter.ScoreLeft = 0;
    Letter.MinWordLength = 3;
    Letter.ReceiveInput = true;
    Letter.CustomPuzzleName = string.Empty;
    Letter.Wordbank = new List<string>();

    WordDatabase.GetInstance().ClearDatabase();

    this.CurrentWord.text = string.Empty;
    // Words are capitalised and comma-joined after the header, so ['cat', 'dog'] gives the header,
    // a space, then 'Cat, Dog'; each word is also copied into Letter.Wordbank.
    this.Wordbank.text = "<color=white><size=42>Wordbank:  </size></color>";
    for (int i = 0; i < PuzzleManager.SavedPuzzle.Wordbank.Count; i++)
    {
      if (i == 0)
        this.Wordbank.text += " ";

      this.Wordbank.text += char.ToUpper(PuzzleManager.SavedPuzzle.Wordbank[i][0]) + PuzzleManager.SavedPuzzle.Wordbank[i].Substring(1);
      Letter.Wordbank.Add(PuzzleManager.SavedPuzzle.Wordbank[i]);

      if (i < PuzzleManager.SavedPuzzle.Wordbank.Count - 1)
        this.Wordbank.text += ", ";
    }

    // Puts the end-sequence tweens back at their start values, undoing the GamePivot move and the
    // fades from a finished puzzle.
    this.gameEndSequence.Rewind(true);
    this.Overlay.raycastTarget = false;
  }

  private void SpawnLetter(string data, int x, int y, float size)
  {
    var letter = Instantiate(this.LetterPrefab);

    letter.SetParent(this.PuzzleParent);
    letter.localScale = Vector3.one;
    letter.gameObject.name = x + string.Empty + y;

    var letterScript = letter.GetComponent<Letter>();

    if (string.IsNullOrEmpty(data))
    {
      letterScript.SetCharacter();
      letterScript.SetNumber();
      letter.GetChild(0).GetComponent<Image>().enabled = false;

      PuzzleManager.Graph[new KeyValuePair<int, int>(-x, -y)] = letterScript;

      return;
    }

    PuzzleManager.Graph.Add(new KeyValuePair<int, int>(x, y), letterScript);

    letterScript.Initialize(x, y);
    letterScript.SetCharacter(data[0]);
    letterScript.SetSize(size);

    // Only the second character is read as the default number, so 'C3' gives letter C and default
    // 3. The saved value replaces that default, and each cell left above 0 adds one to ScoreLeft.
    if (data.Length > 1)
    {
      letterScript.SetNumber(PuzzleManager.SavedPuzzle.GetNumber(x, y, int.Parse(string.Empty + data[1])));

      if (letterScript.GetNumber() > 0)
        Letter.ScoreLeft++;
    }
    else
    {
      letterScript.SetNumber();
    }
  }

  public static void SavePuzzle()
  {
    HintManager.GetInstance().SaveHint();
    Prefs.Save(PuzzleManager.SavedPuzzle, PuzzleLoader.GetLastPuzzleId());
  }

  public static void GameEnd()
  {
    GetInstance().CurrentWord.text = string.Empty;
    GetInstance().gameEndSequence.Restart(true);
    // With the saved progress deleted, the next load of this id starts from a fresh
    // UnfinishedPuzzle.
    Prefs.Delete(PuzzleLoader.GetLastPuzzleId());
  }

  public void NextGame()
  {
    if (NextPuzzle != null)
    {
      this.Reset();
      this.LevelMenu.SetActive(true);
      // Sends a submit event to the button so its handlers run as if it were pressed; the fade-in
      // that follows clears the end screen.
      ExecuteEvents.Execute<ISubmitHandler>(NextPuzzle.gameObject, new BaseEventData(EventSystem.current), ExecuteEvents.submitHandler);
      
      this.nextPuzzleSequence.Restart(true);
    }
    else
    {
      this.DifficultyMenu.SetActive(true);
      this.PuzzleParent.root.gameObject.SetActive(false);
      Achievement.DisplaySaved();
      this.Reset();
    }
  }

  /// <summary>
  /// Pulses a found word. The grid layout is turned off for a frame, and the letters move under
  /// CorrectAnimationPivot, placed at their mean position. They scale up 5% and back, then each
  /// returns to its old parent and sibling index before the layout turns on again.
  /// </summary>
  public System.Collections.IEnumerator CorrectWordAnimation(List<Letter> sequence)
  {
    this.GridLayoutGroup.enabled = false;
    yield return null;

    var t = sequence.Select((l) => l.transform).ToList();
    List<int> indexes = new List<int>();

    var position = Vector3.zero;
    foreach (var l in t)
      position += l.position;
    position /= t.Count;

    var oldParent = t[0].parent;
    this.CorrectAnimationPivot.position = position;

    for (int i = 0; i < t.Count; i++)
    {
      var l = t[i];
      indexes.Add(l.GetSiblingIndex());
      l.SetParent(this.CorrectAnimationPivot);
    }

    // j grows by deltaTime / 0.1 each frame and reaches 1 after about 0.1s, roughly six frames at
    // 60 fps; the line after the loop sets the exact end scale.
    for (float j = 0f; j < 1f; j += Time.deltaTime / 0.1f)
    {
      this.CorrectAnimationPivot.localScale = Vector3.one * (1f + j * 0.05f);
      yield return null;
    }
    this.CorrectAnimationPivot.localScale = Vector3.one * 1.05f;

    for (float j = 0f; j < 1f; j += Time.deltaTime / 0.1f)
    {
      this.CorrectAnimationPivot.localScale = Vector3.one * (1.05f - j * 0.05f);
      yield return null;
    }
    this.CorrectAnimationPivot.localScale = Vector3.one;

    for (int i = t.Count - 1; i >= 0; i--)
    {
      t[i].SetParent(oldParent);
      t[i].SetSiblingIndex(indexes[i]);
    }

    yield return null;
    this.GridLayoutGroup.enabled = true;
  }
}
