/*
 * Plain data holder for a region that runs from a start point and page to an end point and page,
 * with an associated text.
 */
namespace _elmeVik.pdfObjects
{
    public class CensorBlock
    {
        public double StartX { get; set; }
        public double StartY { get; set; }
        public int StartPage { get; set; }
        public double EndX { get; set; }
        public double EndY { get; set; }
        public int EndPage { get; set; }
        public string Text { get; set; }
    }
}
