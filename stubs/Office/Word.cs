// Stand-in for Word's interop types (Microsoft.Office.Interop.Word): a document is a list of
// blocks, each a run of text (possibly a bookmark) or a table whose cells hold blocks in turn.
// Ranges and the selection point at blocks; positions count characters as Word does, a cell
// ending with the end-of-cell mark. Documents are saved in this stand-in's own plain XML.
// Only the members the add-in calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat { wdFormatDocument = 0, wdFormatDocumentDefault = 16 }
    public enum WdSaveOptions { wdDoNotSaveChanges = 0, wdPromptToSaveChanges = -2, wdSaveChanges = -1 }
    public enum WdAutoFitBehavior { wdAutoFitFixed = 0, wdAutoFitContent = 1, wdAutoFitWindow = 2 }

    /// <summary>A run of text; Signet is the name of the bookmark that covers it, or null.</summary>
    public class Texte
    {
        public string Valeur;
        public string Signet;
    }

    /// <summary>The body of a document, a header, a footer or a cell: blocks in order.</summary>
    public class Conteneur
    {
        public readonly List<object> Blocs = new List<object>();
        internal virtual Conteneur Parent { get { return null; } }
        internal Document Document { get { Conteneur c = this; while (c.Parent != null) c = c.Parent; return c as Document; } }

        internal IEnumerable<Table> TablesDirectes { get { return Blocs.OfType<Table>(); } }
        internal virtual int Fin { get { return 0; } }
        internal string TexteContenu()
        {
            var sb = new StringBuilder();
            foreach (object b in Blocs)
            {
                if (b is Texte) sb.Append(((Texte)b).Valeur);
                else foreach (Row r in ((Table)b).lignes) { foreach (Cell c in r.cellules) sb.Append(c.Range.Text); sb.Append("\r\a"); }
            }
            return sb.ToString();
        }
        internal void Inserer(int index, object bloc)
        {
            Blocs.Insert(index, bloc);
            Table t = bloc as Table;
            if (t != null) t.parent = this;
            if (Document != null) Document.Version++;
        }
    }

    public class Application
    {
        public Documents Documents { get; private set; }
        public Application() { Documents = new Documents(this); }
        public Document ActiveDocument
        {
            get
            {
                if (Documents.liste.Count == 0) throw new InvalidOperationException("Aucun document n'est ouvert.");
                return Documents.liste[Documents.liste.Count - 1];
            }
        }
        public Window ActiveWindow { get { return ActiveDocument.ActiveWindow; } }
    }

    public class Documents : IEnumerable
    {
        internal readonly List<Document> liste = new List<Document>();
        private int compteur;
        public Application Application { get; private set; }
        internal Documents(Application application) { Application = application; }
        public int Count { get { return liste.Count; } }
        public IEnumerator GetEnumerator() { return liste.GetEnumerator(); }

        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            // Template, NewTemplate, DocumentType and Visible are ignored in this stub; Word
            // honours them.
            var doc = new Document(this, "Document" + (++compteur));
            liste.Add(doc);
            return doc;
        }

        /// <summary>Reads a document saved by this stand-in, from a path or an http URL.</summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            string chemin = (string)FileName;
            byte[] contenu;
            if (chemin.StartsWith("http://") || chemin.StartsWith("https://"))
                using (var client = new WebClient()) contenu = client.DownloadData(chemin);
            else
                contenu = File.ReadAllBytes(chemin);
            var doc = new Document(this, Path.GetFileName(chemin));
            // Only this stub's own XML can be read, and the other arguments are ignored; Word
            // opens its native formats.
            doc.Lire(XDocument.Load(new MemoryStream(contenu)).Root);
            if (!chemin.StartsWith("http")) doc.FullName = chemin;
            liste.Add(doc);
            return doc;
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            // This stub closes every document without saving, whatever SaveChanges says, whereas
            // Word saves or prompts when asked to.
            liste.Clear();
        }
    }

    public class Document : Conteneur
    {
        private readonly Documents documents;
        public string Name { get; private set; }
        public string FullName { get; internal set; }
        public Bookmarks Bookmarks { get; private set; }
        public Tables Tables { get { return new Tables(TablesDirectes); } }
        public Sections Sections { get; private set; }
        public Window ActiveWindow { get; private set; }
        /// <summary>Grows at each change, so the host window knows when to redraw.</summary>
        public int Version;

        internal Document(Documents documents, string name)
        {
            this.documents = documents;
            Name = name;
            Bookmarks = new Bookmarks(this);
            Sections = new Sections(this);
            ActiveWindow = new Window(this);
        }

        public Application Application { get { return documents.Application; } }

        public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks)
        {
            // FileFormat and the other options are ignored, and Save writes this stub's XML rather
            // than a Word file.
            FullName = Path.GetFullPath((string)FileName);
            Name = Path.GetFileName(FullName);
            Save();
        }

        public void Save()
        {
            // A document that was never saved throws here, whereas Word would ask for a file name.
            if (FullName == null) throw new InvalidOperationException("Le document n'a pas encore de fichier.");
            Ecrire(this, "document").Save(FullName);
        }

        internal void Fermer() { documents.liste.Remove(this); }

        internal static XElement Ecrire(Conteneur c, string nom)
        {
            var e = new XElement(nom);
            foreach (object b in c.Blocs)
            {
                Texte t = b as Texte;
                if (t != null) e.Add(new XElement("texte", t.Signet == null ? null : new XAttribute("signet", t.Signet), t.Valeur));
                else e.Add(new XElement("table", ((Table)b).lignes.Select(r => new XElement("ligne", r.cellules.Select(cel => { XElement x = Ecrire(cel, "cellule"); if (cel.Format != null) x.Add(new XAttribute("format", cel.Format)); return x; })))));
            }
            return e;
        }

        internal void Lire(XElement racine) { Lire(this, racine); }

        internal static void Lire(Conteneur c, XElement e)
        {
            foreach (XElement b in e.Elements())
            {
                if (b.Name == "texte") c.Inserer(c.Blocs.Count, new Texte { Valeur = b.Value, Signet = (string)b.Attribute("signet") });
                else
                {
                    var table = new Table();
                    foreach (XElement l in b.Elements("ligne"))
                    {
                        var row = new Row(table);
                        table.lignes.Add(row);
                        foreach (XElement ce in l.Elements("cellule")) { var cell = new Cell(row) { Format = (string)ce.Attribute("format") }; row.cellules.Add(cell); Lire(cell, ce); }
                    }
                    c.Inserer(c.Blocs.Count, table);
                }
            }
        }
    }

    public class Window
    {
        private readonly Document document;
        public Selection Selection { get; private set; }
        internal Window(Document document) { this.document = document; Selection = new Selection(document); }
        /// <summary>
        /// SaveChanges is ignored, so the document closes without saving, unlike Word.
        /// </summary>
        public void Close(ref object SaveChanges, ref object RouteDocument) { document.Fermer(); }
    }

    public class Bookmark
    {
        public string Name { get; internal set; }
    }

    public class Bookmarks : IEnumerable
    {
        private readonly Document document;
        internal Bookmarks(Document document) { this.document = document; }
        private IEnumerable<Texte> Signets { get { return Localiser.Textes(document).Where(t => t.Signet != null); } }
        public int Count { get { return Signets.Count(); } }
        public bool Exists(string Name) { return Signets.Any(t => t.Signet == Name); }
        public IEnumerator GetEnumerator() { return Signets.Select(t => new Bookmark { Name = t.Signet }).ToList().GetEnumerator(); }

        /// <summary>The bookmark covers the first run of the range; an empty range gets an empty run.</summary>
        public Bookmark Add(string Name, ref object Range)
        {
            Range r = (Range)Range;
            // Only the first run of text in the range gets the bookmark here; in Word the bookmark
            // spans the whole range.
            Texte t = r.conteneur.Blocs.Skip(r.debut).Take(r.fin - r.debut).OfType<Texte>().FirstOrDefault();
            if (t == null) { t = new Texte { Valeur = "" }; r.conteneur.Inserer(r.debut, t); }
            foreach (Texte autre in Signets.Where(x => x.Signet == Name).ToList()) autre.Signet = null;
            t.Signet = Name;
            document.Version++;
            return new Bookmark { Name = Name };
        }
    }

    internal static class Localiser
    {
        internal static IEnumerable<Conteneur> Tous(Conteneur c)
        {
            yield return c;
            foreach (Table t in c.TablesDirectes)
                foreach (Row r in t.lignes)
                    foreach (Cell cel in r.cellules)
                        foreach (Conteneur sous in Tous(cel)) yield return sous;
        }
        internal static IEnumerable<Texte> Textes(Conteneur c) { return Tous(c).SelectMany(x => x.Blocs.OfType<Texte>()); }
    }
}
