using System;
using System.Collections.Generic;

namespace _selraLio._ixsaZoInterfaces
{
    /// <summary>
    /// A hosted html view whose elements are reached as IComHtmlElement.
    /// </summary>
    public interface IComWebView
    {
        List<IComHtmlElement> GetElementsWithIDStartsWith(String idStart);
    }
}
