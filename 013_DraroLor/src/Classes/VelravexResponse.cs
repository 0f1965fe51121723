/*
 * Pairs a message text with an integer id and nothing else.
 */
namespace DraroLor.Classes
{
    public class VelravexResponse
    {
        public string Message { get; set; }
        public int Id { get; set; }
    }
}
