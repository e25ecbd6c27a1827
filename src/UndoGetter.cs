/*
 * Gathers one snapshot entry per dot and writes each field list to PlayerPrefs as its own string.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The undo snapshots, one entry per dot in five parallel lists, saved as comma-terminated entries
/// in the format GridDots.AllUndoStuff reads back.
/// </summary>
public class UndoGetter : MonoBehaviour
{
    public List<DotType> fromDotType = new List<DotType>();
    public List<int> fromR = new List<int>();
    public List<int> fromCol = new List<int>();
    public List<Vector2> fromMovePos = new List<Vector2>();
    public List<bool> fromhasStars = new List<bool>();

    /// <summary>
    /// The five lists stay parallel: index i of each describes the same dot.
    /// </summary>
    public void SaveMovesForDot(DotType dotType, int row, int column, Vector2 position, bool hasStars)
    {
        fromDotType.Add(dotType);
        fromR.Add(row);
        fromCol.Add(column);
        fromMovePos.Add(position);
        fromhasStars.Add(hasStars);
    }

    public void SaveUndosList()
    {
        string positionX = "", positionY = "", type = "", column = "", row = "", stars = "";
        // The loop runs over fromDotType.Count, so the other lists must be at least that long. For
        // two dots of types Dot4 and Dot8, type becomes "4,5,". Empty lists store empty strings.
        for (int i = 0; i < fromDotType.Count; i++)
        {
            // Invariant culture keeps 1.5 as "1.5," and never "1,5,", which would add a comma to
            // the separators.
            positionX += fromMovePos[i].x.ToString(CultureInfo.InvariantCulture) + ",";
            positionY += fromMovePos[i].y.ToString(CultureInfo.InvariantCulture) + ",";
            type += (int)fromDotType[i] + ",";
            column += fromCol[i] + ",";
            row += fromR[i] + ",";
            // Bools are written as "True," or "False,".
            stars += fromhasStars[i] + ",";
        }
        PlayerPrefs.SetString("ULSPX", positionX);
        PlayerPrefs.SetString("ULSPY", positionY);
        PlayerPrefs.SetString("ULST", type);
        PlayerPrefs.SetString("ULSC", column);
        PlayerPrefs.SetString("ULSR", row);
        PlayerPrefs.SetString("ULSS", stars);
    }
}
