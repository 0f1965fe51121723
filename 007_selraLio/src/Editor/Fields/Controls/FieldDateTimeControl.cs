/*
 * Edits a FieldDateTime with a DateTimePicker, showing the time only when HasTime is set. A value
 * outside the picker's range is replaced by the current time, both for display and for the initial
 * text.
 */
using System;
using System.Windows.Forms;

namespace _selraLio.Editor.Fields.Controls
{
    public class FieldDateTimeControl : FieldControl<DateTimePicker, FieldDateTime>, IFieldControl
    {
        public FieldDateTimeControl(ModelDescriptor model, FieldDateTime field) : base(model, field, true)
        {
            // DateTimePicker rejects values outside MinDate and MaxDate, and a default DateTime
            // lies below MinDate. The field itself keeps its value, because the ValueChanged
            // handler is attached only after this.
            if (field.Value < InternalControl.MinDate || field.Value > InternalControl.MaxDate)
                InternalControl.Value = DateTime.Now;
            else
                InternalControl.Value = field.Value;

            InternalControl.Format = DateTimePickerFormat.Custom;

            if (field.HasTime)
                InternalControl.CustomFormat = "dd MMMM yyyy HH:mm";
            else
                InternalControl.CustomFormat = "dd MMMM yyyy";

            // The picked value goes to the field as formatted text, so the string carries no
            // seconds.
            InternalControl.ValueChanged += (sender, e) => SetFieldValue(ValueToString(InternalControl.Value));
        }

        internal override string FieldValueString
        {
            get
            {
                var val = Field.Value;
                // This uses the same range guard as the constructor, so an out-of-range value is
                // shown as now.
                if (val < InternalControl.MinDate || val > InternalControl.MaxDate)
                    return ValueToString(DateTime.Now);
                else
                    return ValueToString(val);
            }
            set
            {
                Field.Value = value.ParseDateTime(Field.HasTime);
            }
        }

        internal override string ValueToString(object value)
        {
            if (value is DateTime)
            {
                // No culture is passed, so month names follow the current culture.
                if (Field.HasTime)
                    return ((DateTime)value).ToString("dd MMMM yyyy HH:mm");
                else
                    return ((DateTime)value).ToString("dd MMMM yyyy");
            }
            else
                return string.Empty;
        }
    }
}
