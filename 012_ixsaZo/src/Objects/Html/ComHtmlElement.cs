/*
 * Wraps a Windows Forms WebBrowser HtmlElement behind IComHtmlElement, passing text, HTML, style
 * and attribute access through to it and adding layout helpers. Value is the central piece: with
 * GetAttribute, SetAttribute and StringToBoolean it turns checkbox states, and image inputs whose
 * file name ends in a digit, into plain strings. Parent, Children and GetElementsByTag wrap
 * related elements in new ComHtmlElement objects that carry the same ParentComWebView.
 * SetValueAsRadio relies on that view to find the other members of a radio group by id prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _selraLio._ixsaZoInterfaces;

namespace _ixsaZo.Objects.Html
{
    public class ComHtmlElement : IComHtmlElement
    {
        /// <summary>
        /// May hold null, which IsNothing reports; the InnerHtml setter and the offset walks check
        /// for it, while the other members use it directly.
        /// </summary>
        public HtmlElement Element { get; private set;}
        public String TagName { get => Element.TagName; }
        public String Id { get => Element.Id; }
        public String Class
        {
            get
            {
                // The WebBrowser DOM exposes the class attribute under the name className, so
                // "class" would not be found here.
                return Element.GetAttribute("className");
            }
            set
            {
                Element.SetAttribute("className", value);
            }
        }
        public String Style
        {
            get
            {
                return Element.Style;
            }
            set
            {
                Element.Style = value;
            }
        }

        /// <summary>
        /// Compares in lower case, so "TRUE" and "On" count as true; null and any token not listed
        /// give false.
        /// </summary>
        private bool StringToBoolean(string str)
        {
            switch (str?.ToLower())
            {
                case "waar":
                case "true":
                case "on":
                case "checked":
                case "1":
                    return true;
                default:
                    return false;
            }
        }
        public String Value
        {
            get
            { 
                // Each branch returns a string, so callers see checkbox state as "true" or "false"
                // rather than as a bool.
                switch(TagName.ToLower())
                {
                    case "checkbox":
                        {
                            if (StringToBoolean(GetAttribute("checked")))
                            {
                                return "true";
                            }
                            return "false";
                        }
                    case "input":
                        {
                            string src = GetAttribute("src");
                            // Example: src "img/flag1.png" gives the file name "flag1", whose last
                            // character '1' is a digit, so the image itself carries the value.
                            if (GetAttribute("type").ToLower() == "image" && Char.IsNumber(System.IO.Path.GetFileNameWithoutExtension(src).LastOrDefault()))
                            {
                                // Returns only that last digit as a one-character string, "1" in
                                // the example.
                                return new string(System.IO.Path.GetFileNameWithoutExtension(src).LastOrDefault(), 1);
                            }
                            if (GetAttribute("type").ToLower() == "checkbox")
                            {
                                if (StringToBoolean(GetAttribute("checked")?.ToLower()))
                                {
                                    return "true";
                                }
                                return "false";
                            }
                            // Inputs that are neither digit-suffixed images nor checkboxes use
                            // their plain value attribute.
                            return GetAttribute("value");
                        }
                    default:
                        {
                            return GetAttribute("value");
                        }
                }
            }
            set
            {
                switch (TagName.ToLower())
                {
                    case "checkbox": 
                        {
                            SetAttribute("checked", value);
                            break;
                        }
                    case "input":
                        {
                            string src = GetAttribute("src");
                            if (GetAttribute("type").ToLower() == "image" && Char.IsNumber(System.IO.Path.GetFileNameWithoutExtension(src).LastOrDefault()))
                            {
                                // Index of the last character before the extension: for
                                // "img/flag1.png", 13 - 4 - 1 = 8, which is the '1'.
                                int i = src.Length - System.IO.Path.GetExtension(src).Length - 1;
                                var chars = src.ToArray();
                                // "true" and "false" map to '1' and '0' regardless of case, and
                                // null counts as false.
                                if(value != null && value.Equals("true", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    chars[i] = '1';
                                }
                                else if(value == null || value.Equals("false", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    chars[i] = '0';
                                }
                                else
                                {
                                    // Any other value puts its first character into the slot, so
                                    // "7" turns "img/flag1.png" into "img/flag7.png".
                                    chars[i] = value[0];
                                }
                                SetAttribute("src", new string(chars));
                            }
                            else if (GetAttribute("type").ToLower() == "checkbox")
                            {
                                // The same truthy tokens as the getter select "true"; anything
                                // else passes null for checked.
                                if (StringToBoolean(value))
                                {
                                    SetAttribute("checked", "true");
                                }
                                else
                                {
                                    SetAttribute("checked", null);
                                }
                            }
                            else
                            {
                                SetAttribute("value", value);
                            }
                            break;
                        }
                    default:
                        {
                            SetAttribute("value", value);
                            break;
                        }
                }
            }
        }
        public String InnerText
        {
            get
            {
                return Element.InnerText;
            }
            set
            {
                Element.InnerText = value;
            }
        }
        public String OuterText
        {
            get
            {
                return Element.OuterText;
            }
            set
            {
                Element.OuterText = value;
            }   
        }
        public String InnerHtml
        {
            get
            {
                return Element.InnerHtml;
            }
            set
            {
                if (Element != null)
                {
                    Element.InnerHtml = value;
                }
            }
        }
        public String OuterHtml
        {
            get
            {
                return Element.OuterHtml;
            }
            set
            {
                Element.OuterHtml = value;
            }
        }

        /// <summary>
        /// Builds a new wrapper on every read, so two reads are never the same object even for the
        /// same node.
        /// </summary>
        public IComHtmlElement Parent { get => new ComHtmlElement(Element.Parent, ParentComWebView); }

        /// <summary>
        /// Returns a fresh list of new wrappers on each read; changing the list does not change the
        /// DOM.
        /// </summary>
        public List<IComHtmlElement> Children { get => Element.Children.Cast<HtmlElement>().Select(x=> new ComHtmlElement(x, ParentComWebView)).ToList<IComHtmlElement>(); }
        public IComWebView ParentComWebView { get; set; }

        public ComHtmlElement(HtmlElement element, IComWebView parent)
        {
            Element = element;
            ParentComWebView = parent;
        }

        public string GetAttribute(string name) => Element.GetAttribute(name);
        public void SetAttribute(string name, String value) => Element.SetAttribute(name, value);
        public void ScrollIntoView(bool alignTop) => Element.ScrollIntoView(alignTop);

        /// <summary>
        /// Matches descendants with the given tag name, wrapped with the same ParentComWebView.
        /// </summary>
        public List<IComHtmlElement> GetElementsByTag(String tag) => Element.GetElementsByTagName(tag).Cast<HtmlElement>().Select(x => new ComHtmlElement(x, ParentComWebView)).ToList<IComHtmlElement>();

        public void SetStyle(String style)
        {
            Element.Style = style;
        }
        /// <summary>
        /// Unless canSwitchOff is set, the call is refused with "false" when the group, the id
        /// prefix or the parent view is missing. It is also refused when the value is false and the
        /// group has more than one member, so one member stays selected.
        /// </summary>
        public String SetValueAsRadio(String value, String radioGroup, bool canSwitchOff = false)
        {
            if (!canSwitchOff)
            {
                if (String.IsNullOrEmpty(radioGroup) || String.IsNullOrEmpty(Id) || !Id.StartsWith(radioGroup, StringComparison.CurrentCultureIgnoreCase) || ParentComWebView == null)
                {
                    return "false";
                }
                if(!StringToBoolean(value) && ParentComWebView.GetElementsWithIDStartsWith(radioGroup).Count > 1)
                { 
                    return "false"; 
                }
            }
            // Goes through the Value setter, so checkboxes and digit images are handled the same
            // way here.
            Value = value;
            // Turns off every other element whose id starts with the group prefix; the exact,
            // case-sensitive Id match keeps this element on.
            ParentComWebView.GetElementsWithIDStartsWith(radioGroup).Cast<IComHtmlElement>().Where(e => !e.Id.Equals(Id)).ToList().ForEach(e => e.Value = "false");
            // On success, echoes the value it was given.
            return value;
        }
        public void Focus()
        {
            Element.Focus();
        }
        public bool IsNothing { get => Element == null; }

        /// <summary>
        /// Adds each Left along the OffsetParent chain to get a document-level X: an element 10 px
        /// inside a parent at 30 px gives 40.
        /// </summary>
        public int GetXOffset()
        {
            var retValue = 0;
            var x = Element;
            while (x != null)
            {
                retValue += x.OffsetRectangle.Left;
                x = x.OffsetParent;
            }
            return retValue;
        }
        public int Height()
        {
            return Element.OffsetRectangle.Height;
        }
        /// <summary>
        /// Full scrollable content height, unlike Height, which gives the rendered box; a larger
        /// result means the content overflows.
        /// </summary>
        public int HeightNeeded()
        {
            return Element.ScrollRectangle.Height;
        }
        /// <summary>
        /// Lists ids from this element outward along the same chain as GetYOffset, each followed by
        /// a space.
        /// </summary>
        public string GetYoffsetNames()
        {
            String xx = "";
            var x = Element;
            while (x != null)
            {
                xx += x.Id +" ";
                x = x.OffsetParent;
            }
            return xx;
        }
        /// <summary>
        /// Same walk as GetXOffset, but adds Top values to get the document-level Y.
        /// </summary>
        public int GetYOffset()
        {
            var retValue = 0;
            var x = Element;
            while (x != null)
            {
                retValue += x.OffsetRectangle.Top;
                x = x.OffsetParent;
            }
            return retValue;
        }

    }
}
