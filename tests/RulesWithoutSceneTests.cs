/*
 * Checks the save helpers and puzzle and word data. Prefs extension methods store values under
 * string keys and read them back, returning a given fallback when the key is missing.
 * PuzzleLoader.BuildCache turns data folders into named puzzle lists. Only the word database check
 * starts the scene first.
 */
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
    // A missing key returns the fallback passed in, here 7.
    Assert.Equal(7, "nothing".Load(7));

    // SaveRaw and LoadRaw round-trip a value without going through a prefs key.
    Assert.Equal(new[] { "cat" }, new List<string> { "cat" }.SaveRaw().LoadRaw<List<string>>());

    Prefs.Delete("words");
    // After Delete, Load with no fallback gives null.
    Assert.Null("words".Load<List<string>>());
  }

  [Fact]
  public void BuildCacheNamesFoldersSplitsFilesAndStripsTrailingCommas()
  {
    PuzzleLoader.BuildCache();
    var folders = PuzzleLoader.GetInstance().Folders;

    // Folders come back named and in the order shown, Easy before Medium.
    Assert.Equal(new[] { "Easy", "Medium" }, folders.Select(f => f.Name));
    Assert.Equal(4, folders[0].Puzzles.Length);
    // 02.csv holds two puzzles exported with a trailing comma column.
    Assert.Equal("\"tea,ten\",\nt1,e1\na1,n1\n", folders[0].Puzzles[1]);
    Assert.Equal("\"ten,net\";h=Nets and tens,\nn2,e2\nt2,\n", folders[0].Puzzles[2]);
    Assert.StartsWith("\"lion,loin\"", folders[0].Puzzles[3]);
  }

  [Fact]
  public void WordDatabaseLooksUpAnyCaseUntilTheCustomListIsCleared()
  {
    Play.Start();
    var database = WordDatabase.GetInstance();
    database.SetDatabase("zeal, deft");

    // The custom list is a comma-separated string, and lookups ignore case.
    Assert.True(WordDatabase.Has("ZEAL"));
    database.ClearDatabase();
    Assert.False(WordDatabase.Has("zeal"));
  }
}
