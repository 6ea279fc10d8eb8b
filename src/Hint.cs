/*
 * Models a hint as the chain of letters spelling one word and reveals that word one character per
 * GetCharacter call. The index field counts revealed letters and suggested collects the revealed
 * text; SerializableHint carries word, index, suggested and coordinates so that Load can restore
 * progress.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SerializableHint
{
    // Letter coordinates as Key = x, Value = y; XML keeps these, not KeyValuePair's.
    public List<PuzzleLoader.SolvedCount> Letters;
    public string Word;
    public int Index;
    public string Suggested;
}

public class Hint
{
    public List<Letter> Letters;
    public string Word;

    private int index;
    private string suggested;

    public Hint(List<Letter> sequence)
    {
        Letters = sequence;
        Word = sequence.Aggregate(string.Empty, (current, letter) => current + letter.GetCharacter());
    }

    /// <summary>
    /// Sum of the letters' numbers; HintManager drops or replaces a hint whose total is zero.
    /// </summary>
    public int GetScore()
    {
        return Letters.Sum(letter => letter.GetNumber());
    }

    public int GetIndex()
    {
        return index;
    }

    public char GetCharacter()
    {
        if (HasNext())
        {
            char letter = GetNext().GetCharacter();
            // GetNext has already advanced index, so only the first revealed letter is
            // capitalised: revealing c, a, t gives "Cat".
            letter = index == 1 ? char.ToUpper(letter) : char.ToLower(letter);
            suggested += letter;
            return letter;
        }

        return '\0';
    }

    public string GetSuggested()
    {
        return this.suggested;
    }

    public void Load(SerializableHint hint)
    {
        this.index = hint.Index;
        this.suggested = hint.Suggested;
    }

    private bool HasNext()
    {
        return Letters != null && index < Letters.Count;
    }

    private Letter GetNext()
    {
        if (HasNext())
        {
            var letter = Letters[index++];
            if (HintManager.GetInstance().HighlightHints)
                letter.Image.color = Color.Lerp(Color.red, Color.magenta, (float)index / Word.Length);
            return letter;
        }
        return null;
    }
}
