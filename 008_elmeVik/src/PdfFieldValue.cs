using System;

namespace _elmeVik
{
	/// <summary>
	/// Holds one form field value together with its declared type.
	/// </summary>
	public class PdfFieldValue
	{
		public string FieldName { get; set; }
		public Type Type { get; set; }
		public object Value { get; set; }

		public PdfFieldValue (string name, Type type, object value)
		{
			Logger.Trace("PdfFieldValue({0},type,value)", name);
			FieldName = name;
			Type = type;
			Value = value;
		}

		/// <summary>
		/// These conversions unbox Value directly. A runtime type other than the target throws
		/// InvalidCastException.
		/// </summary>
		public static implicit operator Boolean(PdfFieldValue value)
		{
			return (Boolean)value.Value;
		}

		public static implicit operator String(PdfFieldValue value)
		{
			return (String)value.Value;
		}

		public static implicit operator Double(PdfFieldValue value)
		{
			return (Double)value.Value;
		}

		/// <summary>
		/// A form field's value: a checkbox gives its Checked state as a Boolean, any other field its text.
		/// </summary>
		public static explicit operator PdfFieldValue(EO.Pdf.PdfField field)
		{
			if (field is EO.Pdf.PdfCheckBoxField checkBox)
				return new PdfFieldValue(field.FullName, typeof(Boolean), checkBox.Checked);
			return new PdfFieldValue(field.FullName, typeof(String), field.Value);
		}
	}

}
