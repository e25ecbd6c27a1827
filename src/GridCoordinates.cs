/// <summary>
/// Column and row of one grid cell.
/// </summary>
public struct GridCoordinates
{
    public int column, row;

    public GridCoordinates(int column, int row)
    {
        this.column = column;
        this.row = row;
    }

    /// <summary>
    /// True one step away in any of the eight directions, diagonals included.
    /// </summary>
    public bool IsNextTo(GridCoordinates other)
    {
        int columns = System.Math.Abs(column - other.column), rows = System.Math.Abs(row - other.row);
        return columns <= 1 && rows <= 1 && columns + rows > 0;
    }
}
