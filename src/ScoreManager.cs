using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The score of this game, and the stored undo allowance, power-up cost and star balance.
/// </summary>
public class ScoreManager : MonoBehaviour
{
    public static string undoCount = "undoCount";
    public static string starCost = "starCost";
    public static string starValue = "starValue";

    public Text score;
    public Text undos;

    public static Text scoreText;
    public static Text UndoCount;
    public static int TotalFinalScore;

    /// <summary>
    /// A first launch stores three undos and a power-up cost of ten stars.
    /// </summary>
    void Awake()
    {
        scoreText = score;
        UndoCount = undos;
        if (!PlayerPrefs.HasKey(starCost))
        {
            PlayerPrefs.SetInt(undoCount, 3);
            PlayerPrefs.SetInt(starCost, 10);
        }
        TotalFinalScore = 0;
        scoreText.text = "" + TotalFinalScore;
        UndoCount.text = PlayerPrefs.GetInt(undoCount) + " Left";
    }

    public static void AddScore(int value)
    {
        TotalFinalScore += value;
        scoreText.text = "" + TotalFinalScore;
    }

    public static void AddStars(int stars)
    {
        PlayerPrefs.SetInt(starValue, PlayerPrefs.GetInt(starValue) + stars);
    }

    public static void ReduceStars(int stars)
    {
        PlayerPrefs.SetInt(starValue, PlayerPrefs.GetInt(starValue) - stars);
    }
}
