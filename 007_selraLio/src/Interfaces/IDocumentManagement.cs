/*
 * Declares document operations that return strings built from ids or arguments, merge a document
 * file with either a DataTable or a field dictionary into a MemoryStream, and store a file record
 * through SaveAsDmBestand.
 */
using _selraLio.Document;
using _selraLio.Enums;
using _selraLio.General;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using static System.Windows.Forms.AxHost;

namespace _selraLio.Interfaces;

public interface IDocumentManagement
{
    string Make2ShowDocuments(int breakAfter = 0, bool leren = false, string ids = "", bool deel = true, bool altijdsynchroon = false);

    string Make2showDocuments(string marked, string OpenArgs);
    string MakePaperClips(string paperClipIds);

    MemoryStream MergeDocument(string documentFilePath, DataTable mergeData);
    MemoryStream MergeDocument(string documentFilePath, Dictionary<string, object> mergeFieldDictionary);

    /// <summary>
    /// SaveAsDmBestand returns two ints as one Tuple and gives text back through the out
    /// errorDescription, and its trailing nullable documentTemplate and mergeData default to null.
    /// </summary>
    Tuple<int, int> SaveAsDmBestand(int bestandid, string referentie, int bron, string identificatie, DateTime docDatum, string inArchief,
          Dictionary<string, object> cdVeldenDmBestand, Dictionary<string, object> cdVeldenDmDocument,
          out string errorDescription, string content = "", string aansturing = "", bool getAndSaveOCR = false, string? documentTemplate = null, DataTable? mergeData = null);
}
