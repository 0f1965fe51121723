/*
 * Defines the contract for an embedded rich-text editor built on the DevExpress RichEdit API, and
 * for the paragraph, range and style views it hands out. The editor exposes Paragraphs, Ranges and
 * Styles as lists. A paragraph links to its Range, a range links back to its Paragraph and to a
 * Style, and a style wraps a DevExpress CharacterStyle. Text goes in and out through the Load,
 * Save, GetText and Convert members, which take an Enums.TextFormat where format matters, and the
 * editor is given an IZWorkHandler through SetListener.
 */
using _selraLio;
using DevExpress.XtraRichEdit.API.Native;
using System;
using System.Collections.Generic;

namespace _selraLio.Interfaces;

public interface IComEditor
{
    bool AutoSize { get; set; }
    bool Bold { get; set; }
    int CusorPosition { get; }
    string DefaultFontName { get; set; }
    float DefaultFontSize { get; set; }
    bool Italic { get; set; }
    string Language { get; set; }
    int MinimumHeight { get; set; }
    /// <summary>
    /// The list properties have getters only, so callers cannot replace a list, but they can still
    /// change its contents through the returned List reference.
    /// </summary>
    List<IComEditorParagraph> Paragraphs { get; }
    List<String> ParagraphStyles { get; }
    Dictionary<string, object> PrintSettings { get; set; }
    List<IComEditorRange> Ranges { get; }
    bool ReadOnly { get; set; }
    string RibbonBackgroundColor { get; set; }
    string RibbonFontName { get; set; }
    float RibbonFontSize { get; set; }
    bool RibbonMinimized { get; set; }
    bool SpellCheck { get; set; }
    List<IComEditorStyle> Styles { get; }
    bool Underline { get; set; }
    int Zoom { get; set; }
    bool Modified { get; set; }

    int PageIndex { get; }

    int PageCount { get; }

    /// <summary>
    /// Exposes the underlying DevExpress Document, which reaches editing features this interface
    /// does not cover.
    /// </summary>
    DevExpress.XtraRichEdit.API.Native.Document Document { get; }

    void AddBarItem(object item);
    string GetSelectedText();
    void AddMenuManager(object ribbonControl);
    IComEditorStyle AddStyle(String name);
    IComEditorRange AppendAsRange(string text, Enums.TextFormat format);
    void ExecuteCommand(int commandId);
    string GetGUID();
    object GetHostedControl();
    List<string> GetInstalledLanguages();
    IComEditorRange GetRange(String name);
    ComString GetText(Enums.TextFormat format);
    void SetSelectedText(string text);
    /// <summary>
    /// LoadEncryptedFile and SaveEncryptedFile take the same path, password and format arguments,
    /// and the two zip archive members likewise share path and password, with the save side also
    /// taking documentFileName.
    /// </summary>
    void LoadEncryptedFile(string path, string password, Enums.TextFormat format);
    void LoadFile(string path);
    void LoadInMemoryFile(ComInMemoryFile file);
    void LoadSpellingDictionaries(string path);
    void LoadText(string text, Enums.TextFormat format);
    void LoadZipArchive(string zipArchivePath, string password);
    void Resize(int width, int height);
    void SaveEncryptedFile(string path, string password, Enums.TextFormat format);
    void SaveFile(string path);
    void SaveZipArchive(string zipArchivePath, string password, string documentFileName);
    void SetHtmlExternalSourcePath(string path);
    void SetListener(IZWorkHandler listener);
    void Convert(Enums.TextFormat format);
    void PrintDocument(bool dialog);
    void ShowMenu(int menus = -1);
    /// <summary>
    /// Dispose is declared here rather than inherited from IDisposable, so a variable typed as
    /// IComEditor cannot be used in a using statement and callers must call Dispose themselves.
    /// </summary>
    void Dispose();
}
public interface IComEditorParagraph
{
    IComEditorRange Range { get; }
    bool InParagraph(int position);
    int Index { get; }
    bool IsInList { get; }
    int ListIndex { get; set; }
    int ListLevel { get; set; }
    int OutlineLevel { get; set; }
    string Alignment { get; set; }
    /// <summary>
    /// BackColor is an int here, while IComEditorStyle holds its colours as strings.
    /// </summary>
    int BackColor { get; set; }
    string ParagraphStyle { get; set; }
}

public interface IComEditorRange
{
    string Text { get; set; }
    int Start { get; set; }
    int End { get; set; }
    bool Bold { get; set; }
    bool Italic { get; set; }
    bool Underline { get; set; }
    IComEditorParagraph Paragraph { get; }
    IComEditorStyle Style { get; set; }
    string Name { get; set; }
    bool Protected { get; set; }
}
/// <summary>
/// Style toevoegingen
/// </summary>
public interface IComEditorStyle
{
    CharacterStyle Style { get; }
    string Name { get; set; }
    string FontName { get; set; }
    float FontSize { get; set; }
    string ForeColor { get; set; }
    string BackColor { get; set; }
    bool Bold { get; set; }
    bool Italic { get; set; }
    bool Underline { get; set; }
}
