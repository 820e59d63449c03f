/*
 * Lets the user change the columns of a table that is already in the active Word document, then
 * saves the new layout. When the window is shown, four server requests fill the table types, the
 * options, the saved tables and the nested fields. The saved-table reply checks each table's
 * stored codes against the document's tables, so only tables found there are offered. Choosing a
 * table loads its stored columns into listeVariableChoisit, listeVariableChoisitInit and the
 * grouping list, and looks up the matching Word table as tableRecup. Saving rebuilds that Word
 * table from these lists and posts the layout; on a reply other than "ERR" it saves and uploads
 * the document and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Reflection;
using TalmeVel.classe;
using System.Xml.Linq;
using System.Net;
using Microsoft.Office.Tools.Word;
using Microsoft.Office.Interop.Word;

namespace TalmeVel
{
    public partial class fenModifTableau : Form
    {
        #region Variable
        /// <summary>
        /// Identifier handed in by the caller; it is only posted back, as idTableau, when saving.
        /// </summary>
        string libTabF;
        /// <summary>
        /// Model whose saved tables are listed. It goes into every table and column query, both
        /// save posts and the upload key passed to envoiDoc.
        /// </summary>
        int idModeleF;
        /// <summary>
        /// Only its id_type is read, to scope the variable, option and nested-field queries.
        /// </summary>
        BDD bdd;
        /// <summary>
        /// Passed for the optional arguments of Tables.Add when modificationTableau builds the
        /// nested table.
        /// </summary>
        object oMissing = Missing.Value;
        /// <summary>
        /// Columns in the order the user has set. It is bound to listBox2, fills comboBox4, and
        /// drives both the rebuild of the Word table and the posted signet list.
        /// </summary>
        private List<VariableClassRecup> listeVariableChoisit= new List<VariableClassRecup>();
        /// <summary>
        /// Columns as they were when the table was loaded. Its order never changes, so
        /// modificationTableau finds each old column's place from it, and button1_Click deletes
        /// that many columns from the right.
        /// </summary>
        private List<VariableClassRecup> listeVariableChoisitInit = new List<VariableClassRecup>();
        /// <summary>
        /// What comboGB offers: the "Aucun" entry with code "id" first, then the columns. A combo
        /// index of N therefore stands for column N of the loaded order.
        /// </summary>
        private List<VariableClassRecup> listeVariableChoisitGP = new List<VariableClassRecup>();
        /// <summary>
        /// Nested fields shown in listBox4. Each nested-field reply replaces it, including the
        /// filtered replies from the nested search box.
        /// </summary>
        private List<VariableClass> listVarRecupPourTabImbrique = new List<VariableClass>();
        /// <summary>
        /// Nested fields chosen for the nested table, in the order they are written into it and
        /// posted as listeSignetImbrique.
        /// </summary>
        private List<VariableClass> listVarChoisitImbrique = new List<VariableClass>();
        private List<VariableClass> listVarChoisitImbriqueInit = new List<VariableClass>();
        /// <summary>
        /// Operation names. Their order gives the comboOperation indexes, so a stored "Moyenne" is
        /// selected as index 2.
        /// </summary>
        private List<string> listeOperation = new List<string>();
        /// <summary>
        /// When above zero, the variable queries send the chosen type as idTabExakto instead of
        /// famille, and the nested-table check box is hidden.
        /// </summary>
        int id_SectionTab;
        /// <summary>
        /// id of the last stored column matched at load; it is posted back as "id" on save.
        /// </summary>
        int idLigneVarib;
        /// <summary>
        /// Word table being edited. Both table searches set and clear it as a side effect, and
        /// helper_DownloadCompleteFamille resets it before its own search. Saving does nothing
        /// while it is null.
        /// </summary>
        Microsoft.Office.Interop.Word.Table tableRecup;
        int imbriqueInitVerticale;
        #endregion

        #region fonction
        public fenModifTableau(string libTab, int idModele, BDD bdd1, int idSec)
        {
            InitializeComponent();
            this.bdd = bdd1;
            libTabF = libTab;
            idModeleF = idModele;
            this.id_SectionTab = idSec;
            this.checkBox1.Visible = this.id_SectionTab <= 0;
            listeOperation.Add("Min");
            listeOperation.Add("Max");
            listeOperation.Add("Moyenne");
            listeOperation.Add("Nombre");
            listeOperation.Add("Somme");
            // Filled once here. helper_DownloadCompleteFamille matches a stored name to a position
            // in listeOperation, and that position is used as the combo index.
            comboOperation.Items.Clear();
            foreach (string txt in listeOperation)
            {
                comboOperation.Items.Add(txt);
            }
            // The requests start once the window is shown, so that the replies' Invoke reaches its controls
            // (Mono runs Invoke on the calling thread for a control with no handle, and during Show).
            Shown += (s, e) =>
            {
                // helper_DownloadCompleteFamille reads comboTypeTableau's items and
                // listVarRecupPourTabImbrique, so it works with whatever the first and last of
                // these requests have filled by the time a table is chosen.
                getTypeVariableTableau();
                getGroupeTableauOption();
                getTableau();
                getListeChampsImbrique();
            };
        }
       /// <summary>
       /// Asks for the table types of this database type and section; the reply fills
       /// comboTypeTableau.
       /// </summary>
       private void getTypeVariableTableau()
        {
            try
            {
                // The query values are joined into the format text itself, and Format only puts
                // the base upload address in place of {0}.
                classe.WebClientHelper helper = new
                 classe.WebClientHelper(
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
            XDocument doc;
            try
            {
                doc = XDocument.Parse(e.Result);
                // The query is lazy: the Famille objects are built when the loop inside Invoke
                // enumerates it. A DATA entry with no id makes the int cast throw, and the
                // exception comes back through Invoke to the catch below.
                IEnumerable<Famille> elements =
                    from data in doc.Descendants("DATA")
                    select new Famille()
                    {
                        id = (int)data.Element("id"),
                        libelle = (string)data.Element("libelle")

                    };
                comboTypeTableau.Invoke(new MethodInvoker(delegate
                {
                    // The data source is cleared first because Items cannot be changed while a
                    // data source is set.
                    comboTypeTableau.DataSource = null;
                    comboTypeTableau.Items.Clear();
                    foreach (Famille fam in elements)
                    {
                        comboTypeTableau.Items.Add(fam);
                    }
                    // Items are Famille objects shown by libelle, so the handlers cast
                    // SelectedItem back to Famille to read its id.
                    comboTypeTableau.DisplayMember = "libelle";
                }));
               
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }
        private void getGroupeTableauOption()
        {
            try
            {
                classe.WebClientHelper helper = new
                 classe.WebClientHelper(
                     string.Format("{0}/getVariableGroupeTableauOptionAll.php?idType=" + bdd.id_type, Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += helper_DownloadCompleteVariableOption;
                helper.Execute();
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }
        void helper_DownloadCompleteVariableOption(object sender, DownloadStringCompletedEventArgs e)
        {
            XDocument doc;

            try
            {
                doc = XDocument.Parse(e.Result);

                IEnumerable<VariableClass> elements =
                    from data in doc.Descendants("DATA")
                    select new VariableClass()
                    {
                        idVariable = (int)data.Element("id"),
                        libelleVariable = (string)data.Element("code_modele"),
                        libelleTypeInfo = (string)data.Element("libelleTypeInfo"),
                        description = (string)data.Element("description"),
                        libelleVariableComplet = (string)data.Element("libelleChamp")

                    };
                // The parsed objects are copied into a list before Invoke, so the combo is filled
                // from one set built from a single pass over the XML.
                List<VariableClass> listVarRecupPourTabOption = new List<VariableClass>();
                foreach (VariableClass var in elements)
                {
                    listVarRecupPourTabOption.Add(var);
                }
                comboOption.Invoke(new MethodInvoker(delegate
                {
                    comboOption.Items.Clear();
                    foreach (VariableClass var in listVarRecupPourTabOption)
                    {
                        comboOption.Items.Add(var);
                    }
                    // An option chosen here is appended to the columns by
                    // comboOption_SelectedIndexChanged.
                    comboOption.DisplayMember = "libelleVariableComplet";
                }));
                
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }
        /// <summary>
        /// The reply lists every saved table of the model; helper_DownloadCompleteTableau then
        /// keeps only those it can find in the document.
        /// </summary>
        private void getTableau()
        {
            try
            {
                classe.WebClientHelper helper = new
                 classe.WebClientHelper(
                     string.Format("{0}/recupTableau.php?idModele=" + idModeleF, Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += helper_DownloadCompleteTableau;
                helper.Execute();
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }
        /// <summary>
        /// Adds fam to comboTableau when tableRecup2, or any table nested in it, has exactly one
        /// column per stored variable and each code cell equals that variable's code in the same
        /// order. listeItem is shared across one reply, so a saved table found several times is
        /// added only once.
        /// </summary>
        private void rechercheTableauRechargeCombo(Microsoft.Office.Interop.Word.Table tableRecup2, List<TableauClass> listeItem, List<VariableClassRecup> listeVarVerif, TableauClass fam)
        {
            try
            {

                // isBonTableau only reflects the last column compared. listeChampsTrouves counts
                // the matches, so the final check requires every column to have matched.
                bool isBonTableau = false;
                List<int> listeChampsTrouves = new List<int>();
                // A table with another column count is not compared, but its nested tables are
                // still searched, further down.
                if (tableRecup2.Columns.Count == listeVarVerif.Count)
                {
                    int nombreCol = 1;
                    int indexLignetableau = 1;
                    // The code row is row 2 when there is a header row, and row 1 in a one-row
                    // table. modificationTableau uses the same rule.
                    if (tableRecup2.Rows.Count == 1)
                    {
                        indexLignetableau = 1;
                    }
                    else
                    {
                        indexLignetableau = 2;
                    }
                    foreach (VariableClassRecup var in listeVarVerif)
                    {
                        // Cell text carries Word's end-of-cell characters. enleverRetours keeps
                        // only the first run of printable ASCII, so the text is compared as the
                        // bare code.
                        string trouverTexte = enleverRetours(tableRecup2.Cell(indexLignetableau, nombreCol).Range.Text.Trim());
                        if (trouverTexte == var.code.Trim())
                        {

                            isBonTableau = true;
                            listeChampsTrouves.Add(1);
                            if (isBonTableau)
                            {
                                tableRecup = tableRecup2;
                            }
                        }
                        else
                        {
                            if (listeChampsTrouves.Count > 0)
                            {
                                listeChampsTrouves.Remove(1);
                            }
                            isBonTableau = false;
                            tableRecup = null;
                        }
                        nombreCol++;
                    }
                }
                // Example with three variables: match, mismatch, match leaves isBonTableau true
                // but only one entry in listeChampsTrouves, so the table is not added.
                if (isBonTableau)
                {
                    if (listeChampsTrouves.Count == listeVarVerif.Count)
                    {
                        if (!listeItem.Contains(fam))
                        {
                            // The item is added to listeItem inside the same Invoke as the combo,
                            // so the two stay in step.
                            comboTableau.Invoke(new MethodInvoker(delegate
                            {
                                comboTableau.Items.Add(fam);
                                listeItem.Add(fam);
                                comboTableau.DisplayMember = "nomTableau";
                            }));
                        }
                    }
                }
                // Recursion reaches tables inside cells, whatever the outer table's column count.
                foreach (Microsoft.Office.Interop.Word.Table tab in tableRecup2.Tables)
                {
                    rechercheTableauRechargeCombo(tab, listeItem, listeVarVerif, fam);
                }
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }
        void helper_DownloadCompleteTableau(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // Shared by every saved table in this reply and by all of its searches, so each
                // table is offered at most once.
                List<TableauClass> listeItem = new List<TableauClass>();
                //Parse the XML string 
                XDocument doc = XDocument.Parse(e.Result);

                IEnumerable<TableauClass> listeTableau =
                    from data in doc.Descendants("DATA")
                    select new TableauClass()
                    {
                            id = (int)data.Element("id"),
                            nomTableau = (string)data.Element("nom_tableau"),
                            creerParScript = (int)data.Element("creer_par_script")
                    };
                // The combo is emptied once, before any table is checked, so items from an earlier
                // reply do not remain.
                comboTableau.Invoke(new MethodInvoker(delegate
                {
                    comboTableau.Items.Clear();
                }));
                foreach (TableauClass fam in listeTableau)
                {
                    // Each saved table has its own try, so a failed column request or search is
                    // reported and the next table is still checked.
                    try
                    {
                        WebClient wc = new WebClient();
                        // This column request is synchronous, with one call per saved table,
                        // unlike the other requests in this window.
                        string ctr = wc.DownloadString(string.Format("{0}/recupColonneTableau.php?idModele=" + idModeleF + "&nomTab=" + fam.nomTableau.Trim() + "&idsection=" + id_SectionTab, Globals.ThisAddIn.adresseRecupUpload));
                        XDocument doc2 = XDocument.Parse(ctr);

                        IEnumerable<VariableClassRecup> elements2 =
                            from data in doc2.Descendants("DATA")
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
                                listeSignetImb = (string)data.Element("listeSignetImbrique"),
                                tabImbriqueOrientationVertical = (string)data.Element("orientationVertical"),
                            };
                        List<VariableClassRecup> listVarRecupPourTab = new List<VariableClassRecup>();
                        foreach (VariableClassRecup var in elements2)
                        {
                            listVarRecupPourTab.Add(var);

                        }

                        //Rechercher si les tableaux sont les bons
                        foreach (Microsoft.Office.Interop.Word.Table tableT in Globals.ThisAddIn.Application.ActiveDocument.Tables)
                        {
                            rechercheTableauRechargeCombo(tableT, listeItem, listVarRecupPourTab, fam);
                        }
                        foreach (Section wordSection in Globals.ThisAddIn.Application.ActiveDocument.Sections)
                        {
                            foreach (HeaderFooter header in wordSection.Headers)
                            {
                                Microsoft.Office.Interop.Word.Tables tables = header.Range.Tables;
                                foreach (Microsoft.Office.Interop.Word.Table tableT in tables)
                                {
                                    rechercheTableauRechargeCombo(tableT, listeItem, listVarRecupPourTab, fam);
                                }
                            }
                            foreach (HeaderFooter footer in wordSection.Footers)
                            {
                                Microsoft.Office.Interop.Word.Tables tables = footer.Range.Tables;
                                foreach (Microsoft.Office.Interop.Word.Table tableT in tables)
                                {
                                    rechercheTableauRechargeCombo(tableT, listeItem, listVarRecupPourTab, fam);
                                }
                            }
                        }


                    }
                    catch (Exception ex)
                    {
                        TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }
        private void getListeChampsImbrique()
        {
            try
            {
                classe.WebClientHelper helper = new
                 classe.WebClientHelper(
                     string.Format("{0}/getChampsImbriqueAll.php?idType=" + bdd.id_type, Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += helper_DownloadCompleteVariableImbrique;
                helper.Execute();
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }
        void helper_DownloadCompleteVariableImbrique(object sender, DownloadStringCompletedEventArgs e)
        {
            XDocument doc;

            try
            {
                doc = XDocument.Parse(e.Result);

                IEnumerable<VariableClass> elements =
                    from data in doc.Descendants("DATA")
                    select new VariableClass()
                    {
                        idVariable = (int)data.Element("id"),
                        libelleVariable = (string)data.Element("code_modele"),
                        libelleTypeInfo = (string)data.Element("libelleTypeInfo"),
                        description = (string)data.Element("description"),
                        libelleVariableComplet = (string)data.Element("libelleChamp")

                    };
                // The field is replaced rather than cleared. The list bound to listBox4, and the
                // one helper_DownloadCompleteFamille maps signets against, is therefore always the
                // latest reply, filtered or not.
                listVarRecupPourTabImbrique = new List<VariableClass>();
                foreach (VariableClass var in elements)
                {
                    listVarRecupPourTabImbrique.Add(var);
                }
                listBox4.Invoke(new MethodInvoker(delegate
                {
                    listBox4.DataSource = null;
                    listBox4.DataSource = listVarRecupPourTabImbrique;
                    listBox4.DisplayMember = "libelleVariableComplet";
                    
                }));
                
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }
        /// <summary>
        /// Requests every grouping variable for the database type. Its reply, like the search
        /// replies, replaces listBox1's contents through helper_DownloadCompleteVariable.
        /// </summary>
        private void getGroupeTableau()
        {
            try
            {
                classe.WebClientHelper helper = new
                 classe.WebClientHelper(
                     string.Format("{0}/getVariableGroupeTableauAll.php?idType=" + bdd.id_type, Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += helper_DownloadCompleteVariable;
                helper.Execute();
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }
        void helper_DownloadCompleteVariable(object sender, DownloadStringCompletedEventArgs e)
        {
            XDocument doc;

            try
            {
                doc = XDocument.Parse(e.Result);

                // Unlike the other variable replies, this one keeps typeChampModele and
                // id_type_tableau. listBox1_DoubleClick reads the first to choose Numerique or
                // AlphaNumerique, and the second to refuse mixing table types.
                IEnumerable<VariableClass> elements =
                    from data in doc.Descendants("DATA")
                    select new VariableClass()
                    {
                        idVariable = (int)data.Element("id"),
                        libelleVariable = (string)data.Element("code_modele"),
                        libelleTypeInfo = (string)data.Element("libelleTypeInfo"),
                        description = (string)data.Element("description"),
                        libelleVariableComplet = (string)data.Element("libelleChamp"),
                        typeChampModele = (string)data.Element("id_type_info"),
                        id_type_tableau = (int)data.Element("id_type_tableau")

                    };

                List<VariableClass> listVarRecupPourTab = new List<VariableClass>();
                foreach (VariableClass var in elements)
                {
                    listVarRecupPourTab.Add(var);
                }
                listBox1.Invoke(new MethodInvoker(delegate
                {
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
        /// Choosing a saved table requests its stored columns; helper_DownloadCompleteFamille then
        /// loads them and looks the table up in the document.
        /// </summary>
        private void comboTableau_SelectedIndexChanged(object sender, EventArgs e)
        {
            TableauClass tableau = (TableauClass)comboTableau.SelectedItem;
            if (tableau != null)
            {
                // A table with an empty name is ignored.
                if (!tableau.nomTableau.Equals(""))
                {
                    try
                    {
                        classe.WebClientHelper helper = new
                            classe.WebClientHelper(
                            string.Format("{0}/recupColonneTableau.php?idModele=" + idModeleF + "&nomTab=" + tableau.nomTableau.Trim() + "&idsection=" + id_SectionTab, Globals.ThisAddIn.adresseRecupUpload));
                        helper.DownloadComplete += helper_DownloadCompleteFamille;
                        helper.Execute();
                    }
                    catch (Exception ex)
                    {
                        TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                    }
                }
            }
            
        }
        void helper_DownloadCompleteFamille(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {

                //Parse the XML string 
                XDocument doc = XDocument.Parse(e.Result);

                // Each enumeration of this lazy query parses the XML again and builds new objects,
                // so the loops and derniereVar below each see fresh instances. The three lists
                // still receive the same instance for each match, which lets listBox2_DoubleClick
                // remove a column by reference from two of them.
                IEnumerable<VariableClassRecup> elements =
                    from data in doc.Descendants("DATA")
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
                        listeSignetImb = (string)data.Element("listeSignetImbrique"),
                        id_type_tableau = (int)data.Element("id_type_tableau"),
                        tabImbriqueOrientationVertical = (string)data.Element("orientationVertical"),
                    };

                // All three lists are rebuilt, so choosing another table drops any unsaved edits.
                listeVariableChoisit = new List<VariableClassRecup>();
                listeVariableChoisitInit = new List<VariableClassRecup>();
                listeVariableChoisitGP = new List<VariableClassRecup>();
                // The "Aucun" entry takes index 0 of comboGB and carries "id", the stored value
                // for no grouping.
                VariableClassRecup varAucun = new VariableClassRecup();
                varAucun.code = "id";
                varAucun.libelle = "Aucun";
                listeVariableChoisitGP.Add(varAucun);

                int isImbrique = 0;
                int tabImbriqueIsVertical = 0;
                List<string> listeVariableDeja = new List<string>();
                int indexRegroupSur = 0;
                int indexOperation = 0;
                int indexOperationF = 0;
                int indextype = 1;
                //READ XML DATA 
                foreach (VariableClassRecup var in elements)
                {
                    // This value, and the operation indexes below, are overwritten for each row,
                    // so the last row's values are the ones used.
                    indextype = var.id_type_tableau;
                    if (!var.groupSur.Equals("id"))
                    {
                        try
                        {
                            // A stored "col2" becomes 2, which is the comboGB index of the second
                            // loaded column because "Aucun" sits at 0. A value that does not parse
                            // is reported, and the previous index is kept.
                            indexRegroupSur = int.Parse(var.groupSur.Replace("col", ""));
                        }
                        catch (Exception ex)
                        {
                            TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                        }
                    }
                    indexOperationF = 0;
                    indexOperation = 0;
                    // indexOperationF is the position of the stored name in listeOperation, so
                    // "Moyenne" gives 2 and an unknown name leaves 0. indexOperation ends at 5
                    // when a name is stored and at 0 when none is, and that later decides whether
                    // comboOperation is shown.
                    if (!var.typeOperation.Equals(""))
                    {
                        foreach (string ope in listeOperation)
                        {
                            if (ope.Equals(var.typeOperation))
                            {
                                indexOperationF = indexOperation;
                            }
                            indexOperation++;
                        }
                    }
                    // nomColonne lists the codes in column order, separated by ';'.
                    // listeVariableDeja stops a code from being handled twice when several rows
                    // list it, but a code matched by several rows is added once per matching row.
                    string[] listeCol = var.nomColonne.Split(';');
                    foreach (string col in listeCol)
                    {
                        if (!listeVariableDeja.Contains(col))
                        {
                            listeVariableDeja.Add(col);
                            foreach (VariableClassRecup vr in elements)
                            {
                                if (vr.code.Equals(col))
                                {
                                    listeVariableChoisit.Add(vr);
                                    listeVariableChoisitGP.Add(vr);
                                    listeVariableChoisitInit.Add(vr);
                                    if (vr.hasTabImbrique > 0)
                                    {
                                        isImbrique = 1;
                                    }
                                    // The last matched column with a non-null value sets the
                                    // nested layout. A value that is not a number throws, and the
                                    // handler ends at the outer catch.
                                    if (vr.tabImbriqueOrientationVertical != null)
                                    {
                                        tabImbriqueIsVertical = Convert.ToInt32(vr.tabImbriqueOrientationVertical.Trim());
                                    }
                                    // The last matched column's id is kept and posted back as "id"
                                    // on save.
                                    idLigneVarib = vr.id;
                                }
                            }
                        }
                    }
                }
                int cmpt = 0;
                int indexSelect = 0;
                // Reads the combo's items directly. cmpt counts only the items that do not match,
                // so at a match it equals that item's index: ids 3, 5, 8 with indextype 5 give 1.
                // With no match, index 0 is selected.
                foreach (Famille fam in comboTypeTableau.Items)
                {
                    if (indextype == fam.id)
                    {
                        indexSelect = cmpt;
                    }
                    else
                    {
                        cmpt++;
                    }
                }
                comboTypeTableau.Invoke(new MethodInvoker(delegate
                {
                    try
                    {
                       // When this changes the selection, comboTypeTableau_SelectedIndexChanged
                       // reloads listBox1 with the variables of that type.
                       this.comboTypeTableau.SelectedIndex = indexSelect;
                    }
                    catch (Exception ex)
                    {
                        TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                    }
                }));
                if (isImbrique > 0)
                {
                    if(tabImbriqueIsVertical > 0)
                    {
                        checkBoxVertical.Invoke(new MethodInvoker(delegate
                        {
                            // Checking the box first runs checkBoxVertical_CheckedChanged, which
                            // may select index 0. The stored type then overrides it: "3" selects
                            // index 2.
                            checkBoxVertical.CheckState = CheckState.Checked;
                            imbriqueInitVerticale = tabImbriqueIsVertical;
                            this.comboBoxTypeImb.SelectedIndex = tabImbriqueIsVertical - 1;
                            this.comboBoxTypeImb.Visible = true;

                        }));
                    }
                    else
                    {
                        checkBoxVertical.Invoke(new MethodInvoker(delegate
                        {
                            checkBoxVertical.CheckState = CheckState.Unchecked;
                            imbriqueInitVerticale = tabImbriqueIsVertical;
                            this.comboBoxTypeImb.Visible = false;

                        }));
                    }
                    checkBox1.Invoke(new MethodInvoker(delegate
                            {
                                // When this changes the state, checkBox1_CheckedChanged widens the
                                // window to show the nested-table box.
                                checkBox1.CheckState = CheckState.Checked;
                            }));
                    // The last stored row carries the nested field list.
                    VariableClassRecup derniereVar = null;
                    foreach (VariableClassRecup var in elements)
                    {
                        derniereVar = var;
                    }
                    if (derniereVar != null)
                    {
                        string[] listeVarChoisit = derniereVar.listeSignetImb.Split(';');
                        listVarChoisitImbrique = new List<VariableClass>();
                        listVarChoisitImbriqueInit = new List<VariableClass>();

                        // The fields keep the stored order. A signet missing from the nested list
                        // loaded at this moment is dropped.
                        foreach (string text in listeVarChoisit)
                        {
                            foreach (VariableClass varRecupT in listVarRecupPourTabImbrique)
                            {
                                if (text.Equals(varRecupT.libelleVariable))
                                {
                                    listVarChoisitImbrique.Add(varRecupT);
                                    listVarChoisitImbriqueInit.Add(varRecupT);
                                }
                            }
                        }
                        listBox3.Invoke(new MethodInvoker(delegate
                        {
                            listBox3.DataSource = null;
                            listBox3.DataSource = listVarChoisitImbrique;
                            listBox3.DisplayMember = "libelleVariableComplet";
                            
                        }));
                    }
                }
                else
                {
                    checkBox1.Invoke(new MethodInvoker(delegate
                    {
                        checkBox1.CheckState = CheckState.Unchecked;
                    }));
                }
                listBox2.Invoke(new MethodInvoker(delegate
                {
                    listBox2.DataSource = null;
                    listBox2.ForeColor = System.Drawing.Color.Black;
                    listBox2.DataSource = listeVariableChoisit;
                    listBox2.DisplayMember = "libelle";
                }));
                

                // Lists the columns for "Placer dans". When the first loaded column says there is
                // a nested table, colImbrique is its 1-based column, and that column is
                // preselected by label. Example: colImbrique "3" takes the third loaded column's
                // label; if that label is second here, indexDeduction is 2 and index 1 is
                // selected. Otherwise the first column is selected. With no loaded column,
                // indexing [0] throws and the catch reports it.
                comboBox4.Invoke(new MethodInvoker(delegate
                {

                    try
                    {
                        comboBox4.Items.Clear();

                        string verifSignetExistant = "";
                        int indexDeduction = 1;
                        if (listeVariableChoisitInit[0].hasTabImbrique > 0)
                        {
                            int indexRecupSignet = Convert.ToInt32(listeVariableChoisitInit[0].colImbrique);
                            verifSignetExistant = listeVariableChoisitInit[indexRecupSignet - 1].libelle;
                        }
                        foreach (VariableClassRecup var in listeVariableChoisit)
                        {
                            comboBox4.Items.Add(var);
                            if (var.libelle == verifSignetExistant)
                            {
                                indexDeduction = comboBox4.Items.Count;
                            }
                        }
                        comboBox4.DisplayMember = "libelle";
                        comboBox4.SelectedIndex = indexDeduction - 1;
                    }
                    catch (Exception ex)
                    {
                        TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                    }
                    
                }));
               
                comboGB.Invoke(new MethodInvoker(delegate
                {
                    comboGB.Items.Clear();
                    foreach (VariableClassRecup var in listeVariableChoisitGP)
                    {
                        comboGB.Items.Add(var);
                    }
                    comboGB.DisplayMember = "libelle";
                    // Setting the index runs comboGB_SelectedIndexChanged, which shows or hides
                    // the operation controls. An index beyond the list throws inside Invoke and is
                    // rethrown here, which ends the handler before the table search.
                    comboGB.SelectedIndex = indexRegroupSur;

                }));
                comboOperation.Invoke(new MethodInvoker(delegate
                {
                    // Shown only when the last stored row has an operation.
                    if (indexOperation > 0)
                    {
                        comboOperation.SelectedIndex = indexOperationF;
                        comboOperation.Visible = true;
                        labelOperation.Visible = true;
                    }
                }));
                //SelectionnerTableau
                tableRecup = null;
                // The first table whose code row holds every loaded code becomes tableRecup,
                // searched in the same body, header, footer order. The flag stops the later
                // searches once one is found.
                bool isBonTableau = false;

                foreach (Microsoft.Office.Interop.Word.Table tableau in Globals.ThisAddIn.Application.ActiveDocument.Tables)
                {
                    isBonTableau = rechercheTableauSelectionner(tableau, isBonTableau);
                }
                foreach (Section wordSection in Globals.ThisAddIn.Application.ActiveDocument.Sections)
                {
                    foreach (HeaderFooter header in wordSection.Headers)
                    {
                        Microsoft.Office.Interop.Word.Tables tables = header.Range.Tables;
                        foreach (Microsoft.Office.Interop.Word.Table tableau in tables)
                        {
                            isBonTableau = rechercheTableauSelectionner(tableau, isBonTableau);
                        }
                    }
                    foreach (HeaderFooter footer in wordSection.Footers)
                    {
                        Microsoft.Office.Interop.Word.Tables tables = footer.Range.Tables;
                        foreach (Microsoft.Office.Interop.Word.Table tableau in tables)
                        {
                            isBonTableau = rechercheTableauSelectionner(tableau, isBonTableau);
                        }
                    }
                }

                if (tableRecup == null)
                {
                    // With no table found, button1_Click's tableRecup check keeps saving from
                    // doing anything.
                    MessageBox.Show("Le tableau n'a pas été trouvé");
                }
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }
        /// <summary>
        /// Unlike rechercheTableauRechargeCombo, a cell matches when its text contains the code, so
        /// Word's end-of-cell characters need no stripping, and the first mismatch stops the
        /// comparison. Once isBonTableau is true nothing more is searched, and the value is passed
        /// back up.
        /// </summary>
        private bool rechercheTableauSelectionner(Microsoft.Office.Interop.Word.Table tableRecup2, bool isBonTableau)
        {
            if (!isBonTableau)
            {
                // The count is taken from the loaded layout. At this point listeVariableChoisit
                // holds the same codes in the same order.
                if (tableRecup2.Columns.Count == listeVariableChoisitInit.Count)
                {
                    int nombreCol = 1;
                    int indexLignetableau = 1;
                    if (tableRecup2.Rows.Count == 1)
                    {
                        indexLignetableau = 1;
                    }
                    else
                    {
                        indexLignetableau = 2;
                    }
                    foreach (VariableClassRecup var in listeVariableChoisit)
                    {
                        if (tableRecup2.Cell(indexLignetableau, nombreCol).Range.Text.Contains(var.code.Trim()))
                        {

                            isBonTableau = true;
                            if (isBonTableau)
                            {
                                tableRecup = tableRecup2;
                            }

                        }
                        else
                        {
                            // A mismatch clears tableRecup and ends the comparison, so only a
                            // table where every column matches is kept.
                            isBonTableau = false;
                            tableRecup = null;
                            break;
                        }
                        nombreCol++;
                    }
                }

                // Nested tables are searched only while nothing has matched, and each call's
                // result feeds the next.
                foreach (Microsoft.Office.Interop.Word.Table tab in tableRecup2.Tables)
                {
                    isBonTableau = rechercheTableauSelectionner(tab, isBonTableau);
                }
            }
            return isBonTableau;
        }
        /// <summary>
        /// Removing a column takes it out of the display and grouping lists but not out of
        /// listeVariableChoisitInit. On save its old column is still counted among those deleted,
        /// and it is simply not rebuilt.
        /// </summary>
        private void listBox2_DoubleClick(object sender, EventArgs e)
        {
            VariableClassRecup var = (VariableClassRecup)listBox2.SelectedItem;
            if (var != null)
            {
                listeVariableChoisit.Remove(var);
                listeVariableChoisitGP.Remove(var);
                listBox2.Invoke(new MethodInvoker(delegate
                {
                    // The list has lost an item: its binding position is brought back within it,
                    // else binding it again selects a row that is no longer there.
                    ((CurrencyManager)listBox2.BindingContext[listeVariableChoisit]).Refresh();
                    listBox2.DataSource = null;
                    listBox2.DataSource = listeVariableChoisit;
                    listBox2.DisplayMember = "libelle";
                }));
                // Same comboBox4 rebuild as at load, so a removed column can no longer hold the
                // nested table.
                comboBox4.Invoke(new MethodInvoker(delegate
                {
                    try
                    {
                        comboBox4.Items.Clear();

                        string verifSignetExistant = "";
                        int indexDeduction = 1;
                        if (listeVariableChoisitInit[0].hasTabImbrique > 0)
                        {
                            int indexRecupSignet = Convert.ToInt32(listeVariableChoisitInit[0].colImbrique);
                            verifSignetExistant = listeVariableChoisitInit[indexRecupSignet - 1].libelle;
                        }
                        foreach (VariableClassRecup var3 in listeVariableChoisit)
                        {
                            comboBox4.Items.Add(var3);
                            if (var3.libelle == verifSignetExistant)
                            {
                                indexDeduction = comboBox4.Items.Count;
                            }
                        }
                        comboBox4.DisplayMember = "libelle";
                        comboBox4.SelectedIndex = indexDeduction - 1;
                    }
                    catch (Exception ex)
                    {
                        TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                    }
                }));
                comboGB.Invoke(new MethodInvoker(delegate
                {
                    comboGB.Items.Clear();
                    foreach (VariableClassRecup var2 in listeVariableChoisitGP)
                    {
                        comboGB.Items.Add(var2);
                    }
                    comboGB.DisplayMember = "libelle";
                    // Grouping goes back to "Aucun", since the earlier choice may have been the
                    // removed column.
                    comboGB.SelectedIndex = 0;

                }));
            }
        }
        private void listBox1_DoubleClick(object sender, EventArgs e)
        {
            TableauClass tableau = (TableauClass)comboTableau.SelectedItem;
            if (tableau != null)
            {
                VariableClass var = (VariableClass)listBox1.SelectedItem;
                if (var != null)
                {
                    bool isTrouver = false;
                    bool isDifferent = false;
                    // isDifferent is set when any current column has another table type, so an
                    // empty list accepts any variable.
                    foreach (VariableClassRecup var2 in listeVariableChoisit)
                    {
                        if (var2.code.Equals(var.libelleVariable))
                        {
                            isTrouver = true;
                        }
                        if (var2.id_type_tableau != var.id_type_tableau)
                        {
                            isDifferent = true;
                        }
                    }
                    if (!isTrouver && !isDifferent)
                    {
                        VariableClassRecup addVar = new VariableClassRecup();
                        addVar.id = var.idVariable;
                        addVar.code = var.libelleVariable;
                        addVar.libelle = var.libelleVariableComplet;
                        addVar.id_type_tableau = var.id_type_tableau;
                        // An empty typeChampModele marks a numeric variable. button1_Click turns
                        // numeric columns into the "colN" operation list.
                        if (var.typeChampModele.Equals(""))
                        {
                            addVar.typeInfo = "Numerique";
                        }
                        else
                        {
                            addVar.typeInfo = "AlphaNumerique";
                        }
                        // It is not added to listeVariableChoisitInit, so modificationTableau
                        // treats it as a new field and adds an empty column for it.
                        listeVariableChoisit.Add(addVar);
                        listeVariableChoisitGP.Add(addVar);
                        comboGB.Invoke(new MethodInvoker(delegate
                        {
                            comboGB.Items.Clear();
                            foreach (VariableClassRecup var2 in listeVariableChoisitGP)
                            {
                                comboGB.Items.Add(var2);
                            }
                            comboGB.DisplayMember = "libelle";
                            // Grouping resets to "Aucun" after each added column.
                            comboGB.SelectedIndex = 0;

                        }));
                        // Same rebuild as at load. The new column is listed last, and the column
                        // holding the nested table keeps its preselection.
                        comboBox4.Invoke(new MethodInvoker(delegate
                        {
                            try
                            {
                            comboBox4.Items.Clear();

                            string verifSignetExistant = "";
                            int indexDeduction = 1;
                            if (listeVariableChoisitInit[0].hasTabImbrique > 0 )
                            {
                                int indexRecupSignet = Convert.ToInt32(listeVariableChoisitInit[0].colImbrique);
                                verifSignetExistant = listeVariableChoisitInit[indexRecupSignet - 1].libelle;
                            }
                            foreach (VariableClassRecup var3 in listeVariableChoisit)
                            {
                                comboBox4.Items.Add(var3);
                                if (var3.libelle == verifSignetExistant)
                                {
                                    indexDeduction = comboBox4.Items.Count;
                                }
                                
                            }
                            comboBox4.DisplayMember = "libelle";
                            comboBox4.SelectedIndex = indexDeduction - 1;
                            }
                            catch (Exception ex)
                            {
                                        TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                                    }
                        }));

                        listBox2.Invoke(new MethodInvoker(delegate
                        {
                            // Setting the data source to null first makes the list box rebind even
                            // though the same list object is given again.
                            listBox2.DataSource = null;
                            listBox2.DataSource = listeVariableChoisit;
                            listBox2.DisplayMember = "libelle";
                        }));

                    }
                    else
                    {
                        // A duplicate is reported before a type mismatch.
                        if (isTrouver)
                        {
                            MessageBox.Show("L'information est déjà présente dans ce tableau");
                        }
                        if (isDifferent && !isTrouver)
                        {
                            MessageBox.Show("Vous ne pouvez pas associer des tableaux de types différents");
                        }
                    }
                }
            }
            else
            {
                MessageBox.Show("Veuillez sélectionner un tableau");
            }
        }  
        /// <summary>
        /// Returns the first run of characters with codes 33 to 127 and skips any others before it.
        /// "\r\aCODE\r\a" gives "CODE", and "AB CD" gives "AB", because a space (32) ends the run,
        /// as does any non-ASCII letter.
        /// </summary>
        public string enleverRetours(string text)
        {
            String infoFinale = "";
            
            for (int res = 0; res < text.Length; res++)
            {
                try
                {
                    int codeCaractere = text[res];
                    if (codeCaractere < 33 || codeCaractere > 127)
                    {
                        if (!infoFinale.Equals(""))
                        {
                            return infoFinale;
                        }
                    }
                    else
                    {
                        infoFinale += text[res].ToString();
                    }
                }
                catch (Exception ex)
                {
                    TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                }
            }
           
            return infoFinale;
        }
        /// <summary>
        /// Adds the chosen columns, in display order, before the old ones, which the caller then
        /// deletes from the right. Each new column gets its label in row 1 and its code in row 2
        /// (row 1 in a one-row table), and the format of the old column of the same code: a later
        /// column is that old column copied after the previous new one; the first column, which
        /// has no new column before it, and a field the table did not have are added empty. The
        /// column whose code is grpSignet gets, under its code, a table of the chosen nested
        /// fields: one row of codes when tabImbriqueVerticale is "0", else one row per field, the
        /// label before the code for the kinds with a header (2 and 4).
        /// </summary>
        private void modificationTableau(string grpSignet, string tabImbriqueVerticale)
        {
            // The code row: 2 under a header row, 1 in a one-row table, the same rule the searches
            // use.
            int ligneCode = tableRecup.Rows.Count == 1 ? 1 : 2;
            int nbAjout = 0;
            // Example: loaded A, B, C, chosen as C, A, D. For C, a column is added before A and
            // takes C's format from column 4. For A, the old A, now column 2, is copied after
            // column 1. For D, an empty column goes in before the old A. The table is then C, A,
            // D, A, B, C, and the caller deletes the last three.
            foreach (VariableClassRecup var in listeVariableChoisit)
            {
                // 1-based position of the old column with this code, 0 when there is none. The old
                // columns follow the nbAjout columns already added.
                int indexAncien = listeVariableChoisitInit.FindIndex(v => v.code.Equals(var.code)) + 1;
                if (indexAncien > 0 && nbAjout > 0)
                {
                    couperCollerColomn(tableRecup, nbAjout + indexAncien, nbAjout);
                }
                else
                {
                    // Added before the first old column, so the new columns always stay to the
                    // left of every old one.
                    object avant = tableRecup.Columns[nbAjout + 1];
                    tableRecup.Columns.Add(ref avant);
                    if (indexAncien > 0)
                    {
                        // The old column is one place further right now that a column has been
                        // inserted before it.
                        copierCollerStyleColomn(tableRecup, nbAjout + 1 + indexAncien, nbAjout + 1);
                    }
                }
                nbAjout++;
                if (ligneCode == 2)
                {
                    tableRecup.Cell(1, nbAjout).Range.Text = var.libelle;
                }
                // Replacing the code cell's text also drops a nested table copied with the column.
                tableRecup.Cell(ligneCode, nbAjout).Range.Text = var.code;
                if (var.code.Equals(grpSignet))
                {
                    // A new paragraph after the code, so the cell's text still starts with the code
                    // alone, then the nested table there.
                    Microsoft.Office.Interop.Word.Range rangeCode = tableRecup.Cell(ligneCode, nbAjout).Range;
                    Microsoft.Office.Interop.Word.Selection selection = Globals.ThisAddIn.Application.ActiveWindow.Selection;
                    // End lies past the end-of-cell mark, so one back is the last place inside the
                    // cell.
                    selection.SetRange(rangeCode.End - 1, rangeCode.End - 1);
                    selection.TypeText("\r");
                    bool horizontal = tabImbriqueVerticale.Equals("0");
                    bool entete = tabImbriqueVerticale.Equals("2") || tabImbriqueVerticale.Equals("4");
                    int nbImb = listVarChoisitImbrique.Count;
                    // Example with three fields: type "0" gives 1 row by 3 columns of codes; "1"
                    // or "3" gives 3 rows by 1; "2" or "4" gives 3 rows by 2, with the label in
                    // column 1 and the code in column 2.
                    Microsoft.Office.Interop.Word.Table tabImb = rangeCode.Tables.Add(selection.Range, horizontal ? 1 : nbImb, horizontal ? nbImb : (entete ? 2 : 1), ref oMissing, ref oMissing);
                    for (int res = 1; res <= nbImb; res++)
                    {
                        VariableClass varImb = listVarChoisitImbrique[res - 1];
                        if (entete)
                        {
                            tabImb.Cell(res, 1).Range.Text = varImb.libelleVariableComplet;
                        }
                        tabImb.Cell(horizontal ? 1 : res, horizontal ? res : (entete ? 2 : 1)).Range.Text = varImb.libelleVariable;
                    }
                }
            }
        }
        /// <summary>
        /// Copies column indexSource through the clipboard, whose content it replaces, and pastes
        /// at the end of row 1's cell indexDestination. The old column stays in place until
        /// button1_Click deletes it. Both indexes are 1-based.
        /// </summary>
        private void couperCollerColomn(Microsoft.Office.Interop.Word.Table tab, int indexSource, int indexDestination)
        {
                tab.Columns[indexSource].Select();
                Globals.ThisAddIn.Application.ActiveDocument.ActiveWindow.Selection.Copy();

                Microsoft.Office.Interop.Word.Range insertRange = tab.Rows[1].Cells[indexDestination].Range;
                Globals.ThisAddIn.Application.ActiveWindow.Selection.SetRange(insertRange.End, insertRange.End);
                Globals.ThisAddIn.Application.ActiveWindow.Selection.Select();
                Globals.ThisAddIn.Application.ActiveWindow.Selection.Paste();
        }

        /// <summary>
        /// Copies cell formatting row by row by selecting each cell. An error on one row, such as a
        /// row without that cell, is reported and the next row still runs. With tabSource, each
        /// destination cell takes the format of the first cell in that source column that has the
        /// same text.
        /// </summary>
        private void copierCollerStyleColomn(Microsoft.Office.Interop.Word.Table tab, int indexSource, int indexDestination, Microsoft.Office.Interop.Word.Table tabSource = null)
        {
            try
            {
                Microsoft.Office.Interop.Word.Range rangeSource, rangeDestination;
                if (tabSource == null)
                {

                    for (int res = 1; res < tab.Rows.Count + 1; res++)
                    {
                        try
                        {
                            rangeSource = tab.Rows[res].Cells[indexSource].Range;
                            rangeDestination = tab.Rows[res].Cells[indexDestination].Range;
                            rangeSource.Select();
                            Globals.ThisAddIn.Application.ActiveDocument.ActiveWindow.Selection.CopyFormat();
                            rangeDestination.Select();
                            Globals.ThisAddIn.Application.ActiveDocument.ActiveWindow.Selection.PasteFormat();
                        }
                        catch (Exception ex)
                        {
                            TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                        }
                    }
                }
                else
                {
                    for (int res = 1; res < tab.Rows.Count + 1; res++)
                    {
                        for (int resTab2 = 1; resTab2 < tabSource.Rows.Count + 1; resTab2++)
                        {
                            rangeSource = tabSource.Rows[resTab2].Cells[indexSource].Range;
                            rangeDestination = tab.Rows[res].Cells[indexDestination].Range;
                            if (rangeSource.Text == rangeDestination.Text)
                            {
                                rangeSource.Select();
                                Globals.ThisAddIn.Application.ActiveDocument.ActiveWindow.Selection.CopyFormat();
                                rangeDestination.Select();
                                Globals.ThisAddIn.Application.ActiveDocument.ActiveWindow.Selection.PasteFormat();
                                break;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }
        #endregion

        /// <summary>
        /// Save: rebuilds the Word table from the chosen columns and posts the layout to the
        /// server. The document upload and the closing happen in AddCompleteNewModele.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            VariableClassRecup varTest = null;
            // Takes only the first chosen column. Saving does nothing when no column is chosen, or
            // when no matching Word table was found, which the loading has already reported.
            foreach (VariableClassRecup var in listeVariableChoisit)
            {
                if (varTest == null)
                {
                    varTest = var;
                }
            }
            if (varTest != null && tableRecup != null)
            {
                // The table is fitted to the window before the columns are added, and again once
                // the old ones are deleted.
                tableRecup.AllowAutoFit = true;
                tableRecup.AutoFitBehavior(WdAutoFitBehavior.wdAutoFitWindow);
                string grpSignet = "";
                if (this.checkBox1.CheckState == CheckState.Checked && listVarChoisitImbrique.Count > 0)
                {
                    // comboBox4 names the column that will hold the nested table, and its code
                    // becomes grpSignet.
                    VariableClassRecup vrGP = (VariableClassRecup)this.comboBox4.SelectedItem;
                    if (checkBox1.CheckState == CheckState.Checked && grpSignet != null)
                    {
                        grpSignet = vrGP.code;
                    }
                    string listeElementTableauImb = "";
                    foreach (VariableClass var in listVarChoisitImbrique)
                    {
                        // Each chosen nested code is appended, followed by ';', to a string held
                        // by the add-in outside this window.
                        Globals.ThisAddIn.globalRecupVarImbriqueCHoisit += var.libelleVariable + ";";
                        if (listeElementTableauImb.Equals(""))
                        {
                            listeElementTableauImb += var.libelleVariable;
                        }
                        else
                        {
                            listeElementTableauImb+= ";" + var.libelleVariable;
                        }
                    }
                }
                string tabImbriqueVerticale = "0";
                if (this.checkBoxVertical.Checked)
                {
                    // The type combo's index plus one: "Multi résultat avec entête", at index 3,
                    // gives "4".
                    tabImbriqueVerticale = (this.comboBoxTypeImb.SelectedIndex + 1).ToString();
                }
                modificationTableau(grpSignet, tabImbriqueVerticale);


                // One deletion per loaded column, always the rightmost, so every old column goes
                // and only the rebuilt ones remain.
                for (int res = 1; res <= listeVariableChoisitInit.Count; res++)
                {
                    tableRecup.Columns[tableRecup.Columns.Count].Delete();
                }
                tableRecup.AllowAutoFit = true;
                tableRecup.AutoFitBehavior(WdAutoFitBehavior.wdAutoFitWindow);
                string list = "";
                int valIndexCol = 0;
                string listCol = "";
                // list joins every code in display order. listCol names the numeric columns by
                // place: Numerique, AlphaNumerique, Numerique gives "col1;col3".
                foreach (VariableClassRecup var in listeVariableChoisit)
                {
                    valIndexCol += 1;


                    if (var.typeInfo.Equals("Numerique"))
                    {
                        if (listCol.Equals(""))
                        {
                            listCol += "col" + valIndexCol;
                        }
                        else
                        {
                            listCol += ";col" + valIndexCol;
                        }
                    }
                    if (list.Equals(""))
                    {
                        list += var.code;
                    }
                    else
                    {
                        list += ";" + var.code;
                    }

                }
                if (this.checkBox1.CheckState == CheckState.Checked && listVarChoisitImbrique.Count > 0)
                {
                    string grouprPSur = "id";
                    // "colN" is the chosen column's place among the displayed columns. comboGB is
                    // not reordered by the up and down buttons, so its index is not that place.
                    VariableClassRecup var = (VariableClassRecup)this.comboGB.SelectedItem;
                    if (var != null)
                    {
                        if (!var.libelle.Equals("Aucun"))
                        {
                            int index = listeVariableChoisit.FindIndex(v => v.code.Equals(var.code)) + 1;
                            grouprPSur = "col" + index;
                        }
                        else
                        {
                            grouprPSur = "id";
                        }
                    }
                    else
                    {
                        grouprPSur = "id";
                    }
                    string ope = "";
                    try
                    {
                        // grouprPSur is "id" or "colN" here, so the operation is always read. With
                        // nothing selected it is null, and the concatenation below then posts an
                        // empty value.
                        if (!grouprPSur.Equals(""))
                        {
                            ope = (string)this.comboOperation.SelectedItem;
                        }
                    }
                    catch (Exception ex)
                    {
                        TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                    }
                    string listeElementTableauImb = "";
                    foreach (VariableClass var2 in listVarChoisitImbrique)
                    {
                        if (listeElementTableauImb.Equals(""))
                        {
                            listeElementTableauImb += var2.libelleVariable;
                        }
                        else
                        {
                            listeElementTableauImb += ";" + var2.libelleVariable;
                        }
                    }
                    try
                    {
                        // The server gets the same 0, or 1 to 4 type, as modificationTableau, and
                        // the chosen variant is reloaded from "orientationVertical".
                        int verti = 0;
                        if(this.checkBoxVertical.CheckState == CheckState.Checked)
                        {
                            verti = this.comboBoxTypeImb.SelectedIndex + 1;
                        }
                        // Posts to the nested-table variant, which also carries
                        // listeSignetImbrique, colImbrique (1-based place of the chosen column) and
                        // orientationVertical.
                        classe.HttpHelper httphelperAdd = new classe.HttpHelper(new Uri(string.Format("{0}/updateLigneTableauModuleWordModeleImb.php", Globals.ThisAddIn.adresseRecupUpload)), "POST",
                        new KeyValuePair<String, String>("idModele", "" + idModeleF),
                        new KeyValuePair<String, String>("idTableau", "" + libTabF),
                        new KeyValuePair<String, String>("nomColonne", ""),
                        new KeyValuePair<String, String>("requete", ""),
                        new KeyValuePair<String, String>("nbColonne", "" + tableRecup.Columns.Count),
                        new KeyValuePair<String, String>("listSignet", "" + list),
                        new KeyValuePair<String, String>("listeSignetImbrique", listeElementTableauImb),
                        new KeyValuePair<String, String>("sousTotalSur", grouprPSur),
                        new KeyValuePair<String, String>("colImbrique", "" + (listeVariableChoisit.FindIndex(v => v.code.Equals(grpSignet)) + 1)),
                        new KeyValuePair<String, String>("id", "" + idLigneVarib),
                        new KeyValuePair<String, String>("operationType", "" + ope),
                        new KeyValuePair<String, String>("operation", "" + listCol),
                        new KeyValuePair<String, String>("orientationVertical", "" + verti));
                        
                        httphelperAdd.ResponseComplete += AddCompleteNewModele;
                        httphelperAdd.Execute();
                        
                        
                        
                    }
                    catch (Exception ex)
                    {
                        TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                    }
                }
                else
                {
                    string grouprPSur = "id";
                    VariableClassRecup var = (VariableClassRecup)this.comboGB.SelectedItem;
                    if (var != null)
                    {
                        if (!var.libelle.Equals("Aucun"))
                        {
                            int index = listeVariableChoisit.FindIndex(v => v.code.Equals(var.code)) + 1;
                            grouprPSur = "col" + index;
                        }
                        else
                        {
                            grouprPSur = "id";
                        }
                    }
                    else
                    {
                        grouprPSur = "id";
                    }
                    string ope = "";
                    try
                    {
                        // Without grouping, no operation and no operation columns are posted.
                        if (!grouprPSur.Equals("id"))
                        {
                            ope = (string)this.comboOperation.SelectedItem;
                        }
                        else
                        {
                            ope = "";
                            listCol = "";
                        }
                    }
                    catch (Exception ex)
                    {
                        TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                    }
                    // nbColonne is read after the old columns are deleted, so it equals the number
                    // of rebuilt columns.
                    try
                    {
                        // The plain variant, which has none of the nested-table fields.
                        classe.HttpHelper httphelperAdd = new classe.HttpHelper(new Uri(string.Format("{0}/updateLigneTableauModuleWordModele.php", Globals.ThisAddIn.adresseRecupUpload)), "POST",
                        new KeyValuePair<String, String>("idModele", "" + idModeleF),
                        new KeyValuePair<String, String>("idTableau", "" + libTabF),
                        new KeyValuePair<String, String>("nomColonne", ""),
                        new KeyValuePair<String, String>("requete", ""),
                        new KeyValuePair<String, String>("nbColonne", "" + tableRecup.Columns.Count),
                        new KeyValuePair<String, String>("listSignet", "" + list),
                        new KeyValuePair<String, String>("sousTotalSur", grouprPSur),
                        new KeyValuePair<String, String>("id", "" + idLigneVarib),
                        new KeyValuePair<String, String>("operationType", "" + ope),
                        new KeyValuePair<String, String>("operation", "" + listCol));
                        httphelperAdd.ResponseComplete += AddCompleteNewModele;
                        httphelperAdd.Execute();

                    }
                    catch (Exception ex)
                    {
                        TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
                    }
                }
            }
        }
        void AddCompleteNewModele(classe.HttpResponseCompleteEventArgs e)
        {
            string valRecu = e.Response;
            // Only the exact reply "ERR" counts as a failure; any other reply saves, uploads and
            // closes.
            if (valRecu.Equals("ERR"))
            {
                MessageBox.Show("Erreur dans l'ajout");
            }
            else
            {
                // The reply comes on another thread: the save and the closing run on the window's
                // thread, as in fenSuppTableau.
                this.Invoke(new MethodInvoker(delegate
                {
                    envoiDoc(idModeleF);
                    this.Close();
                }));
                // Shown after Invoke has returned, so once the window has already closed.
                MessageBox.Show("Le tableau a été mis à jour");
            }
        }
        /// <summary>
        /// Saves the active document in the local folder in Word 97-2003 format, then uploads a
        /// copy under a key built from idDoc. Example: a document named "Rapport" is saved as
        /// "Rapport.doc", and "Rapport.doc2.doc" is uploaded.
        /// </summary>
        internal static void envoiDoc(int idDoc)
        {
            if (!System.IO.Directory.Exists(Config.dossierLocal))
            {
                Directory.CreateDirectory(Config.dossierLocal);
            }
            object filename = null;
            // A name that already contains ".doc" anywhere, such as "a.docx", is kept as it is;
            // any other name gets ".doc" appended.
            if (Globals.ThisAddIn.Application.ActiveDocument.Name.ToLower().Contains(".doc"))
            {
              filename = Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name;
            }
            else
            {
                 filename = Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name + ".doc";
            }
            
            object oMissing = System.Reflection.Missing.Value; 
            try
            {
                // The target is deleted first so that SaveAs writes a fresh file. A failure here
                // is reported, and the save still runs.
                if (Globals.ThisAddIn.Application.ActiveDocument.Name.ToLower().Contains(".doc"))
                {
                    System.IO.File.Delete(Config.dossierLocal + "/"+Globals.ThisAddIn.Application.ActiveDocument.Name);
                }
                else
                {
                    System.IO.File.Delete(Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name +".doc");
                }
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
            // SaveAs writes the Word 97-2003 format that the ".doc" name and upload key carry, and
            // the document is then renamed to that path.
            object fileFormat = WdSaveFormat.wdFormatDocument;
            Globals.ThisAddIn.Application.Documents.Application.ActiveDocument.SaveAs(ref filename,
                ref fileFormat, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing ,ref oMissing ,ref oMissing,ref oMissing,ref oMissing , ref oMissing, ref oMissing,ref oMissing);
            Globals.ThisAddIn.Application.Documents.Application.ActiveDocument.Save();
            // After SaveAs the document's Name is the new file name, so the copy sits next to it
            // with "2.doc" added and replaces any earlier copy. The upload reads that copy, not
            // the file Word has open.
            System.IO.File.Copy(Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name, Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name +"2.doc", true);
            string nomDoc = Config.dossierLocal + "/" + Globals.ThisAddIn.Application.ActiveDocument.Name + "2.doc";
             FileInfo theSourceFile = new FileInfo(nomDoc);
            DocClass dc = new DocClass();           
                // The open stream and its length, cast to int, are handed to the uploader along
                // with the upload key.
                dc.fileStream = theSourceFile.OpenRead();
                dc.tailleTotal = (int)theSourceFile.Length;
                dc.cleGenerer = idDoc + "_brabevia.doc";
                classe.HttpFileUploader httphelperAddMD = new classe.HttpFileUploader(dc);
                httphelperAddMD.StartUpload("");
        }

        /// <summary>
        /// The form starts with a client width of 514, which ends before the nested-table box at x
        /// 538. Doubling the width shows the box, and moving left by 200 keeps the window roughly
        /// in place. Unchecking halves the width again.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox1.CheckState == CheckState.Checked)
            {
                this.Width = this.Width * 2;
                this.Location = new System.Drawing.Point(this.Location.X - 200, this.Location.Y);
                
            }
            else
            {
                this.Width = this.Width / 2;
                this.Location = new System.Drawing.Point(this.Location.X + 200, this.Location.Y);
            }
        }

        private void listBox3_DoubleClick(object sender, EventArgs e)
        {
            VariableClass var = (VariableClass)listBox3.SelectedItem;
            if (var != null)
            {
                listVarChoisitImbrique.Remove(var);
                listBox3.Invoke(new MethodInvoker(delegate
                    {
                        // The list has lost an item: its binding position is brought back within
                        // it, else binding it again selects a row that is no longer there.
                        ((CurrencyManager)listBox3.BindingContext[listVarChoisitImbrique]).Refresh();
                        listBox3.DataSource = null;
                        listBox3.DataSource = listVarChoisitImbrique;
                        listBox3.DisplayMember = "libelleVariableComplet";
                    }));
            }
        }

        private void listBox4_DoubleClick(object sender, EventArgs e)
        {
            VariableClass var = (VariableClass)listBox4.SelectedItem;
            if (var != null)
            {
                bool isTrouver = false;
                // A nested field counts as a duplicate when its code matches one already chosen,
                // whatever the object.
                foreach (VariableClass var2 in listVarChoisitImbrique)
                {
                    if (var2.libelleVariable.Equals(var.libelleVariable))
                    {
                        isTrouver = true;
                    }
                }
                if (!isTrouver)
                {
                    listVarChoisitImbrique.Add(var);
                    listBox3.Invoke(new MethodInvoker(delegate
                    {
                        listBox3.DataSource = null;
                        listBox3.DataSource = listVarChoisitImbrique;
                        listBox3.DisplayMember = "libelleVariableComplet";
                    }));
                }
                else
                {
                    MessageBox.Show("Cette information est déjà présente dans ce tableau imbriqué");
                }
            }
        }

        private void textRecherche_TextChanged(object sender, EventArgs e)
        {
            try
            {
                Famille fam = (Famille)this.comboTypeTableau.SelectedItem;
                if (fam != null)
                {

                    // Runs on every text change, with the escaped text as the criterion. The type
                    // id goes into famille when id_SectionTab is zero or less, and into
                    // idTabExakto otherwise; the other gets -1. The reply replaces listBox1
                    // through helper_DownloadCompleteVariable.
                    classe.WebClientHelper helper = new
                      classe.WebClientHelper(
                          string.Format("{0}/getVariableGroupeTableauCritereAll.php?critere=" + Uri.EscapeDataString(this.textRecherche.Text) + "&idType=" + this.bdd.id_type + "&famille=" + (this.id_SectionTab <= 0 ? fam.id : -1) + "&idTabExakto=" + (this.id_SectionTab > 0 ? fam.id : -1) , Globals.ThisAddIn.adresseRecupUpload));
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

        private void textRechercheImb_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // An empty box reloads the full nested list rather than searching with an empty
                // criterion.
                if (!this.textRechercheImb.Text.Equals(""))
                {
                    classe.WebClientHelper helper = new classe.WebClientHelper(
                        string.Format("{0}/getChampsImbriqueCritereAll.php?idType=" + this.bdd.id_type + "&critere=" + Uri.EscapeDataString(this.textRechercheImb.Text), Globals.ThisAddIn.adresseRecupUpload));
                    helper.DownloadComplete += helper_DownloadCompleteVariableImbrique;
                    helper.Execute();
                }
                else
                {
                    classe.WebClientHelper helper2 = new
                    classe.WebClientHelper(
                        string.Format("{0}/getChampsImbriqueAll.php?idType=" + this.bdd.id_type, Globals.ThisAddIn.adresseRecupUpload));
                    helper2.DownloadComplete += helper_DownloadCompleteVariableImbrique;
                    helper2.Execute();
                }
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }

        /// <summary>
        /// Appends the chosen option as a column, and nothing checks whether it is already one. It
        /// is not added to listeVariableChoisitGP, so comboGB never offers it, and comboBox4 shows
        /// it only after another add or remove rebuilds that combo.
        /// </summary>
        private void comboOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            VariableClass var = (VariableClass)comboOption.SelectedItem;
            VariableClassRecup varRecup;
            if (var != null)
            {
                varRecup = new VariableClassRecup();
                varRecup.id = var.idVariable;
                varRecup.code = var.libelleVariable;
                varRecup.libelle = var.libelleVariableComplet;
                // Only "Numerique" counts as numeric; every other type info becomes
                // AlphaNumerique.
                varRecup.typeInfo = var.libelleTypeInfo.Equals("Numerique") ? "Numerique" : "AlphaNumerique";
                listeVariableChoisit.Add(varRecup);
                
                listBox1.Invoke(new MethodInvoker(delegate
                {
                    listBox2.DataSource = null;
                    listBox2.DataSource = listeVariableChoisit;
                    listBox2.DisplayMember = "libelle";
                }));

            }

        }

        /// <summary>
        /// The operation controls are shown only while a real column is chosen for grouping.
        /// </summary>
        private void comboGB_SelectedIndexChanged(object sender, EventArgs e)
        {
            VariableClassRecup var1 = (VariableClassRecup)comboGB.SelectedItem;
            if (var1 != null)
            {
                if (var1.libelle.Equals("Aucun"))
                {
                    comboOperation.Visible = false;
                    labelOperation.Visible = false;
                }
                else
                {

                    comboOperation.Visible = true;
                    labelOperation.Visible = true;
                }
            }
        }

        /// <summary>
        /// When the box held text, clearing it fires textRecherche_TextChanged, so a click reruns
        /// the search with an empty criterion.
        /// </summary>
        private void textRecherche_Click(object sender, EventArgs e)
        {
            this.textRecherche.Text = "";

        }

        private void button4_Click(object sender, EventArgs e)
        {
            VariableClassRecup var = (VariableClassRecup)listBox2.SelectedItem;
            if (var != null && listBox2.SelectedIndex > 0)
            {
                int indexACheck = listBox2.SelectedIndex;

                // A copy replaces the moved item, so listeVariableChoisitGP and
                // listeVariableChoisitInit still hold the original object. Lookups elsewhere, in
                // modificationTableau and button1_Click, go by code.
                VariableClassRecup newVar = new VariableClassRecup();
                newVar.code = var.code;
                newVar.colImbrique = var.colImbrique;
                newVar.groupSur = var.groupSur;
                newVar.hasTabImbrique = var.hasTabImbrique;
                newVar.id = var.id;
                newVar.libelle = var.libelle;
                newVar.listeSignetImb = var.listeSignetImb;
                newVar.nomColonne = var.nomColonne;
                newVar.typeInfo = var.typeInfo;
                newVar.typeOperation = var.typeOperation;
                newVar.id_type_tableau = var.id_type_tableau;
                listeVariableChoisit.Insert(indexACheck - 1, newVar);
                listeVariableChoisit.Remove(var);
                listBox1.Invoke(new MethodInvoker(delegate
                {
                    listBox2.DataSource = null;
                    listBox2.DataSource = listeVariableChoisit;
                    listBox2.DisplayMember = "libelle";
                }));

            }
        }

        private void button5_Click(object sender, EventArgs e)
        {
            VariableClassRecup var = (VariableClassRecup)listBox2.SelectedItem;
            // The last item cannot move down, just as the first cannot move up in button4_Click.
            if (var != null && listBox2.SelectedIndex < listeVariableChoisit.Count - 1)
            {
                int indexACheck = listBox2.SelectedIndex;

                VariableClassRecup newVar = new VariableClassRecup();
                newVar.code = var.code;
                newVar.colImbrique = var.colImbrique;
                newVar.groupSur = var.groupSur;
                newVar.hasTabImbrique = var.hasTabImbrique;
                newVar.id = var.id;
                newVar.libelle = var.libelle;
                newVar.listeSignetImb = var.listeSignetImb;
                newVar.nomColonne = var.nomColonne;
                newVar.typeInfo = var.typeInfo;
                newVar.id_type_tableau = var.id_type_tableau;
                newVar.typeOperation = var.typeOperation;
                listeVariableChoisit.Remove(var);
                // Example: A, B, C with A selected: removal leaves B, C, and inserting at 1 gives
                // B, A, C.
                listeVariableChoisit.Insert(indexACheck + 1, newVar);
                listBox1.Invoke(new MethodInvoker(delegate
                {
                    listBox2.DataSource = null;
                    listBox2.DataSource = listeVariableChoisit;
                    listBox2.DisplayMember = "libelle";
                }));

            }
        }

        /// <summary>
        /// Moves a nested field up one place, like button4_Click, by inserting a copy before it and
        /// then removing the selected one.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            VariableClass var = (VariableClass)listBox3.SelectedItem;
            if (var != null && listBox3.SelectedIndex > 0)
            {
                int indexACheck = listBox3.SelectedIndex;

                VariableClass newVar = new VariableClass();
                newVar.libelleVariableComplet = var.libelleVariableComplet;
                newVar.libelleVariable = var.libelleVariable;
                newVar.colFrom = var.colFrom;
                newVar.colLiaison = var.colLiaison;
                newVar.coLSelect = var.coLSelect;
                newVar.description = var.description;
                newVar.idIndex = var.idIndex;
                newVar.idVariable = var.idVariable;
                newVar.isExterieur = var.isExterieur;
                newVar.libelleTypeInfo = var.libelleTypeInfo;
                newVar.libelleVariableCompletAvecCompteur = var.libelleVariableCompletAvecCompteur;
                newVar.nomColonneTableau = var.nomColonneTableau;
                newVar.requete = var.requete;
                newVar.typeChampModele = var.typeChampModele;
                listVarChoisitImbrique.Insert(indexACheck - 1, newVar);
                listVarChoisitImbrique.Remove(var);
                listBox4.Invoke(new MethodInvoker(delegate
                {
                    listBox3.DataSource = null;
                    listBox3.DataSource = listVarChoisitImbrique;
                    listBox3.DisplayMember = "libelleVariableComplet";
                }));

            }
        }

        /// <summary>
        /// Moves a nested field down one place, like button5_Click, by removing it and inserting a
        /// copy one place later.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            VariableClass var = (VariableClass)listBox3.SelectedItem;
            if (var != null && listBox3.SelectedIndex < listVarChoisitImbrique.Count - 1)
            {
                int indexACheck = listBox3.SelectedIndex;

                VariableClass newVar = new VariableClass();
                newVar.libelleVariableComplet = var.libelleVariableComplet;
                newVar.libelleVariable = var.libelleVariable;
                newVar.colFrom = var.colFrom;
                newVar.colLiaison = var.colLiaison;
                newVar.coLSelect = var.coLSelect;
                newVar.description = var.description;
                newVar.idIndex = var.idIndex;
                newVar.idVariable = var.idVariable;
                newVar.isExterieur = var.isExterieur;
                newVar.libelleTypeInfo = var.libelleTypeInfo;
                newVar.libelleVariableCompletAvecCompteur = var.libelleVariableCompletAvecCompteur;
                newVar.nomColonneTableau = var.nomColonneTableau;
                newVar.requete = var.requete;
                newVar.typeChampModele = var.typeChampModele;
                listVarChoisitImbrique.Remove(var);
                listVarChoisitImbrique.Insert(indexACheck + 1, newVar);
                listBox4.Invoke(new MethodInvoker(delegate
                {
                    listBox3.DataSource = null;
                    listBox3.DataSource = listVarChoisitImbrique;
                    listBox3.DisplayMember = "libelleVariableComplet";
                }));

            }
        }

        /// <summary>
        /// Needs a saved table to be chosen first. Clearing textRecherche can itself start a
        /// search, then the type's variables are requested, and both replies refill listBox1.
        /// </summary>
        private void comboTypeTableau_SelectedIndexChanged(object sender, EventArgs e)
        {
            TableauClass tableau = (TableauClass)comboTableau.SelectedItem;
            if (tableau != null)
            {
                Famille fam = (Famille)this.comboTypeTableau.SelectedItem;
                if (fam != null)
                {
                    try
                    {
                        this.textRecherche.Text = "";
                        classe.WebClientHelper helper = new
                        classe.WebClientHelper(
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
            else
            {
                MessageBox.Show("Veuillez sélectionner un tableau");
            }
        }

        private void fenModifTableau_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// DropDownList stops typed text, so SelectedIndex is always a list index. Index 0 is
        /// chosen when none is, so saving always has a type.
        /// </summary>
        private void checkBoxVertical_CheckedChanged(object sender, EventArgs e)
        {
            this.comboBoxTypeImb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxTypeImb.Visible = checkBoxVertical.Checked;
            if (this.comboBoxTypeImb.SelectedIndex < 0)
            {
                this.comboBoxTypeImb.SelectedIndex = 0;
            }
        }
    }
}
