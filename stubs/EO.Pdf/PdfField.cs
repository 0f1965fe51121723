// Stand-in for EO.Pdf (not served): the form fields of a PdfDocument, handed on to PDFsharp's AcroForm fields.
using System.Collections;
using System.Collections.Generic;
using PdfSharp.Pdf;
using Forms = PdfSharp.Pdf.AcroForms;

namespace EO.Pdf
{
    public class PdfField
    {
        internal PdfField(Forms.PdfAcroField inner, PdfField parent)
        {
            Inner = inner;
            Parent = parent;
        }

        internal Forms.PdfAcroField Inner { get; }

        internal static PdfField Wrap(Forms.PdfAcroField field, PdfField parent)
        {
            switch (field)
            {
                case Forms.PdfTextField _: return new PdfTextField(field, parent);
                case Forms.PdfCheckBoxField _: return new PdfCheckBoxField(field, parent);
                case Forms.PdfGenericField _ when field.HasKids: return new PdfGenericField(field, parent);
                default: return new PdfField(field, parent);
            }
        }

        public PdfField Parent { get; }

        /// <summary>The field's own (partial) name, null for an unnamed child.</summary>
        public string Name
        {
            get
            {
                var name = Inner.Elements.GetString(Forms.PdfAcroField.Keys.T);
                return string.IsNullOrEmpty(name) ? null : name;
            }
        }

        /// <summary>The names from the top level field down to this one, joined by dots.</summary>
        public string FullName
        {
            get
            {
                var parentName = Parent?.FullName;
                if (Name == null)
                    return parentName;
                return string.IsNullOrEmpty(parentName) ? Name : parentName + "." + Name;
            }
        }

        public virtual string Value
        {
            get
            {
                var value = Inner.Elements.GetValue(Forms.PdfAcroField.Keys.V);
                switch (value)
                {
                    case null: return null;
                    case PdfString s: return s.Value;
                    case PdfName n: return n.Value.TrimStart('/');
                    default: return value.ToString();
                }
            }
            set
            {
                Inner.Elements.SetString(Forms.PdfAcroField.Keys.V, value ?? "");
            }
        }

        public PdfFieldCollection Children
        {
            get
            {
                var list = new List<PdfField>();
                if (Inner.HasKids)
                {
                    var kids = Inner.Fields;
                    for (int i = 0; i < kids.Count; i++)
                        list.Add(Wrap(kids[i], this));
                }
                return new PdfFieldCollection(list);
            }
        }
    }

    public class PdfTextField : PdfField
    {
        internal PdfTextField(Forms.PdfAcroField inner, PdfField parent) : base(inner, parent)
        {
        }

        public override string Value
        {
            get => ((Forms.PdfTextField)Inner).Text;
            set => ((Forms.PdfTextField)Inner).Text = value ?? "";
        }
    }

    public class PdfCheckBoxField : PdfField
    {
        internal PdfCheckBoxField(Forms.PdfAcroField inner, PdfField parent) : base(inner, parent)
        {
        }

        public bool Checked
        {
            get => ((Forms.PdfCheckBoxField)Inner).Checked;
            set => ((Forms.PdfCheckBoxField)Inner).Checked = value;
        }
    }

    /// <summary>A field without a type of its own that only groups its children.</summary>
    public class PdfGenericField : PdfField
    {
        internal PdfGenericField(Forms.PdfAcroField inner, PdfField parent) : base(inner, parent)
        {
        }
    }

    public class PdfFieldCollection : IEnumerable<PdfField>
    {
        private readonly List<PdfField> _fields;

        internal PdfFieldCollection(List<PdfField> fields)
        {
            _fields = fields;
        }

        public int Count => _fields.Count;

        public PdfField this[int index] => _fields[index];

        public IEnumerator<PdfField> GetEnumerator() => _fields.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
