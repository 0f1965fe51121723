/*
 * Holds an id, a parent id and a name.
 */
namespace _selraLio.General
{
    public class Collaboration
    {
        public int id { get; set; }
        public int parentid { get; set; }
        public string naam { get; set; }
    }
}
