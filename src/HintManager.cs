/*
 * Builds every placement of the puzzle's hint words on the letter graph, keeps one current hint
 * and reveals its letters into HintText, spending from a hint budget kept in PlayerPrefs. Load
 * rebuilds the candidates and restores a saved hint; Hint reveals a letter, FoundWord clears or
 * swaps the current hint as words are found, and SaveHint writes it back into the saved puzzle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class HintManager : Singleton<HintManager>
{
    private static int _count;

    public Text HintText;
    public bool HighlightHints;
    public Button HintButton;
    public Text HintButtonText;
    public GameObject Store, AdPopup;
    public GameObject HintBannerObject;
    private Hint currentHint;

    private List<Hint> hints;

    public static int Count
    {
        get
        {
            return _count;
        }

        // The setter persists the value and refreshes the button label, so the singleton instance
        // and its HintButtonText must already exist; Awake sets it once, defaulting to 10.
        set
        {
            PlayerPrefs.SetInt("HintCount", value);
            _count = value;
            GetInstance().HintButtonText.text = "Hint (" + _count + ")";
        }
    }

    private const string DefaultHintText = "<color=white><size=42>Hint:</size></color>  ";

    protected void Awake()
    {
        this.hints = new List<Hint>();
        Count = PlayerPrefs.GetInt("HintCount", 10);
    }

    public static void ShowHintBanner(int numHints = 1) {
      GameObject bannerObject = GetInstance ().HintBannerObject;
      // Turning the banner off and then on re-runs its OnEnable, so a repeat call restarts it even
      // while it is active.
      if (bannerObject) {
        bannerObject.SetActive (false);
        Text bannerText = bannerObject.GetComponentInChildren<Text> ();
        if (bannerText) {
          if (numHints == 1) {
            bannerText.text = "1 Free Hint!";
          } else {
            bannerText.text = string.Empty + numHints + " Hints!";
          }
        }
        bannerObject.SetActive (true);
      }
    }

    public void Load(string hintData)
    {
        // Quotes are stripped and entries trimmed: "\"cat, dog,\"" gives cat, dog and an empty
        // entry that the loop skips.
        string[] words =
            hintData.Replace("\"", string.Empty).Trim().Split(',').Select(t => t.Trim()).ToArray();

        hints.Clear();
        currentHint = null;
        // Every graph letter is checked against every word and each non-empty sequence becomes its
        // own hint, so one word may yield several hints.
        foreach (var letter in PuzzleManager.Graph.Values)
        {
            foreach (var word in words)
            {
                if (string.IsNullOrEmpty(word)) continue;
                var sequence = letter.CheckHint(word);
                if (sequence != null && sequence.Count > 0)
                    hints.Add(new Hint(sequence));
            }
        }

        HintText.text = DefaultHintText;
        if (PuzzleManager.SavedPuzzle.Hint != null)
        {
            SerializableHint saved = PuzzleManager.SavedPuzzle.Hint;
            Hint loaded = null;
            foreach (var hint in hints)
            {
                // The word alone is not enough, because it can occur more than once; the saved
                // coordinates must also match position by position.
                if (hint.Word != saved.Word)
                    continue;
                bool foundMatch = true;
                for (int i = 0; i < hint.Letters.Count; i++)
                {
                    Letter letter = hint.Letters[i];
                    PuzzleLoader.SolvedCount savedLetter = saved.Letters[i];
                    if (letter.GetX() != savedLetter.Key
                        || letter.GetY() != savedLetter.Value)
                    {
                        foundMatch = false;
                        break;
                    }
                }
                if (foundMatch)
                {
                    loaded = hint;
                    break;
                }
            }

            if (loaded != null)
            {
                loaded.Load(saved);
                this.currentHint = loaded;
                HintText.text += loaded.GetSuggested();
            }
        }
    }

    public void SaveHint()
    {
        if (this.currentHint == null)
        {
            PuzzleManager.SavedPuzzle.Hint = null;
            return;
        }
        SerializableHint serializableHint = new SerializableHint()
        {
            Word = this.currentHint.Word,
            Index = this.currentHint.GetIndex(),
            Suggested = this.currentHint.GetSuggested()
        };
        serializableHint.Letters = new List<PuzzleLoader.SolvedCount>();
        foreach (var letter in this.currentHint.Letters)
        {
            serializableHint.Letters.Add(new PuzzleLoader.SolvedCount(letter.GetX(), letter.GetY()));
        }

        PuzzleManager.SavedPuzzle.Hint = serializableHint;
    }

    public void Hint()
    {
        if (Letter.ScoreLeft == 0) return;

        if (Count <= 0)
        {
            Store.SetActive(true);
            return;
        }

        var previous = currentHint == null ? 0 : currentHint.GetIndex();
        if (currentHint == null)
        {
            GetNewHint();
        }
        else
        {
            IncrementHint();
        }

        // A hint is spent only when the index advanced, that is, when a letter was actually
        // revealed.
        if (currentHint != null && previous < currentHint.GetIndex())
            Count--;
        // A null hint here means GetNewHint ended the puzzle, whose saved entry is gone for good.
        if (currentHint != null) PuzzleManager.SavePuzzle();
        Analytics.CustomEvent("HintPressed", new Dictionary<string, object>
        {
            {"PuzzleID", PuzzleLoader.GetLastPuzzleIdForAnalytics()}
        });
    }

    public void FoundWord(string word)
    {
        if (currentHint == null) return;

        if (string.Equals(word, this.currentHint.Word,
            StringComparison.CurrentCultureIgnoreCase))
        {
            HintText.text = DefaultHintText;
            currentHint = null;
            PuzzleManager.SavePuzzle();
            return;
        }

        // Drops hints whose word is already in the wordbank or whose score has reached zero.
        hints.RemoveAll(
            hint => Letter.Wordbank.Contains(hint.Word) || hint.GetScore() == 0);
        // A zero-score current hint can't go on, so the loop looks for a hint starting with the
        // text already shown and switches at no cost: with "Ca" shown, a hint for cart matches and
        // IncrementHint(2) reveals C and a again.
        if (currentHint.GetScore() == 0)
        {
            foreach (var hint in hints)
            {
                if (hint.Word.Length >= currentHint.GetIndex() &&
                    string.Equals(hint.Word.Substring(0, currentHint.GetIndex()),
                        currentHint.GetSuggested(), StringComparison.CurrentCultureIgnoreCase))
                {
                    var previous = currentHint.GetIndex();
                    HintText.text = DefaultHintText;
                    currentHint = hint;
                    IncrementHint(previous);
                    PuzzleManager.SavePuzzle();
                    return;
                }
            }

            // With no such hint, the best new one starts and reveals as many letters as were
            // already shown, still without spending.
            GetNewHint(currentHint.GetIndex());
            if (currentHint != null) PuzzleManager.SavePuzzle();
        }
    }

    private void GetNewHint(int previous = 0)
    {
        // The strict comparison keeps the first of equal scores, and starting at zero means
        // zero-score hints are never picked.
        int higher = 0;
        foreach (var hint in hints)
        {
            var score = hint.GetScore();
            if (higher < score && !Letter.Wordbank.Contains(hint.Word))
            {
                higher = score;
                currentHint = hint;
            }
        }

        if (higher > 0)
        {
            // Removing the chosen hint stops it from being picked again later.
            hints.Remove(currentHint);
            HintText.text = DefaultHintText;
            IncrementHint(previous);
        }
        else
        {
            currentHint = null;
			PuzzleManager.GameEnd();
			PuzzleLoader.SetLastAsSolved();
        }
    }

    private void IncrementHint(int i = 1)
    {
        // A hint whose score fell to zero is dropped and Hint runs again to pick a new one.
        if (currentHint.GetScore() == 0)
        {
            currentHint = null;
            Hint();
            return;
        }

        HintText.text += currentHint.GetCharacter();
        // At least one character is revealed: IncrementHint(0) from a plain Hint press shows one
        // and stops at i = -1, while IncrementHint(2) shows two.
        if (--i > 0)
            IncrementHint(i);
    }
}
