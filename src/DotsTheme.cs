/*
 * Maps each DotType to an inspector-set colour and label, and paints dots to match. GetColour only
 * looks up a colour. FromDotType also tints the dot's Image and its first child's SpriteRenderer,
 * then returns the label. For the three lowest values it may also attach a star through AddStar.
 * Other code reaches this component through the static instance, which Awake assigns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DotsTheme : MonoBehaviour
{
    /// <summary>
    /// Must be true for FromDotType to add any stars. When it is false, dots are only recoloured.
    /// </summary>
    public bool initiateDots;

    /// <summary>
    /// Holds the most recently awakened DotsTheme. It stays null until Awake runs, so callers must
    /// not use it before then.
    /// </summary>
    public static DotsTheme instance;

    /// <summary>
    /// Prefab that AddStar clones onto a dot.
    /// </summary>
    public GameObject stars;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Each colour is set in the inspector and matches one DotType value. Dot1K through Dot4K stand
    /// for 1024, 2048 and 4096.
    /// </summary>
    public Color Dot2Colour, Dot4Colour, Dot8Colour, Dot16Colour, Dot32Colour, Dot64Colour, Dot128Colour, Dot256Colour,
        Dot512Colour, Dot1KColour, Dot2KColour, Dot4KColour;

    public string Dot2, Dot4, Dot8, Dot16, Dot32, Dot64, Dot128, Dot256, Dot512, Dot1K, Dot2K, Dot4K;
    /// <summary>
    /// FromDotType returns this label for Cleared and for any unlisted type.
    /// </summary>
    public string Blank = string.Empty;

    /// <summary>
    /// Cleared and any type without a case both fall back to white.
    /// </summary>
    public Color GetColour(DotType type)
    {
        switch (type)
        {
            case DotType.Cleared:
                return Color.white;
            case DotType.Dot2:
                return Dot2Colour;
            case DotType.Dot4:
                return Dot4Colour;
            case DotType.Dot8:
                return Dot8Colour;
            case DotType.Dot16:
                return Dot16Colour;
            case DotType.Dot32:
                return Dot32Colour;
            case DotType.Dot64:
                return Dot64Colour;
            case DotType.Dot128:
                return Dot128Colour;
            case DotType.Dot256:
                return Dot256Colour;
            case DotType.Dot512:
                return Dot512Colour;
            case DotType.Dot1024:
                return Dot1KColour;
            case DotType.Dot2048:
                return Dot2KColour;
            case DotType.Dot4096:
                return Dot4KColour;
            default:
                return Color.white;
        }
    }

    /// <summary>
    /// Recolours d as a side effect, so d and its child 0 must carry an Image and a SpriteRenderer.
    /// The returned string is the label only.
    /// </summary>
    public string FromDotType(DotType type, Dot d, bool PowerUpOn)
    {
        switch (type)
        {
            // Returns early without touching d's colours, so a cleared dot keeps whatever tint it
            // already had.
            case DotType.Cleared:
                return Blank;
            case DotType.Dot2:
                d.GetComponent<Image>().color = Dot2Colour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot2Colour;
                // The integer Range excludes its upper bound, so the roll is 1 to 17 and a star
                // appears with 1-in-17 odds. The roll also needs power-ups off, initiateDots on
                // and a dot that has not joined.
                if (UnityEngine.Random.Range(1, 18) == 1 && PowerUpOn == false && initiateDots && !d.hasJoined)
                {
                    AddStar(d);
                }
                return Dot2;

            case DotType.Dot4:
                d.GetComponent<Image>().color = Dot4Colour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot4Colour;
                if (UnityEngine.Random.Range(1, 18) == 1 && PowerUpOn == false && initiateDots && !d.hasJoined)
                {
                    AddStar(d);
                }
                return Dot4;

            case DotType.Dot8:
                d.GetComponent<Image>().color = Dot8Colour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot8Colour;
                if (UnityEngine.Random.Range(1, 18) == 1 && PowerUpOn == false && initiateDots && !d.hasJoined)
                {
                    AddStar(d);
                }
                return Dot8;

            // From 16 upward a dot is only recoloured and never gets a star.
            case DotType.Dot16:
                d.GetComponent<Image>().color = Dot16Colour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot16Colour;
                return Dot16;

            case DotType.Dot32:
                d.GetComponent<Image>().color = Dot32Colour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot32Colour;
                return Dot32;
            case DotType.Dot64:
                d.GetComponent<Image>().color = Dot64Colour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot64Colour;
                return Dot64;
            case DotType.Dot128:
                d.GetComponent<Image>().color = Dot128Colour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot128Colour;
                return Dot128;
            case DotType.Dot256:
                d.GetComponent<Image>().color = Dot256Colour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot256Colour;
                return Dot256;
            case DotType.Dot512:
                d.GetComponent<Image>().color = Dot512Colour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot512Colour;
                return Dot512;
            case DotType.Dot1024:
                d.GetComponent<Image>().color = Dot1KColour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot1KColour;
                return Dot1K;
            case DotType.Dot2048:
                d.GetComponent<Image>().color = Dot2KColour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot2KColour;
                return Dot2K;
            case DotType.Dot4096:
                d.GetComponent<Image>().color = Dot4KColour;
                d.transform.GetChild(0).GetComponent<SpriteRenderer>().color = Dot4KColour;
                return Dot4K;
            default:
                return Blank;
        }
    }


    /// <summary>
    /// Marks the dot with hasStars and parents a new star clone under it.
    /// </summary>
    void AddStar(Dot dot)
    {
        dot.hasStars = true;
        var star = Instantiate(stars);
        // Passing false keeps the prefab's local transform relative to the dot. The clone becomes
        // the last child, so child 0 stays the tinted sprite.
        star.transform.SetParent(dot.transform, false);
        // Places the star slightly above the dot's centre in its local space.
        star.transform.localPosition = new Vector3(0, 0.359f, 0);
    }
}
