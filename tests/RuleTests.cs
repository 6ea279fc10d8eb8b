using UnityEngine;
using Xunit;

// The rules the jobs rest on: tracing, scoring, hints, unlocking, puzzle settings.
public class RuleTests
{
  [Fact]
  public void TracingTakesOnlyLongNewKnownWordsThroughTouchingLiveLetters()
  {
    Play.Start();
    Play.Run("click Easy|click Easy1");
    Play.Run("drag 00 10|drag 11 10 00|drag 10 00 11 00");
    Assert.Empty(Letter.Wordbank);
    Assert.Equal("Find the words", PuzzleManager.GetInstance().CurrentWord.text);

    // s does not touch c: it is skipped, and "cat" is taken.
    Play.Run("drag 00 20 10 11");
    Assert.Equal(new[] { "cat" }, Letter.Wordbank);
    Assert.Equal(3, Letter.ScoreLeft);
    Play.Run("drag 00 10 11");
    Assert.Single(Letter.Wordbank);

    // The blank cell is skipped; the last word brings every number to zero.
    Play.Run("drag 10 00 01 11");
    Assert.Equal(0, Letter.ScoreLeft);
    Assert.False(PlayerPrefs.HasKey("0:0"));
    Play.Run("wait 0.5");
    Assert.False(Letter.ReceiveInput);
  }

  [Fact]
  public void HintSwitchesToAWordSharingTheRevealedLettersWhenItsLettersRunOut()
  {
    Play.Start();
    // Easy2: t1 e1 / a1 n1 with hints tea and ten; "ate" uses up tea's letters.
    Play.Run("click Easy|click Easy1|" + Play.SolveEasy1 + "|click HintButton");
    var hint = HintManager.GetInstance().HintText;
    Assert.EndsWith("  T", hint.text);
    Play.Run("drag 01 00 10");
    Play.Run("click HintButton");
    Assert.EndsWith("  Te", hint.text);
    Assert.Equal(8, HintManager.Count);
  }

  [Fact]
  public void FindingTheHintedWordClearsTheHintAndNoWordLeftEndsThePuzzleForGood()
  {
    // The hint word's letters run out while s keeps a number.
    Play.WithFile("Puzzles/00_test/01.csv", "\"cat\";h=Ends by hint\nc1,a1,t1\ns1,,", () =>
    {
      Play.Start();
      Play.Run("click Test|click Test1|click HintButton|drag 00 10 20");
      Assert.EndsWith("</size></color>  ", HintManager.GetInstance().HintText.text);
      Assert.Equal(1, Letter.ScoreLeft);

      Play.Run("click HintButton");
      Assert.False(PlayerPrefs.HasKey("0:0"));
      Assert.Contains("Test/Count: Solved", Play.Run("wait 4|show"));
    });
  }

  [Fact]
  public void TracingAnotherWordThatUsesUpTheHintEndsThePuzzleForGood()
  {
    // "act" uses up the hinted word's letters and no hint word is left while s keeps a number.
    Play.WithFile("Puzzles/00_test/01.csv", "\"cat\";headline=Ends by another word\nc1,a1\nt1,s1", () =>
    {
      Play.Start();
      Play.Run("click Test|click Test1|click HintButton|drag 10 00 01");
      Assert.False(PlayerPrefs.HasKey("0:0"));
      Assert.Contains("Test/Count: Solved", Play.Run("wait 4|show"));
    });
  }

  [Fact]
  public void SolvedPuzzlesStaySolvedAfterARestartAndCountOnce()
  {
    Play.Start();
    Play.Run("click Easy|click Easy1|" + Play.SolveEasy1 + "|" + Play.SolveEasy2);
    Play.Restart();
    var screen = Play.Run("click Easy|show");
    Assert.Contains("Easy2/Count: Solved", screen);
    Assert.Contains("[LevelMenu/Puzzles/Easy3]\n", screen);
    Assert.Contains("[LevelMenu/Puzzles/Easy4] (disabled)", screen);

    Play.Run("click Easy2|" + Play.SolveEasy2 + "|click Back|click Back");
    Assert.Contains("Easy/Count: 2/4", Play.Run("show"));
  }

  [Fact]
  public void PuzzleSettingsSetTitleHeadlineAndWordLength()
  {
    Play.Start();
    var manager = PuzzleManager.GetInstance();
    manager.LoadFromString("\"lion\";t=Big cats\nl1,i1\no1,n1");
    Assert.Equal("Theme: Big cats", manager.CurrentWord.text);
    Assert.False(WordDatabase.Has("cat"));

    manager.LoadFromString(PuzzleLoader.GetInstance().Folders[0].Puzzles[2]);
    Assert.Equal("Nets and tens", manager.CurrentWord.text);

    manager.LoadFromString("\"lion\";length=4\nl1,i1\no1,n1");
    Assert.Equal("Challenge: 4 Letters or Longer", manager.CurrentWord.text);
    Assert.Equal(4, Letter.MinWordLength);
    Assert.True(WordDatabase.Has("cat"));

    manager.LoadFromString("\"lion\";5;useHintsAsDictionary;headline=Big\nl1,i1\no1,n1");
    Assert.Equal("Big", manager.CurrentWord.text);
    Assert.Equal(5, Letter.MinWordLength);
    Assert.False(WordDatabase.Has("cat"));
  }
}
