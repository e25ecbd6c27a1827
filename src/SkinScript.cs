using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Puts the chosen skin on the body of every dot; the stored one at start.
/// </summary>
public class SkinScript : MonoBehaviour
{
    public static string skinIndex = "skinIndex";
    public List<Sprite> skins;

    void Start()
    {
        LocaliseSkins(PlayerPrefs.GetInt(skinIndex));
    }

    public void LocaliseSkins(int index)
    {
        foreach (Dot d in GridDots.instance.dots)
        {
            d.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = skins[index];
        }
    }
}
