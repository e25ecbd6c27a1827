using UnityEngine;

/// <summary>
/// Stores that the game is lost when the game-over panel opens, so the next launch shows it again.
/// </summary>
public class GameOverSetterScript : MonoBehaviour
{
    public static string gameOver = "gameOver";

    void OnEnable()
    {
        PlayerPrefs.SetInt(gameOver, 1);
    }
}
