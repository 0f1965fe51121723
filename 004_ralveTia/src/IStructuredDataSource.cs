using System.Data;

namespace _ralveTia
{
    /// <summary>
    /// A source whose rows are read page by page, with the column layout known beforehand.
    /// </summary>
    public interface IStructuredDataSource
    {
        DataTable Structure { get; }
        DataTable CurrentPage { get; }
        DataTable NextPage();
    }
}
