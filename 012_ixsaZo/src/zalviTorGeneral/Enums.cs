namespace _zalviTorGeneral
{
    /// <summary>
    /// The viewer a clipboard item opens in (ClipboardItem.Viewer, IDocumentViewer.OpenFile); -1
    /// leaves the choice to the file's extension.
    /// </summary>
    public enum DocumentViewerMode
    {
        RichEdit = 1,
        Internet = 2,
        GridView = 3,
        Excel = 4
    }

    /// <summary>
    /// Status of a KEI attachment (tkattachment.statusid): 10 is sent, as the queries that count
    /// unsent attachments ("statusid &lt;&gt; 10") read it.
    /// </summary>
    public enum AttachStatus
    {
        Verzonden = 10,
        Afgekeurd = 11,
        Fout = 12
    }
}
