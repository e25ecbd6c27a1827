using UnityEngine;

/// <summary>
/// A tutorial dot's touches: a press starts a chain, a drag over a dot adds it, the release ends it.
/// </summary>
public class DotTouchIOTut : MonoBehaviour
{
    public delegate void OnSelectionEnded();
    public static event OnSelectionEnded SelectionEnded;

    static bool fingerDown;
    DotTut dot;
    ConnectionSystemTut connectionSystem;

    void Awake()
    {
        dot = GetComponent<DotTut>();
        connectionSystem = FindObjectOfType<ConnectionSystemTut>();
    }

    void OnMouseDown()
    {
        fingerDown = true;
        connectionSystem.StartChain(dot);
    }

    void OnMouseEnter()
    {
        if (fingerDown)
        {
            connectionSystem.TryAdd(dot);
        }
    }

    void OnMouseUp()
    {
        fingerDown = false;
        if (SelectionEnded != null)
            SelectionEnded();
    }
}
