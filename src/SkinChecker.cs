/*
 * Drives a skin shop panel with five skins: NextSkin and PreviousSkin move a shared index through
 * 0–4 and swap the preview sprite, then CheckBoughtSelectedUnSelected reads PlayerPrefs flags to
 * turn the single selectButton into a buy, select or selected button. Each state rewires the
 * button's click listener, so a click calls either BuySkin, which spends stars through
 * ScoreManager and records the purchase flag, or SelectSkin, which stores the chosen index and
 * hands it to SkinScript. Star totals are re-read from PlayerPrefs after each change to refresh
 * starText.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SkinChecker : MonoBehaviour
{
    /// <summary>
    /// Preview sprites indexed by skin id; NextSkin can reach index 4, so at least five entries are
    /// needed.
    /// </summary>
    public List<Sprite> skinsPanelImage;
    public Image skinImage;

    public Button selectButton;

    public SkinScript skinScript;

    public Sprite selectedSprite, selectSprite;

    public Color selectColor, selectedColor;

    /// <summary>
    /// Static, so the browsed position is shared by every SkinChecker and keeps its value when the
    /// panel is disabled and re-enabled.
    /// </summary>
    public static int skinLocalIndex;

    /// <summary>
    /// PlayerPrefs keys that hold 1 once the matching skin is bought; an unset key reads as 0, so
    /// skins start unbought.
    /// </summary>
    public static string firstBought = "firstBought";
    public static string secondBought = "secondBought";
    public static string thirdBought = "thirdBought";
    public static string fourthBought = "fourthBought";
    public static string fifthBought = "fifthBought";

    /// <summary>
    /// Star cost per skin id, read by BuySkin at indices 0–4.
    /// </summary>
    public List<int> price;

    public Text starText;

    private void OnEnable()
	{
        // Only refreshes the star count; the button state is set by the navigation and purchase
        // methods.
        starText.text = string.Empty + PlayerPrefs.GetInt(ScoreManager.starValue);
    }

    public void NextSkin()
	{
		// Stops at the last skin; at index 4 the sprite stays put but the button state is still
		// refreshed.
		if(skinLocalIndex < 4)
		{
			skinImage.sprite = skinsPanelImage[++skinLocalIndex];
        }
        CheckBoughtSelectedUnSelected(skinLocalIndex);
    }

	void DealSelectUnSelect(int id)
	{
		// The stored skin index reads as 0 when never set, so skin 0 counts as selected until
		// another is chosen.
		if(id == PlayerPrefs.GetInt(SkinScript.skinIndex))
		{
			ShowSelectButton();
		}
		else
		{
			ShowUnSelectButton();
        }
	}

	void CheckBoughtSelectedUnSelected (int id)
	{
		// Ids outside 0–4 match no case and leave the button as it was. Each case sets its own buy
		// label after ShowBuyButton, which changes the sprite, colour and listener but not the
		// text.
		switch (id)
		{
			case 0:
				if (PlayerPrefs.GetInt(firstBought) == 1)
				{
					DealSelectUnSelect(id);
				}
				else
				{
					ShowBuyButton();
					selectButton.transform.GetChild(0).GetComponent<Text>().text = "Buy 0 coins";
				}
				break;

			case 1:
                if (PlayerPrefs.GetInt(secondBought) == 1)
                {
                    DealSelectUnSelect(id);
                }
                else
                {
                    ShowBuyButton();
                    selectButton.transform.GetChild(0).GetComponent<Text>().text = "Buy 25 coins";
                }
                break;

			case 2:
                if (PlayerPrefs.GetInt(thirdBought) == 1)
                {
                    DealSelectUnSelect(id);
                }
                else
                {
                    ShowBuyButton();
                    selectButton.transform.GetChild(0).GetComponent<Text>().text = "Buy 50 coins";
                }
                break;

			case 3:
                if (PlayerPrefs.GetInt(fourthBought) == 1)
                {
                    DealSelectUnSelect(id);
                }
                else
                {
                    ShowBuyButton();
                    selectButton.transform.GetChild(0).GetComponent<Text>().text = "Buy 100 coins";
                }
                break;

			case 4:
                if (PlayerPrefs.GetInt(fifthBought) == 1)
                {
                    DealSelectUnSelect(id);
                }
                else
                {
                    ShowBuyButton();
                    selectButton.transform.GetChild(0).GetComponent<Text>().text = "Buy 125 coins";
                }
                break;

        }
	}

    public void PreviousSkin()
	{
		// Mirror of NextSkin: index 0 is the floor, and the button is refreshed even when the
		// index does not move.
		if(skinLocalIndex > 0)
		{
			skinImage.sprite = skinsPanelImage[--skinLocalIndex];
        }
        CheckBoughtSelectedUnSelected(skinLocalIndex);
    }

	public void SelectSkin() 
	{
		// The index is written before being read back, so LocaliseSkins receives the value just
		// stored.
		PlayerPrefs.SetInt(SkinScript.skinIndex,skinLocalIndex);
		skinScript.LocaliseSkins(PlayerPrefs.GetInt(SkinScript.skinIndex));
		ShowSelectButton();
	}

	void ShowUnSelectButton()
	{
		selectButton.GetComponent<Image>().sprite = selectSprite;
		selectButton.transform.GetChild(0).GetComponent<Text>().text = "SELECT";
		selectButton.transform.GetChild(0).GetComponent<Text>().color = selectColor;

        // Clearing listeners first keeps exactly one click handler on the button after each state
        // change.
        selectButton.onClick.RemoveAllListeners();
        selectButton.onClick.AddListener(delegate { SelectSkin(); });
	}

	void ShowBuyButton()
    {
        selectButton.GetComponent<Image>().sprite = selectSprite;
        selectButton.transform.GetChild(0).GetComponent<Text>().color = selectColor;

        selectButton.onClick.RemoveAllListeners();
        // The delegate reads skinLocalIndex when clicked, not when added, so it buys whichever
        // skin is showing at that moment.
        selectButton.onClick.AddListener(delegate { BuySkin(skinLocalIndex); });
	}

    public void ShowSelectButton()
    {
        selectButton.GetComponent<Image>().sprite = selectedSprite;
        selectButton.transform.GetChild(0).GetComponent<Text>().text = "SELECTED";
        selectButton.transform.GetChild(0).GetComponent<Text>().color = selectedColor;

        selectButton.onClick.RemoveAllListeners();
        selectButton.onClick.AddListener(delegate { SelectSkin(); });
    }

	public void BuySkin(int id)
	{		
		// Cases 1–4 repeat this pattern with their own price entry and bought key; other ids do
		// nothing.
		switch (id)
        {
            case 0:
				// The star total must be at least the price: with a price of 25, a total of 25
				// passes the check, while 24 opens the store instead.
				if (price[0] <= PlayerPrefs.GetInt(ScoreManager.starValue))
				{
					// Stars are deducted before the bought flag is saved, and the label is then
					// redrawn from the total re-read from PlayerPrefs.
					ScoreManager.ReduceStars(price[0]);
					ShowUnSelectButton();
					selectButton.onClick.RemoveAllListeners();
					selectButton.onClick.AddListener(delegate { SelectSkin(); });
					Debug.Log("Skin1 Bought");
					PlayerPrefs.SetInt(firstBought, 1);
                    starText.text = string.Empty + PlayerPrefs.GetInt(ScoreManager.starValue);
                }
				else
				{
					Debug.Log("Not EnoughCoins");
					UIManager.instance.OpenStore();
				}
	            break;

	        case 1:
				if (price[1] <= PlayerPrefs.GetInt(ScoreManager.starValue))
				{
					ScoreManager.ReduceStars(price[1]);
					ShowUnSelectButton();
					selectButton.onClick.RemoveAllListeners();
					selectButton.onClick.AddListener(delegate { SelectSkin(); });
					Debug.Log("Skin2 Bought");
					PlayerPrefs.SetInt(secondBought, 1);
                    starText.text = string.Empty + PlayerPrefs.GetInt(ScoreManager.starValue);
                }
				else
				{
					Debug.Log("Not EnoughCoins");
					UIManager.instance.OpenStore();
				}
	            break;

	        case 2:
				if (price[2] <= PlayerPrefs.GetInt(ScoreManager.starValue))
				{
					ScoreManager.ReduceStars(price[2]);
					ShowUnSelectButton();
					selectButton.onClick.RemoveAllListeners();
					selectButton.onClick.AddListener(delegate { SelectSkin(); });
					Debug.Log("Skin3 Bought");
					PlayerPrefs.SetInt(thirdBought, 1);
                    starText.text = string.Empty + PlayerPrefs.GetInt(ScoreManager.starValue);
                }
				else
				{
					Debug.Log("Not EnoughCoins");
					UIManager.instance.OpenStore();
				}
	            break;

	        case 3:
				if (price[3] <= PlayerPrefs.GetInt(ScoreManager.starValue))
				{
					ScoreManager.ReduceStars(price[3]);
					ShowUnSelectButton();
					selectButton.onClick.RemoveAllListeners();
					selectButton.onClick.AddListener(delegate { SelectSkin(); });
					Debug.Log("Skin4 Bought");
					PlayerPrefs.SetInt(fourthBought, 1);
                    starText.text = string.Empty + PlayerPrefs.GetInt(ScoreManager.starValue);
                }
				else
				{
					Debug.Log("Not EnoughCoins");
					UIManager.instance.OpenStore();
				}
	            break;

	        case 4:
				if (price[4] <= PlayerPrefs.GetInt(ScoreManager.starValue))
				{
					ScoreManager.ReduceStars(price[4]);
					ShowUnSelectButton();
					selectButton.onClick.RemoveAllListeners();
					selectButton.onClick.AddListener(delegate { SelectSkin(); });
					Debug.Log("Skin5 Bought");
					PlayerPrefs.SetInt(fifthBought, 1);
                    starText.text = string.Empty + PlayerPrefs.GetInt(ScoreManager.starValue);
                }
				else
				{
					Debug.Log("Not EnoughCoins");
					UIManager.instance.OpenStore();
				}
	            break;
        }
	}

	public void CloseSkins()
	{
		// Restores normal game speed before hiding the panel, so time runs again if it was paused.
		Time.timeScale = 1f;
		gameObject.SetActive(false);
	}
}
