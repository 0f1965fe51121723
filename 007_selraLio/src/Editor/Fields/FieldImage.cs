/*
 * A string field edited with FieldImageControl, whose read-only view is an img tag pointing at
 * ImagePath, HTML-encoded, rather than at Value.
 */
using _selraLio.Editor.Fields.Controls;
using System;
using System.Net;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldImage : Field<string>
    {
        public string ImagePath { get; set; }

        public override IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return new FieldImageControl(desc, this);
        }

        public override string GetReadonlyHtml(string gridStyle)
        {
            return "<div "+gridStyle+"><img src='"+WebUtility.HtmlEncode(ImagePath)+"'></div>";
        }
    }
}
