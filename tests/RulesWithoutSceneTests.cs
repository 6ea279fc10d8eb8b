using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesWithoutSceneTests
{
  [Fact]
  public void PrefsSaveAndLoadBackAndMissingKeyGivesFallback()
  {
    PlayerPrefs.DeleteAll();
    new List<string> { "cat", "act" }.Save("words");
    Assert.Equal(new[] { "cat", "act" }, "words".Load<List<string>>());
    Assert.Equal(7, "nothing".Load(7));

    var raw = new PuzzleManager.UnfinishedPuzzle().SaveRaw();
    Assert.NotNull(raw.LoadRaw<PuzzleManager.UnfinishedPuzzle>().beginDateTimeString);
    Assert.Equal("fallback", string.Empty.LoadRaw("fallback"));

    Prefs.Delete("words");
    Assert.Null("words".Load<List<string>>());
    5.Save("five");
    Prefs.DeleteAll();
    Assert.Equal(0, "five".Load<int>());
  }

  [Fact]
  public void BuildCacheNamesFoldersSplitsFilesAndStripsTrailingCommas()
  {
    PuzzleLoader.BuildCache();
    var folders = PuzzleLoader.GetInstance().Folders;

    Assert.Equal(new[] { "Easy", "Medium" }, folders.Select(f => f.Name));
    Assert.Equal(4, folders[0].Puzzles.Length);
    // 02.csv holds two puzzles exported with a trailing comma column.
    Assert.Equal("\"tea,ten\",\nt1,e1\na1,n1\n", folders[0].Puzzles[1]);
    Assert.Equal("\"ten,net\";h=Nets and tens,\nn2,e2\nt2,\n", folders[0].Puzzles[2]);
    Assert.StartsWith("\"lion,loin\"", folders[0].Puzzles[3]);
  }

  [Fact]
  public void WordDatabaseAddsTheCustomListUnlessOnlyCustom()
  {
    Play.Start();
    var database = WordDatabase.GetInstance();
    database.SetDatabase("zeal, deft");

    Assert.True(WordDatabase.Has("ZEAL"));
    Assert.True(WordDatabase.Has("cat"));
    database.UseOnlyCustom(true);
    Assert.True(WordDatabase.Has("deft"));
    Assert.False(WordDatabase.Has("cat"));
    database.ClearDatabase();
    Assert.False(WordDatabase.Has("deft"));
  }
}
