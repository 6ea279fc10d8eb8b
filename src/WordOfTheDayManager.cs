/*
 * Shows a daily word or illustration chosen by date from a text asset. Its lines read as a date, a
 * comma, then either 'word:definition' or an image name under Resources/WordOfTheDayImages. Awake
 * parses the lines into wordsByDay and restores from Prefs the dates when the word was last shown
 * and the daily hint last awarded; it sets the show and share objects by whether those dates are
 * today. PopulateWordOfTheDay either counts toward a popup or picks a date for ShowWordForDate,
 * and a coroutine resets the shown state at each midnight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class WordOfTheDayManager : Singleton<WordOfTheDayManager>
{
    static string lastShownHintKey = "HintOfTheDayShown";
    static string lastAwardedHintKey = "HintOfTheDayAwarded";

    public TextAsset WordsOfTheDayDatabase;
    public GameObject wordRootObject, illustrationRootObject;
    public Text wordText;
    public Text definitionText;
    public RectTransform illustrationRectTransform;
    public Image illustrationImage;
    public GameObject preShowObject;
    public GameObject postShowObject;
    public GameObject preShareObject;
    public GameObject postShareObject;

    static Sprite displayedIllustration;
    string displayedWordOfTheDay = string.Empty;

    Dictionary<string, string> wordsByDay = new Dictionary<string, string>();
    /// <summary>
    /// Stays at the current time until Awake reads the first entry's date; it is the earliest date
    /// PopulateWordOfTheDay walks back to.
    /// </summary>
    DateTime firstDate = DateTime.Now;

    static DateTime lastShownHintDateTime;

    public int popupClickCount;

    public GameObject wordOfDayScreen;
    public GameObject popup;

    static DateTime lastAwardedHintDateTime;

    public static Texture2D GetDisplayedIllustration()
    {
        if (displayedIllustration) return displayedIllustration.texture;
        return null;
    }

    public static void AddDailyHint()
    {
        // Only calendar dates are compared, so the hint is awarded at most once per local day
        // however often this is called.
        if (lastAwardedHintDateTime.Date != DateTime.Now.Date)
        {
            HintManager.Count++;
            HintManager.ShowHintBanner(1);

            // With no instance the hint is still awarded and saved; only the share objects are
            // left alone.
            if (Instance) Instance.LayoutShareObjects(true);

            lastAwardedHintDateTime = DateTime.Now;
            Prefs.Save(lastAwardedHintDateTime, lastAwardedHintKey);
        }
    }

    public void LayoutShowObjects(bool hasShown)
    {
        if (preShowObject) preShowObject.SetActive(!hasShown);
        if (postShowObject) postShowObject.SetActive(hasShown);
    }

    public void PopulateWordOfTheDay()
    {

        Analytics.CustomEvent("WordOfTheDay");
        
        if (!IsPopup())
        {
            wordOfDayScreen.SetActive(true);
            DateTime dateTime = DateTime.Today;
            // On the first run, and on any later call the same day, the date walks back one day at
            // a time until it reaches a picture entry or firstDate. If today's entry is a word and
            // yesterday's a picture, yesterday's picture is shown. On other days today's entry is
            // used as is.
            if (!PlayerPrefs.HasKey("FirstTimeWordOfTheDay"))
            {
                PlayerPrefs.SetString("FirstTimeWordOfTheDay", ConvertDateToString(dateTime));
                while (!IsDateWithPicture(ConvertDateToString(dateTime)) && dateTime.CompareTo(firstDate) > 0)
                {
                    dateTime = dateTime.AddDays(-1);
                }
            } else if (PlayerPrefs.GetString("FirstTimeWordOfTheDay").Equals(ConvertDateToString(dateTime)))
            {
                while (!IsDateWithPicture(ConvertDateToString(dateTime)) && dateTime.CompareTo(firstDate) > 0)
                {
                    dateTime = dateTime.AddDays(-1);
                }
            }

            string key = ConvertDateToString(dateTime);
            ShowWordForDate(key);
        }
        else
        {
            popup.SetActive(true);
        }
    }

    /// <summary>
    /// Literal slashes in String.Format keep the zero-padded month/day/year shape in every culture,
    /// so keys match only entries written in that same shape.
    /// </summary>
    private static string ConvertDateToString(DateTime date)
    {
        string month = date.Month.ToString("D2");
        string day = date.Day.ToString("D2");
        string year = date.Year.ToString();

        string dateString = String.Format("{0}/{1}/{2}", month, day, year);
        return dateString;
    }

    private bool IsPopup()
    {
        
        // A popupClickCount of 0 turns the popup off. The counter grows only on days the word has
        // not been shown, and the popup appears only when it equals popupClickCount exactly.
        if (popupClickCount > 0)
        {
            DateTime lastShownHintDateTime = Prefs.Load(lastShownHintKey, default(DateTime));
            if (!ConvertDateToString(lastShownHintDateTime).Equals(ConvertDateToString(DateTime.Now)))
            {
                int count = PlayerPrefs.GetInt("WordOfTheDayPopupCounter", 0);
                count += 1;
                PlayerPrefs.SetInt("WordOfTheDayPopupCounter", count);
                // The counter only grows, so with popupClickCount 3 the popup opens on the third
                // counted call and never again. Opening it records no showing, so more calls the
                // same day keep counting.
                if (count == popupClickCount)
                {
                    return true;
                }
            }
        }
        return false;
    }

    void ShowWordForDate(string dateString)
    {
        // The showing is recorded before the lookup, so a date with no entry still counts as shown
        // today.
        lastShownHintDateTime = DateTime.Now;
        Prefs.Save(lastShownHintDateTime, lastShownHintKey);

        LayoutShowObjects(true);

        // A date already on screen is not loaded again.
        if (displayedWordOfTheDay.Equals(dateString)) return;

        displayedIllustration = null;

        if (!wordsByDay.ContainsKey(dateString))
        {
            // nothing to display
            if (wordRootObject) wordRootObject.SetActive(false);
            if (illustrationRootObject) illustrationRootObject.SetActive(false);
        }
        else
        {
            string info = wordsByDay[dateString];

            if (!IsDateWithPicture(dateString))
            {
                // showing a word
                string[] parts = info.Split(':');

                if (wordText && parts.Length > 0) wordText.text = parts[0];
                if (definitionText && parts.Length > 1) definitionText.text = parts[1];
                if (wordRootObject) wordRootObject.SetActive(true);

                if (illustrationRootObject) illustrationRootObject.SetActive(false);
            }
            else
            {
                if (wordRootObject) wordRootObject.SetActive(false);

                // The name is cut at its first '.', so 'cat.png' loads the Resources path
                // WordOfTheDayImages/cat.
                int suffixIndex = info.IndexOf(".");
                displayedIllustration = Resources.Load<Sprite>("WordOfTheDayImages/" + (suffixIndex == -1 ? info : info.Substring(0, suffixIndex)));

                // Returning here leaves displayedWordOfTheDay unchanged, so the next call for this
                // date tries the load again.
                if (displayedIllustration == null)
                {
                    if (illustrationRootObject) illustrationRootObject.SetActive(false);
                    return;
                }
                else
                {
                    if (illustrationRectTransform)
                        illustrationRectTransform.sizeDelta = new Vector2(illustrationRectTransform.sizeDelta.x, illustrationRectTransform.sizeDelta.x * displayedIllustration.texture.height / displayedIllustration.texture.width);
                    if (illustrationImage) illustrationImage.sprite = displayedIllustration;
                    if (illustrationRootObject) illustrationRootObject.SetActive(true);
                }
            }

            displayedWordOfTheDay = dateString;
        }
    }

    bool IsDateWithPicture(string date)
    {
        if (wordsByDay.ContainsKey(date))
        {
            return wordsByDay[date].IndexOf(":") == -1;
        }
        return false;
    }

    void Awake()
    {
        if (WordsOfTheDayDatabase == null)
        {
            return;
        }

        string[] days = WordsOfTheDayDatabase.text.Split(new[] { '\n' });

        for (int i = 0; i < days.Length; i++)
        {
            try
            {
                // Each line splits at its first comma into the date key and the data. A line with
                // no comma makes Substring throw, which is caught and logged, so an empty trailing
                // line is skipped that way.
                int splitPosition = days[i].IndexOf(',');
                string date = days[i].Substring(0, splitPosition);
                string wordData = days[i].Substring(splitPosition + 1, days[i].Length - 1 - splitPosition);
                wordsByDay[date] = wordData;
                // firstDate comes from the first line only, parsed with the invariant culture; if
                // that line fails, firstDate keeps the current time.
                if (i == 0) firstDate = DateTime.Parse(date, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                Debug.LogWarning("malformed word entry\n" + e);
            }
        }

        lastShownHintDateTime = Prefs.Load(lastShownHintKey, DateTime.MinValue);
        LayoutShowObjects(lastShownHintDateTime.Date == DateTime.Now.Date);
        StartCoroutine("CheckForDateChange");

        lastAwardedHintDateTime = Prefs.Load(lastAwardedHintKey, DateTime.MinValue);
        LayoutShareObjects(lastAwardedHintDateTime.Date == DateTime.Now.Date);
    }

    void LayoutShareObjects(bool hasShared)
    {
        if (preShareObject) preShareObject.SetActive(!hasShared);
        if (postShareObject) postShareObject.SetActive(hasShared);
    }

    IEnumerator CheckForDateChange()
    {
        while (true)
        {
            // Waits until one second past the next midnight and then marks the word as not shown.
            float time = (float)DateTime.Today.AddDays(1).Subtract(DateTime.Now).TotalSeconds + 1;
            // Real-time waiting is not slowed by Time.timeScale, so a paused game still resets at
            // midnight.
            yield return new WaitForSecondsRealtime(time);
            LayoutShowObjects(false);
        }
    }
}
