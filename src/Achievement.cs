using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps an achievement message, saved so it survives a restart, until the game next returns to
/// the difficulty menu; then shows it once in the popup.
/// </summary>
public class Achievement : Singleton<Achievement>
{
  private const string Key = "Achievement";

  public GameObject Popup;
  public Text Text;

  public static void Save(string message)
  {
    PlayerPrefs.SetString(Achievement.Key, message);
  }

  public static void DisplaySaved()
  {
    if (!PlayerPrefs.HasKey(Achievement.Key))
      return;

    Achievement.GetInstance().Text.text = PlayerPrefs.GetString(Achievement.Key);
    Achievement.GetInstance().Popup.SetActive(true);
    PlayerPrefs.DeleteKey(Achievement.Key);
  }
}
