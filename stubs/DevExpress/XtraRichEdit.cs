// Stand-in for DevExpress.XtraRichEdit (DevExpress is not served): the rich-text document engine is a renderer, a plain text document here.
using System.ComponentModel;

namespace DevExpress.XtraRichEdit.API.Native
{
	public class CharacterStyle { }

	public class Document { }
}

namespace DevExpress.XtraRichEdit.UI
{
	public class RichEditBarController : Component { }
}
