using System.Net;

namespace _selraLio
{
    /// <summary>
    /// Text made safe for the html pages the eval modules build: hands on to System.Net.WebUtility.
    /// </summary>
    public static class WebUtilityWrapper
    {
        /// <summary>
        /// The text with &lt;, &gt;, &amp; and quotes as html entities; null gives null.
        /// </summary>
        public static string HtmlEncode(string value) => WebUtility.HtmlEncode(value);
    }
}
