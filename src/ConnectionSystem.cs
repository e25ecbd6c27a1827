using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The chain being dragged. A dot joins when it is not in the chain yet, has the last dot's type and
/// lies one step from it; the last dot taken is the one that stays.
/// </summary>
public class ConnectionSystem : MonoBehaviour
{
    public List<Dot> activeConnections = new List<Dot>();

    public void StartChain(Dot dot)
    {
        activeConnections.Clear();
        activeConnections.Add(dot);
    }

    public void TryAdd(Dot dot)
    {
        if (activeConnections.Count == 0)
            return;
        Dot last = activeConnections[activeConnections.Count - 1];
        if (!activeConnections.Contains(dot) && dot.dotType == last.dotType && dot.coordinates.IsNextTo(last.coordinates))
        {
            activeConnections.Add(dot);
        }
    }
}
