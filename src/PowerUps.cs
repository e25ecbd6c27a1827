using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The HUD's power-ups. Each costs the stored star cost; DoubleUp and DestroyDot then wait in
/// selectedPower for the dot that is tapped next.
/// </summary>
public class PowerUps : MonoBehaviour
{
    public List<Button> powerButtons;
    public static string selectedPower = "";

    void Start()
    {
        CheckPowerStatus();
    }

    public bool IsCoinEnough()
    {
        return PlayerPrefs.GetInt(ScoreManager.starValue) >= PlayerPrefs.GetInt(ScoreManager.starCost);
    }

    /// <summary>
    /// Each button is interactable only while the stars cover the cost.
    /// </summary>
    public void CheckPowerStatus()
    {
        foreach (Button b in powerButtons)
        {
            b.interactable = IsCoinEnough();
        }
    }

    public void SelectPower(string powerName)
    {
        if (IsCoinEnough())
        {
            ScoreManager.ReduceStars(PlayerPrefs.GetInt(ScoreManager.starCost));
            selectedPower = powerName;
            foreach (Button b in powerButtons)
            {
                b.interactable = false;
            }
        }
    }

    public void Rearrange()
    {
        if (IsCoinEnough())
        {
            ScoreManager.ReduceStars(PlayerPrefs.GetInt(ScoreManager.starCost));
            GridDots.instance.RearrangeDots();
        }
    }

    public void MakeAllButtonInteractable()
    {
        selectedPower = "";
        foreach (Button b in powerButtons)
        {
            b.interactable = true;
        }
    }
}
