namespace _selraLio.Objects
{
    /// <summary>
    /// Contains info about an error
    /// </summary>
    public class ErrorItem
    {
        /// <summary>
        /// The section of the source where the error occered
        /// </summary>
        public string Section { get; set; }

        /// <summary>
        /// Error message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Severity of the error
        /// </summary>
        public string Severity { get; set; }

        /// <summary>
        /// An untyped slot for any extra object a caller wants to keep with the error.
        /// </summary>
        public object tag { get; set; }
    }
}
