/*
 * Builds the game's scene in code and fills Scene's button lists and panel fields, which Program
 * reads to click buttons and print the screen. Each object is made inactive, given its components
 * and fields, and only then activated. The order follows what each component reaches when it
 * wakes: the theme comes before any dot, the HUD labels before ScoreManager, UIManager before the
 * board, and the board last of all. Panels stay inactive until the game opens them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as Unity would load it: each object's fields are set while it is
/// inactive, then it is activated, so Awake and OnEnable find what they need.
/// </summary>
public static class Scene
{
    /// <summary>The buttons that a typed word clicks: the open panels' before the HUD's.</summary>
    public static List<Button> panelButtons, hudButtons;
    /// <summary>
    /// Program checks whether these two panels are open and reads their texts; tutorialBoard gives
    /// it the tutorial's dots and size.
    /// </summary>
    public static GameObject tutorial, skins;
    public static GridDotsTutorial tutorialBoard;

    /// <summary>
    /// The object starts inactive, so components added to it wait to run Awake and OnEnable until
    /// Active is called. A child made under an inactive parent stays inactive in the hierarchy
    /// until that parent is activated.
    /// </summary>
    static GameObject Make(string name, Transform parent = null)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        if (parent != null)
            g.transform.SetParent(parent);
        return g;
    }

    /// <summary>
    /// Activating runs Awake and OnEnable on the components added so far, if the parent is active.
    /// A component added after this runs its Awake at once, which is why UndoGetter and
    /// ScreenShotSaver, which need no fields, are added this way.
    /// </summary>
    static GameObject Active(GameObject g)
    {
        g.SetActive(true);
        return g;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Active(Make(name, parent)).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// The object's name is the word a typed command must match. A null onClick leaves the button
    /// without a listener here, as with the skins panel's choose button.
    /// </summary>
    static Button MakeButton(string word, Transform parent, List<Button> list, Action onClick)
    {
        GameObject g = Active(Make(word, parent));
        g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        if (onClick != null)
            b.onClick.AddListener(onClick);
        list.Add(b);
        return b;
    }

    /// <summary>
    /// The sprites are named by index: Sprites("Skin", 5) gives Skin0 to Skin4, and Screen prints
    /// such a name as the skin.
    /// </summary>
    static List<Sprite> Sprites(string name, int count)
    {
        List<Sprite> sprites = new List<Sprite>();
        for (int i = 0; i < count; i++)
            sprites.Add(new Sprite { name = name + i });
        return sprites;
    }

    /// <summary>A dot prefab: the root with its scripts, child 0 the body, child 1 the label.</summary>
    static GameObject DotPrefab(string name)
    {
        // The root is left inactive, so the Dot or DotTut scripts added to it later do not wake
        // while the prefab is being built. The Image on the root is the one DotTut colours.
        GameObject prefab = Make(name);
        prefab.AddComponent<Image>();
        Active(Make("Body", prefab.transform)).AddComponent<SpriteRenderer>();
        Label("Label", prefab.transform);
        return prefab;
    }

    /// <summary>
    /// Loads the scene. What a new process would start with is set first, so one process can launch
    /// the game again after Engine.Quit.
    /// </summary>
    public static void Load()
    {
        GridDots.FingerUp = true;
        GridDots.timer = 0;
        PowerUps.selectedPower = "";
        SkinChecker.skinLocalIndex = 0;
        panelButtons = new List<Button>();
        hudButtons = new List<Button>();
        // The star object is never activated here; the theme and the board share it.
        GameObject star = Make("Star");

        GameObject g = Make("DotsTheme");
        DotsTheme theme = g.AddComponent<DotsTheme>();
        theme.initiateDots = true;
        theme.stars = star;
        // Sets a value and a colour field per number by reflection. For example, i = 0 gives 2 <<
        // 0 = "2" and the fields Dot2 and Dot2Colour, i = 8 gives "512", and i = 9 gives (1 << 0)
        // + "K" = "1K". Colours run from (0, .5, 1) to (1, .5, 0) at i = 11, which is "4K". A
        // missing field makes GetField return null, and SetValue then throws.
        for (int i = 0; i < 12; i++)
        {
            string value = i < 9 ? "" + (2 << i) : (1 << (i - 9)) + "K";
            typeof(DotsTheme).GetField("Dot" + value).SetValue(theme, value);
            typeof(DotsTheme).GetField("Dot" + value + "Colour").SetValue(theme, new Color(i / 11f, .5f, 1 - i / 11f, 1));
        }
        // The theme is active before any dot exists, since setting a dot's type goes through
        // DotsTheme.instance.
        Active(g);

        // The HUD is active, so its buttons count as active in the hierarchy, which Program.Click
        // requires.
        Transform hud = Active(Make("HUD")).transform;
        g = Make("ScoreManager");
        // ScoreManager's Awake copies these two labels into its statics and writes them, so they
        // must be set before activation.
        ScoreManager score = g.AddComponent<ScoreManager>();
        score.score = Label("Score", hud);
        score.undos = Label("Undos", hud);
        Active(g);
        Active(Make("UndoGetter")).AddComponent<UndoGetter>();
        g = Make("PowerUps");
        PowerUps powerUps = g.AddComponent<PowerUps>();
        // The power buttons must be assigned before activation, because PowerUps checks them at
        // Start.
        powerUps.powerButtons = new List<Button>
        {
            MakeButton("double", hud, hudButtons, () => powerUps.SelectPower("DoubleUp")),
            MakeButton("destroy", hud, hudButtons, () => powerUps.SelectPower("DestroyDot")),
            MakeButton("shuffle", hud, hudButtons, powerUps.Rearrange),
        };
        foreach (Button b in powerUps.powerButtons)
            b.gameObject.tag = "Interactable";
        Active(g);
        g = Make("SkinScript");
        SkinScript skinScript = g.AddComponent<SkinScript>();
        skinScript.skins = Sprites("Skin", 5);
        Active(g);
        Active(Make("ScreenShotSaver")).AddComponent<ScreenShotSaver>();

        // Activating the tutorial board while its panel is inactive delays its Awake and OnEnable
        // until the tutorial opens. DotTouchIOTut later finds the ConnectionSystemTut added here
        // by FindObjectOfType.
        tutorial = Make("Tutorial");
        g = Make("TutorialBoard", tutorial.transform);
        tutorialBoard = g.AddComponent<GridDotsTutorial>();
        g.AddComponent<ConnectionSystemTut>();
        GameObject dotTut = DotPrefab("DotTut");
        dotTut.AddComponent<DotTut>();
        dotTut.AddComponent<DotTouchIOTut>();
        tutorialBoard.dotsPrefab = dotTut;
        tutorialBoard.dotSpace = 1;
        tutorialBoard.texts = new List<GameObject>
        {
            Label("Stage1", tutorial.transform, "Drag from one dot to the other to join equal dots.").gameObject,
            Label("Stage2", tutorial.transform, "Join the two 4s, then the two 8s.").gameObject,
            Label("Stage3", tutorial.transform, "Join all nine in one drag: the more dots, the bigger the dot.").gameObject,
        };
        tutorialBoard.hand = Active(Make("Hand", tutorial.transform));
        tutorialBoard.StartPos = new Vector2(-.5f, 0);
        tutorialBoard.EndPos = new Vector2(.5f, 0);
        tutorialBoard.velocity = 1;
        g.SetActive(true);

        GameObject welcome = Make("WelcomeBack");
        Label("Title", welcome.transform, "Welcome back!");
        // The lambdas read UIManager.instance when clicked, so it does not matter that UIManager
        // is made further down.
        MakeButton("continue", welcome.transform, panelButtons, () => UIManager.instance.Continue());
        MakeButton("new", welcome.transform, panelButtons, () => UIManager.instance.Restart());

        GameObject noMoreMoves = Make("NoMoreMoves");
        NoMoreMovesScript noMore = noMoreMoves.AddComponent<NoMoreMovesScript>();
        noMore.undoLeft = Label("Undos", noMoreMoves.transform);
        noMore.PowerX2star = Label("DoubleCost", noMoreMoves.transform);
        noMore.PowerDstar = Label("DestroyCost", noMoreMoves.transform);
        noMore.PowerRstar = Label("ShuffleCost", noMoreMoves.transform);
        MakeButton("undo", noMoreMoves.transform, panelButtons, () => UIManager.instance.Undo());
        // These buttons share their words with the HUD's. Panel buttons are searched first, so
        // while this panel is open a typed word clicks these, and each one closes the panel after
        // its power.
        noMore.powerUps = new List<Button>
        {
            MakeButton("double", noMoreMoves.transform, panelButtons, () => { powerUps.SelectPower("DoubleUp"); noMoreMoves.SetActive(false); }),
            MakeButton("destroy", noMoreMoves.transform, panelButtons, () => { powerUps.SelectPower("DestroyDot"); noMoreMoves.SetActive(false); }),
            MakeButton("shuffle", noMoreMoves.transform, panelButtons, () => { powerUps.Rearrange(); noMoreMoves.SetActive(false); }),
        };
        noMore.powerUpsActive = Sprites("PowerActive", 3);
        noMore.powerUpsInActive = Sprites("PowerInactive", 3);
        MakeButton("giveup", noMoreMoves.transform, panelButtons, () => UIManager.instance.OpenGameOverScreen());

        // The panel is made inactive, so GameOverSetterScript's OnEnable stores the lost game only
        // when the panel opens, not during loading.
        GameObject gameOver = Make("GameOver");
        gameOver.AddComponent<GameOverSetterScript>();
        Label("Title", gameOver.transform, "Game over");
        MakeButton("new", gameOver.transform, panelButtons, () => UIManager.instance.Restart());

        GameObject store = Make("Store");
        Label("Title", store.transform, "Not enough stars: get more in the store.");
        MakeButton("close", store.transform, panelButtons, () => store.SetActive(false));

        skins = Make("Skins");
        SkinChecker skinChecker = skins.AddComponent<SkinChecker>();
        skinChecker.skinsPanelImage = Sprites("SkinPanel", 5);
        skinChecker.skinImage = Active(Make("SkinImage", skins.transform)).AddComponent<Image>();
        skinChecker.skinImage.sprite = skinChecker.skinsPanelImage[0];
        skinChecker.selectButton = MakeButton("choose", skins.transform, panelButtons, null);
        Label("Label", skinChecker.selectButton.transform, "SELECTED");
        skinChecker.skinScript = skinScript;
        skinChecker.selectSprite = new Sprite { name = "Select" };
        skinChecker.selectedSprite = new Sprite { name = "Selected" };
        skinChecker.selectColor = Color.white;
        skinChecker.selectedColor = new Color(1, .8f, 0, 1);
        // One price per skin, in the same order as the five panel sprites; the first skin costs 0.
        skinChecker.price = new List<int> { 0, 25, 50, 100, 125 };
        skinChecker.starText = Label("Stars", skins.transform);
        MakeButton("next", skins.transform, panelButtons, skinChecker.NextSkin);
        MakeButton("prev", skins.transform, panelButtons, skinChecker.PreviousSkin);
        MakeButton("close", skins.transform, panelButtons, skinChecker.CloseSkins);
        MakeButton("skins", hud, hudButtons, () => skins.SetActive(true));
        MakeButton("shot", hud, hudButtons, () => ScreenShotSaver.instance.TakeScreenshot());

        // UIManager is activated before the board, so its OnEnable subscriptions to the board's
        // tutorial and welcome events are already in place.
        g = Make("UIManager");
        UIManager ui = g.AddComponent<UIManager>();
        ui.tutorialPanel = tutorial;
        ui.welcomePanel = welcome;
        ui.noMoreMovesPanel = noMoreMoves;
        ui.gameOverPanel = gameOver;
        ui.storePanel = store;
        Active(g);

        g = Make("Board");
        GridDots board = g.AddComponent<GridDots>();
        g.AddComponent<ConnectionSystem>();
        board.rows = 5;
        board.columns = 5;
        board.dotSpace = 1;
        board.timeNeeded = 5;
        board.stars = star;
        board.undoButton = MakeButton("undo", hud, hudButtons, () => UIManager.instance.Undo());
        board.undoButton.gameObject.tag = "Interactable";
        // DotTouchIO's Awake reads GridDots.instance. Because the prefab is inactive, that Awake
        // has not run yet.
        GameObject dot = DotPrefab("Dot");
        dot.tag = "GamePlayDots";
        dot.AddComponent<Dot>();
        dot.AddComponent<DotTouchIO>();
        dot.AddComponent<CircleCollider2D>();
        board.dotsPrefab = dot;
        Active(g);
    }
}
