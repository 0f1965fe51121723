/*
 * A field whose Value is a list of rows of type T, with a template Field<T> describing one item.
 * The read-only HTML turns dictionary rows into a table, with header cells taken from the first
 * row's keys.
 */
using _selraLio.Editor.Fields.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace _selraLio.Editor.Fields
{
    [Serializable]
    public class FieldList<T> : Field<List<T>>
    {
        public Field<T> Field { get; set; }

        public string Icon { get; set; }
        public string IconSelected { get; set; }
        public List<string> RowClasses { get; set; } = new List<string>();

        public FieldList(Field<T> field)
        {
            Field = field;
            // Parent is marked JsonIgnore, so this back-reference stays out of the JSON.
            if (field is FieldObject fieldObject) fieldObject.Parent = this;
        }

        public override IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return new FieldListControl<T>(desc, this);
        }

        public override string GetReadonlyHtml(string gridStyle)
        {
            var html = new StringBuilder("<div "+gridStyle+"><table style='width:100%'>");
            // Value must be non-null here, because Select on a null list throws.
            foreach(var x in Value.Select((value, index) => new { value, index}))
            { 
                // Primitive items add nothing to the table.
                if (x.value.GetType().IsPrimitive)
                {
                    //items are primitives
                }
                else if (x.value is Dictionary<string,object>)
                {
                    // The header is written only when the first item is a dictionary, using that
                    // row's keys. The cells of each later row follow that row's own key order.
                    if(x.index==0)
                    {
                        html.Append("<tr>");
                        foreach (var kv in x.value as Dictionary<string,object>)
                            html.Append("<th>" +WebUtility.HtmlEncode(kv.Key)+ "</th>");
                        html.Append("</tr>");
                    }
                    html.Append("<tr>");
                    foreach (var kv in x.value as Dictionary<string, object>)
                    {
                        // A null cell formats to an empty string, so it renders as an empty cell.
                        html.Append(string.Format("<td>{0}</td>",WebUtility.HtmlEncode(string.Format("{0}", kv.Value)) ));
                    }
                    html.Append("</tr>");
                }
            }
            html.Append("</table></div>");
            return html.ToString();
        }
    }
}
