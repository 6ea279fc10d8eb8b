using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// One grid cell: a character and the number of words still to use it. Words are traced through
/// touching cells with the pointer; the tracing and the puzzle's score are shared by all letters.
/// </summary>
public class Letter : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler
{
  public static Color Color;
  public static int ScoreLeft;
  public static int MinWordLength = 3;
  public static bool ReceiveInput = true;
  public static string CustomPuzzleName = string.Empty;
  public static List<string> Wordbank = new List<string>();

  // The letters traced so far; empty when no word is being traced.
  private static List<Letter> sequence = new List<Letter>();

  /// <summary>
  /// The tile behind the character, coloured by hints.
  /// </summary>
  public Image Image;

  private int x, y;
  private char character;
  private int number;

  // Child 1 holds the character text, then the number text.
  private Text CharacterText { get { return this.transform.GetChild(1).GetChild(0).GetComponent<Text>(); } }
  private Text NumberText { get { return this.transform.GetChild(1).GetChild(1).GetComponent<Text>(); } }

  public void Initialize(int x, int y)
  {
    this.x = x;
    this.y = y;
  }

  public int GetX()
  {
    return this.x;
  }

  public int GetY()
  {
    return this.y;
  }

  public void SetCharacter(char character)
  {
    this.character = character;
    this.CharacterText.text = character.ToString();
  }

  /// <summary>
  /// A blank cell: it takes no part in words.
  /// </summary>
  public void SetCharacter()
  {
    this.character = '\0';
    this.CharacterText.text = string.Empty;
  }

  public char GetCharacter()
  {
    return this.character;
  }

  public void SetNumber(int number)
  {
    this.number = number;
    this.NumberText.text = number.ToString();
  }

  public void SetNumber()
  {
    this.number = 0;
    this.NumberText.text = string.Empty;
  }

  public int GetNumber()
  {
    return this.number;
  }

  public void SetSize(float size)
  {
    this.transform.GetChild(1).localScale = Vector3.one * size;
  }

  /// <summary>
  /// The letters, from this one through touching cells, each used once, that spell the word
  /// ignoring case; null when there are none.
  /// </summary>
  public List<Letter> CheckHint(string word)
  {
    return this.CheckHint(word, new List<Letter>());
  }

  private List<Letter> CheckHint(string word, List<Letter> path)
  {
    if (this.character == '\0' || path.Contains(this) || char.ToLower(this.character) != char.ToLower(word[path.Count]))
      return null;

    path.Add(this);
    if (path.Count == word.Length)
      return new List<Letter>(path);

    for (int dx = -1; dx <= 1; dx++)
      for (int dy = -1; dy <= 1; dy++)
      {
        Letter next;
        if (PuzzleManager.Graph.TryGetValue(new KeyValuePair<int, int>(this.x + dx, this.y + dy), out next) && next != null)
        {
          var found = next.CheckHint(word, path);
          if (found != null)
            return found;
        }
      }

    path.RemoveAt(path.Count - 1);
    return null;
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    if (!Letter.ReceiveInput || this.character == '\0')
      return;

    Letter.sequence = new List<Letter> { this };
    Letter.ShowWord();
  }

  /// <summary>
  /// Adds a live letter that touches the last one and is not yet in the word; going back onto the
  /// letter before the last removes the last.
  /// </summary>
  public void OnPointerEnter(PointerEventData eventData)
  {
    if (Letter.sequence.Count == 0)
      return;

    var last = Letter.sequence.Last();
    if (Letter.sequence.Count > 1 && Letter.sequence[Letter.sequence.Count - 2] == this)
      Letter.sequence.Remove(last);
    else if (this.character != '\0' && !Letter.sequence.Contains(this) && Mathf.Abs(this.x - last.x) <= 1 && Mathf.Abs(this.y - last.y) <= 1)
      Letter.sequence.Add(this);

    Letter.ShowWord();
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    if (Letter.sequence.Count == 0)
      return;

    var letters = Letter.sequence;
    Letter.sequence = new List<Letter>();
    Letter.Submit(letters);
  }

  private static string Spell(List<Letter> letters)
  {
    return new string(letters.Select(l => l.character).ToArray());
  }

  private static void ShowWord()
  {
    PuzzleManager.GetInstance().CurrentWord.text = Letter.Spell(Letter.sequence);
  }

  /// <summary>
  /// A word is taken when it is long enough, new and in the dictionary: each of its letters still
  /// above zero drops by one, and the puzzle ends when no letter is left above zero.
  /// </summary>
  private static void Submit(List<Letter> letters)
  {
    var manager = PuzzleManager.GetInstance();
    var word = Letter.Spell(letters);
    manager.CurrentWord.text = Letter.CustomPuzzleName;

    if (word.Length < Letter.MinWordLength || Letter.Wordbank.Contains(word) || !WordDatabase.Has(word))
      return;

    Letter.Wordbank.Add(word);
    PuzzleManager.SavedPuzzle.AddWord(word);
    // The same form Reset writes: a space before the first word, commas between the rest.
    manager.Wordbank.text += (Letter.Wordbank.Count == 1 ? " " : ", ") + char.ToUpper(word[0]) + word.Substring(1);

    foreach (var letter in letters)
    {
      if (letter.number <= 0)
        continue;

      letter.SetNumber(letter.number - 1);
      PuzzleManager.SavedPuzzle.SetNumber(letter.x, letter.y, letter.number);
      if (letter.number == 0)
        Letter.ScoreLeft--;
    }

    AudioManager.PlayCorrectWord();
    manager.StartCoroutine(manager.CorrectWordAnimation(letters));

    if (Letter.ScoreLeft == 0)
    {
      PuzzleManager.GameEnd();
      PuzzleLoader.SetLastAsSolved();
    }
    else
    {
      HintManager.GetInstance().FoundWord(word);
    }
  }
}
