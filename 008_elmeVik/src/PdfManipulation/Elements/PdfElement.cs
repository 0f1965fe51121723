/*
 * Describes positioned items of a PDF template and turns each into EO.Pdf ACM content. ApplySource
 * fills an element from one data value. Render builds a block placed at the element's coordinates,
 * and each subclass adds its own text box or text to that block.
 */
using System;
using EO.Pdf.Acm;

namespace _elmeVik.PdfManipulation.Elements
{
    public abstract class PdfElement
    {
        /// <summary>
        /// The type name with "Pdf" removed, e.g. PdfLabel gives "Label".
        /// </summary>
        public string TypeName => GetType().Name.Replace("Pdf", "");
        public string Descriptor { get; set; }
        public int Page { get; set; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public string Source { get; set; }

        public abstract void ApplySource(string value);

        /// <summary>
        /// Top adds Page times 11.69, the page height PdfTemplate.Render sets, with Page counted
        /// from 0. For example, Page 2 with Y 1.5 gives a Top of 24.88, two page heights down.
        /// </summary>
        public virtual AcmContent Render()
        {
            Logger.Trace("PdfElement.Render()");

            return new AcmBlock()
            {
                Style = {Top = (Y + Page * 11.69f), Left = X}
            };
        }
    }

    public class PdfInput : PdfElement
    {
        public string Name { get; set; }
        public string Value { get; set; }

        public override void ApplySource(string value)
        {
            Logger.Trace("PdfInput.ApplySource()");
            Value = value;
        }

        public override AcmContent Render()
        {
            Logger.Trace("PdfInput.Rener()");

            // This cast relies on the base Render returning an AcmBlock.
            var parent = (AcmBlock) base.Render();
            var children = parent.Children;

            var txt = new AcmTextBox()
            {
                Name = Name,
                Text = Value,
                Value = Value
            };
            children.Add(txt);

            return parent;
        }
    }

    public class PdfLabel : PdfElement
    {
        public string Text { get; set; }
        public override void ApplySource(string value)
        {
            Text = value;
        }

        public string FontName { get; set; } = "Arial";
        public float FontSize { get; set; } = 12;

        /// <summary>
        /// FontName and FontSize default to Arial 12 unless set. Text stays null until ApplySource
        /// runs.
        /// </summary>
        public override AcmContent Render()
        {
            var txt = new AcmText(Text)
            {
                Style =
                {
                    OffsetY = -0.055f,
                    Width = Width,
                    FontName = FontName,
                    FontSize = FontSize,
                    Padding = new AcmPadding(0)
                }
            };

            var parent = (AcmBlock)base.Render();
            parent.Children.Add(txt);

            return parent;
        }


    }
}
