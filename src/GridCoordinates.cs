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
}
