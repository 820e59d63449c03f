// Stand-in for Word's interop types, continued: ranges, the selection, tables, sections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>Blocks [debut, fin) of a container; a cell's range also holds its end-of-cell mark.</summary>
    public class Range
    {
        internal readonly Conteneur conteneur;
        internal readonly int debut;
        internal int fin;
        internal Range(Conteneur conteneur, int debut, int fin) { this.conteneur = conteneur; this.debut = debut; this.fin = fin; }
        private Cell Cellule { get { return conteneur as Cell; } }
        private bool Entiere { get { return Cellule != null && debut == 0 && fin == conteneur.Blocs.Count; } }

        public int Start { get { return Positions.Debut(conteneur, debut); } }
        public int End { get { return Positions.Debut(conteneur, fin) + (Entiere ? 1 : 0); } }

        public string Text
        {
            get
            {
                var partie = new Conteneur();
                partie.Blocs.AddRange(conteneur.Blocs.Skip(debut).Take(fin - debut));
                return partie.TexteContenu() + (Entiere ? "\r\a" : "");
            }
            set
            {
                conteneur.Blocs.RemoveRange(debut, fin - debut);
                conteneur.Inserer(debut, new Texte { Valeur = value ?? "" });
                fin = debut + 1;
            }
        }

        public Tables Tables { get { return new Tables(conteneur.Blocs.Skip(debut).Take(fin - debut).OfType<Table>(), this); } }

        public void Select() { conteneur.Document.ActiveWindow.Selection.Choisir(this); }
    }

    public class Selection
    {
        private readonly Document document;
        private Range range;
        internal Column colonne;
        private List<XElement> colonneCopiee;
        private string formatCopie;
        internal Selection(Document document) { this.document = document; range = new Range(document, 0, 0); }

        internal void Choisir(Range r) { range = r; colonne = null; }
        public Range Range { get { return range; } }
        public int Start { get { return range.Start; } }
        public int End { get { return range.End; } }

        /// <summary>Places the insertion point at a character position of the document.</summary>
        public void SetRange(int Start, int End)
        {
            Conteneur c; int index;
            // Start is ignored in this stub, and the selection collapses to an insertion point at
            // End, whereas Word selects from Start to End.
            Positions.Trouver(document, 0, End, out c, out index);
            Choisir(new Range(c, index, index));
        }
        public void Select() { }

        /// <summary>Types the text at the insertion point, then moves after it.</summary>
        public void TypeText(string Text)
        {
            Range r = new Range(range.conteneur, range.debut, range.fin);
            r.Text = Text;
            Choisir(new Range(r.conteneur, r.fin, r.fin));
        }

        /// <summary>Copies the selected column (Column.Select).</summary>
        public void Copy()
        {
            // Only a column chosen by Column.Select can be copied in this stub, and the copy stays
            // in this Selection; Word copies any selection to the clipboard.
            if (colonne == null) throw new InvalidOperationException("Seule une colonne sélectionnée peut être copiée.");
            colonneCopiee = colonne.Cellules.Select(c => { XElement x = Document.Ecrire(c, "cellule"); x.SetAttributeValue("format", c.Format); return x; }).ToList();
        }

        /// <summary>Pastes the copied column as a new column before the one holding the insertion point.</summary>
        public void Paste()
        {
            // Pasting in this stub only inserts the column kept by Copy into the table at the
            // insertion point, rather than pasting the clipboard contents as Word does.
            Cell cell = range.conteneur as Cell;
            if (colonneCopiee == null || cell == null) throw new InvalidOperationException("Rien à coller ici.");
            Table table = cell.row.table;
            int index = range.debut < cell.Blocs.Count || range.fin == 0 ? cell.row.cellules.IndexOf(cell) : cell.row.cellules.IndexOf(cell) + 1;
            for (int i = 0; i < table.lignes.Count; i++)
            {
                var nouvelle = new Cell(table.lignes[i]);
                if (i < colonneCopiee.Count) { Document.Lire(nouvelle, colonneCopiee[i]); nouvelle.Format = (string)colonneCopiee[i].Attribute("format"); }
                table.lignes[i].cellules.Insert(index, nouvelle);
            }
            document.Version++;
        }

        /// <summary>
        /// This stub copies and pastes only the Format string of the cell holding the insertion
        /// point, while Word copies the character and paragraph formatting of the selection.
        /// </summary>
        public void CopyFormat() { Cell c = range.conteneur as Cell; formatCopie = c == null ? null : c.Format; }
        public void PasteFormat() { Cell c = range.conteneur as Cell; if (c != null) { c.Format = formatCopie; document.Version++; } }
    }

    internal static class Positions
    {

        internal static int Longueur(object bloc)
        {
            Texte t = bloc as Texte;
            if (t != null) return t.Valeur.Length;
            return ((Table)bloc).lignes.Sum(r => r.cellules.Sum(c => c.Blocs.Sum(b => Longueur(b)) + 1) + 1);
        }

        /// <summary>Position of block index in c, counted from the start of its document.</summary>
        internal static int Debut(Conteneur c, int index)
        {
            int pos = c.Blocs.Take(index).Sum(b => Longueur(b));
            Cell cell = c as Cell;
            if (cell == null) return pos;
            Table t = cell.row.table;
            pos += Debut(t.parent, t.parent.Blocs.IndexOf(t));
            foreach (Row r in t.lignes)
            {
                foreach (Cell autre in r.cellules)
                {
                    if (autre == cell) return pos;
                    pos += Longueur(autre) + 1;
                }
                pos++;
            }
            return pos;
        }
        private static int Longueur(Cell c) { return c.Blocs.Sum(b => Longueur(b)); }

        /// <summary>Finds the container and block index at position p, splitting a run of text if needed.</summary>
        internal static void Trouver(Conteneur c, int debutC, int p, out Conteneur res, out int index)
        {
            int pos = debutC;
            for (int i = 0; i < c.Blocs.Count; i++)
            {
                object b = c.Blocs[i];
                int len = Longueur(b);
                if (p == pos || p < pos + len)
                {
                    Texte t = b as Texte;
                    if (p == pos) { res = c; index = i; return; }
                    if (t != null)
                    {
                        c.Blocs.Insert(i + 1, new Texte { Valeur = t.Valeur.Substring(p - pos) });
                        t.Valeur = t.Valeur.Substring(0, p - pos);
                        res = c; index = i + 1; return;
                    }
                    int debutCell = pos;
                    foreach (Row r in ((Table)b).lignes)
                    {
                        foreach (Cell cell in r.cellules)
                        {
                            int lc = Longueur(cell);
                            if (p >= debutCell && p <= debutCell + lc) { Trouver(cell, debutCell, p, out res, out index); return; }
                            debutCell += lc + 1;
                        }
                        debutCell++;
                    }
                    res = c; index = i + 1; return;
                }
                pos += len;
            }
            res = c; index = c.Blocs.Count;
        }
    }

    public class Tables : IEnumerable
    {
        private readonly List<Table> liste;
        private readonly Range range;
        internal Tables(IEnumerable<Table> tables, Range range = null) { liste = tables.ToList(); this.range = range; }
        public int Count { get { return liste.Count; } }
        public Table this[int Index] { get { return liste[Index - 1]; } }
        public IEnumerator GetEnumerator() { return liste.GetEnumerator(); }

        /// <summary>Inserts an empty table of NumRows rows and NumColumns columns in place of Range.</summary>
        public Table Add(Range Range, int NumRows, int NumColumns, ref object DefaultTableBehavior, ref object AutoFitBehavior)
        {
            // DefaultTableBehavior and AutoFitBehavior are ignored in this stub, while Word
            // applies them to the new table.
            var table = new Table();
            for (int i = 0; i < NumRows; i++)
            {
                var row = new Row(table);
                for (int j = 0; j < NumColumns; j++) row.cellules.Add(new Cell(row));
                table.lignes.Add(row);
            }
            Range.conteneur.Blocs.RemoveRange(Range.debut, Range.fin - Range.debut);
            Range.conteneur.Inserer(Range.debut, table);
            return table;
        }
    }

    public class Table
    {
        internal readonly List<Row> lignes = new List<Row>();
        internal Conteneur parent;

        public Rows Rows { get { return new Rows(this); } }
        public Columns Columns { get { return new Columns(this); } }
        public bool AllowAutoFit { get; set; }
        /// <summary>
        /// The body is empty in this stub, so the table is never resized, unlike Word.
        /// </summary>
        public void AutoFitBehavior(WdAutoFitBehavior Behavior) { }
        public Cell Cell(int Row, int Column) { return lignes[Row - 1].cellules[Column - 1]; }
        /// <summary>The tables nested in this table's cells.</summary>
        public Tables Tables { get { return new Tables(lignes.SelectMany(r => r.cellules).SelectMany(c => c.TablesDirectes)); } }
        public Range Range { get { int i = parent.Blocs.IndexOf(this); return new Range(parent, i, i + 1); } }
        /// <summary>Removes the table; an insertion point after it in the same container moves back with the text, as in Word.</summary>
        public void Delete()
        {
            Replacer(lignes.SelectMany(r => r.cellules), 0);
            int i = parent.Blocs.IndexOf(this);
            parent.Blocs.Remove(this);
            Selection s = parent.Document == null ? null : parent.Document.ActiveWindow.Selection;
            if (s != null && s.Range.conteneur == parent && s.Range.debut > i) s.Choisir(new Range(parent, s.Range.debut - 1, s.Range.fin - 1));
            Modifie();
        }
        internal void Modifie() { Document d = parent == null ? null : parent.Document; if (d != null) d.Version++; }

        /// <summary>An insertion point inside cells about to go moves out of them, as in Word: to
        /// this table's index plus decalage in its container.</summary>
        internal void Replacer(IEnumerable<Cell> enlevees, int decalage)
        {
            Document d = parent == null ? null : parent.Document;
            if (d == null) return;
            Selection s = d.ActiveWindow.Selection;
            for (Cell c = s.Range.conteneur as Cell; c != null; c = c.row.table.parent as Cell)
                if (enlevees.Contains(c))
                {
                    int i = parent.Blocs.IndexOf(this) + decalage;
                    s.Choisir(new Range(parent, i, i));
                    return;
                }
        }
    }

    public class Rows : IEnumerable
    {
        private readonly Table table;
        internal Rows(Table table) { this.table = table; }
        public int Count { get { return table.lignes.Count; } }
        public Row this[int Index] { get { return table.lignes[Index - 1]; } }
        public IEnumerator GetEnumerator() { return table.lignes.ToList().GetEnumerator(); }
        public Row Add(ref object BeforeRow)
        {
            var row = new Row(table);
            int n = table.lignes.Count == 0 ? 1 : table.lignes[0].cellules.Count;
            for (int j = 0; j < n; j++) row.cellules.Add(new Cell(row));
            Row avant = BeforeRow as Row;
            table.lignes.Insert(avant == null ? table.lignes.Count : table.lignes.IndexOf(avant), row);
            table.Modifie();
            return row;
        }
    }

    public class Row
    {
        internal readonly Table table;
        internal readonly List<Cell> cellules = new List<Cell>();
        internal Row(Table table) { this.table = table; }
        public Cells Cells { get { return new Cells(cellules); } }
        public int Index { get { return table.lignes.IndexOf(this) + 1; } }
    }

    public class Cells : IEnumerable
    {
        private readonly List<Cell> liste;
        internal Cells(IEnumerable<Cell> cellules) { liste = cellules.ToList(); }
        public int Count { get { return liste.Count; } }
        public Cell this[int Index] { get { return liste[Index - 1]; } }
        public IEnumerator GetEnumerator() { return liste.GetEnumerator(); }
    }

    public class Cell : Conteneur
    {
        internal readonly Row row;
        /// <summary>The cell's format, copied by Selection.CopyFormat and PasteFormat.</summary>
        public string Format;
        internal Cell(Row row) { this.row = row; }
        internal override Conteneur Parent { get { return row.table.parent; } }
        public Range Range { get { return new Range(this, 0, Blocs.Count); } }
        public Tables Tables { get { return new Tables(TablesDirectes); } }
        public int RowIndex { get { return row.Index; } }
        public int ColumnIndex { get { return row.cellules.IndexOf(this) + 1; } }
    }

    public class Columns : IEnumerable
    {
        private readonly Table table;
        internal Columns(Table table) { this.table = table; }
        public int Count { get { return table.lignes.Count == 0 ? 0 : table.lignes[0].cellules.Count; } }
        public Column this[int Index] { get { return new Column(table, Index); } }
        public IEnumerator GetEnumerator() { return Enumerable.Range(1, Count).Select(i => new Column(table, i)).GetEnumerator(); }
        /// <summary>Adds an empty column before BeforeColumn, or at the end.</summary>
        public Column Add(ref object BeforeColumn)
        {
            Column avant = BeforeColumn as Column;
            int index = avant == null ? Count + 1 : avant.Index;
            foreach (Row r in table.lignes) r.cellules.Insert(index - 1, new Cell(r));
            table.Modifie();
            return new Column(table, index);
        }
    }

    public class Column
    {
        private readonly Table table;
        public int Index { get; private set; }
        internal Column(Table table, int index) { this.table = table; Index = index; }
        internal IEnumerable<Cell> Cellules { get { return table.lignes.Select(r => r.cellules[Index - 1]); } }
        public Cells Cells { get { return new Cells(Cellules); } }
        public void Delete() { table.Replacer(Cellules.ToList(), 1); foreach (Row r in table.lignes) r.cellules.RemoveAt(Index - 1); table.Modifie(); }
        public void Select()
        {
            // Word selects the whole column; this stub selects only the first cell's range and
            // remembers the column for Copy.
            Cell premiere = Cellules.First();
            Selection s = table.parent.Document.ActiveWindow.Selection;
            s.Choisir(premiere.Range);
            s.colonne = this;
        }
    }

    public class Sections : IEnumerable
    {
        private readonly List<Section> liste;
        internal Sections(Document document) { liste = new List<Section> { new Section(document) }; }
        public int Count { get { return liste.Count; } }
        public Section this[int Index] { get { return liste[Index - 1]; } }
        public IEnumerator GetEnumerator() { return liste.GetEnumerator(); }
    }

    public class Section
    {
        public HeadersFooters Headers { get; private set; }
        public HeadersFooters Footers { get; private set; }
        internal Section(Document document) { Headers = new HeadersFooters(document); Footers = new HeadersFooters(document); }
    }

    public class HeadersFooters : IEnumerable
    {
        private readonly List<HeaderFooter> liste;
        /// <summary>
        /// This stub holds a single header or footer and has no indexer, while Word's collection
        /// holds the primary, first-page and even-page ones.
        /// </summary>
        internal HeadersFooters(Document document) { liste = new List<HeaderFooter> { new HeaderFooter(document) }; }
        public IEnumerator GetEnumerator() { return liste.GetEnumerator(); }
    }

    /// <summary>A header or footer: a container of its own, empty unless the add-in fills it.</summary>
    public class HeaderFooter
    {
        /// <summary>
        /// This content belongs to no document, because Document.Save writes only the body; unlike
        /// Word, a header or footer is never saved. The document argument is ignored.
        /// </summary>
        private readonly Conteneur contenu = new Conteneur();
        internal HeaderFooter(Document document) { }
        public Range Range { get { return new Range(contenu, 0, contenu.Blocs.Count); } }
    }
}
