/*
 * Lets the user pick a table of the active Word document that matches a table definition stored on
 * the server, then deletes it from both the document and the server and uploads the saved
 * document. On construction getTableau fetches the model's table definitions. Its handler fetches
 * each definition's columns and lists in the combo box only those that some Word table matches
 * cell by cell. Choosing an entry fetches either its columns or its script path, searches the
 * document again and stores the matched Word table in tableRecup. The delete button uses
 * tableRecup and the selected entry, and the reply handler saves, uploads and closes.
 */
using System.Net;
using System.Xml.Linq;
using System.Collections.Generic;
using System;
using TalmeVel.classe;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Linq;

namespace TalmeVel
{
    public partial class fenSuppTableau : Form
    {
        //Variables
        private string libTabF;
        /// <summary>
        /// Model id sent in every server query and in the deletion post; it is also the number that
        /// prefixes the upload key.
        /// </summary>
        private int idModeleF;
        /// <summary>
        /// Columns of the selected table, in column order, bound to listBox2 and compared with the
        /// Word table's cells one by one.
        /// </summary>
        private List<VariableClassRecup> listeVariableChoisit = new List<VariableClassRecup>();
        /// <summary>
        /// Filled with the same items as listeVariableChoisit; a Word table is compared only if its
        /// column count equals this list's count.
        /// </summary>
        private List<VariableClassRecup> listeVariableChoisitInit = new List<VariableClassRecup>();
        private BDD bdd;
        /// <summary>
        /// Word table matched for the current selection, removed by the delete button; null when no
        /// table was found or a search failed.
        /// </summary>
        private Microsoft.Office.Interop.Word.Table tableRecup;

        public fenSuppTableau(string libTab, int idModele, BDD bdd1)
        {
            InitializeComponent();
            this.bdd = bdd1;
            libTabF = libTab;
            idModeleF = idModele;
            // Starts the download of the model's table definitions as soon as the form is built;
            // the combo box fills when the response arrives.
            getTableau();
        }
        //Fermer la fenêtre
        void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #region Tableau

        //Recupération des tableaux
        private void getTableau()
        {
            try
            {
                // "{0}" is replaced by the base address, giving base +
                // "/recupTableau.php?idModele=" + the model id; an exception while starting the
                // request is ignored and the combo box stays empty.
                WebClientHelper helper = new WebClientHelper(string.Format("{0}" + "/recupTableau.php?idModele=" + idModeleF, Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += helper_DownloadCompleteTableau;
                helper.Execute();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Handles the definition list: for each definition it fetches the columns and keeps the
        /// definition only if some table of the active document matches it column by column.
        /// </summary>
        void helper_DownloadCompleteTableau(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                List<TableauClass> listeTableauCheck = new List<TableauClass>();
                // Each DATA element becomes one TableauClass; the query is lazy and runs when the
                // loop below enumerates it.
                XDocument xml = XDocument.Parse(e.Result);
                var tableaux = (from data in xml.Descendants("DATA")
                                select new TableauClass()
                                {
                                    id = (int)data.Element("id"),
                                    nomTableau = (string)data.Element("nom_tableau"),
                                    creerParScript = (int)data.Element("creer_par_script")
                                });
                comboTableau.Items.Clear();
                int nbrTest = 0;
                foreach (TableauClass tableau in tableaux)
                {
                    try
                    {
                        // Columns are fetched with a blocking WebClient call, one request per
                        // definition; a failure for one definition is swallowed so the remaining
                        // definitions are still checked.
                        WebClient client = new WebClient();
                        string result = client.DownloadString(string.Format("{0}" + "/recupColonneTableau.php?idModele=" + idModeleF + "&nomTab=" + tableau.nomTableau.Trim(), Globals.ThisAddIn.adresseRecupUpload));
                        XDocument xmlColonnes = XDocument.Parse(result);
                        var colonnesRecup = (from data in xmlColonnes.Descendants("DATA")
                                             select new VariableClassRecup()
                                             {
                                                 id = (int)data.Element("ID"),
                                                 hasTabImbrique = (int)data.Element("hasImbrique"),
                                                 colImbrique = (string)data.Element("colImbrique"),
                                                 libelle = (string)data.Element("libelle"),
                                                 code = (string)data.Element("code"),
                                                 nomColonne = (string)data.Element("colonne"),
                                                 groupSur = (string)data.Element("sousTotalSur"),
                                                 typeOperation = (string)data.Element("colTypeOperation"),
                                                 typeInfo = (string)data.Element("typeInfo"),
                                                 listeSignetImb = (string)data.Element("listeSignetImbrique")
                                             });
                        // Materialises the lazy query once so its count and order stay the same
                        // for every Word table compared below.
                        List<VariableClassRecup> nouvListe = new List<VariableClassRecup>();
                        foreach (VariableClassRecup variable in colonnesRecup)
                        {
                            nouvListe.Add(variable);
                        }
                        bool doss = false;
                        // Every table of the active document is tried; doss and the match counter
                        // are reset for each one.
                        foreach (Microsoft.Office.Interop.Word.Table tableauB in Globals.ThisAddIn.Application.ActiveDocument.Tables)
                        {
                            doss = false;
                            List<int> listBookest = new List<int>();
                            if (tableauB.Columns.Count == nouvListe.Count)
                            {
                                int colo = 1;
                                int rowt;
                                // Codes are read from row 1 when the table has a single row, and
                                // from row 2 otherwise.
                                if (tableauB.Rows.Count == 1)
                                {
                                    rowt = 1;
                                }
                                else
                                {
                                    rowt = 2;
                                }
                                foreach (VariableClassRecup varVariable in nouvListe)
                                {
                                    // Column k is paired with the k-th column definition, and the
                                    // cell text must contain its trimmed code. Each match adds one
                                    // entry to listBookest, and each miss removes one if any are
                                    // left. The count reaches nouvListe.Count only when every
                                    // column matched. Example with three columns giving match,
                                    // miss, match: the counts run 1, 0, 1, so the table is
                                    // rejected.
                                    if (tableauB.Cell(rowt, colo).Range.Text.Contains(varVariable.code.Trim()))
                                    {
                                        doss = true;
                                        listBookest.Add(1);
                                        if (doss)
                                        {
                                            tableRecup = tableauB;
                                        }
                                    }
                                    else
                                    {
                                        if (listBookest.Count > 0)
                                        {
                                            listBookest.Remove(1);
                                        }
                                        doss = false;
                                        tableRecup = null;
                                    }
                                    colo++;
                                }
                            }
                            // doss reflects only the last column compared; combined with the
                            // count, the test requires every column to match.
                            if (doss == true && listBookest.Count == nouvListe.Count)
                            {
                                // Several Word tables can match the same definition; this check
                                // keeps the entry from being added to the combo box more than
                                // once.
                                if (!listeTableauCheck.Contains(tableau))
                                {
                                    comboTableau.Items.Add(tableau);
                                    listeTableauCheck.Add(tableau);
                                }
                            }
                        }
                    }
                    catch (Exception) { }
                }
                // The items are TableauClass objects, so the combo box displays their nomTableau
                // value.
                comboTableau.DisplayMember = "nomTableau";
                if (nbrTest > 0)
                {
                    comboTableau.SelectedIndex = 0;
                }
            }
            catch (Exception exx)
            {
                // Errors in the definition list itself are shown to the user; errors for a single
                // definition's columns were already swallowed above.
                MessageBox.Show(exx.Message);
            }
        }
        #endregion
        //Supprimer le tableau
        void button1_Click(object sender, EventArgs e)
        {
            // Nothing happens unless the last selection matched a Word table and an entry is
            // selected.
            if (tableRecup != null)
            {
                TableauClass tabSelect = (TableauClass)comboTableau.SelectedItem;
                if (tabSelect != null)
                {
                    // The Word table is removed from the document before the server request is
                    // sent.
                    tableRecup.Delete();
                    try
                    {
                        // Posts the model id and the definition id to deleteTableau.php;
                        // AddCompleteNewModele handles the reply.
                        HttpHelper helper = new HttpHelper(new Uri(string.Format("{0}" + "/deleteTableau.php", Globals.ThisAddIn.adresseRecupUpload)),
                        "POST",
                        new KeyValuePair<string, string>("idModele", "" + idModeleF),
                        new KeyValuePair<string, string>("id", "" + tabSelect.id));
                        helper.ResponseComplete += new HttpResponseCompleteEventHandler(AddCompleteNewModele);
                        helper.Execute();
                    }
                    catch (Exception) { }
                }
            }
        }
        private void AddCompleteNewModele(HttpResponseCompleteEventArgs e)
        {
            string result = e.Response;
            // A reply of exactly "ERR" reports a failed deletion; any other reply counts as
            // success.
            if (result.Equals("ERR"))
            {
                MessageBox.Show("Erreur dans la suppression");
            }
            else
            {
                // Saving, uploading and closing run on the form's thread through Invoke; the
                // confirmation box appears after that call returns.
                this.Invoke(new MethodInvoker(delegate
                {
                    envoiDoc(idModeleF);
                    this.Close();
                }));
                MessageBox.Show("Le tableau a été supprimé");
            }
        }
        /// <summary>
        /// Saves the active document under C:\brabevia, copies it, and uploads the copy under the key
        /// "&lt;idDoc&gt;_brabevia.doc". For example, idDoc 42 gives "42_brabevia.doc".
        /// </summary>
        private void envoiDoc(int idDoc)
        {
            // Creates the local folder when it is absent, so SaveAs has a place to write.
            var folderPath = Config.dossierLocal;
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            object fileName = null;
            // The name is lowercased and searched for ".doc" anywhere, so "Modele" becomes
            // "Modele.doc" while "Rapport.DOCX" is kept unchanged.
            if (Globals.ThisAddIn.Application.ActiveDocument.Name.ToLower().Contains(".doc"))
            {
                fileName = Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name;
            }
            else
            {
                fileName = Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name + ".doc";
            }

            Object missing = System.Reflection.Missing.Value;
            try
            {
                // Deletes any file already at the target path first; errors such as a missing file
                // are ignored.
                if (Globals.ThisAddIn.Application.ActiveDocument.Name.ToLower().Contains(".doc"))
                {
                    File.Delete(Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name);
                }
                else
                {
                    File.Delete(Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name + ".doc");
                }
            }
            catch (Exception ex)
            {

            }
            // Saves in the binary Word document format; every optional SaveAs argument is passed
            // as Missing.Value.
            object fileFormat = WdSaveFormat.wdFormatDocument;
            Globals.ThisAddIn.Application.ActiveDocument.SaveAs(ref fileName,
               ref fileFormat, ref missing, ref missing,
               ref missing, ref missing, ref missing, ref missing,
               ref missing, ref missing, ref missing, ref missing,
               ref missing, ref missing, ref missing, ref missing);
            // After SaveAs, ActiveDocument.Name is the new file name, so the paths below point
            // inside C:\brabevia.
            Globals.ThisAddIn.Application.ActiveDocument.Save();
            // Copies the saved file to its name plus "2.doc", overwriting an earlier copy, so
            // "Modele.doc" gives "Modele.doc2.doc"; this copy is the one uploaded.
            System.IO.File.Copy(Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name, Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name + "2.doc", true);

            string filepathDoc = Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name + "2.doc";
            System.IO.FileInfo fileInf = new System.IO.FileInfo(filepathDoc);
            DocClass fileClass = new DocClass();
            // The read stream is opened here and handed to the uploader through fileClass; this
            // method does not close it.
            fileClass.fileStream = fileInf.OpenRead();
            fileClass.tailleTotal = (int)fileInf.Length;
            fileClass.cleGenerer = idDoc + "_brabevia.doc";
            HttpFileUploader upLoaderDoc = new HttpFileUploader(fileClass);
            upLoaderDoc.StartUpload("");

        }
        //Au changement d'un tableau dans la combobox
        private void comboTableau_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is a TableauClass; null selections and entries with an empty name are
            // ignored.
            TableauClass tabSelect = (TableauClass)comboTableau.SelectedItem;
            if (tabSelect != null)
            {
                if (!tabSelect.nomTableau.Equals(""))
                {
                    // When creerParScript is 0, the column definitions are fetched and matched in
                    // helper_DownloadCompleteFamille; any other value fetches the script
                    // information, which helper_DownloadCompleteFamilleScript handles.
                    if (tabSelect.creerParScript == 0)
                    {
                        try
                        {
                            WebClientHelper helper = new WebClientHelper(string.Format("{0}" + "/recupColonneTableau.php?idModele=" + idModeleF + "&nomTab=" + tabSelect.nomTableau.Trim(), Globals.ThisAddIn.adresseRecupUpload));
                            helper.DownloadComplete += helper_DownloadCompleteFamille;
                            helper.Execute();
                        }
                        catch (Exception) { }
                    }
                    else
                    {
                        try
                        {
                            WebClientHelper helper = new WebClientHelper(string.Format("{0}" + "/recupInfoTableauScript.php?id=" + tabSelect.id + "&nomTab=" + tabSelect.id, Globals.ThisAddIn.adresseRecupUpload));
                            helper.DownloadComplete += helper_DownloadCompleteFamilleScript;
                            helper.Execute();
                        }
                        catch (Exception) { }
                    }
                }
            }
        }
        /// <summary>
        /// Handles the script information of a table: it shows the script path and looks for a
        /// one-column Word table whose code cell contains that path.
        /// </summary>
        void helper_DownloadCompleteFamilleScript(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // Only id and cheminScript are read, and the path is kept in libelle.
                XDocument xml = XDocument.Parse(e.Result);
                var variables = (from data in xml.Descendants("DATA")
                                 select new VariableClassRecup()
                                 {
                                     id = (int)data.Element("id"),
                                     libelle = (string)data.Element("cheminScript"),
                                 });
                // Shows the script panel instead of the column list; with several DATA elements
                // the text box ends up holding the last path.
                this.Invoke(new MethodInvoker(delegate
                {
                    groupBox2.Visible = false;
                    groupBox1.Visible = true;
                    foreach (VariableClassRecup varVariable in variables)
                    {
                        textChemin.Text = varVariable.libelle;
                    }
                }));
                // Cleared before the search, so a table matched by an earlier selection cannot be
                // deleted by mistake.
                tableRecup = null;
                bool doMainScript = false;
                foreach (Microsoft.Office.Interop.Word.Table tableauB in Globals.ThisAddIn.Application.ActiveDocument.Tables)
                {
                    // Only one-column tables are compared, and once one has matched the rest are
                    // skipped.
                    if (doMainScript == false && tableauB.Columns.Count == 1)
                    {
                        int rowt;
                        if (tableauB.Rows.Count == 1)
                        {
                            rowt = 1;
                        }
                        else
                        {
                            rowt = 2;
                        }
                        // The table taken is the first one-column table whose code cell contains
                        // the path.
                        if (tableauB.Cell(rowt, 1).Range.Text.Contains(textChemin.Text))
                        {
                            doMainScript = true;
                            if (doMainScript)
                            {
                                tableRecup = tableauB;
                            }
                        }
                    }
                }
                // When no table matched, tableRecup stays null, so the delete button does nothing.
                if (tableRecup == null)
                {
                    MessageBox.Show("Le tableau n'a pas été trouvé");
                }
            }
            catch (Exception ex) { tableRecup = null; MessageBox.Show(ex.Message + "\n" + ex.InnerException); }
        }
        #region Variables

        //Recup de la variable en question
        private void helper_DownloadCompleteFamille(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // Each DATA element becomes a column definition with its id, code, label and
                // nomColonne list.
                XDocument xml = XDocument.Parse(e.Result);
                var variables = (from data in xml.Descendants("DATA")
                                 select new VariableClassRecup()
                                 {
                                     id = (int)data.Element("ID"),
                                     hasTabImbrique = (int)data.Element("hasImbrique"),
                                     colImbrique = (string)data.Element("colImbrique"),
                                     libelle = (string)data.Element("libelle"),
                                     code = (string)data.Element("code"),
                                     nomColonne = (string)data.Element("colonne")
                                 });
                // Both lists are replaced with new instances, so listBox2 keeps showing the old
                // list until it is rebound below.
                listeVariableChoisit = new List<VariableClassRecup>();
                listeVariableChoisitInit = new List<VariableClassRecup>();
                List<string> listeCheckColonne = new List<string>();
                foreach (VariableClassRecup varVariable in variables)
                {
                    // nomColonne holds codes separated by ';'. Each code is taken once, at its
                    // first appearance, and every variable whose code equals it is appended, so
                    // the lists follow that column order. Example: "c2;c1" on the first variable
                    // gives [variable c2, variable c1], and a code with no matching variable adds
                    // nothing.
                    string[] variableEclate = varVariable.nomColonne.Split(';');
                    foreach (string varVariableString in variableEclate)
                    {
                        if (!listeCheckColonne.Contains(varVariableString))
                        {
                            listeCheckColonne.Add(varVariableString);
                            foreach (VariableClassRecup varVariable2 in variables)
                            {
                                if (varVariable2.code.Equals(varVariableString))
                                {
                                    listeVariableChoisit.Add(varVariable2);
                                    listeVariableChoisitInit.Add(varVariable2);
                                }
                            }
                        }
                    }
                }
                // Shows the column list and hides the script panel on the form's thread.
                this.Invoke(new MethodInvoker(delegate
                {
                    groupBox2.Visible = true;
                    groupBox1.Visible = false;
                }));
                listBox2.Invoke(new MethodInvoker(delegate
                {
                    // Setting DataSource to null first detaches the old list; the new one is then
                    // bound and displayed by libelle.
                    listBox2.DataSource = null;
                    listBox2.ForeColor = System.Drawing.Color.Black;
                    listBox2.DataSource = listeVariableChoisit;
                    listBox2.DisplayMember = "libelle";
                }));
                // Reset so that only a table matched by this selection can be deleted.
                tableRecup = null;
                bool doMain = false;
                foreach (Microsoft.Office.Interop.Word.Table tableauB in Globals.ThisAddIn.Application.ActiveDocument.Tables)
                {
                    // doMain stays true after the first full match, so the first matching table
                    // wins. A column mismatch resets it to null and ends that table's comparison.
                    if (doMain == false && tableauB.Columns.Count == listeVariableChoisitInit.Count)
                    {
                        // colo is the 1-based Word column paired with each variable in list order;
                        // the row is chosen as in the listing search.
                        int colo = 1;
                        int rowt;
                        if (tableauB.Rows.Count == 1)
                        {
                            rowt = 1;
                        }
                        else
                        {
                            rowt = 2;
                        }
                        foreach (VariableClassRecup varVariable in listeVariableChoisit)
                        {
                            if (tableauB.Cell(rowt, colo).Range.Text.Contains(varVariable.code.Trim()))
                            {
                                doMain = true;
                                if (doMain)
                                {
                                    tableRecup = tableauB;
                                }
                            }
                            else
                            {
                                doMain = false;
                                tableRecup = null;
                                break;
                            }
                            colo++;
                        }
                    }
                }
                // When no table matched, tableRecup stays null, so the delete button does nothing.
                if (tableRecup == null)
                {
                    MessageBox.Show("Le tableau n'a pas été trouvé");
                }
            }
            catch (Exception ex) { tableRecup = null; MessageBox.Show(ex.Message + "\n" + ex.InnerException); }
        }
        #endregion

    }
}
