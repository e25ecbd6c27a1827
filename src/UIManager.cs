using UnityEngine;

/// <summary>
/// Opens and closes the panels, and passes the panels' undo, continue and restart on to the board.
/// </summary>
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    public delegate void OnButtonSelected();
    public static event OnButtonSelected undoSelected;
    public static event OnButtonSelected continueSelected;
    public static event OnButtonSelected restartSelected;

    public GameObject tutorialPanel, welcomePanel, noMoreMovesPanel, gameOverPanel, storePanel;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        GridDots.startTut += OpenTutorial;
        GridDots.openWel += OpenWelcome;
        GridDotsTutorial.closeTut += CloseTutorial;
    }

    void OnDisable()
    {
        GridDots.startTut -= OpenTutorial;
        GridDots.openWel -= OpenWelcome;
        GridDotsTutorial.closeTut -= CloseTutorial;
    }

    void OpenTutorial()
    {
        tutorialPanel.SetActive(true);
    }

    void OpenWelcome()
    {
        welcomePanel.SetActive(true);
    }

    /// <summary>
    /// Once the tutorial is done, the next launch continues the saved game.
    /// </summary>
    void CloseTutorial()
    {
        tutorialPanel.SetActive(false);
        PlayerPrefs.SetInt("GameStarted", 1);
    }

    public void OpenStore()
    {
        storePanel.SetActive(true);
    }

    public void OpenNoMoreMoves()
    {
        noMoreMovesPanel.SetActive(true);
    }

    public void OpenGameOverScreen()
    {
        noMoreMovesPanel.SetActive(false);
        gameOverPanel.SetActive(true);
    }

    /// <summary>
    /// The board takes an undo only while some are left.
    /// </summary>
    public void Undo()
    {
        if (PlayerPrefs.GetInt(ScoreManager.undoCount) > 0 && undoSelected != null)
            undoSelected();
        noMoreMovesPanel.SetActive(false);
    }

    public void Continue()
    {
        welcomePanel.SetActive(false);
        if (continueSelected != null)
            continueSelected();
    }

    public void Restart()
    {
        gameOverPanel.SetActive(false);
        welcomePanel.SetActive(false);
        PlayerPrefs.SetInt(GameOverSetterScript.gameOver, 0);
        if (restartSelected != null)
            restartSelected();
    }
}
