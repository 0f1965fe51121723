using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace _selraLio.Editor.Fields.Controls
{
    /// <summary>
    /// Form field containing a list: one grid row per item. A list of objects gets one column per
    /// field of its FieldObject (keyed by the field's ID), a list of plain values one column.
    /// </summary>
    public class FieldListControl<T> : FieldControl<DataGridView, FieldList<T>>, IFieldControl
    {
        public FieldListControl(ModelDescriptor model, FieldList<T> field) : base(model, field, true)
        {
            InternalControl.AllowUserToAddRows = !field.ReadOnly;
            InternalControl.AllowUserToDeleteRows = !field.ReadOnly;

            var itemFields = (field.Field as FieldObject)?.Fields;
            if (itemFields != null)
                itemFields.ForEach(f => InternalControl.Columns.Add(f.ID, f.Name));
            else
                InternalControl.Columns.Add("Value", field.Field?.Name ?? field.Name);

            SetValue(field.Value);

            // The whole list is written back after each edited or removed row.
            InternalControl.CellEndEdit += (sender, e) => SetFieldValue(ValueToString(ReadRows()));
            InternalControl.UserDeletedRow += (sender, e) => SetFieldValue(ValueToString(ReadRows()));
        }

        public override void SetValue(object obj)
        {
            InternalControl.Rows.Clear();
            if (!(obj is List<T> items))
                return;

            foreach (var item in items)
            {
                if (item is IDictionary<string, object> dict)
                    InternalControl.Rows.Add(InternalControl.Columns.Cast<DataGridViewColumn>().Select(c => dict.ContainsKey(c.Name) ? dict[c.Name] : null).ToArray());
                else
                    InternalControl.Rows.Add(item);
            }
        }

        List<T> ReadRows()
        {
            var items = new List<T>();
            foreach (DataGridViewRow row in InternalControl.Rows)
            {
                if (row.IsNewRow)
                    continue;

                if (typeof(IDictionary<string, object>).IsAssignableFrom(typeof(T)))
                {
                    var item = (IDictionary<string, object>)Activator.CreateInstance<T>();
                    foreach (DataGridViewColumn c in InternalControl.Columns)
                        item[c.Name] = row.Cells[c.Index].Value;
                    items.Add((T)item);
                }
                else
                {
                    var value = row.Cells[0].Value;
                    items.Add(value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T)));
                }
            }
            return items;
        }

        /// <summary>
        /// The list as JSON, the form in which SetFieldValue hands it on.
        /// </summary>
        internal override string FieldValueString { get => ValueToString(Field.Value); set => Field.Value = JsonConvert.DeserializeObject<List<T>>(value); }

        internal override string ValueToString(object value)
        {
            return value is List<T> ? JsonConvert.SerializeObject(value) : string.Empty;
        }
    }
}
