using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One dot of the board: its value, place and star. Child 0 is the body, child 1 the label, and a
/// star, when it has one, child 2.
/// </summary>
public class Dot : MonoBehaviour
{
    public GridCoordinates coordinates;
    public bool hasStars;
    public bool hasJoined;
    public bool isLerping;
    public List<Dot> myNeighbours = new List<Dot>();

    public delegate void OnPowerUsed(Dot dot, string powerName);
    public static event OnPowerUsed DotForPower;
    public delegate void OnMovement();
    public static event OnMovement movementHasStarted;
    public static event OnMovement CheckGameOver;

    DotType type;

    /// <summary>
    /// Setting the type shows it at once. DotsTheme tints the dot and may give it a star, but not
    /// while a power-up changes it.
    /// </summary>
    public DotType dotType
    {
        get { return type; }
        set
        {
            type = value;
            transform.GetChild(1).GetComponent<Text>().text = DotsTheme.instance.FromDotType(value, this, PowerUps.selectedPower != "");
        }
    }

    void OnEnable()
    {
        GridDots.glowDot += Glow;
    }

    void OnDisable()
    {
        GridDots.glowDot -= Glow;
    }

    /// <summary>
    /// The dots one step away in any of the eight directions.
    /// </summary>
    public void AssignNeighbours()
    {
        myNeighbours.Clear();
        foreach (Dot d in GridDots.instance.dots)
        {
            if (d.coordinates.IsNextTo(coordinates))
            {
                myNeighbours.Add(d);
            }
        }
    }

    public void MoveToPosition(Vector2 position, float delay)
    {
        StartCoroutine(Move(position, delay, false));
    }

    /// <summary>
    /// A new value of 2, 4 or 8; once in place the board checks for moves left.
    /// </summary>
    public void Spawn(Vector2 position, float delay)
    {
        dotType = DotType.Dot2 + UnityEngine.Random.Range(0, 3);
        StartCoroutine(Move(position, delay, true));
    }

    /// <summary>
    /// The same move as Spawn, keeping the value.
    /// </summary>
    public void SpawnPresentDots(Vector2 position, float delay)
    {
        StartCoroutine(Move(position, delay, true));
    }

    IEnumerator Move(Vector2 position, float delay, bool checkGameOver)
    {
        isLerping = true;
        if (movementHasStarted != null)
            movementHasStarted();
        IEnumerator slide = Slide(transform, position, delay);
        while (slide.MoveNext())
        {
            yield return slide.Current;
        }
        isLerping = false;
        if (checkGameOver && CheckGameOver != null)
            CheckGameOver();
    }

    /// <summary>
    /// After the delay the transform moves over frames to the position, arriving within 0.2 s.
    /// </summary>
    public static IEnumerator Slide(Transform t, Vector2 position, float delay)
    {
        yield return new WaitForSeconds(delay);
        float speed = Vector2.Distance(t.localPosition, position) / .2f;
        while (Vector2.Distance(t.localPosition, position) > 0)
        {
            t.localPosition = Vector3.MoveTowards(t.localPosition, position, speed * Time.deltaTime);
            yield return null;
        }
    }

    public void JoinDots(Dot target)
    {
        ClearDot();
    }

    /// <summary>
    /// The dot becomes blank at once and loses its star; its stars were already counted.
    /// </summary>
    public void ClearDot()
    {
        dotType = DotType.BLANK;
        if (transform.childCount > 2)
        {
            Destroy(transform.GetChild(2).gameObject);
        }
        hasStars = false;
    }

    public void UsePower(string powerName)
    {
        if (DotForPower != null)
            DotForPower(this, powerName);
    }

    void Glow(Dot dot)
    {
        if (dot == this)
        {
            StartCoroutine(GlowOnce());
        }
    }

    /// <summary>
    /// The idle hint: the dot grows to 1.1 and is back to 1 a second later.
    /// </summary>
    IEnumerator GlowOnce()
    {
        transform.localScale = new Vector3(1.1f, 1.1f, 1);
        yield return new WaitForSeconds(1);
        transform.localScale = new Vector3(1, 1, 1);
    }
}
