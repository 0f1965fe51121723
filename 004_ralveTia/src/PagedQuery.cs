using _elmeVik;
using _selraLio.Interfaces;
using System.Data;

namespace _ralveTia
{
    /// <summary>
    /// Source streaming the result set of a query.
    /// </summary>
    public class PagedQuery : IStructuredDataSource
    {
        /// <summary>
        /// Default page size paging query.
        /// </summary>
        private const int DEFAULT_PAGESIZE = 20;

        /// <summary>
        /// Object used to execute the query.
        /// </summary>
        private readonly ISqlBase sqlBase;

        /// <summary>
        /// Gets query page size.
        /// </summary>
        public int PageSize { get; private set; }

        /// <summary>
        /// Gets the content page index.
        /// </summary>
        public int Page { get; private set; } = 0;

        /// <summary>
        /// Gets or sets the time out in seconds after which the query should be stopped.
        /// </summary>
        /// <remarks>
        /// 30 seconds is default according to the API specifications.
        /// </remarks>
        public int TimeOut { get; set; } = 30;

        /// <summary>
        /// Gets query.
        /// </summary>
        public string Query { get; private set; }

        /// <summary>
        /// Gets the current page.
        /// </summary>
        public DataTable CurrentPage { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PagedQuery"/> class.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="sqlBase">Object that executing the query.</param>
        /// <param name="pageSize">The page size used during streaming.</param>
        public PagedQuery(string query, ISqlBase sqlBase, int pageSize = DEFAULT_PAGESIZE)
        {
            this.sqlBase = sqlBase;
            this.PageSize = pageSize;
            this.Query = query;
            // Any occurrence of "order" in the text, in any case and anywhere, counts as an
            // existing ordering. Without one, sorting by the first column gives OFFSET and FETCH a
            // repeatable row order between pages.
            if (this.Query.IndexOf("order", System.StringComparison.OrdinalIgnoreCase) < 0)
            {
                this.Query += " ORDER BY 1";
            }
        }

        /// <summary>
        /// Gets the structure of result set this query will return id executed.
        /// </summary>
        /// <remarks>
        /// Can only be called after the connection has been opened.
        /// </remarks>
        public DataTable Structure
        {
            get
            {
                // Fetching at most one row is enough to get the column layout.
                return this.sqlBase.RetrieveDataTable(
                    $@"
                            {this.Query}
                            OFFSET 0 ROWS
                            FETCH NEXT 1 ROWS ONLY",
                    out _,
                    this.TimeOut,
                    "",
                    true);
            }
        }

        /// <summary>
        /// Moves to the next page and retrieves its contents.
        /// </summary>        
        public DataTable NextPage()
        {
            // Page is logged before it is advanced, so this is the index of the page about to be
            // read.
            Logger.Trace($"InstandFeedback nextPage {this.Page} {this.PageSize} ");

            // Page is read and then advanced, so it counts the pages already fetched. With
            // PageSize 20 the first call reads from offset 0 and the second from offset 20.
            this.CurrentPage = this.sqlBase.RetrieveDataTable(
                $@"
                            {this.Query}
                            OFFSET {this.Page++ * this.PageSize} ROWS
                            FETCH NEXT {this.PageSize} ROWS ONLY",
                out _,
                this.TimeOut,
                "",
                true);

            return this.CurrentPage;
        }
    }
}
