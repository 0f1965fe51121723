using System;
using System.Collections.Generic;

namespace _selraLio._ixsaZoInterfaces
{
    /// <summary>
    /// One element of a hosted html page, as scripts and the handler's events see it (implemented
    /// by _ixsaZo.Objects.Html.ComHtmlElement).
    /// </summary>
    public interface IComHtmlElement
    {
        String TagName { get; }
        String Id { get; }
        String Class { get; set; }
        String Style { get; set; }
        String Value { get; set; }
        String InnerText { get; set; }
        String OuterText { get; set; }
        String InnerHtml { get; set; }
        String OuterHtml { get; set; }
        IComHtmlElement Parent { get; }
        List<IComHtmlElement> Children { get; }
        IComWebView ParentComWebView { get; set; }
        bool IsNothing { get; }

        string GetAttribute(string name);
        void SetAttribute(string name, String value);
        void ScrollIntoView(bool alignTop);
        List<IComHtmlElement> GetElementsByTag(String tag);
        void SetStyle(String style);
        String SetValueAsRadio(String value, String radioGroup, bool canSwitchOff = false);
        void Focus();
        int GetXOffset();
        int Height();
        int HeightNeeded();
        string GetYoffsetNames();
        int GetYOffset();
    }
}
