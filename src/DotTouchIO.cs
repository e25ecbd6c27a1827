using UnityEngine;

/// <summary>
/// A dot's touches: a press starts a chain or takes a waiting power-up, a drag over a dot adds it,
/// and the release ends the selection.
/// </summary>
public class DotTouchIO : MonoBehaviour
{
    public delegate void OnSelectionEnded();
    public static event OnSelectionEnded SelectionEnded;

    Dot dot;
    ConnectionSystem connectionSystem;

    void Awake()
    {
        dot = GetComponent<Dot>();
        connectionSystem = GridDots.instance.GetComponent<ConnectionSystem>();
    }

    void OnMouseDown()
    {
        GridDots.FingerUp = false;
        GridDots.timer = 0;
        if (PowerUps.selectedPower != "")
        {
            dot.UsePower(PowerUps.selectedPower);
        }
        else
        {
            connectionSystem.StartChain(dot);
        }
    }

    void OnMouseEnter()
    {
        if (!GridDots.FingerUp)
        {
            connectionSystem.TryAdd(dot);
        }
    }

    void OnMouseUp()
    {
        GridDots.FingerUp = true;
        if (SelectionEnded != null)
            SelectionEnded();
    }
}
