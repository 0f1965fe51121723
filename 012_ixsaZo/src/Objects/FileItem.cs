/*
 * Holds a file's numeric id together with its name.
 */
namespace _ixsaZo.Objects
{
    public class FileItem
    {
        public int FileId { get; set; }
        public string FileName { get; set; }
    }
}
