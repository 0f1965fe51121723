/*
 * Holds a news text with its date and time, all as strings.
 */
namespace _selraLio.General
{
  public class NewsObject
  {
    public string dummy { get; set; }
    public string datum { get; set; }
    public string tijd { get; set; }
    public string nieuws { get; set; }
  }
}
