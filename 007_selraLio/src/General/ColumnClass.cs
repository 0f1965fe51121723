/*
 * Holds a column's name, index, alias and copy flag.
 */
namespace _selraLio.General
{
  public class ColumnClass
  {
    public string Name { get; set; }

    public int Index { get; set; }

    public string Alias { get; set; }

    public bool Copy { get; set; }
  }
}
