/*
 * Shows the tutorial panel for a level id. Awake maps each level string to its panel, and
 * ShowTutorial hides every panel, then shows the tutorial screen and the matching panel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
  [System.Serializable]
  public class Tutorial
  {
    public string level;
    public GameObject panel;
  }

  public GameObject tutorialScreen;
  public Tutorial[] tutorials;
  private Dictionary<string, GameObject> tutorialDic;

  public void ShowTutorial(string level)
  {
    GameObject go;
    // An unknown level leaves the screen as it is.
    if (this.tutorialDic.TryGetValue(level, out go))
    {
      foreach (var t in this.tutorials)
        t.panel.SetActive(false);

      this.tutorialScreen.SetActive(true);
      go.SetActive(true);
    }
  }

  void Awake()
  {
    this.tutorialDic = this.tutorials.ToDictionary(t => t.level, t => t.panel);
  }
}
