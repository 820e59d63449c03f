/*
 * Once shown, the window loads the table types from the server into the combo. Choosing a type, or
 * typing in the search box, loads that type's fields into the left list. Double-clicks move fields
 * between that list and listeVariableChoisit, which the arrow buttons reorder and rechargerChoisit
 * mirrors into the right list. Saving inserts a two-row Word table with one column per chosen
 * field, then posts the model id, libTabF, the column count and the codes joined by semicolons.
 * AddCompleteNewTableau handles the server's answer on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Interop.Word;
using TalmeVel.classe;

namespace TalmeVel
{
    /// <summary>
    /// Adds a table: a table type, its fields chosen and ordered, then a Word table at the cursor
    /// (row 1 the labels, row 2 the codes) whose layout is posted to the server under libTab.
    /// Grouping, operation and nested tables are set afterwards in fenModifTableau.
    /// </summary>
    public class fenAjoutTableau : Form
    {
        private Label label1;
        private ComboBox comboTypeTableau;
        private TextBox textRecherche;
        private ListBox listBox1;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private ListBox listBox2;
        private Button button4;
        private Button button5;
        private Button button1;

        /// <summary>
        /// Posted as idTableau along with the layout; this window never changes it.
        /// </summary>
        string libTabF;
        int idModeleF;
        BDD bdd;
        /// <summary>
        /// A value greater than zero puts the queries below in section mode; zero or less puts them
        /// in data-source type mode.
        /// </summary>
        int id_SectionTab;
        /// <summary>
        /// Fills Word's optional arguments, which Tables.Add takes by ref.
        /// </summary>
        object oMissing = Missing.Value;
        /// <summary>
        /// Columns chosen, in display order: the order of the Word table's columns.
        /// </summary>
        private List<VariableClassRecup> listeVariableChoisit = new List<VariableClassRecup>();

        public fenAjoutTableau(string libTab, int idModele, BDD bdd1, int idSection)
        {
            InitializeComponent();
            this.bdd = bdd1;
            libTabF = libTab;
            idModeleF = idModele;
            this.id_SectionTab = idSection;
        }

        /// <summary>
        /// The list is requested once the window is shown, so that the reply's Invoke reaches it.
        /// </summary>
        private void fenAjoutTableau_Shown(object sender, EventArgs e)
        {
            getTypeVariableTableau();
        }

        /// <summary>
        /// Table types of the data-source type; with a section id, those of the section.
        /// </summary>
        private void getTypeVariableTableau()
        {
            try
            {
                // The address fills {0}, and the ids are appended into the format string: with
                // id_type 4 and no section, the query ends ?id=4&idsection=0.
                classe.WebClientHelper helper = new classe.WebClientHelper(
                    string.Format("{0}/getTypeTableau.php?id=" + bdd.id_type + "&idsection=" + id_SectionTab, Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += helper_DownloadCompleteTypeTableau;
                helper.Execute();
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }

        void helper_DownloadCompleteTypeTableau(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // e.Result throws when the download failed, and a DATA entry without an id makes
                // the int cast throw. Either way the catch shows the error and the combo keeps its
                // old items.
                XDocument doc = XDocument.Parse(e.Result);
                List<Famille> elements = (from data in doc.Descendants("DATA")
                                          select new Famille()
                                          {
                                              id = (int)data.Element("id"),
                                              libelle = (string)data.Element("libelle")
                                          }).ToList();
                comboTypeTableau.Invoke(new MethodInvoker(delegate
                {
                    // Clearing first makes a later reply replace the types instead of appending to
                    // them.
                    comboTypeTableau.Items.Clear();
                    foreach (Famille fam in elements)
                    {
                        comboTypeTableau.Items.Add(fam);
                    }
                    comboTypeTableau.DisplayMember = "libelle";
                }));
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }

        /// <summary>
        /// Fields of the chosen type. As in fenModifTableau, the type id goes in "idType" without a
        /// section and in "idTabExakto" with one.
        /// </summary>
        private void comboTypeTableau_SelectedIndexChanged(object sender, EventArgs e)
        {
            Famille fam = (Famille)this.comboTypeTableau.SelectedItem;
            // Nothing is sent while no type is selected.
            if (fam != null)
            {
                try
                {
                    // With no section and type 7 the query is idType=7&idTabExakto=-1; with a
                    // section it is idType=-1&idTabExakto=7. The -1 marks the unused parameter.
                    classe.WebClientHelper helper = new classe.WebClientHelper(
                        string.Format("{0}/getVariableParType.php?idType=" + (this.id_SectionTab <= 0 ? fam.id : -1) + "&idTabExakto=" + (this.id_SectionTab > 0 ? fam.id : -1), Globals.ThisAddIn.adresseRecupUpload));
                    helper.DownloadComplete += helper_DownloadCompleteVariable;
                    helper.Execute();
                }
                catch (Exception ex)
                {
                    TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                }
            }
        }

        private void textRecherche_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // Runs on every keystroke, including when the box is emptied, which sends an empty
                // critere. Here idType carries the data-source type, and the table type moves to
                // famille, again -1 when unused.
                Famille fam = (Famille)this.comboTypeTableau.SelectedItem;
                if (fam != null)
                {
                    classe.WebClientHelper helper = new classe.WebClientHelper(
                        string.Format("{0}/getVariableGroupeTableauCritereAll.php?critere=" + Uri.EscapeDataString(this.textRecherche.Text) + "&idType=" + this.bdd.id_type + "&famille=" + (this.id_SectionTab <= 0 ? fam.id : -1) + "&idTabExakto=" + (this.id_SectionTab > 0 ? fam.id : -1), Globals.ThisAddIn.adresseRecupUpload));
                    helper.DownloadComplete += helper_DownloadCompleteVariable;
                    helper.Execute();
                }
                else
                {
                    MessageBox.Show("Veuillez sélectionner un type de tableau");
                }
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }

        /// <summary>
        /// Type replies and search replies share this handler, so whichever reply arrives last
        /// fills the left list.
        /// </summary>
        void helper_DownloadCompleteVariable(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // As with the type list, a failed download or a missing id or id_type_tableau
                // element throws before the list is touched.
                XDocument doc = XDocument.Parse(e.Result);
                List<VariableClass> listVarRecupPourTab = (from data in doc.Descendants("DATA")
                                                           select new VariableClass()
                                                           {
                                                               // libelleVariable takes code_modele, the code that
                                                               // is later written in row 2 and checked for
                                                               // duplicates; libelleVariableComplet is the label
                                                               // shown here and written in row 1.
                                                               idVariable = (int)data.Element("id"),
                                                               libelleVariable = (string)data.Element("code_modele"),
                                                               libelleVariableComplet = (string)data.Element("libelleChamp"),
                                                               id_type_tableau = (int)data.Element("id_type_tableau")
                                                           }).ToList();
                listBox1.Invoke(new MethodInvoker(delegate
                {
                    // Setting DataSource to null first drops the previous binding before the new
                    // list is bound.
                    listBox1.DataSource = null;
                    listBox1.DataSource = listVarRecupPourTab;
                    listBox1.DisplayMember = "libelleVariableComplet";
                }));
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }

        /// <summary>
        /// listeVariableChoisit alone holds the column order and the right list is rebuilt from it
        /// each time; an index of -1 leaves nothing selected.
        /// </summary>
        private void rechargerChoisit(int index)
        {
            listBox2.Items.Clear();
            foreach (VariableClassRecup var in listeVariableChoisit)
            {
                listBox2.Items.Add(var);
            }
            listBox2.DisplayMember = "libelle";
            listBox2.SelectedIndex = index;
        }

        /// <summary>
        /// Adds a field as the last column, unless its code is already chosen or it belongs to
        /// another table type than the chosen columns.
        /// </summary>
        private void listBox1_DoubleClick(object sender, EventArgs e)
        {
            VariableClass var = (VariableClass)listBox1.SelectedItem;
            if (var != null)
            {
                // Duplicates are judged by code. Every accepted field has the type of the first
                // one, so the second test compares against that type. On an empty list both tests
                // are false and the field is accepted.
                if (listeVariableChoisit.Any(v => v.code.Equals(var.libelleVariable)))
                {
                    MessageBox.Show("L'information est déjà présente dans ce tableau");
                }
                else if (listeVariableChoisit.Any(v => v.id_type_tableau != var.id_type_tableau))
                {
                    MessageBox.Show("Vous ne pouvez pas associer des tableaux de types différents");
                }
                else
                {
                    VariableClassRecup addVar = new VariableClassRecup();
                    addVar.id = var.idVariable;
                    addVar.code = var.libelleVariable;
                    addVar.libelle = var.libelleVariableComplet;
                    addVar.id_type_tableau = var.id_type_tableau;
                    listeVariableChoisit.Add(addVar);
                    // The new last column becomes the selection, ready for the arrow buttons.
                    rechargerChoisit(listeVariableChoisit.Count - 1);
                }
            }
        }

        private void listBox2_DoubleClick(object sender, EventArgs e)
        {
            if (listBox2.SelectedIndex >= 0)
            {
                // After a removal the first remaining column is selected, or none when the list is
                // empty.
                listeVariableChoisit.RemoveAt(listBox2.SelectedIndex);
                rechargerChoisit(listeVariableChoisit.Count > 0 ? 0 : -1);
            }
        }

        /// <summary>
        /// Moves the selected column one place up (button4) or down (button5).
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            int index = listBox2.SelectedIndex;
            // Both arrow buttons share this handler, and sender tells them apart. Example: with
            // three columns and index 2 selected, button4 gives destination 1 and the column moves
            // up one place, while button5 gives 3, outside the list, so nothing moves. With no
            // selection, index is -1 and the first test stops the move.
            int destination = sender == button4 ? index - 1 : index + 1;
            if (index >= 0 && destination >= 0 && destination < listeVariableChoisit.Count)
            {
                VariableClassRecup var = listeVariableChoisit[index];
                listeVariableChoisit.RemoveAt(index);
                listeVariableChoisit.Insert(destination, var);
                rechargerChoisit(destination);
            }
        }

        /// <summary>
        /// Inserts the table at the cursor, then posts its layout; the document is uploaded when the
        /// server has answered.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // Without this check, an empty choice would ask Word for a table with no column.
            if (listeVariableChoisit.Count == 0)
            {
                MessageBox.Show("Veuillez choisir au moins une information");
                return;
            }
            // The table goes in place of the current selection's range in the active document.
            Range range = Globals.ThisAddIn.Application.ActiveWindow.Selection.Range;
            Table tableau = Globals.ThisAddIn.Application.ActiveDocument.Tables.Add(range, 2, listeVariableChoisit.Count, ref oMissing, ref oMissing);
            string list = "";
            int col = 1;
            foreach (VariableClassRecup var in listeVariableChoisit)
            {
                tableau.Cell(1, col).Range.Text = var.libelle;
                tableau.Cell(2, col).Range.Text = var.code;
                // Codes are joined by ';' in column order, so A, B, C give "A;B;C", matching row 2
                // of the table.
                list += (list.Equals("") ? "" : ";") + var.code;
                col++;
            }
            tableau.AllowAutoFit = true;
            // wdAutoFitWindow sizes the table to the window width, however many columns were
            // chosen.
            tableau.AutoFitBehavior(WdAutoFitBehavior.wdAutoFitWindow);
            try
            {
                // The table is already in the document when this is sent, so an ERR answer or a
                // failed connection leaves it in place. nbColonne is read from the Word table and
                // equals the number of chosen fields.
                classe.HttpHelper httphelperAdd = new classe.HttpHelper(new Uri(string.Format("{0}/ajoutLigneTableauModuleWordModele.php", Globals.ThisAddIn.adresseRecupUpload)), "POST",
                    new KeyValuePair<String, String>("idModele", "" + idModeleF),
                    new KeyValuePair<String, String>("idTableau", "" + libTabF),
                    new KeyValuePair<String, String>("nbColonne", "" + tableau.Columns.Count),
                    new KeyValuePair<String, String>("listSignet", list));
                httphelperAdd.ResponseComplete += AddCompleteNewTableau;
                httphelperAdd.Execute();
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }

        void AddCompleteNewTableau(classe.HttpResponseCompleteEventArgs e)
        {
            // ResponseComplete is raised from HttpHelper's callback, so closing the form and
            // showing the messages go through Invoke.
            this.Invoke(new MethodInvoker(delegate
            {
                // Only the exact text ERR counts as a failure; any other answer, even an empty
                // one, is taken as success.
                if (e.Response.Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans l'ajout");
                }
                else
                {
                    // The document is sent with the model id before this window closes and shows
                    // the confirmation.
                    fenModifTableau.envoiDoc(idModeleF);
                    this.Close();
                    MessageBox.Show("Le tableau a été ajouté");
                }
            }));
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.groupBox1 = new GroupBox();
            this.comboTypeTableau = new ComboBox();
            this.textRecherche = new TextBox();
            this.listBox1 = new ListBox();
            this.groupBox2 = new GroupBox();
            this.listBox2 = new ListBox();
            this.button4 = new Button();
            this.button5 = new Button();
            this.button1 = new Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(250, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Double-cliquer sur une information pour l'ajouter ou l'enlever";
            this.groupBox1.Controls.Add(this.comboTypeTableau);
            this.groupBox1.Controls.Add(this.textRecherche);
            this.groupBox1.Controls.Add(this.listBox1);
            this.groupBox1.Location = new Point(4, 30);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(238, 259);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Variables disponibles";
            this.comboTypeTableau.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboTypeTableau.FormattingEnabled = true;
            this.comboTypeTableau.Location = new Point(13, 17);
            this.comboTypeTableau.Name = "comboTypeTableau";
            this.comboTypeTableau.Size = new Size(215, 21);
            this.comboTypeTableau.TabIndex = 0;
            this.comboTypeTableau.SelectedIndexChanged += new EventHandler(this.comboTypeTableau_SelectedIndexChanged);
            this.textRecherche.Location = new Point(13, 44);
            this.textRecherche.Name = "textRecherche";
            this.textRecherche.Size = new Size(215, 20);
            this.textRecherche.TabIndex = 1;
            this.textRecherche.TextChanged += new EventHandler(this.textRecherche_TextChanged);
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new Point(13, 69);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new Size(215, 186);
            this.listBox1.TabIndex = 2;
            this.listBox1.DoubleClick += new EventHandler(this.listBox1_DoubleClick);
            this.groupBox2.Controls.Add(this.listBox2);
            this.groupBox2.Controls.Add(this.button4);
            this.groupBox2.Controls.Add(this.button5);
            this.groupBox2.Location = new Point(249, 30);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(262, 259);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Variables sélectionnées";
            this.listBox2.FormattingEnabled = true;
            this.listBox2.Location = new Point(13, 17);
            this.listBox2.Name = "listBox2";
            this.listBox2.Size = new Size(215, 238);
            this.listBox2.TabIndex = 0;
            this.listBox2.DoubleClick += new EventHandler(this.listBox2_DoubleClick);
            this.button4.Location = new Point(233, 111);
            this.button4.Name = "button4";
            this.button4.Size = new Size(23, 23);
            this.button4.TabIndex = 1;
            this.button4.Text = "▲";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new EventHandler(this.button4_Click);
            this.button5.Location = new Point(233, 140);
            this.button5.Name = "button5";
            this.button5.Size = new Size(23, 23);
            this.button5.TabIndex = 2;
            this.button5.Text = "▼";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new EventHandler(this.button4_Click);
            this.button1.Location = new Point(421, 297);
            this.button1.Name = "button1";
            this.button1.Size = new Size(90, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "Enregistrer";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(517, 328);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "fenAjoutTableau";
            this.Shown += new EventHandler(this.fenAjoutTableau_Shown);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Ajouter un tableau";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
