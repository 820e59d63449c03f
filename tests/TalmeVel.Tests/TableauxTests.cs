/*
 * Works through the table windows opened from the ribbon: adding, modifying and deleting template
 * tables, and inserting a table built by a script. Each test starts from Modele, a new template on
 * the first data-source type, usually adds a table with Ajouter, then opens another window.
 * Windows are driven through their controls and, for double clicks, by invoking their private
 * handlers through reflection. Results are checked three ways: the cells of the Word table, the
 * XML the server returns for the template, and the rows in Outils.Donnees. Outils.Messages holds
 * the confirmations and refusals.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using TalmeVel.classe;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace TalmeVel.Tests
{
    /// <summary>Add, modify and delete a table, and a table built by a script.</summary>
    public class TableauxTests
    {
        /// <summary>A new template on "Gestion commerciale", as tbCreer makes it.</summary>
        private static Ribbon1 Modele(out Word.Application word)
        {
            Ribbon1 ruban = Outils.Demarrer(out word);
            // The type is chosen before Créer, so the new template starts with it.
            ruban.dDTypedebase.Choisir(1);
            ruban.tbCreer.Cliquer();
            // Returns only once the server has given the template an id, which the server queries
            // below need.
            Outils.Attendre(() => ruban.idModele > 0, "l'id du modèle");
            return ruban;
        }

        private static T Fenetre<T>() where T : Form
        {
            Outils.Attendre(() => Application.OpenForms.OfType<T>().Any(), typeof(T).Name);
            // Last picks the newest window of that type.
            return Application.OpenForms.OfType<T>().Last();
        }

        /// <summary>Calls a handler of the window as a user's action would.</summary>
        private static void Appeler(Form f, string handler)
        {
            // Handlers are found by name among non-public instance methods and invoked with a null
            // sender, so only handlers that ignore the sender can be driven this way.
            f.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, EventArgs.Empty });
        }

        /// <summary>Selects in a list the field of this code, waiting for it, then double-clicks it.</summary>
        private static void DoubleClic(Form f, string liste, string code)
        {
            ListBox l = Outils.Champ<ListBox>(f, liste);
            // Matches either item type: a VariableClass by its libelleVariable, a
            // VariableClassRecup by its code; any other item gives no match.
            Func<int> index = () => l.Items.Cast<object>().ToList().FindIndex(o => (o as VariableClass)?.libelleVariable == code || (o as VariableClassRecup)?.code == code);
            Outils.Attendre(() => index() >= 0, code + " dans " + liste);
            // The index is computed again after the wait, since the list may have been refilled
            // meanwhile.
            l.SelectedIndex = index();
            Appeler(f, liste + "_DoubleClick");
        }

        private static void Choisir(Form f, string combo, string libelle)
        {
            ComboBox c = Outils.Champ<ComboBox>(f, combo);
            // Matches on a prefix of the shown text and takes the first such item, so a label need
            // only begin the item's text.
            Func<int> index = () => c.Items.Cast<object>().ToList().FindIndex(o => c.GetItemText(o).StartsWith(libelle));
            Outils.Attendre(() => index() >= 0, libelle + " dans " + combo);
            c.SelectedIndex = index();
        }

        private static string[] Cellules(Word.Table t, int ligne)
        {
            // Columns 1 to Count of the row, each cut at its first \r, keeping only the first
            // paragraph of a cell.
            return Enumerable.Range(1, t.Columns.Count).Select(c => t.Cell(ligne, c).Range.Text.Split('\r')[0]).ToArray();
        }

        private static XDocument Serveur(string requete)
        {
            // The server answers in XML; parsing fails on any other reply.
            return XDocument.Parse(new WebClient().DownloadString(Globals.ThisAddIn.adresseRecupUpload + "/" + requete));
        }

        /// <summary>Adds, through the ribbon, a table of these fields of "Lignes de facture".</summary>
        private static fenAjoutTableau Ajouter(Ribbon1 ruban, params string[] codes)
        {
            ruban.tbTabCreer.Cliquer();
            fenAjoutTableau f = Fenetre<fenAjoutTableau>();
            // Every table added here is of type Lignes de facture, so the codes must belong to it.
            Choisir(f, "comboTypeTableau", "Lignes de facture");
            foreach (string code in codes) DoubleClic(f, "listBox1", code);
            return f;
        }

        private static void Enregistrer(Form f)
        {
            // button1 is the save button of each window driven here; a save that succeeds disposes
            // the window.
            Outils.Champ<Button>(f, "button1").PerformClick();
            Outils.Attendre(() => f.IsDisposed, "la fermeture de " + f.Text);
        }

        [Fact]
        public void Ajouter_un_tableau_insere_libelles_et_codes_au_curseur_et_enregistre_sa_disposition()
        {
            Word.Application word;
            Ribbon1 ruban = Modele(out word);
            fenAjoutTableau f = Ajouter(ruban, "LIGNE_DESIGNATION", "LIGNE_QUANTITE", "LIGNE_MONTANT");
            // Index 2 of the chosen columns is LIGNE_MONTANT; button4 moves it up, giving
            // Désignation, Montant, Quantité.
            Outils.Champ<ListBox>(f, "listBox2").SelectedIndex = 2;
            Outils.Champ<Button>(f, "button4").PerformClick();
            Enregistrer(f);

            Word.Table t = word.ActiveDocument.Tables[1];
            // Row 2 holds the codes in the chosen order, and row 1 the labels as Label - Family.
            Assert.Equal(new[] { "LIGNE_DESIGNATION", "LIGNE_MONTANT", "LIGNE_QUANTITE" }, Cellules(t, 2));
            Assert.Equal("Désignation - Lignes de facture", Cellules(t, 1)[0]);
            // The server keeps the columns of Tableau1, the name of the template's first table, in
            // the same order.
            Assert.Equal(new[] { "LIGNE_DESIGNATION", "LIGNE_MONTANT", "LIGNE_QUANTITE" }, Serveur("recupColonneTableau.php?idModele=" + ruban.idModele + "&nomTab=Tableau1").Descendants("code").Select(x => x.Value));
            Outils.Attendre(() => Outils.Messages.Contains("Le tableau a été ajouté"), "le message");
            string doc = null;
            // The document may not be uploaded yet: a failed request closes its response and the
            // wait tries again.
            Outils.Attendre(() => { try { doc = new WebClient().DownloadString(Globals.ThisAddIn.adresseRecupUpload + "/modele/" + ruban.idModele + "_brabevia.doc"); return true; } catch (WebException e) { e.Response.Close(); return false; } }, "le document envoyé");
            Assert.Contains("LIGNE_MONTANT", doc);
        }

        /// <summary>Opens fenModifTableau from the ribbon on Tableau1, once its Word table is found.</summary>
        private static fenModifTableau Modifier(Ribbon1 ruban)
        {
            ruban.tbModifier.Cliquer();
            fenModifTableau m = Fenetre<fenModifTableau>();
            Choisir(m, "comboTableau", "Tableau1");
            Charge(m, () => Outils.Champ<ComboBox>(m, "comboGB").Items.Count > 0);
            return m;
        }

        /// <summary>Waits for the chosen table's layout to be shown, then for its Word table: the
        /// listing has already set tableRecup, which the loading clears and sets again.</summary>
        private static void Charge(Form m, Func<bool> rempli)
        {
            Outils.Attendre(rempli, "la disposition");
            // Without this pause, the next wait could pass on the tableRecup left by the listing,
            // before the loading clears it.
            System.Threading.Thread.Sleep(100);
            Outils.Attendre(() => Outils.Champ<Word.Table>(m, "tableRecup") != null, "le tableau Word");
        }

        private static void Monter(Form f, string code)
        {
            ListBox l = Outils.Champ<ListBox>(f, "listBox2");
            // Selects the column by its code among the chosen ones, then button4 moves it up one
            // place.
            l.SelectedIndex = l.Items.Cast<VariableClassRecup>().ToList().FindIndex(v => v.code == code);
            Outils.Champ<Button>(f, "button4").PerformClick();
        }

        [Fact]
        public void Modifier_un_tableau_le_reconstruit_avec_regroupement_operation_et_tableau_imbrique()
        {
            Word.Application word;
            Ribbon1 ruban = Modele(out word);
            Enregistrer(Ajouter(ruban, "LIGNE_DESIGNATION", "LIGNE_QUANTITE", "LIGNE_MONTANT"));
            // Formats the code cell of LIGNE_MONTANT, column 3, to see the format follow its
            // column through the rebuild.
            word.ActiveDocument.Tables[1].Cell(2, 3).Format = "gras";
            fenModifTableau m = Modifier(ruban);
            // Adds LIGNE_PRIX and removes LIGNE_QUANTITE by double clicks: the columns become
            // Désignation, Montant, Prix.
            DoubleClic(m, "listBox1", "LIGNE_PRIX");
            DoubleClic(m, "listBox2", "LIGNE_QUANTITE");
            // Moving LIGNE_MONTANT up gives Montant, Désignation, Prix, the order checked below.
            Monter(m, "LIGNE_MONTANT");
            // Grouping on Désignation, now column 2, is stored as col2 with the Somme operation.
            Choisir(m, "comboGB", "Désignation");
            Choisir(m, "comboOperation", "Somme");
            // The nested table of LOT fields goes into the column chosen in comboBox4,
            // Désignation, so colImbrique is 2 and the table sits in cell (2, 2).
            Outils.Champ<CheckBox>(m, "checkBox1").Checked = true;
            DoubleClic(m, "listBox4", "LOT_NUMERO");
            DoubleClic(m, "listBox4", "LOT_PEREMPTION");
            Choisir(m, "comboBox4", "Désignation");
            Enregistrer(m);
            Outils.Attendre(() => Outils.Messages.Contains("Le tableau a été mis à jour"), "le message");

            Word.Table t = word.ActiveDocument.Tables[1];
            Assert.Equal(new[] { "LIGNE_MONTANT", "LIGNE_DESIGNATION", "LIGNE_PRIX" }, Cellules(t, 2));
            // The format moved with its column, from cell (2, 3) to (2, 1).
            Assert.Equal("gras", t.Cell(2, 1).Format);
            Assert.Equal(new[] { "LOT_NUMERO", "LOT_PEREMPTION" }, Cellules(t.Cell(2, 2).Tables[1], 1));
            XElement ligne = Serveur("recupColonneTableau.php?idModele=" + ruban.idModele + "&nomTab=Tableau1").Descendants("DATA").First();
            // Columns are stored as codes joined by semicolons.
            Assert.Equal("LIGNE_MONTANT;LIGNE_DESIGNATION;LIGNE_PRIX", (string)ligne.Element("colonne"));
            Assert.Equal(new[] { "col2", "Somme", "2", "LOT_NUMERO;LOT_PEREMPTION", "0" }, new[] { "sousTotalSur", "colTypeOperation", "colImbrique", "listeSignetImbrique", "orientationVertical" }.Select(n => (string)ligne.Element(n)));
        }

        [Fact]
        public void Supprimer_un_tableau_l_enleve_du_document_et_du_serveur()
        {
            Word.Application word;
            Ribbon1 ruban = Modele(out word);
            Enregistrer(Ajouter(ruban, "LIGNE_DESIGNATION", "LIGNE_PRIX"));
            ruban.tbSupprimer.Cliquer();
            fenSuppTableau f = Fenetre<fenSuppTableau>();
            Choisir(f, "comboTableau", "Tableau1");
            // Waits for the chosen table's columns and its Word table before deleting.
            Charge(f, () => Outils.Champ<ListBox>(f, "listBox2").Items.Count > 0);
            Enregistrer(f);

            Outils.Attendre(() => Outils.Messages.Contains("Le tableau a été supprimé"), "le message");
            Assert.Equal(0, word.ActiveDocument.Tables.Count);
            // No table row remains on the server for the template.
            Assert.Empty(Serveur("recupTableau.php?idModele=" + ruban.idModele).Descendants("DATA"));
        }

        /// <summary>Nothing is deleted, in the document or on the server, until a table is chosen.</summary>
        [Fact]
        public void Supprimer_sans_tableau_choisi_laisse_le_document_et_le_serveur()
        {
            Word.Application word;
            Ribbon1 ruban = Modele(out word);
            Enregistrer(Ajouter(ruban, "LIGNE_DESIGNATION", "LIGNE_PRIX"));
            ruban.tbSupprimer.Cliquer();
            fenSuppTableau f = Fenetre<fenSuppTableau>();
            // The window lists the one table and has already found a Word table, but no table has
            // been chosen in the list.
            Outils.Attendre(() => Outils.Champ<ComboBox>(f, "comboTableau").Items.Count == 1 && Outils.Champ<Word.Table>(f, "tableRecup") != null, "la liste");
            // Saving now removes nothing: the Word table and the server row both remain.
            Outils.Champ<Button>(f, "button1").PerformClick();

            Assert.Equal(1, word.ActiveDocument.Tables.Count);
            Assert.Equal("Tableau1", Serveur("recupTableau.php?idModele=" + ruban.idModele).Descendants("nom_tableau").Single().Value);
            f.Close();
        }

        /// <summary>An option column is saved with its info type: a numeric option is posted among the numeric columns.</summary>
        [Fact]
        public void Une_colonne_option_s_ajoute_au_tableau_et_compte_parmi_les_colonnes_numeriques()
        {
            Word.Application word;
            Ribbon1 ruban = Modele(out word);
            Enregistrer(Ajouter(ruban, "LIGNE_DESIGNATION", "LIGNE_PRIX"));
            fenModifTableau m = Modifier(ruban);
            // Remise becomes a third column, OPT_REMISE, headed Remise - Options.
            Choisir(m, "comboOption", "Remise");
            // A grouping is chosen so that the operation is posted.
            Choisir(m, "comboGB", "Désignation");
            Choisir(m, "comboOperation", "Somme");
            Enregistrer(m);
            Outils.Attendre(() => Outils.Messages.Contains("Le tableau a été mis à jour"), "le message");

            Word.Table t = word.ActiveDocument.Tables[1];
            Assert.Equal(new[] { "LIGNE_DESIGNATION", "LIGNE_PRIX", "OPT_REMISE" }, Cellules(t, 2));
            Assert.Equal("Remise - Options", Cellules(t, 1)[2]);
            Assert.Equal(new[] { "LIGNE_DESIGNATION", "LIGNE_PRIX", "OPT_REMISE" }, Serveur("recupColonneTableau.php?idModele=" + ruban.idModele + "&nomTab=Tableau1").Descendants("code").Select(x => x.Value));
            // The numeric columns LIGNE_PRIX and OPT_REMISE, columns 2 and 3, are listed as
            // col2;col3 in the template's tableau row.
            Assert.Equal("col2;col3", Outils.Donnees("tableau").Single(x => x["idModele"] == "" + ruban.idModele)["operation"]);
        }

        /// <summary>The script table is found by its path, not taken for another one-column table.</summary>
        [Fact]
        public void Un_tableau_par_script_s_insere_s_enregistre_avec_son_chemin_et_se_supprime()
        {
            Word.Application word;
            Ribbon1 ruban = Modele(out word);
            // Tableau1 has one column, like the script table, so telling them apart rests on the
            // script's path.
            Enregistrer(Ajouter(ruban, "LIGNE_DESIGNATION"));
            ruban.tbScript.Cliquer();
            fenScriptExterne s = Fenetre<fenScriptExterne>();
            Choisir(s, "comboScript", "Historique client");
            Enregistrer(s);

            // The script table is the document's first table: label on row 1, script path on row
            // 2.
            Word.Table t = word.ActiveDocument.Tables[1];
            Assert.Equal(new[] { "Historique client", "script/historique.php" }, new[] { Cellules(t, 1)[0], Cellules(t, 2)[0] });
            XElement tab = Serveur("recupTableau.php?idModele=" + ruban.idModele).Descendants("DATA").Last();
            // Named Tableau2 after Tableau1, and flagged as created by script.
            Assert.Equal(new[] { "Tableau2", "1" }, new[] { (string)tab.Element("nom_tableau"), (string)tab.Element("creer_par_script") });
            // The path is stored separately and read back through the table's id.
            Assert.Equal("script/historique.php", (string)Serveur("recupInfoTableauScript.php?id=" + tab.Element("id").Value).Descendants("cheminScript").Single());

            ruban.tbSupprimer.Cliquer();
            fenSuppTableau f = Fenetre<fenSuppTableau>();
            Choisir(f, "comboTableau", "Tableau2");
            // A script table shows its path instead of columns, so the wait is on textChemin.
            Charge(f, () => Outils.Champ<RichTextBox>(f, "textChemin").Text != "");
            Enregistrer(f);
            // Only the script table went; Tableau1 and its server row remain.
            Assert.Equal("LIGNE_DESIGNATION", Cellules(word.ActiveDocument.Tables[1], 2).Single());
            Assert.Equal("Tableau1", Serveur("recupTableau.php?idModele=" + ruban.idModele).Descendants("nom_tableau").Single().Value);
        }

        [Fact]
        public void Ajouter_refuse_un_tableau_sans_colonne_un_doublon_et_des_types_differents()
        {
            Word.Application word;
            Ribbon1 ruban = Modele(out word);
            fenAjoutTableau f = Ajouter(ruban);
            // Saving with no column is refused; the first LIGNE_PRIX is taken, the second is
            // refused as a duplicate, and REGL_DATE of type Règlements is refused as a different
            // type.
            Outils.Champ<Button>(f, "button1").PerformClick();
            DoubleClic(f, "listBox1", "LIGNE_PRIX");
            DoubleClic(f, "listBox1", "LIGNE_PRIX");
            Choisir(f, "comboTypeTableau", "Règlements");
            DoubleClic(f, "listBox1", "REGL_DATE");

            Assert.Equal(new[] { "Veuillez choisir au moins une information", "L'information est déjà présente dans ce tableau",
                "Vous ne pouvez pas associer des tableaux de types différents" }, Outils.Messages);
            // Only the first LIGNE_PRIX was kept.
            Assert.Equal(1, Outils.Champ<ListBox>(f, "listBox2").Items.Count);
            Assert.Equal(0, word.ActiveDocument.Tables.Count);
            f.Close();
        }

        /// <summary>A template table is listed when a Word table holds its codes on row 2, or on row 1
        /// when it has one row; the operation is posted only with a grouping.</summary>
        [Fact]
        public void Modifier_trouve_les_codes_en_ligne_2_ou_1_et_n_envoie_l_operation_qu_avec_un_regroupement()
        {
            Word.Application word;
            Ribbon1 ruban = Modele(out word);
            Enregistrer(Ajouter(ruban, "LIGNE_DESIGNATION", "LIGNE_PRIX"));
            object m = Missing.Value;
            // A one-row table holding Règlements codes on row 1, added at the cursor.
            Word.Table une = word.ActiveDocument.Tables.Add(word.ActiveWindow.Selection.Range, 1, 2, ref m, ref m);
            une.Cell(1, 1).Range.Text = "REGL_DATE";
            une.Cell(1, 2).Range.Text = "REGL_MONTANT";
            // Two server rows are added directly: Tableau8, whose single code no Word table holds
            // alone, and Tableau9, whose codes the one-row table holds.
            foreach (var t in new[] { new[] { "Tableau8", "LIGNE_MONTANT" }, new[] { "Tableau9", "REGL_DATE;REGL_MONTANT" } })
                new WebClient().UploadValues(Globals.ThisAddIn.adresseRecupUpload + "/ajoutLigneTableauModuleWordModele.php", new System.Collections.Specialized.NameValueCollection
                    { { "idModele", "" + ruban.idModele }, { "idTableau", t[0] }, { "listSignet", t[1] } });

            ruban.tbModifier.Cliquer();
            fenModifTableau f = Fenetre<fenModifTableau>();
            ComboBox tableaux = Outils.Champ<ComboBox>(f, "comboTableau");
            Outils.Attendre(() => tableaux.Items.Count == 2, "les deux tableaux trouvés");
            // Tableau8 is left out, as no Word table matches it.
            Assert.Equal(new[] { "Tableau1", "Tableau9" }, tableaux.Items.Cast<TableauClass>().Select(x => x.nomTableau));
            tableaux.SelectedIndex = 1;
            Charge(f, () => Outils.Champ<ComboBox>(f, "comboGB").Items.Count > 0);
            // Tableau9 is matched to the one-row table, with its codes read on row 1.
            Assert.Same(une, Outils.Champ<Word.Table>(f, "tableRecup"));
            // Removes REGL_MONTANT, leaving REGL_DATE alone, as checked below.
            DoubleClic(f, "listBox2", "REGL_MONTANT");
            // Max is chosen under grouping Date, then grouping Aucun, so the operation must then
            // be dropped.
            Choisir(f, "comboGB", "Date");
            Choisir(f, "comboOperation", "Max");
            Choisir(f, "comboGB", "Aucun");
            Enregistrer(f);

            Outils.Attendre(() => Outils.Messages.Contains("Le tableau a été mis à jour"), "le message");
            Assert.Equal(new[] { "REGL_DATE" }, Cellules(une, 1));
            XElement ligne = Serveur("recupColonneTableau.php?idModele=" + ruban.idModele + "&nomTab=Tableau9").Descendants("DATA").Single();
            // With no grouping, sousTotalSur is stored as id and the operation as empty.
            Assert.Equal(new[] { "id", "" }, new[] { (string)ligne.Element("sousTotalSur"), (string)ligne.Element("colTypeOperation") });
        }

        [Fact]
        public void Un_tableau_imbrique_vertical_avec_entete_a_une_ligne_par_champ_libelle_puis_code()
        {
            Word.Application word;
            Ribbon1 ruban = Modele(out word);
            Enregistrer(Ajouter(ruban, "LIGNE_DESIGNATION", "LIGNE_PRIX"));
            fenModifTableau m = Modifier(ruban);
            // The nested table goes into the Prix column, the second, vertical, of type Mono
            // résultat avec entête.
            Outils.Champ<CheckBox>(m, "checkBox1").Checked = true;
            DoubleClic(m, "listBox4", "LOT_NUMERO");
            DoubleClic(m, "listBox4", "LOT_PEREMPTION");
            Choisir(m, "comboBox4", "Prix");
            Outils.Champ<CheckBox>(m, "checkBoxVertical").Checked = true;
            Choisir(m, "comboBoxTypeImb", "Mono résultat avec entête");
            Enregistrer(m);

            Word.Table imb = word.ActiveDocument.Tables[1].Cell(2, 2).Tables[1];
            // Vertical with a heading: one row per field, with the label in column 1 and the code
            // in column 2.
            Assert.Equal(new[] { "Numéro de lot - Lots", "LOT_NUMERO" }, Cellules(imb, 1));
            Assert.Equal(new[] { "Date de péremption - Lots", "LOT_PEREMPTION" }, Cellules(imb, 2));
            // The orientation for this type is stored as 2; the wait allows the save to reach the
            // server.
            Outils.Attendre(() => Serveur("recupColonneTableau.php?idModele=" + ruban.idModele + "&nomTab=Tableau1").Descendants("orientationVertical").First().Value == "2", "l'orientation enregistrée");
            Outils.Attendre(() => Outils.Messages.Contains("Le tableau a été mis à jour"), "le message");
            m = Modifier(ruban);
            Assert.True(Outils.Champ<CheckBox>(m, "checkBoxVertical").Checked);
            // Reopening restores the vertical box and index 1 of the nested table type.
            Assert.Equal(1, Outils.Champ<ComboBox>(m, "comboBoxTypeImb").SelectedIndex);
            m.Close();
        }

        /// <summary>A Word table is taken for a template table only when all its columns hold the codes,
        /// not for one whose last column alone does; a save with no table found does nothing.</summary>
        [Fact]
        public void Seul_un_tableau_Word_dont_toutes_les_colonnes_correspondent_est_modifie_ou_supprime()
        {
            Word.Application word;
            Ribbon1 ruban = Modele(out word);
            Enregistrer(Ajouter(ruban, "LIGNE_DESIGNATION", "LIGNE_PRIX"));
            Word.Table vrai = word.ActiveDocument.Tables[1];
            object m = Missing.Value;
            // A decoy table added at the cursor, ahead of the real one, whose last column alone
            // holds one of Tableau1's codes.
            Word.Table leurre = word.ActiveDocument.Tables.Add(word.ActiveWindow.Selection.Range, 2, 2, ref m, ref m);
            leurre.Cell(2, 1).Range.Text = "AUTRE";
            leurre.Cell(2, 2).Range.Text = "LIGNE_PRIX";
            Assert.Same(leurre, word.ActiveDocument.Tables[1]);

            fenModifTableau f = Modifier(ruban);
            // The real table is chosen although the decoy comes first in the document.
            Assert.Same(vrai, Outils.Champ<Word.Table>(f, "tableRecup"));
            f.Close();
            ruban.tbModifier.Cliquer();
            f = Fenetre<fenModifTableau>();
            Outils.Attendre(() => Outils.Champ<ComboBox>(f, "comboTableau").Items.Count == 1, "la liste");
            // Changing the real table's first code leaves no Word table matching Tableau1.
            vrai.Cell(2, 1).Range.Text = "AUTRE";
            Choisir(f, "comboTableau", "Tableau1");
            Outils.Attendre(() => Outils.Messages.Contains("Le tableau n'a pas été trouvé"), "le message");
            Outils.Champ<Button>(f, "button1").PerformClick();
            // Saving with no table found leaves the window open.
            Assert.False(f.IsDisposed);
            f.Close();
            // Restored, so the deletion below finds the real table again.
            vrai.Cell(2, 1).Range.Text = "LIGNE_DESIGNATION";

            ruban.tbSupprimer.Cliquer();
            fenSuppTableau s = Fenetre<fenSuppTableau>();
            Choisir(s, "comboTableau", "Tableau1");
            Charge(s, () => Outils.Champ<ListBox>(s, "listBox2").Items.Count > 0);
            Enregistrer(s);
            // Only the decoy remains: the deletion took the real table.
            Assert.Same(leurre, word.ActiveDocument.Tables.Cast<Word.Table>().Single());
        }
    }
}
