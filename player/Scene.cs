// The game's scene, built in code as the editor would load it: each root is built inactive, its
// scripts' fields are set as the inspector would set them, then it is activated. Buttons call
// the scripts' handlers as persistent listeners would. Sprites are blank placeholders.
using System.IO;
using System.Linq;
using Facebook.Unity;
using Facebook.Unity.Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
  /// <summary>
  /// Parents the new object before setting its active flag, so a node made under an inactive root
  /// stays dormant, and a null parent makes it a root.
  /// </summary>
  static GameObject Node(string name, Transform parent, bool active = true)
  {
    var node = new GameObject(name);
    node.transform.SetParent(parent);
    node.SetActive(active);
    return node;
  }

  /// <summary>
  /// Returns the component rather than the object, so callers set its fields directly and reach the
  /// object through its gameObject.
  /// </summary>
  static T Add<T>(string name, Transform parent, bool active = true) where T : Component
  {
    return Node(name, parent, active).AddComponent<T>();
  }

  static Text Label(string name, Transform parent, string text)
  {
    var label = Add<Text>(name, parent);
    label.text = text;
    return label;
  }

  /// <summary>
  /// The Image goes on first and the Button on the same object. The given handler is the first
  /// listener, and callers may add more, as the sound buttons do.
  /// </summary>
  static Button Button(string name, Transform parent, UnityAction onClick, bool active = true)
  {
    var button = Add<Image>(name, parent, active).gameObject.AddComponent<Button>();
    button.onClick.AddListener(onClick);
    return button;
  }

  /// <summary>
  /// A 1 by 1 texture named after the sprite, cut whole, with its pivot at the bottom-left corner
  /// (Vector2.zero).
  /// </summary>
  static Sprite Blank(string name)
  {
    return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);
  }

  /// <summary>
  /// Numbers the blanks from 1: Blanks("End", 3) gives textures End1, End2 and End3, and a count of
  /// zero gives an empty array.
  /// </summary>
  static Sprite[] Blanks(string name, int count)
  {
    return Enumerable.Range(1, count).Select(i => Blank(name + i)).ToArray();
  }

  /// <summary>
  /// Reads the whole file from the game's data folder while building. A missing words.txt or
  /// wordsoftheday.txt therefore throws here, before any root is active.
  /// </summary>
  static TextAsset Data(string file)
  {
    return new TextAsset(File.ReadAllText(Application.dataPath + "/" + file));
  }

  /// <summary>
  /// Sets the size and the horizontal anchored position, forcing y to 0. It returns the
  /// RectTransform so a call can sit inside an array or assignment, and the cast throws if the
  /// transform is not a RectTransform.
  /// </summary>
  static RectTransform Rect(Component component, float width, float height, float x = 0)
  {
    var rect = (RectTransform)component.transform;
    rect.sizeDelta = new Vector2(width, height);
    rect.anchoredPosition = new Vector2(x, 0);
    return rect;
  }

  /// <summary>
  /// The popup starts hidden, and its Close button only hides it, so the same popup can be shown
  /// again. Its children are the Message label, then the Close button.
  /// </summary>
  static GameObject Popup(string name, Transform parent, string text)
  {
    var popup = Node(name, parent, false);
    Label("Message", popup.transform, text);
    Button("Close", popup.transform, () => popup.SetActive(false));
    return popup;
  }

  /// <summary>
  /// Every root here is made inactive, so components added to it get no Awake or OnEnable until the
  /// closing SetActive calls, by which time all their fields are set.
  /// </summary>
  public static void Build()
  {
    // Prefabs: the difficulty/puzzle button and the letter, kept under an inactive holder.
    var prefabs = Node("Prefabs", null, false).transform;
    // The prefab's children are the Name label, then the Count label, in that sibling order.
    var buttonPrefab = Add<Image>("ButtonPrefab", prefabs);
    buttonPrefab.gameObject.AddComponent<Button>();
    Label("Name", buttonPrefab.transform, "");
    Label("Count", buttonPrefab.transform, "");

    var letterPrefab = Add<Letter>("LetterPrefab", prefabs);
    // Tile is added before Characters, which makes Characters child 1. Letter reads its character
    // and number texts as child 1's first and second children and scales child 1 in SetSize, so
    // both orders must hold.
    letterPrefab.Image = Add<Image>("Tile", letterPrefab.transform);
    var scaler = letterPrefab.Image.gameObject.AddComponent<LetterScaler>();
    scaler.DefaultWidth = 250f;
    scaler.DefaultHeight = 250f;
    var characters = Node("Characters", letterPrefab.transform).transform;
    Label("Character", characters, "");
    Label("Number", characters, "");

    var managers = Node("Managers", null, false);
    var difficultyMenu = Node("DifficultyMenu", null, false).transform;
    var levelMenu = Node("LevelMenu", null, false).transform;
    var game = Node("Game", null, false).transform;
    var facebook = Node("Facebook", null, false).transform;

    // The game screen.
    var gamePivot = Node("GamePivot", game).transform;
    var grid = Add<GridLayoutGroup>("Grid", gamePivot);
    Add<NonDrawingGraphic>("TouchArea", gamePivot);
    var bar = Add<Image>("Bar", game);
    bar.gameObject.AddComponent<GetPuzzleColor>();
    var currentWord = Label("CurrentWord", bar.transform, "");
    var wordbank = Label("Wordbank", bar.transform, "");
    var hintText = Label("HintText", bar.transform, "");
    // The lambda looks up HintManager on each click rather than capturing an instance, so it finds
    // the one added to managers further down.
    var hintButton = Button("HintButton", bar.transform, () => HintManager.GetInstance().Hint());
    hintButton.gameObject.AddComponent<GetPuzzleColor>();
    var hintButtonText = Label("Text", hintButton.transform, "");
    // Back only swaps screens, hiding the game root and showing the level menu.
    Button("Back", bar.transform, () => { game.gameObject.SetActive(false); levelMenu.gameObject.SetActive(true); });
    var correctPivot = Node("CorrectPivot", game).transform;
    var overlay = Add<Image>("Overlay", game);
    overlay.gameObject.AddComponent<Overlay>();
    var end = Add<Image>("End", game);
    end.gameObject.AddComponent<RandomSprite>().Sprites = Blanks("End", 3);
    var store = Popup("Store", game, "Get more hints");

    var tutorialScreen = Node("Tutorial", game, false);
    var tutorialPanel = Node("Tutorial00", tutorialScreen.transform);
    var pages = Add<DragMenu>("Pages", tutorialPanel.transform);
    Rect(pages, 800f, 1000f);
    var pageTexts = new[] { "Trace words through touching letters.", "Each word lowers the numbers of its letters.", "Bring every number to zero." };
    // Each page label starts hidden, and there are three texts for the three dot sprites set
    // below.
    for (int i = 0; i < pageTexts.Length; i++)
      Label("Page" + (i + 1), pages.transform, pageTexts[i]).gameObject.SetActive(false);
    pages.Target = Add<Image>("Dots", tutorialPanel.transform);
    pages.Sprites = Blanks("Dots", 3);
    // The dots image starts on the first sprite.
    pages.Target.sprite = pages.Sprites[0];
    var trigger = pages.gameObject.AddComponent<EventTrigger>();
    // Each pass of the foreach gets its own copy of id, so each entry's lambda tests its own event
    // type. Only Drag passes its event data on.
    foreach (var id in new[] { EventTriggerType.BeginDrag, EventTriggerType.Drag, EventTriggerType.EndDrag })
    {
      var entry = new EventTrigger.Entry { eventID = id };
      entry.callback.AddListener(data =>
      {
        if (id == EventTriggerType.BeginDrag) pages.OnDragStart();
        else if (id == EventTriggerType.Drag) pages.OnDrag(data);
        else pages.OnDragEnd();
      });
      trigger.triggers.Add(entry);
    }
    Button("Close", tutorialPanel.transform, () => tutorialScreen.SetActive(false));

    // The level menu.
    var puzzles = Node("Puzzles", levelMenu).transform;
    Button("Back", levelMenu, () => { levelMenu.gameObject.SetActive(false); difficultyMenu.gameObject.SetActive(true); });

    // The difficulty menu.
    var background = Add<Image>("Background", difficultyMenu);
    background.sprite = Blank("Background");
    Rect(background, 1080f, 1920f);
    var difficulties = Node("Difficulties", difficultyMenu).transform;
    Rect(difficulties, 1000f, 1200f);
    // AudioManager sits on the inactive managers root, so it wakes only when managers is activated
    // at the end, after Sounds and the button references are set.
    var audio = managers.AddComponent<AudioManager>();
    var soundOn = Button("SoundOn", difficultyMenu, () => audio.ToggleSound(true));
    // SoundOff starts hidden, so only one of the pair shows at a time.
    var soundOff = Button("SoundOff", difficultyMenu, () => audio.ToggleSound(false), false);
    // This second listener on each button runs after the ToggleSound call and swaps which button
    // of the pair is visible. One press thus changes the setting and shows the other button.
    soundOn.onClick.AddListener(() => { soundOn.gameObject.SetActive(false); soundOff.gameObject.SetActive(true); });
    soundOff.onClick.AddListener(() => { soundOff.gameObject.SetActive(false); soundOn.gameObject.SetActive(true); });
    var contact = managers.AddComponent<Contact>();
    // The method groups bind to this contact instance now. Rate is kept because its RectTransform
    // is handed to the chooser.
    var rate = Button("Rate", difficultyMenu, contact.Rate);
    Button("Email", difficultyMenu, contact.Email);

    var chooser = difficultyMenu.gameObject.AddComponent<BackgroundChooser>();
    chooser.backgroundImages = new[] { background };
    chooser.scaleTransforms = new Transform[] { background.transform };
    chooser.widthRectTransforms = new[] { (RectTransform)difficulties };
    // Rect returns each RectTransform, so the sound buttons start at x -400 and the rate button at
    // 400 as they join the array.
    chooser.xPosRectTransforms = new[] { Rect(soundOn, 120f, 120f, -400f), Rect(soundOff, 120f, 120f, -400f), Rect(rate, 120f, 120f, 400f) };
    // The four ...ByAspectRatio arrays each hold two entries, listed in the same order.
    chooser.backgroundsByAspectRatio = new[] { Blank("Background9x16"), Blank("Background3x4") };
    chooser.scaleByAspectRatio = new[] { 1f, 0.85f };
    chooser.widthByAspectRatio = new[] { 980f, 760f };
    chooser.xPosByAspectRatio = new[] { 420f, 330f };

    var wordOfTheDay = managers.AddComponent<WordOfTheDayManager>();
    // The handler binds to the manager now, though its fields are filled further down; the manager
    // stays asleep until managers is activated.
    var wordOfTheDayButton = Button("WordOfTheDay", difficultyMenu, wordOfTheDay.PopulateWordOfTheDay);
    var screen = Node("WordOfTheDayScreen", difficultyMenu, false);
    var word = Node("Word", screen.transform);
    var illustration = Node("Illustration", screen.transform);
    var share = Node("NativeShare", managers.transform).AddComponent<NativeShare>();
    Button("Share", illustration.transform, share.ShareImageOfTheDay);
    Button("Close", screen.transform, () => screen.SetActive(false));
    wordOfTheDay.WordsOfTheDayDatabase = Data("wordsoftheday.txt");
    wordOfTheDay.wordRootObject = word;
    wordOfTheDay.illustrationRootObject = illustration;
    wordOfTheDay.wordText = Label("Word", word.transform, "");
    wordOfTheDay.definitionText = Label("Definition", word.transform, "");
    wordOfTheDay.illustrationImage = Add<Image>("Picture", illustration.transform);
    wordOfTheDay.illustrationRectTransform = Rect(wordOfTheDay.illustrationImage, 600f, 600f);
    // The New! label is a child of the Word of the Day button itself.
    wordOfTheDay.preShowObject = Label("New", wordOfTheDayButton.transform, "New!").gameObject;
    wordOfTheDay.preShareObject = Label("ShareForHint", illustration.transform, "Share for a free hint").gameObject;
    wordOfTheDay.postShareObject = Label("Shared", illustration.transform, "Shared today").gameObject;
    wordOfTheDay.popupClickCount = 3;
    wordOfTheDay.wordOfDayScreen = screen;
    wordOfTheDay.popup = Popup("WordOfTheDayPopup", difficultyMenu, "Enjoying the Word of the Day? Share it with a friend!");

    var hintBanner = Node("HintBanner", difficultyMenu, false);
    Label("Text", hintBanner.transform, "");
    var achievement = managers.AddComponent<Achievement>();
    achievement.Popup = Popup("AchievementPopup", difficultyMenu, "");
    // The first Text in the popup's tree is its Message label, since neither the popup root nor
    // its Close button carries one. The popup is still inactive here, and this engine code's
    // GetComponentInChildren searches inactive objects too.
    achievement.Text = achievement.Popup.GetComponentInChildren<Text>();

    // The managers.
    audio.Sounds = new[] { "1_button" }.Select(n => AudioClip.Create(n, 1, 1, 44100, false)).ToList();
    audio.CorrectWordSounds = Enumerable.Range(1, 3).Select(i => AudioClip.Create("cheer" + i, 1, 1, 44100, false)).ToList();
    audio.SoundOnButton = soundOn.gameObject;
    audio.SoundOffButton = soundOff.gameObject;

    var loader = managers.AddComponent<PuzzleLoader>();
    // No puzzle folders are set: an empty array, not null.
    loader.Folders = new PuzzleLoader.PuzzleFolder[0];
    loader.DifficultyPrefab = buttonPrefab.transform;
    loader.DifficultyParent = difficulties;
    loader.PuzzlesParent = puzzles;
    loader.GameParent = game;
    loader.GameMaterial = new Material();
    // Mid grey at half alpha.
    loader.DisabledColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    loader.Backgrounds = Blanks("Difficulty", 2);
    loader.PuzzleBackgounds = Blanks("Puzzle", 3);
    // Colours built from three arguments get an alpha of 1.
    loader.PuzzleColors = new[] { new Color(0.95f, 0.45f, 0.35f), new Color(0.3f, 0.7f, 0.95f), new Color(0.5f, 0.8f, 0.4f) };

    var manager = managers.AddComponent<PuzzleManager>();
    manager.LetterPrefab = letterPrefab.transform;
    manager.PuzzleParent = grid.transform;
    manager.CurrentWord = currentWord;
    manager.Wordbank = wordbank;
    manager.GridLayoutGroup = grid;
    manager.LevelMenu = levelMenu.gameObject;
    manager.DifficultyMenu = difficultyMenu.gameObject;
    manager.GamePivot = gamePivot;
    manager.BarPivot = bar.transform;
    manager.Overlay = overlay;
    manager.End = end;
    manager.CorrectAnimationPivot = (RectTransform)correctPivot;

    var tutorials = managers.AddComponent<TutorialManager>();
    tutorials.tutorialScreen = tutorialScreen;
    // The only tutorial is tied to level "0:0" and shows the Tutorial00 panel built above.
    tutorials.tutorials = new[] { new TutorialManager.Tutorial { level = "0:0", panel = tutorialPanel } };

    var hints = managers.AddComponent<HintManager>();
    hints.HintText = hintText;
    hints.HighlightHints = true;
    hints.HintButton = hintButton;
    hints.HintButtonText = hintButtonText;
    hints.Store = store;
    hints.HintBannerObject = hintBanner;

    managers.AddComponent<WordDatabase>().DatabaseFile = Data("words.txt");

    // The Facebook SDK example menus.
    FB.AppId = "100000000000001";
    Node("AppEvents", facebook).AddComponent<AppEvents>();
    Node("AppLinks", facebook).AddComponent<AppLinks>();
    Node("Pay", facebook).AddComponent<Pay>();

    // Managers wakes first, so its scripts' Awake and OnEnable run before the difficulty menu's
    // BackgroundChooser and the Facebook menus. The level menu, the game and the prefab holder
    // stay inactive here.
    managers.SetActive(true);
    difficultyMenu.gameObject.SetActive(true);
    facebook.gameObject.SetActive(true);
  }
}
