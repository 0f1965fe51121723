using _selraLio.Editor.Fields.Controls;
using System.Net;

namespace _selraLio.Editor.Fields
{
    /// <summary>
    /// The editor half of Field: the WinForms control and the read-only HTML of a field. Field
    /// types with an editor of their own override these.
    /// </summary>
    public partial class Field<T>
    {
        /// <summary>
        /// A field type without an editor of its own has no WinForms control.
        /// </summary>
        public virtual IFieldControl GetUserControl(ModelDescriptor desc)
        {
            return null;
        }

        /// <summary>
        /// The value as read-only text, the way FieldString shows it.
        /// </summary>
        public virtual string GetReadonlyHtml(string gridStyle)
        {
            return "<div " + gridStyle + "><input type='text' value='" + WebUtility.HtmlEncode(string.Format("{0}", Value)) + "' style='width:100%'></div>";
        }
    }
}
