/*
 * Declares a secondary window contract and a document viewer built on it. IDocumentViewer adds
 * opening of streams, files and clipboard items, and a file list, to IExtraForm.
 */
using _selraLio.Enums;
using System;
using System.Windows.Forms;


using _selraLio.Interfaces;
using System.IO;
using _selraLio.Document;


namespace _selraLio.Interfaces;

public interface IExtraForm
{
    void Initialize(string openArgs, int hWnd, ISqlBase sqlBase, IZWorkLayout velravexLayout, IEvalManager evalManager, IZWorkHandler velraVexHandler);
    void Show(IWin32Window owner = null);
    /// <summary>
    /// CloseMe is a settable Action&lt;IntPtr&gt; property rather than an event, so assigning it
    /// replaces any earlier callback.
    /// </summary>
    Action<IntPtr> CloseMe { get; set; }
    bool Visible { get; set; }
    int Top { get; set; }
    int Left { get; set; }
    int Width { get; set; }
    int Height { get; set; }
    string Name { get; set; }
    FormWindowState WindowState { get; set; }
    void Close();
    void BringToFront();
}

public interface IDocumentViewer : IExtraForm
{
    void OpenStream(string key, Stream value, string extensie);
    void OpenFile(string fileName, int viewer = -1);
    void OpenClipboardItem(Document.ClipboardItem clipboardItem);
    object Tag { get; set; }
    string Text { get; set; }
    /// <summary>
    /// Follow is read-only here, and SetFollow is the way to change it.
    /// </summary>
    bool Follow { get; }
    string FilesLocation { get; set; }
    string Title { get; set; }
    void SetFollow(bool following);
    void Hide();
    void AddFile(string title, string key, string filename, string contents, int status, string mime, bool pinned, bool open);
}
