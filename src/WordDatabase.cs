/*
 * Checks words against two sources: a main list read line by line from a text asset in Awake, and
 * an optional comma-separated custom set taken from the puzzle header. UseOnlyCustom picks whether
 * Has uses the custom set alone or both.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WordDatabase : Singleton<WordDatabase> 
{
  public TextAsset DatabaseFile;

  private HashSet<string> database;
  private HashSet<string> customDatabase;
  private bool onlyCustom = false;

	protected void Awake() 
  {
    this.database = new HashSet<string>(this.DatabaseFile.text.Split(new[] { '\n' }));
	}

  public void SetDatabase(string data)
  {
    this.customDatabase = new HashSet<string>(data.Split(new[] {','}).Select((w) => w.Trim()));
  }

  public void UseOnlyCustom(bool onlyCustom)
  {
    this.onlyCustom = onlyCustom;
  }

  public void ClearDatabase()
  {
    this.customDatabase = null;
  }

  public static bool Has(string word)
  {
    if(GetInstance().onlyCustom)
      return GetInstance().customDatabase != null && GetInstance().customDatabase.Contains(word.ToLower());
    // Lookups are lowercased, so only lowercase entries can match; after ClearDatabase,
    // only-custom mode accepts no word.
    return (GetInstance().customDatabase != null && GetInstance().customDatabase.Contains(word.ToLower())) || GetInstance().database.Contains(word.ToLower());
  }
}
