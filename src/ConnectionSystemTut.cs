using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial's chain, with the board's rule: same type as the last dot, one step from it, and not
/// in the chain yet.
/// </summary>
public class ConnectionSystemTut : MonoBehaviour
{
    public List<DotTut> activeConnections = new List<DotTut>();

    public void StartChain(DotTut dot)
    {
        activeConnections.Clear();
        activeConnections.Add(dot);
    }

    public void TryAdd(DotTut dot)
    {
        DotTut last = activeConnections[activeConnections.Count - 1];
        if (!activeConnections.Contains(dot) && dot.dotType == last.dotType && dot.coordinates.IsNextTo(last.coordinates))
        {
            activeConnections.Add(dot);
        }
    }
}
