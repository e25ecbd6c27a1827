/*
 * A tutorial dot. Its type setter tints the root Image from the theme and writes the label. Spawn
 * and JoinDots both go through that setter, and movement reuses Dot.Slide.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dot of the tutorial. Child 1 is the label: the number, or nothing for Empty.
/// </summary>
public class DotTut : MonoBehaviour
{
    public GridCoordinates coordinates;

    DotType type;

    public DotType dotType
    {
        get { return type; }
        set
        {
            type = value;
            GetComponent<Image>().color = DotsTheme.instance.GetColour(value);
            // Substring(3) drops "Dot", so Dot16 shows "16".
            transform.GetChild(1).GetComponent<Text>().text = value == DotType.Empty ? "" : value.ToString().Substring(3);
        }
    }

    public void Spawn(Vector2 position, float delay, DotType dotType)
    {
        this.dotType = dotType;
        MoveToPosition(position, delay);
    }

    public void MoveToPosition(Vector2 position, float delay)
    {
        StartCoroutine(Dot.Slide(transform, position, delay));
    }

    public void JoinDots(DotTut target)
    {
        // Joining leaves an Empty dot, which Program.Cells skips.
        dotType = DotType.Empty;
    }
}
