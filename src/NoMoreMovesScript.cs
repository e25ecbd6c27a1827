/*
 * Refreshes the no-more-moves panel on each enable. It shows the remaining undos, puts the same
 * star cost on all three power labels, and picks active or inactive button sprites depending on
 * whether the stored stars cover that cost.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NoMoreMovesScript : MonoBehaviour
{
    public Text undoLeft;
    public List<Button> powerUps;
    public List<Sprite> powerUpsActive;
    public List<Sprite> powerUpsInActive;

    public Text PowerX2star, PowerDstar, PowerRstar;

    private void OnEnable()
    {
        undoLeft.text = PlayerPrefs.GetInt(ScoreManager.undoCount) + " Left";
        HandleGUIStar(PlayerPrefs.GetInt(ScoreManager.starCost));
        HandleGUINoMorePower();
    }

    public void HandleGUIStar(int currentPowerCost)
    {
        PowerX2star.text = "" + currentPowerCost;
        PowerDstar.text = "" + currentPowerCost;
        PowerRstar.text = "" + currentPowerCost;
    }

    public void HandleGUINoMorePower()
    {
        CheckPowerStatus();
    }

    bool IsCoinEnough()
    {
        // Enough when the stored star total is at least the current cost; equal values count.
        if (PlayerPrefs.GetInt(ScoreManager.starValue) >=
            PlayerPrefs.GetInt(ScoreManager.starCost))
        {
            return true;
        }

        return false;
    }


    public void CheckPowerStatus()
    {

        if (!IsCoinEnough())
        {
            // Sprites are matched by index, so both sprite lists need at least as many entries as
            // powerUps.
            for (int i = 0; i < powerUps.Count; i++)
            {
                powerUps[i].GetComponent<Image>().sprite = powerUpsInActive[i];
            }

        }
        else
        {
            for (int i = 0; i < powerUps.Count; i++)
            {
                powerUps[i].GetComponent<Image>().sprite = powerUpsActive[i];
            }
        }
    }
}
