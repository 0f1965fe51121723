// Stand-in for DevExpress RichEdit (DevExpress is not served), the members 012 ixsaZo's mail code calls: a document server
// filled with HTML and read as text, and the text of an attached document (.docx, .odt) read into a rich edit control.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.XtraRichEdit
{
	public partial class RichEditDocumentServer
	{
		/// <summary>Set: the document becomes the HTML's paragraphs.</summary>
		public string HtmlText
		{
			set => LoadDocument(new MemoryStream(Encoding.UTF8.GetBytes(value ?? "")), DocumentFormat.Html);
		}

		public string Text => Document.Text;
	}

	public partial class RichEditControl
	{
		/// <summary>
		/// The document's text: .docx (OpenXml), HTML and plain text through RichEditDocumentServer, OpenDocument from
		/// its content.xml; binary .doc can't be read here.
		/// </summary>
		public void LoadDocument(Stream stream, DocumentFormat format)
		{
			if (format == DocumentFormat.OpenDocument)
			{
				using (var zip = new ZipArchive(stream, ZipArchiveMode.Read, true))
				using (var reader = new StreamReader(zip.GetEntry("content.xml").Open()))
				{
					string xml = Regex.Replace(reader.ReadToEnd(), @"</text:(p|h)>|<text:line-break/>", "\n");
					Text = WebUtility.HtmlDecode(Regex.Replace(xml, "<[^>]*>", "")).Trim('\n');
				}
				return;
			}
			if (format == DocumentFormat.Doc)
				throw new NotSupportedException("This stand-in can't read binary .doc documents.");
			using (var server = new RichEditDocumentServer())
			{
				server.LoadDocument(stream, format);
				Text = server.Text;
			}
		}
	}
}
