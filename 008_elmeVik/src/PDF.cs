/*
 * Wraps an EO.Pdf document for building, editing and reading PDFs: HTML or images become PDFs, and
 * existing files can be split, merged, reordered, rotated, overwritten with masking text,
 * form-filled and signed. Text extraction and page-to-bitmap export go through PDFBox running on
 * IKVM, fed with bytes from ToArray. The HTML converters set options on the static HtmlToPdf
 * class, which every conversion shares. FromHtml and HtmlToPDFDetailed therefore set those options
 * before converting and reset them in finally blocks. Most instance operations work on one-based
 * page numbers and check them against PageCount before touching the document.
 */
using EO.Pdf;
using EO.Pdf.Acm;
using EO.Pdf.Contents;
using EO.Pdf.Drawing;
using _elmeVik.pdfObjects;
using HtmlAgilityPack;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using java.awt.image;
using org.apache.pdfbox.pdmodel;
using org.apache.pdfbox.pdmodel.common.filespecification;
using org.apache.pdfbox.util;
using RazorTemplates.Core;
using System.Linq;
using System.Reflection;

namespace _elmeVik
{
	public class PDF
	{
		/// <summary>
		/// The wrapped document; Merge and Insert swap in a new instance instead of changing this
		/// one.
		/// </summary>
		private PdfDocument PdfDocument { get; set; }

		/// <summary>
		/// The converter's output area as it was at type load, so HtmlToPDFDetailed can restore it
		/// after applying custom margins.
		/// </summary>
		private static RectangleF DefaultMargins;

		static PDF()
		{
			// This runs before any conversion changes the output area, so it captures the library
			// default.
			DefaultMargins = HtmlToPdf.Options.OutputArea;
			HtmlToPdf.MaxConcurrentTaskCount = 40;

		}


		public PDF()
		{
			Logger.Trace("PDF.Constructor()");
			PdfDocument = new PdfDocument();
		}

		public PDF(Stream pdfStream)
		{
			Logger.Trace("Pdf.Constructor(stream)");
			// Rewinds first so that a stream which has already been read or written can still be
			// loaded; the stream must be seekable.
			pdfStream.Seek(0, SeekOrigin.Begin);
			PdfDocument = new PdfDocument(pdfStream);
		}

		private PDF(PdfDocument pdfDocument)
		{
			Logger.Trace("PDF.Constructor(pdfDocument)");
			PdfDocument = pdfDocument;
		}

		public PDF Clone()
		{
			Logger.Trace("Pdf.Clone()");
			// Locks on the document instance, as ToArray and ExtractRange do, so these three calls
			// do not run at the same time on one document.
			lock (PdfDocument)
			{
				return new PDF(PdfDocument.Clone());
			}
		}

		/// <summary>
		/// Swaps two one-based pages by copying the page list, exchanging the two entries and
		/// re-adding every page in the new order, for example Swap(1,3) on pages A,B,C gives C,B,A.
		/// </summary>
		public void Swap(int indexA, int indexB)
		{
			Logger.Trace("PDF.Swap({0},{1})", indexA, indexB);
			if (indexA < 1 || indexA > PageCount)
				throw new ArgumentException(String.Format("FromPage {0} is out of range", indexA));

			if (indexB > PageCount)
				throw new ArgumentException(String.Format("ToPage {0} is out of range", indexB));

			var pages = PdfDocument.Pages.ToList();

			var swapPage = pages[indexA - 1];
			pages[indexA - 1] = pages[indexB - 1];
			pages[indexB - 1] = swapPage;

			PdfDocument.Pages.Clear();

			foreach (var page in pages)
            {
				PdfDocument.Pages.Add(page);
            }
		}

		/// <summary>
		/// Masks text by writing one '#' per character of each block's Text on the block's page.
		/// Blocks are sorted by StartPage and collected into one text layer per page; the layer is
		/// attached when the page changes and once more after the loop. For example, blocks on
		/// pages 2, 2 and 5 give one layer with two strings on page 2 and one layer on page 5.
		/// </summary>
		public void OverWrite(List<CensorBlock> censorBlocks)
		{
			int index = 0;
			PdfTextLayer layer = new PdfTextLayer();
			
			foreach (var censorBlock in censorBlocks.OrderBy(x => x.StartPage))
			{
				if (index != censorBlock.StartPage)
				{
					// Index is 0 only before the first block, so there is no earlier layer to
					// attach yet.
					if (index != 0)
					{

						var p = PdfDocument.Pages[index - 1];
						p.Contents.Add(layer);
						layer = new PdfTextLayer();
					}
					index = censorBlock.StartPage;

					var pdfPage = PdfDocument.Pages[index - 1];
					var contents = ReadContents(pdfPage.Contents);

				}
				// The start corner is used only when it lies before the end on both axes; start
				// (10,20), end (50,40) gives offset (10,20), while start (50,20), end (10,40)
				// gives (10,40).
				var pdfTextContent = new PdfTextContent(new string('#', censorBlock.Text.Length)) { PositionMode = PdfTextPositionMode.Offset };
				if (censorBlock.StartX < censorBlock.EndX && censorBlock.StartY < censorBlock.EndY)
				{
					pdfTextContent.Offset = new PdfPoint((float)censorBlock.StartX, (float)censorBlock.StartY);
				}
				else
				{
					pdfTextContent.Offset = new PdfPoint((float)censorBlock.EndX, (float)censorBlock.EndY);
				}

				layer.Contents.Add(pdfTextContent);

			}

			// Attaches the layer of the last page seen, which the loop itself never reaches.
			if (index != 0)
			{

				var p = PdfDocument.Pages[index - 1];
				p.Contents.Add(layer);
				layer = new PdfTextLayer();
			}
		}

		/// <summary>
		/// Flattens a content tree depth-first, keeping only leaf contents in document order.
		/// </summary>
		private List<PdfContent> ReadContents(PdfContentCollection contents)
		{
			List<PdfContent> list = new List<PdfContent>();
			foreach (var content in contents)
			{
				if (content.HasChildren)
				{
					list.AddRange(ReadContents(content.Contents));
				}
				else
				{
					list.Add(content);
				}
			}
			return list;
		}


		public byte[] ToArray()
		{
			Logger.Trace("Pdf.ToArray()");
			// The document is written into a fresh memory stream under the same lock as Clone, and
			// the filled buffer is returned.
			using (var stream = new MemoryStream())
			{
				stream.Seek(0, SeekOrigin.Begin);
				lock (PdfDocument)
				{
					PdfDocument.Save(stream);
				}
				return stream.ToArray();
			}
		}

		/// <summary>
		/// SaveMethod is cast straight to PdfStandard, so 0 and 1 mean whatever those enum values
		/// are; SaveAsPDFA passes 1.
		/// </summary>
		public void Save(string fileName, int saveMethod = 0)
		{
			Logger.Trace("PDF.Save({0},{1})", fileName, saveMethod);
			PdfDocument.Standard = (PdfStandard)saveMethod;
			PdfDocument.Save(fileName);
		}

		public void SaveAsPDFA(string fileName)
		{
			Logger.Trace("PDF.SaveAsPDFA({0})", fileName);
			Save(fileName, 1);
		}

		public int PageCount
		{
			get { return PdfDocument.Pages.Count; }
		}


		/// <summary>
		/// Converts HTML with the shared HtmlToPdf options, stamps optional letterhead images onto
		/// pages and rebuilds HTML input elements as real form fields.
		/// </summary>
		static PDF FromHtml(string html, string letterHeadFirstPagePath = null, string letterHeadOtherPagesPath = null)
		{
			Logger.Trace("PDF.FromHtml(html,letterheadfirstapage)");
			Image letterHeadFirstPage = null;
			Image letterHeadOtherPages = null;
			try
			{
				var doc = new HtmlAgilityPack.HtmlDocument() { OptionWriteEmptyNodes = true };
				doc.LoadHtml(html);
				var inputs = doc.DocumentNode.SelectNodes("//input");
				if (inputs != null && inputs.Count > 0)
				{

					// Every input gets an id when it has none, so each converted element can be
					// matched back by ID to its source node and that node's type attribute.
					foreach (var i in inputs)
					{
						if (i.Id.Trim().Length == 0)
						{
							i.SetAttributeValue("id", Guid.NewGuid().ToString("N"));
						}
					}
					using (StringWriter sw = new StringWriter())
					{
						doc.Save(sw);
						html = sw.ToString();
					}

				}

				// A letterhead file that cannot be read or is not a valid image leaves that
				// letterhead null, and conversion goes on without it.
				if (!String.IsNullOrEmpty(letterHeadFirstPagePath))
				{
					try
					{
						using (var strm = new FileStream(letterHeadFirstPagePath, FileMode.Open, FileAccess.Read))
						{

							var ms = new MemoryStream();
							strm.CopyTo(ms);
							letterHeadFirstPage = Image.FromStream(ms);
							strm?.Close();
						}
					}
					catch (OutOfMemoryException)
					{
						letterHeadFirstPage = null;
					}
					catch (IOException)
					{
						letterHeadFirstPage = null;
					}
				}
				if (!String.IsNullOrEmpty(letterHeadOtherPagesPath))
				{
					try
					{
						using (var strm = new FileStream(letterHeadOtherPagesPath, FileMode.Open, FileAccess.Read))
						{
							var ms = new MemoryStream();
							strm.CopyTo(ms);
							letterHeadOtherPages = Image.FromStream(ms);
							strm?.Close();
						}
					}
					catch (OutOfMemoryException)
					{
						letterHeadOtherPages = null;
					}
					catch (IOException)
					{
						letterHeadOtherPages = null;
					}
				}
				// The callback records the document's page count the first time it runs and adds
				// letterheads only while the count still equals that value. The first page gets
				// the first-page image and every later page gets the other image.
				int pageCount = 0;
				HtmlToPdf.Options.BeforeRenderPage = (s, e) =>
				{

					if (pageCount == 0 || pageCount == e.Page.Document.Pages.Count)
					{
						pageCount = e.Page.Document.Pages.Count;

						if (e.Page.Index == 0 && letterHeadFirstPage != null || e.Page.Index > 0 && letterHeadOtherPages != null)
						{
							// Create an image content.
							var imageContent = new PdfImageContent(new PdfImage(e.Page.Index == 0 ? letterHeadFirstPage : letterHeadOtherPages));

							imageContent.GfxMatrix.Translate(0, 0);
							imageContent.AutoScale();
							// Add the content.
							e.Page.Contents.Add(imageContent);
						}
					}
				};

                PdfDocument pdfDocument = new PdfDocument();
                var result = HtmlToPdf.ConvertHtml(html, pdfDocument);
				// Clears the converter's stored result; the finally block clears it again on every
				// exit path.
				HtmlToPdf.ClearResult();


				#region ExtraDetails
				//add check boxes
				var elements = result.HtmlDocument.GetElementsByTagName("INPUT");
				int ck = 0;
				foreach (var element in elements)
				{
					var b = new AcmBlock(new AcmContent[] { });
					b.Style.Left = element.Location.X;
					b.Style.Top = element.Location.Y;
					b.Style.Width = element.Size.Width;
					b.Style.Height = element.Size.Height;
					b.Style.BackgroundColor = Color.White;
					AcmField field = null;
					// An input without a type attribute counts as text; other types such as hidden
					// or submit match no case and get no field.
					switch (inputs.First(i => i.Id == element.ID).GetAttributeValue("type", "text").ToLower())
					{
						case "text":
							field = new AcmTextBox();
								((AcmTextBox)field).Style.Width = element.Size.Width;
							((AcmTextBox)field).Style.Height = element.Size.Height;
							field.Name = element.Name ?? element.ID;
							field.Value = element.Value;
							break;
						case "checkbox":
							field = new AcmCheckBox() { Style = { Width = element.Size.Width, Height = element.Size.Height } }; ;
							// Checkbox names get a running suffix, for example "agree:0" and
							// "agree:1", so checkboxes sharing a name stay distinct; this is the
							// label:number form FillPdfForm describes.
							field.Name = (element.Name ?? element.ID) + ":" + (ck++).ToString();
							// Shifts the white block a tenth of a unit left for checkboxes only,
							// and the same shift is used in RenderExtraFields.
							b.Style.Left = b.Style.Left - 0.1f;
							((AcmCheckBox)field).Style.Border = new AcmBorder(new AcmLineInfo(Color.Black, 0.01f));
							((AcmCheckBox)field).Checked = element.Value.Equals("on");
							break;
						case "radio":
							field = new AcmRadioButton();
							((AcmRadioButton)field).Style.Width = element.Size.Width;
							((AcmRadioButton)field).Style.Height = element.Size.Height;
							field.Name = element.Name ?? element.ID;
							field.Value = element.Value;
							break;
						default: break;
					}
					if (field != null)
					{
						b.Children.Add(field);
						// Each field is rendered directly onto the page where the HTML element
						// ended up, inside a white block at the element's position and size.
						var render2 = new AcmRender(element.Location.Page, 0f, new AcmPageLayout[]
						{
						new AcmPageLayout(new AcmPadding())
						});
						render2.Render(new AcmContent[] { b });
					}
				}
				#endregion


				return new PDF(pdfDocument);
			}
			finally
			{
				// The callback captures this call's images and counter, so it is removed before
				// the images are disposed and the shared options are left clean.
				HtmlToPdf.Options.BeforeRenderPage = null;
				letterHeadFirstPage?.Dispose();
				letterHeadOtherPages?.Dispose();
				HtmlToPdf.ClearResult();

			}
		}

		/// <summary>
		/// Renders fields to the pdf-document 
		/// </summary>
		/// <param name="fields"></param>
		public void RenderExtraFields(List<PdfFieldInfo> fields)
		{
			// Adds a text box or checkbox for each entry whose name is not already a form field;
			// f.Page is a zero-based index into Pages.
			Logger.Trace("Pdf.RendeExtraFields(fields)");
			foreach (var f in fields)
			{
				// GetFields is rebuilt for each entry, so fields added earlier in this loop are
				// also seen when later names are checked.
				if (!GetFields().ContainsKey(f.Name))
				{
					var b = new AcmBlock(new AcmContent[] { });
					b.Style.Left = f.Left;
					b.Style.Top = f.Top;
					b.Style.Width = f.Width;
					b.Style.Height = f.Height;
					b.Style.BackgroundColor = Color.White;
					AcmField field = null;
					switch (f.Type)
					{
						case PdfFieldType.TextBox:
							field = new AcmTextBox();
							((AcmTextBox)field).Style.Width = f.Width;
							((AcmTextBox)field).Style.Height = f.Height;
							field.Name = f.Name;
							field.Value = f.Value;
							((AcmTextBox)field).Style.FontName = f.FontName;
							break;
						case PdfFieldType.CheckBox:
							field = new AcmCheckBox();
							((AcmCheckBox)field).Style.Width = f.Width;
							((AcmCheckBox)field).Style.Height = f.Height;
							field.Name = f.Name;
							b.Style.Left = b.Style.Left - 0.1f;
							((AcmCheckBox)field).Style.Border = new AcmBorder(new AcmLineInfo(Color.Black, 0.01f));
							((AcmCheckBox)field).Checked = f.Value.Equals("on");

							break;
						default: break;
					}
					if (field != null)
					{
						b.Children.Add(field);
						var render2 = new AcmRender(PdfDocument.Pages[f.Page], 0f, new AcmPageLayout[]
						{
						new AcmPageLayout(new AcmPadding())
						});
						render2.Render(new AcmContent[] { b });
					}
				}
			}
		}


		public static PDF FromImage(Stream imageStream)
		{
			Logger.Trace("PDF.FromImage(imageStream)");
			// Each frame of a multi-frame image, such as a multi-page TIFF, becomes its own page
			// with the image scaled to fit.
			using (var img = Image.FromStream(imageStream))
			{

				int framecount = img.GetFrameCount(System.Drawing.Imaging.FrameDimension.Page);
				PdfDocument doc = new PdfDocument();

				for (int i = 0; i < framecount; i++)
				{
					img.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, i);

					// Create an image content.
					var imageContent = new PdfImageContent(new PdfImage(img));

					imageContent.GfxMatrix.Translate(0, 0);
					imageContent.AutoScale();

					var pdfPage = doc.Pages.Add();

					// Add the content.
					pdfPage.Contents.Add(imageContent);
				}

				return new PDF(doc);

			}
		}


		/// <summary>
		/// Text fields take val.ToString(), checkbox fields need a bool and throw
		/// InvalidCastException on anything else, and other field types are left unchanged.
		/// </summary>
		static void SetField(PdfField field, object val)
		{
			Logger.Trace("PDF.SetField(Field,val)");
			if (field is PdfTextField)
			{
				field.Value = val.ToString();
			}
			else if (field is PdfCheckBoxField)
			{
				((PdfCheckBoxField)field).Checked = (bool)val;
			}
		}

		/// <summary>
		/// Builds a name-to-field map of the whole form. Top-level name clashes are resolved by
		/// adding underscores, so three fields named "x" become "x", "_x" and "__x". Generic fields
		/// are only containers; their children are added through ExtractFields.
		/// </summary>
		Dictionary<string, PdfField> GetFields(Dictionary<string, PdfField> fields = null)
		{
			Logger.Trace("PDF.GetFields(fields)");
			if (fields == null)
			{
				fields = new Dictionary<string, PdfField>();

			}
			foreach (var f in PdfDocument.Fields)
			{
				if (f is PdfGenericField)
				{
					ExtractFields(f.Children, fields);
				}
				else
				{
					var n = f.Name;
					while (fields.ContainsKey(n))
					{
						n = "_" + n;
					}
					fields.Add(n, f);
				}


			}
			return fields;
		}

		/// <summary>
		/// Child fields are keyed by full name, and an unnamed child is keyed by its parent's full
		/// name plus its index, such as "group_2". Dictionary.Add throws if a key is already
		/// present.
		/// </summary>
		private void ExtractFields(PdfFieldCollection fields, Dictionary<string, PdfField> dict)
		{
			Logger.Trace("PDF.ExtractFields(Fields,dict)");

			for (var i = 0; i < fields.Count; i++)
			{
				var f = fields[i];
				if (f is PdfGenericField)
				{
					ExtractFields(f.Children, dict);
				}
				else if (f.Name != null)
				{
					dict.Add(f.FullName, f);
				}
				else
				{
					if (f.Name == null)
					{
						dict.Add(f.Parent.FullName + "_" + i.ToString(), f);
					}
				}
			}
		}

		/// <summary>
		///  loads the pdf form and fills the fields,the field names in the pdf contains the label and some number separated by :
		///  </summary> <param name="data"></param>
		/// 
		private void FillPdfForm(Dictionary<string, object> data)
		{
			Logger.Trace("PDF.FillPdfForm(data)");
			// Keys in data must match GetFields keys exactly, including any underscore prefixes or
			// ":n" suffixes; unknown keys are ignored.
			var fields = GetFields();
			foreach (var name in data.Keys)
			{
				if (fields.ContainsKey(name))
				{
					SetField(fields[name], data[name]);
				}
			}
		}

		public PDF ExtractPage(int pageNumber)
		{
			Logger.Trace("PDF.ExtractPage({0})", pageNumber);
			if (pageNumber < 1 || pageNumber > PageCount)
				throw new ArgumentException(String.Format("Pagenumber {0} is out of range", pageNumber));

			return ExtractRange(pageNumber, pageNumber);
		}

		/// <summary>
		/// Returns a new PDF holding copies of the one-based range; Clone takes a zero-based start
		/// and a count, so pages 3 to 5 become Clone(2, 3).
		/// </summary>
		public PDF ExtractRange(int fromPage, int toPage)
		{
			Logger.Trace("PDF.ExtractRange({0},{1})", fromPage, toPage);
			if (fromPage < 1 || fromPage > PageCount)
				throw new ArgumentException(String.Format("FromPage {0} is out of range", fromPage));

			if (toPage < fromPage || toPage > PageCount)
				throw new ArgumentException(String.Format("ToPage {0} is out of range", toPage));

			lock (PdfDocument)
			{
				return new PDF(PdfDocument.Clone(fromPage - 1, toPage - fromPage + 1));
			}
		}

		public void Merge(PDF pdfToAdd)
		{
			Logger.Trace("PDF.Merge(pdfToAdd)");
			// Appends pdfToAdd's pages after this document's pages and replaces the wrapped
			// document with the merged result.
			this.PdfDocument = PdfDocument.Merge(this.PdfDocument, pdfToAdd.PdfDocument);
		}


		/// <summary>
		/// Inserts the other document after page fromPage: with 5 pages and fromPage 2 the result
		/// is pages 1-2, the inserted pages, then 3-5. When fromPage is the last page, the second
		/// merge is skipped and the pages are just appended.
		/// </summary>
		public void Insert(PDF pdfToInsert, int fromPage)
		{
			Logger.Trace("PDF.Insert(pdfToInsert,{0})", fromPage);
			if (fromPage < 1 || fromPage > PageCount)
				throw new ArgumentException(String.Format("FromPage {0} is out of range", fromPage));

			PDF part1 = new PDF();
			part1 = ExtractRange(1, fromPage);
			part1.PdfDocument = PdfDocument.Merge(part1.PdfDocument, pdfToInsert.PdfDocument);
			if (fromPage < this.PdfDocument.Pages.Count)
				part1.PdfDocument = PdfDocument.Merge(part1.PdfDocument, ExtractRange(fromPage + 1, this.PdfDocument.Pages.Count).PdfDocument);

			this.PdfDocument = part1.PdfDocument;
		}

		public void Rotate(int clockwiseDegrees)
		{
			Logger.Trace("PDF.Rotate({0})", clockwiseDegrees);
			foreach (var p in PdfDocument.Pages)
			{
				// Page indexes are zero-based, which is what the two-argument overload expects.
				Rotate(clockwiseDegrees, p.Index);
			}
		}

		/// <summary>
		/// Rotates one page by turning its content with a matrix and moving it back into view. Page
		/// sizes are in inches, and 72 turns them into PDF points; an 8.268-inch-wide A4 page moves
		/// by about 595 points. For 90 and 270 degrees, width and height are swapped so the page
		/// becomes landscape or portrait.
		/// </summary>
		public void Rotate(int clockwiseDegrees, int pageNumber)
		{
			PdfMatrix m = new PdfMatrix();
			var p = PdfDocument.Pages[pageNumber];
			switch (clockwiseDegrees)
			{
				case 90:
					{
						m.Rotate(270);
						m.Translate(p.Size.Width * -72f, 0f);
						p.Size = new PdfSize(p.Size.Height, p.Size.Width);
						break;
					}
				case 180:
					{
						m.Rotate(180);
						m.Translate(p.Size.Width * -72f, p.Size.Height * -72f);
						break;
					}
				case 270:
					{
						m.Rotate(90);
						m.Translate(0f, p.Size.Height * -72f);
						p.Size = new PdfSize(p.Size.Height, p.Size.Width);
						break;
					}
				// Only 90, 180 and 270 are handled; 0, 360 and negative angles throw.
				default:
					throw new ArgumentException(
					String.Format("Unimplemented rotation of {0} degrees.", clockwiseDegrees));
			}
			p.Transform(m);
		}

		public string ExtractText(int fromPage, int toPage)
		{
			Logger.Trace("PDF.ExtractText({0},{1})", fromPage, toPage);

			if (fromPage < 1 || fromPage > PageCount)
				throw new ArgumentException(String.Format("FromPage {0} is out of range", fromPage));

			if (toPage < fromPage || toPage > PageCount)
				throw new ArgumentException(String.Format("ToPage {0} is out of range", toPage));

			PDDocument doc = null;
			try
			{
				// The range is copied into a separate byte array and loaded by PDFBox through an
				// IKVM stream wrapper, and PDFTextStripper returns its text as one string.
				using (var mstream = new MemoryStream(ExtractRange(fromPage, toPage).ToArray()))
				{
					using (java.io.InputStream ist = new ikvm.io.InputStreamWrapper(mstream))
					{
						doc = PDDocument.load(ist);
						var stripper = new PDFTextStripper();
						return stripper.getText(doc);
					}
				}
			}
			finally
			{
				// The PDFBox document holds native and Java resources, so it is closed even when
				// loading or extraction throws.
				if (doc != null)
				{
					doc.close();
				}
			}

		}



		public static byte[] HtmlToPDF(string html, string letterHeadFirstPagePath = null, string letterHeadOtherPagesPath = null)
		{
			Logger.Trace("PDF.HtmlToPdf(html,letterHeadFirstPagePath)");
			return FromHtml(html, letterHeadFirstPagePath, letterHeadOtherPagesPath).ToArray();
		}

		/// <summary>
		/// Sets shared converter options for page number start, header, footer, A4 size and
		/// margins, then converts HTML to PDF bytes. The finally block resets header, footer,
		/// output area and callbacks for later calls.
		/// </summary>
		public static byte[] HtmlToPDFDetailed(string html, string header = "", string footer = "", Margins? margins = null, bool landscape = false, int numberOfTiles = 1, int startNum = 1, string letterHeadFirstPagePath = null, string letterHeadOtherPagesPath = null, string headerFirstPage = "", string footerFirstPage = "")
		{
			Logger.Trace("PDF.HtmlToPDFDetailed(html, header,footer)");
			HtmlToPdf.Options.FirstPageNumber = startNum;

			if (!String.IsNullOrWhiteSpace(header))
				HtmlToPdf.Options.HeaderHtmlFormat = header;

			if (!String.IsNullOrWhiteSpace(footer))
				HtmlToPdf.Options.FooterHtmlFormat = footer;

			HtmlToPdf.Options.RetrieveNodeText = false;


			// NumberOfTiles multiplies only the width; two portrait tiles give a page 16.536
			// inches wide and 11.693 high.
			if (landscape == false)
			{
				//A4 pdf paper format
				HtmlToPdf.Options.PageSize = new SizeF(8.268f * (float)numberOfTiles, 11.693f);
			}
			else
			{
				//A4 pdf paper format
				HtmlToPdf.Options.PageSize = new SizeF(11.693f * (float)numberOfTiles, 8.268f);

			}
			if (margins != null)
			{
				// Margins are in millimetres and divided by 25.4 to get inches; on portrait A4
				// with 20 mm left and right margins, the output width is 8.268 - 0.787 - 0.787,
				// about 6.693 inches.
				HtmlToPdf.Options.OutputArea = new RectangleF((float)margins.Value.Left / 25.4f, (float)margins.Value.Top / 25.4f, HtmlToPdf.Options.PageSize.Width - (float)margins.Value.Left / 25.4f - (float)margins.Value.Right / 25.4f, HtmlToPdf.Options.PageSize.Height - (float)margins.Value.Top / 25.4f - (float)margins.Value.Bottom / 25.4f);
			}
			try
			{

				var pdf = FromHtml(html, letterHeadFirstPagePath, letterHeadOtherPagesPath);

                // A separate first-page header or footer needs two conversions. The first
                // conversion gives the total page count, which is put into the first-page
                // templates along with page number 1. The second conversion is used only for its
                // first page, and pages 2 onward come from the first conversion.
                if (!String.IsNullOrEmpty(headerFirstPage) || !String.IsNullOrEmpty(footerFirstPage))
                {
                    if (!String.IsNullOrEmpty(headerFirstPage))
                    {
                        // use numbering from main PDF
                        headerFirstPage =
                            Regex.Replace(
                            Regex.Replace(headerFirstPage, @"{page_number}", "1", RegexOptions.IgnoreCase), 
                            @"{total_pages}", pdf.PageCount.ToString(), RegexOptions.IgnoreCase);

                        HtmlToPdf.Options.HeaderHtmlFormat = headerFirstPage;
                    }
                    if (!String.IsNullOrEmpty(footerFirstPage))
                    {
                        footerFirstPage = 
                            Regex.Replace(
                            Regex.Replace(footerFirstPage, @"{page_number}", "1", RegexOptions.IgnoreCase), 
                            @"{total_pages}", pdf.PageCount.ToString(), RegexOptions.IgnoreCase);

                        HtmlToPdf.Options.FooterHtmlFormat = footerFirstPage;
                    }
                    // render the pdf again but this time we know what the total page count will be (total_pages)
                    // and we use the header & footer configured for the first page only
                    var singlePage = FromHtml(html, letterHeadFirstPagePath, letterHeadOtherPagesPath);
                    // get the first page only
                    singlePage = singlePage.ExtractPage(1);
                    if (pdf.PageCount > 1)
                    {
                        // now take all the other pages from the original pdf because those have correct rendering
                        singlePage.Merge(pdf.ExtractRange(2, pdf.PageCount));
                    }

                    pdf = singlePage;
                }


                return pdf.ToArray();
			}
			finally
			{
                // These options are shared by all conversions, so they are reset after each call,
                // whether it succeeds or fails.
                HtmlToPdf.Options.HeaderHtmlFormat = "";
                HtmlToPdf.Options.FooterHtmlFormat = "";
                HtmlToPdf.Options.OutputArea = DefaultMargins;
				HtmlToPdf.Options.AfterRenderPage = null;
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
		}


		public static string ExtractText(Stream str, int startPage = -1, int endPage = -1)
		{
			Logger.Trace("Pdf.ExtractText(str, {0}, {1}", startPage, endPage);
			PDF file = new PDF(str);
			// Start and end page here are zero-based, with -1 meaning the first or last page;
			// startPage 0 and endPage 2 extract pages 1 to 3.
			return file.ExtractText((startPage >= 0 ? startPage + 1 : 1), (endPage >= 0 ? endPage + 1 : file.PageCount));
		}

		/// <summary>
		/// ExtractText(path,startPage,endPage);
		/// Extracts text from an pdf file. 
		/// </summary>
		/// <param name="path">Filepath</param>
		/// <param name="startPage">Begin extraction at page</param>
		/// <param name="endPage">End extraction at page</param>
		/// <returns>The extracted text is returned as plain text in a string.</returns>
		public static string ExtractText(string path, int startPage = -1, int endPage = -1)
		{
			Logger.Trace("Pdf.ExtractText({0},{1},{2})", path, startPage, endPage);
			using (FileStream str = new FileStream(path, FileMode.Open, FileAccess.Read))
			{
				return ExtractText(str, startPage, endPage);
			}
		}

		/// <summary>
		/// PDF.ToImage (path,outputPrefix, pageNumbers);
		/// Saves each pagenumber in the PDF-document as an image (.bmp).
		/// </summary>
		/// <param name="path">File path</param>
		/// <param name="outputPrefix">Prefix of the created images</param>
		/// <param name="pageNumbers">Only ceratin pages requested. Further, each image will be labeled with the corresponding page number.</param>
		public static void ToImage(string path, string outputPrefix, params int[] pageNumbers)
		{
			Logger.Trace("Pdf.ToImage({0},{1}, pageNumbers)", path, outputPrefix);
			// Page numbers here are zero-based PDFBox indexes, and with none given every page is
			// exported; each bitmap is named prefix plus index, so page 1 becomes "out0.bmp".
			PDDocument doc = PDDocument.load(path);
			try
			{
			org.apache.pdfbox.pdmodel.PDDocumentCatalog docCatalog = doc.getDocumentCatalog();
			java.util.List pages = docCatalog.getAllPages();

			if (pageNumbers.Length == 0)
			{
				pageNumbers = new int[pages.size()];
				for (int i = 0; i < pages.size(); i++)
				{
					pageNumbers[i] = i;
				}
			}

			foreach (int i in pageNumbers)
			{
				PDPage page = (PDPage)pages.get(i);
				// Each page is rendered by PDFBox and converted to a System.Drawing bitmap through
				// IKVM before saving.
				java.awt.image.BufferedImage bufferedImage = page.convertToImage(12, 96);
				using (System.Drawing.Bitmap bmp = bufferedImage.getBitmap())
				{
					bmp.Save(outputPrefix + i.ToString() + ".bmp");
				}
			}
			}
			finally
			{
				doc.close();
			}
		}

		public static byte[] FillPdfForm(Stream pdfStream, Dictionary<string, object> data)
		{
			Logger.Trace("Pdf.FillPdfForm(stream,data)");
			// Loads the stream, fills the matching fields and returns the whole filled document as
			// bytes; the input stream is left unchanged.
			var pdf = new PDF(pdfStream);
			pdf.FillPdfForm(data);
			return pdf.ToArray();
		}


		public static Dictionary<string, PdfFieldValue> ExtractPdfForm(Stream pdfStream)
		{
			Logger.Trace("Pdf.ExtractPdfFOrm(stream)");
			var pdf = new PDF(pdfStream);
			// Uses the same keys as GetFields, so duplicate or nested names keep their underscore
			// or full-name form.
			return pdf.GetFields().ToDictionary(kv => kv.Key, kv => (PdfFieldValue)kv.Value);

		}


		/// <summary>
		/// Writes each requested one-based page to its own file, prefix plus page number plus
		/// ".pdf", such as "part3.pdf". With no page numbers every page is written, and
		/// out-of-range numbers are skipped silently.
		/// </summary>
		public static void ExtractPages(Stream pdfStream, string outputPrefix, params int[] pageNumbers)
		{
			Logger.Trace("Pdf.ExtractPages(stream, {0}, PageNumbers)", outputPrefix);
			PDF pdf = new PDF(pdfStream);
			if (pageNumbers == null || pageNumbers.Length == 0)
			{
				pageNumbers = new int[pdf.PageCount];
				for (int i = 0; i < pdf.PageCount; i++)
				{
					pageNumbers[i] = i + 1;
				}
			}
			foreach (var p in pageNumbers)
			{
				if (p <= 0 || p > pdf.PageCount)
				{
					continue;
				}
				pdf.ExtractPage(p).Save(String.Format("{0}{1}.pdf", outputPrefix, p));
			}

		}


		public static byte[] MergePages(params Stream[] pdfPages)
		{
			Logger.Trace("Pdf.MergePages(pdfPages)");
			// Starts from an empty document and appends each stream's pages in argument order; a
			// null or empty argument list gives the bytes of an empty document.
			PDF pdf = new PDF();
			if (pdfPages != null)
			{

				foreach (var f in pdfPages)
				{
					pdf.Merge(new PDF(f));
				}
			}
			return pdf.ToArray();
		}


		public static byte[] SignPdf(byte[] pdf, string certificateName, string reason, string location, string contactInfo)
		{
			Logger.Trace("Pdf.SignPdf()");
			// The certificate is looked up by name, and reason, location and contact info are set
			// on the signer before it signs the given PDF bytes.
			var s = new PdfSigner(new Certificate(certificateName).X509Certificate)
			{
				Reason = reason,
				Location = location,
				ContactInfo = contactInfo
			};
			return s.Sign(pdf);
		}


		/// <summary>
		/// Page margins in whole millimetres, converted to inches in HtmlToPDFDetailed.
		/// </summary>
		public struct Margins
		{
			public Margins(int top, int left, int right, int bottom)
			{
				this.Top = top;
				this.Left = left;
				this.Right = right;
				this.Bottom = bottom;
			}

			public int Top;
			public int Left;
			public int Right;
			public int Bottom;
		}

		/// <summary>
		/// Describes one field for RenderExtraFields: Page is a zero-based page index, position and
		/// size are in the same units as AcmBlock styles, and FontName is used only for text boxes.
		/// </summary>
		public struct PdfFieldInfo
		{
			public string Name { get; set; }
			public string Value { get; set; }
			public PdfFieldType Type { get; set; }
			public int Page { get; set; }
			public float Left { get; set; }
			public float Top { get; set; }
			public float Width { get; set; }
			public float Height { get; set; }
			public string FontName { get; set; }
		}

		public enum PdfFieldType
		{
			TextBox = 0,
			CheckBox = 1
		}
	}
}
