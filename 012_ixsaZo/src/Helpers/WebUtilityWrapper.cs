using System.Net;

namespace _ixsaZo.Helpers
{
    /// <summary>
    /// HTML encoding for the text the document modules put into their pages.
    /// </summary>
    public static class WebUtilityWrapper
    {
        /// <summary>
        /// The text with &lt;, &gt;, &amp; and quotes as HTML entities; null gives null.
        /// </summary>
        public static string HtmlEncode(string text) => WebUtility.HtmlEncode(text);
    }
}
