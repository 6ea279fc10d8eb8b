/*
 * Drives the built game scene through the Play helper and checks each player-facing job against
 * the text it prints. Play.Start opens the scene. Play.Run sends a pipe-separated list of commands
 * and returns what they print; the commands include click, drag over cell names, wait, show,
 * inspect, send, swipe, press, type and gui. Play.Restart reloads the scene, and the tests rely on
 * saved progress and settings surviving it. Screen dumps list each object as a bracketed path,
 * adding "(disabled)" when it cannot be used, followed by "path: value" lines. Static counters
 * such as HintManager.Count are read and set directly between commands.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job of shared/JOBS.md, through the scene the player builds.
public class JobTests
{
  /// <summary>
  /// Extends the Easy2 solution with the drags for the remaining Easy puzzles, with a wait 4 after
  /// each puzzle's drags and before the next puzzle's.
  /// </summary>
  const string SolveEasy2To4 = Play.SolveEasy2 + "|drag 01 10 00|drag 00 10 01|wait 4|drag 00 10 01 11|drag 00 01 10 11|wait 4";

  [Fact]
  public void StartShowsADifficultyPerFolderWithLaterOnesLocked()
  {
    Play.Start();
    var screen = Play.Run("show");
    // Count reads solved puzzles over puzzles in the folder: 0 of Easy's 4.
    Assert.Contains("[DifficultyMenu/Difficulties/Easy]\nDifficultyMenu/Difficulties/Easy/Name: Easy\nDifficultyMenu/Difficulties/Easy/Count: 0/4", screen);
    Assert.Contains("[DifficultyMenu/Difficulties/Medium] (disabled)", screen);
  }

  [Fact]
  public void OpeningADifficultyShowsItsPuzzlesFirstOneEnabled()
  {
    Play.Start();
    var screen = Play.Run("click Easy|show");
    Assert.Contains("[LevelMenu/Puzzles/Easy1]\n", screen);
    Assert.Contains("[LevelMenu/Puzzles/Easy4] (disabled)", screen);
    Assert.DoesNotContain("[DifficultyMenu", screen);
  }

  [Fact]
  public void OpeningAPuzzleShowsGridSettingsTutorialAndColour()
  {
    Play.Start();
    var screen = Play.Run("click Easy|click Easy1|show");
    Assert.Contains("sound: 1_button", screen);
    // Character and Number are matched as adjacent lines, so this checks both values belong to the
    // same cell; the newline after the empty Number on 20 makes sure the cell shows no number at
    // all.
    Assert.Contains("Grid/00/Characters/Character: c\nGame/GamePivot/Grid/00/Characters/Number: 2", screen);
    Assert.Contains("Grid/20/Characters/Character: s\nGame/GamePivot/Grid/20/Characters/Number: \n", screen);
    Assert.Contains("Game/Bar/CurrentWord: Find the words", screen);
    Assert.Contains("[Game/Tutorial/Tutorial00/Close]", screen);
    var bar = Play.Run("inspect Bar");
    // The bar may take any one of the loader's puzzle colours, so the assertion passes if the
    // inspect output names any of them.
    Assert.Contains(PuzzleLoader.GetInstance().PuzzleColors, color => bar.Contains("color " + color));

    // The colour reaches the bar of a scene loaded again.
    Play.Restart();
    // The assertion repeats after a restart, so the colour has to be applied again when the scene
    // reloads and not only on first load.
    bar = Play.Run("click Easy|click Easy1|inspect Bar");
    Assert.Contains(PuzzleLoader.GetInstance().PuzzleColors, color => bar.Contains("color " + color));
  }

  [Fact]
  public void TracingAWordTakesItAndLowersItsNumbers()
  {
    Play.Start();
    // Cells 00, 10 and 11 spell cat; the wait lets the word's effects finish before the dump.
    var output = Play.Run("click Easy|click Easy1|drag 00 10 11|wait 1|show");
    Assert.Contains("sound: cheer", output);
    Assert.Contains("Wordbank:  </size></color> Cat\n", output);
    // Each cell on the traced path drops by one; cell 11 is left with 1.
    Assert.Contains("Grid/11/Characters/Number: 1", output);
  }

  [Fact]
  public void SolvingPuzzlesOpensTheNextAndFinishingADifficultyRewards()
  {
    Play.Start();
    var screen = Play.Run("click Easy|click Easy1|" + Play.SolveEasy1 + "|show");
    Assert.Contains("Grid/00/Characters/Character: t", screen);
    screen = Play.Run("click Back|show");
    Assert.Contains("Easy1/Count: Solved", screen);
    Assert.Contains("[LevelMenu/Puzzles/Easy2]\n", screen);
    Assert.Contains("Easy/Count: 1/4", Play.Run("click Back|show"));

    screen = Play.Run("click Easy|click Easy2|" + SolveEasy2To4 + "|show");
    Assert.Contains("AchievementPopup/Message: For completing Easy you will receive", screen);
    // The hint counter starts at 10, since two hints leave 8 and one leaves 9. No hints are used
    // here, so 15 means finishing Easy added 5.
    Assert.Equal(15, HintManager.Count);
    Assert.Contains("[DifficultyMenu/Difficulties/Medium]\n", screen);
    Assert.Contains("Easy/Count: Solved", screen);
  }

  [Fact]
  public void HintRevealsTheBestWordLetterByLetterAndOpensTheStoreAtZero()
  {
    Play.Start();
    var screen = Play.Run("click Easy|click Easy1|click HintButton|click HintButton|show");
    // Each press reveals one more letter of the same word and spends one hint: two presses show
    // "Ca" and leave 10 − 2 = 8, which is also written to PlayerPrefs.
    Assert.Contains("HintText: <color=white><size=42>Hint:</size></color>  Ca\n", screen);
    Assert.Contains("Hint (8)", screen);
    Assert.Equal(8, PlayerPrefs.GetInt("HintCount", 0));

    // With no hints left, pressing the button opens the store instead of revealing a letter.
    HintManager.Count = 0;
    Assert.Contains("Store/Message: Get more hints", Play.Run("click HintButton|show"));
  }

  [Fact]
  public void AHalfDonePuzzleResumesAfterARestart()
  {
    Play.Start();
    // Takes cat and spends one hint, then restarts before checking that the taken word, the
    // lowered numbers, the revealed letter and the count of 9 all come back.
    Play.Run("click Easy|click Easy1|drag 00 10 11|click HintButton");
    Play.Restart();
    var screen = Play.Run("click Easy|click Easy1|show");
    Assert.Contains("Wordbank:  </size></color> Cat\n", screen);
    Assert.Contains("Grid/00/Characters/Number: 1", screen);
    Assert.Contains("Hint:</size></color>  A\n", screen);
    Assert.Contains("Hint (9)", screen);
  }

  [Fact]
  public void WordOfTheDayStepsBackToAPictureFirstThenShowsTodayAndThePopup()
  {
    // Replaces the words-of-the-day data with entries around the current date only for the
    // duration of the callback.
    Play.WithFile("Data/wordsoftheday.txt", Play.WordsAroundToday(), () =>
    {
      Play.Start();
      // On the first visit the screen shows the picture instead of the word.
      Assert.Matches("Picture: active.*\n  Image: sprite sunrise", Play.Run("click WordOfTheDay|inspect Picture"));

      // The first visit made a day earlier: today's word, in the same run.
      PlayerPrefs.SetString("FirstTimeWordOfTheDay", Play.Day(-1));
      var screen = Play.Run("click Close|click WordOfTheDay|show");
      Assert.Contains("Word/Word: lucid\n", screen);
      Assert.DoesNotContain("Picture", screen);

      // A popup counter of 2 together with a shown date of yesterday makes the next open raise the
      // word-of-the-day popup.
      PlayerPrefs.SetInt("WordOfTheDayPopupCounter", 2);
      DateTime.Now.AddDays(-1).Save("HintOfTheDayShown");
      Assert.Contains("WordOfTheDayPopup/Message: Enjoying", Play.Run("click WordOfTheDay|show"));
    });
  }

  [Fact]
  public void SharingThePictureWritesTheJpegAndTheNativeAnswerGivesOneHintADay()
  {
    Play.WithFile("Data/wordsoftheday.txt", Play.WordsAroundToday(), () =>
    {
      // Clearing prefs makes the hint count start at 10 and leaves today's share reward unclaimed.
      PlayerPrefs.DeleteAll();
      // Splitting on the sound button's header breaks the output into pieces: shows[0] is the text
      // before the first dump and holds the share request, shows[1] is the dump after the refused
      // share, and shows[2] is the dump after two accepted shares.
      var shows = Play.Process("click WordOfTheDay|click Share|send NativeShare OnShare false|show|send NativeShare OnShare true|send NativeShare OnShare true|show").Split("[DifficultyMenu/SoundOn]");
      var jpeg = Application.persistentDataPath + "/sunrise.jpg";
      Assert.Contains("native share: text=share text subject=subject url= image=" + jpeg + "\n", shows[0]);
      // A JPEG file starts with the start-of-image marker 0xFF 0xD8.
      Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(jpeg).Take(2));
      // The image is deleted so it does not carry over to later runs.
      File.Delete(jpeg);

      Assert.DoesNotContain("Free Hint", shows[1]);
      Assert.Contains("HintBanner/Text: 1 Free Hint!", shows[2]);
      Assert.Contains("Shared: Shared today", shows[2]);
      // Two accepted shares add only one hint, 10 + 1 = 11, because the reward is limited to one a
      // day.
      Assert.Contains("\"HintCount\":\"11\"", File.ReadAllText(Application.persistentDataPath + "/playerprefs.json"));
    });
  }

  [Fact]
  public void SoundOffMutesAndIsRestoredAtTheNextStart()
  {
    Play.Start();
    // Once muted, no sound lines are printed.
    Assert.DoesNotContain("sound:", Play.Run("click SoundOn|click Easy"));
    Play.Restart();
    var screen = Play.Run("show");
    Assert.Contains("[DifficultyMenu/SoundOff]", screen);
    Assert.DoesNotContain("[DifficultyMenu/SoundOn]", screen);
    // Turning sound back on brings the button sound back.
    Assert.Contains("sound: 1_button", Play.Run("click SoundOff|click Easy"));
  }

  [Fact]
  public void ContactOpensMailAndStorePage()
  {
    Play.Start();
    Assert.Contains("open url: mailto:support@mail.example", Play.Run("click Email"));
    Assert.Contains("open url: market://details?id=", Play.Run("click Rate"));
  }

  [Theory]
  [InlineData("768", "1024", "Background3x4", "(0.85, 0.85, 1)", "(760, 1200)", "(-330, 0)")]
  [InlineData("1080", "1920", "Background9x16", "(1, 1, 1)", "(980, 1200)", "(-420, 0)")]
  [InlineData("1080", "2340", "Background,", "(1, 1, 1)", "(1000, 1200)", "(-400, 0)")]
  public void BackgroundFitsTheScreenShape(string width, string height, string sprite, string scale, string size, string x)
  {
    // The screen size is passed as player command-line arguments, so the layout is chosen from the
    // start.
    Play.Start("-screen-width", width, "-screen-height", height);
    var background = Play.Run("inspect Background");
    Assert.Contains("localScale " + scale, background);
    // The comma after "Background" in the last row pins the sprite name exactly, so Background3x4
    // and Background9x16 cannot match it.
    Assert.Contains("sprite " + sprite, background);
    Assert.Contains("sizeDelta " + size, Play.Run("inspect Difficulties"));
    Assert.Contains("anchoredPosition " + x, Play.Run("inspect SoundOn"));
  }

  [Fact]
  public void SwipingTurnsOneTutorialPage()
  {
    Play.Start();
    // Even a short swipe of -10 turns a page; a second swipe turns another, and after the wait the
    // pages settle at x -800.
    Play.Run("click Easy|click Easy1|swipe Pages -10");
    Assert.Contains("sprite Dots1", Play.Run("inspect Dots"));
    Assert.Contains("sprite Dots2", Play.Run("swipe Pages -40|inspect Dots"));
    Assert.Contains("position (-800, 0, 0)", Play.Run("wait 2|inspect Pages"));
  }

  [Fact]
  public void OverlayFadesInAndOut()
  {
    Play.Start();
    Play.Run("click Easy|click Easy1");
    // Show and Hide fade over time, so each needs a wait before the alpha reaches 1 or 0;
    // ShowInstant needs no wait.
    Assert.Contains("RGBA(1, 1, 1, 1)", Play.Run("send Overlay Show|wait 1|inspect Overlay"));
    Assert.Contains("RGBA(1, 1, 1, 0)", Play.Run("send Overlay Hide|wait 1|inspect Overlay"));
    Assert.Contains("RGBA(1, 1, 1, 1)", Play.Run("send Overlay ShowInstant|inspect Overlay"));
  }

  [Fact]
  public void EndPictureChangesEachTimeItOpens()
  {
    Play.Start();
    Play.Run("click Easy|click Easy1");
    var end = PuzzleManager.GetInstance().End;
    // Twenty reopenings each have to change the sprite, so the same picture never appears twice in
    // a row.
    for (int i = 0; i < 20; i++)
    {
      var before = end.sprite;
      end.gameObject.SetActive(true);
      Assert.NotEqual(before, end.sprite);
      end.gameObject.SetActive(false);
    }
  }

  [Fact]
  public void LetterTilesFitTheGridCells()
  {
    Play.Start();
    Assert.Contains("localScale (0.82, 0.9, 1)", Play.Run("click Easy|click Easy1|inspect Tile"));
  }

  [Fact]
  public void TouchAreaTakesRaycastsAndDrawsNothing()
  {
    Play.Start();
    Assert.Contains("NonDrawingGraphic: color RGBA(1, 1, 1, 1), enabled, raycastTarget True, mesh 0 vertices", Play.Run("inspect TouchArea"));
  }

  [Fact]
  public void ICloudKeysAreSetReadRemovedAndSynchronised()
  {
    // Reset empties the key-value store first, so values left by earlier runs cannot affect the
    // reads.
    iCloudSave.iCloudKV_Reset();
    iCloudSave.iCloudKV_SetInt("hints", 12);
    iCloudSave.iCloudKV_SetFloat("time", 1.5f);
    iCloudSave.iCloudKV_SetString("word", "zeal");
    Assert.Equal(12, iCloudSave.iCloudKV_GetInt("hints"));
    Assert.Equal(1.5f, iCloudSave.iCloudKV_GetFloat("time"));
    Assert.Equal("zeal", iCloudSave.iCloudKV_GetString("word"));
    iCloudSave.iCloudKV_RemoveKey("word");
    // A removed key reads back as null.
    Assert.Null(iCloudSave.iCloudKV_GetString("word"));
    iCloudSave.iCloudKV_Synchronize();
    iCloudSave.iCloudKV_Reset();
    // After a reset, a missing integer reads back as 0.
    Assert.Equal(0, iCloudSave.iCloudKV_GetInt("hints"));
  }

  [Fact]
  public void FacebookAppEventIsLogged()
  {
    Play.Start();
    // The gui command prints the state lines of the on-screen SDK panel, and press clicks one of
    // its buttons by label.
    Assert.Contains("AppEvents: Ready", Play.Run("gui"));
    var output = Play.Run("press Log FB App Event|gui");
    Assert.Contains("FB app event: fb_mobile_achievement_unlocked fb_description=Clicked 'Log AppEvent' button", output);
    Assert.Contains("log: You may see results showing up at https://www.facebook.com/analytics/100000000000001", output);
    Assert.Contains("AppEvents: Logged FB.AppEvent", output);
  }

  [Fact]
  public void FacebookAppLinksShowTheirResults()
  {
    Play.Start();
    // Each app-link request gets the next callback id: 1 and then 2 within one start.
    Assert.Contains("AppLinks: {\"url\":\"\",\"callback_id\":\"1\"}", Play.Run("press Get App Link|gui"));
    Assert.Contains("AppLinks: {\"url\":\"\",\"callback_id\":\"2\"}", Play.Run("press Fetch Deferred App Link|gui"));
  }

  [Fact]
  public void FacebookPayIsAnsweredUnpaid()
  {
    Play.Start();
    // The product typed into the field is sent with quantity 1, and the request is answered with a
    // not-paid error.
    var output = Play.Run("type soap|press Call Pay|gui");
    Assert.Contains("FB pay request: product=soap action=purchaseitem quantity=1", output);
    Assert.Contains("Pay: {\"error\":\"not paid\",\"product\":\"soap\"}", output);
  }
}
