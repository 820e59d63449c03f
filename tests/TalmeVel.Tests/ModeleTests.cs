/*
 * Exercises a template's life through the ribbon and its windows, against the server that Outils
 * starts. Creer builds the common starting point: a new template with NOM_CLIENT, VILLE_CLIENT and
 * a two-row, one-column table, saved through fenConfirmationNouveauModele, and it returns the
 * template's id. Ouvrir reopens a template through fenOuvrirModele, choosing its type and then its
 * name. Results are read back from the server's pages with Lire and Fiche. The template's variable
 * links are read by Liaisons from the server's private tables, because no page lists them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using TalmeVel.classe;
using TalmeVel.Serveur;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace TalmeVel.Tests
{
    /// <summary>Open, save (new, then update) and duplicate a template through the add-in's windows.</summary>
    public class ModeleTests
    {
        [Fact]
        public void Un_nouveau_modele_passe_par_le_dossier_local_et_le_serveur_garde_nom_type_section_document_et_liaisons()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);
            // Section 6 is set before the save, so the saved template must carry it.
            int id = Creer(ruban, word, "Nouveau modèle", "Bon de livraison", 6);

            // After the first save, Word works on modeleTemp.doc, and a modeleTemp2.doc copy is
            // left in the local folder.
            Assert.Equal("modeleTemp.doc", word.ActiveDocument.Name);
            Assert.True(File.Exists(Config.dossierLocal + "/modeleTemp2.doc"));
            XElement fiche = Fiche(id);
            // The type "Bon de livraison" is stored as id 3, next to the name and section 6.
            Assert.Equal(new[] { "Nouveau modèle", "3", "6" }, new[] { "libelle", "id_type_modele", "id_section" }.Select(n => (string)fiche.Element(n)));
            // The document saved as <id>_brabevia.doc contains the bookmark name VILLE_CLIENT_1.
            Assert.Contains("VILLE_CLIENT_1", Lire("modele/" + id + "_brabevia.doc"));
            // The two placed variables give two links; Liaisons sorts them, so the order of the
            // posts does not matter.
            Assert.Equal(new[] { "1", "2" }, Liaisons(id));
            // The one table added by Creer is recorded once.
            Assert.Single(XDocument.Parse(Lire("recupTableau.php?idModele=" + id)).Descendants("DATA"));
        }

        [Fact]
        public void Un_modele_ouvert_revient_avec_son_document_son_nom_son_type_et_sa_section()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);
            int id = Creer(ruban, word, "Modèle à ouvrir", "Facture", 6);
            // These globals are cleared or given other values, so the values checked after opening
            // can only come from Ouvrir.
            Ribbon1.id_section = 0;
            Globals.ThisAddIn.nomModele = "";
            Globals.ThisAddIn.idTypeModele = 0;
            // The template opened before had attachments for its articles; this one has none.
            Globals.ThisAddIn.mettrePJArticle = 1;
            Globals.ThisAddIn.idTypePJARticle = 2;

            Ouvrir(ruban, "Modèle à ouvrir", "Facture");

            // The opened document is named after the template's id.
            Assert.Equal(id + "_brabevia.doc", word.ActiveDocument.Name);
            Assert.True(word.ActiveDocument.Bookmarks.Exists("VILLE_CLIENT_1"));
            // "Facture" comes back as type 1 with section 6 and the template's id, and the
            // attachment settings are reset to 0.
            Assert.Equal(new object[] { "Modèle à ouvrir", 1, 6, id, 0, 0 }, new object[] { Globals.ThisAddIn.nomModele, Globals.ThisAddIn.idTypeModele,
                Globals.ThisAddIn.idSection, ruban.idModele, Globals.ThisAddIn.mettrePJArticle, Globals.ThisAddIn.idTypePJARticle });
            // Section 6 selects the "Ventes" family, whose variables then load asynchronously.
            Assert.Equal("Ventes", ruban.dDFamille.SelectedItem.Label);
            Outils.Attendre(() => ruban.dDVariables.Items.Any(i => i.Label == "Client - Ventes"), "les variables de la section");
        }

        [Fact]
        public void Un_modele_ouvert_se_met_a_jour_sous_son_id_avec_son_type_preselectionne()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);
            // Section 0 is used, so only the name and type matter here.
            int id = Creer(ruban, word, "Modèle à modifier", "Courrier", 0);
            Ouvrir(ruban, "Modèle à modifier", "Courrier");
            // A third variable is placed, so the update must add a third link.
            Placer(word, "NUM_FACTURE");

            ruban.tbEnregistrer.Cliquer();
            // Saving a template that was opened shows the update window rather than the
            // new-template window.
            var fen = Fenetre<fenConfirmationUpdateModele>();
            Assert.Equal(typeof(fenConfirmationUpdateModele), fen.GetType());
            // The update window preselects the template's current type.
            Assert.Equal("Courrier", ((TypeChampDV)Types(fen).SelectedItem).libelle);
            Confirmer(fen, "Modèle modifié", "Courrier");

            Assert.Equal("Modèle modifié", (string)Fiche(id).Element("libelle"));
            // The placed NUM_FACTURE adds a third link to the two from Creer.
            Assert.Equal(new[] { "1", "2", "4" }, Liaisons(id));
            // The document upload completes after the window closes, so the stored file is polled.
            Outils.Attendre(() => Lire("modele/" + id + "_brabevia.doc").Contains("NUM_FACTURE_1"), "le document mis à jour");
        }

        [Fact]
        public void Un_modele_duplique_est_copie_sur_le_serveur_sous_le_nom_donne_et_un_nom_vide_est_refuse()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);
            int id = Creer(ruban, word, "Modèle à dupliquer", "Courrier", 0);
            // The second save of a created template also shows the update window.
            ruban.tbEnregistrer.Cliquer();
            var fen = Fenetre<fenConfirmationUpdateModele>();
            Types(fen);
            fen.Controls["textNomModel"].Text = "Modèle à dupliquer";
            ((Button)fen.Controls["button2"]).PerformClick();

            var dup = Fenetre<fenDupplicationModele>();
            ((Button)dup.Controls["button1"]).PerformClick();
            Assert.Contains("Veuillez renseigner le nom du modele", Outils.Messages);
            Assert.False(dup.IsDisposed);
            dup.Controls["textNomModel"].Text = "Copie";
            ((Button)dup.Controls["button1"]).PerformClick();
            Outils.Attendre(() => dup.IsDisposed, "la duplication");

            // The new template's id is read from the last word of the last message shown.
            int copie = int.Parse(Outils.Messages.Last().Split(' ').Last());
            // The copy keeps the "Courrier" type, stored as id 2, under the name given.
            Assert.Equal(new[] { "Copie", "2" }, new[] { "libelle", "id_type_modele" }.Select(n => (string)Fiche(copie).Element(n)));
            // The copy's document is identical to the source document on the server.
            Assert.Equal(Lire("modele/" + id + "_brabevia.doc"), Lire("modele/" + copie + "_brabevia.doc"));
            Assert.Equal(Liaisons(id), Liaisons(copie));
            Assert.Single(XDocument.Parse(Lire("recupTableau.php?idModele=" + copie)).Descendants("DATA"));
        }

        [Fact]
        public void L_enregistrement_suit_le_nom_du_document_et_lit_l_id_d_un_document_brabevia()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);
            Outils.Attendre(() => Outils.Champ<List<VariableClass>>(ruban, "listAllVariable").Count > 0, "les variables");
            // With no variable in the document, the save is refused with a message.
            ruban.tbEnregistrer.Cliquer();
            Assert.Contains("Aucune variable détecté sur le document", Outils.Messages);

            // With a variable placed in a document never saved as a template, the save does
            // nothing: no window opens and Word still shows Document1.
            Placer(word, "NOM_CLIENT");
            ruban.tbEnregistrer.Cliquer();
            Assert.Equal("Document1", word.ActiveDocument.Name);
            Assert.Empty(Application.OpenForms.OfType<fenConfirmationUpdateModele>());

            Directory.CreateDirectory(Config.dossierLocal);
            // Saving the document as 42_brabevia.doc makes the add-in read the template id from
            // the file name.
            object nom = Config.dossierLocal + "/42_brabevia.doc", m = Missing.Value;
            word.ActiveDocument.SaveAs(ref nom, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m);
            // idModele is set to another value, so an id of 42 can only come from the file name.
            ruban.idModele = 5;
            ruban.tbEnregistrer.Cliquer();
            var fen = Fenetre<fenConfirmationUpdateModele>();
            Types(fen);
            Assert.Equal(42, Outils.Champ<int>(fen, "idModeleF"));
            Assert.Equal(typeof(fenConfirmationUpdateModele), fen.GetType());
            // Once the window opens, Word works on a temporary copy named modeleTemp.doc.
            Assert.Equal("modeleTemp.doc", word.ActiveDocument.Name);

            // The server has no template 42: its rename answers ERR, which is shown, and the window stays open.
            Assert.DoesNotContain(Outils.Donnees("modele"), r => r["id"] == "42");
            fen.Controls["textNomModel"].Text = "Modèle 42";
            ((Button)fen.Controls["button1"]).PerformClick();
            Assert.Contains("Erreur dans la mise à jour du nom du modèle", Outils.Messages);
            Assert.False(fen.IsDisposed);
            fen.Close();

            // A .docx name is read the same way, giving 43.
            nom = Config.dossierLocal + "/43_brabevia.docx";
            word.ActiveDocument.SaveAs(ref nom, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m);
            ruban.tbEnregistrer.Cliquer();
            fen = Fenetre<fenConfirmationUpdateModele>();
            Assert.Equal(43, Outils.Champ<int>(fen, "idModeleF"));
            Types(fen);

            // Without a server, the upload shows the connection error and the window stays open.
            fen.Controls["textNomModel"].Text = "Modèle 43";
            string adresse = Globals.ThisAddIn.adresseRecupUpload;
            // Nothing answers on port 1, so the upload fails; finally restores the address for the
            // tests that follow.
            Globals.ThisAddIn.adresseRecupUpload = "http://localhost:1";
            try
            {
                ((Button)fen.Controls["button1"]).PerformClick();
                // Messages is also filled by Outils' timer thread, so it is read under the same
                // lock.
                Outils.Attendre(() => { lock (Outils.Messages) return Outils.Messages.Contains("Erreur de connexion au serveur."); }, "l'erreur de l'envoi");
            }
            finally
            {
                Globals.ThisAddIn.adresseRecupUpload = adresse;
            }
            // After the failure the window stays open and is closed by the test.
            Assert.False(fen.IsDisposed);
            fen.Close();
        }

        /// <summary>A template created from the ribbon with two variables and a one-column table, saved (first save).</summary>
        private static int Creer(Ribbon1 ruban, Word.Application word, string nom, string type, int section)
        {
            Outils.Attendre(() => Outils.Champ<List<VariableClass>>(ruban, "listAllVariable").Count > 0, "les variables");
            ruban.tbCreer.Cliquer();
            Outils.Attendre(() => ruban.idModele > 0, "l'id du modèle");
            // The section is set before the save, which is the moment it is sent.
            Ribbon1.id_section = section;
            Placer(word, "NOM_CLIENT");
            Placer(word, "VILLE_CLIENT");
            object m = Missing.Value;
            // A two-row, one-column table with LIGNE_DESIGNATION in its second cell.
            word.ActiveDocument.Tables.Add(word.ActiveDocument.ActiveWindow.Selection.Range, 2, 1, ref m, ref m).Cell(2, 1).Range.Text = "LIGNE_DESIGNATION";
            ruban.tbEnregistrer.Cliquer();
            Confirmer(Fenetre<fenConfirmationNouveauModele>(), nom, type);
            // Lire returns null until the server has the document, so this waits for the upload.
            Outils.Attendre(() => Lire("modele/" + ruban.idModele + "_brabevia.doc") != null, "le document sur le serveur");
            return ruban.idModele;
        }

        /// <summary>Places a variable as the ribbon's variable list does: its code, bookmarked as code_1.</summary>
        private static void Placer(Word.Application word, string code)
        {
            Word.Selection s = word.ActiveDocument.ActiveWindow.Selection;
            s.TypeText(code);
            object r = s.Range;
            // The bookmark is named after the code with the suffix _1, which the tests look for in
            // saved documents.
            word.ActiveDocument.Bookmarks.Add(code + "_1", ref r);
        }

        private static void Ouvrir(Ribbon1 ruban, string nom, string type)
        {
            ruban.tbOuvrir.Cliquer();
            var fen = Fenetre<fenOuvrirModele>();
            var liste = (ListBox)fen.Controls["listIdModele"];
            // The list is bound first for the first type, before the wanted type is chosen.
            Outils.Attendre(() => liste.DataSource != null, "les modèles du premier type");
            var combo = (ComboBox)fen.Controls["comboType"];
            combo.SelectedItem = combo.Items.Cast<TypeChampDV>().Single(t => t.libelle == type);
            Outils.Attendre(() => liste.Items.Cast<Modele>().Any(x => x.libelleModelle == nom), "le modèle dans la liste");
            // A late reply of the list may refill it under the selection: the template is chosen again until its name shows.
            Outils.Attendre(() =>
            {
                // The selection is cleared first, so choosing the template raises a selection
                // change even if it is already selected.
                liste.SelectedIndex = -1;
                liste.SelectedItem = liste.Items.Cast<Modele>().Single(x => x.libelleModelle == nom);
                return fen.Controls["textIntitule"].Text == nom;
            }, "le nom du modèle choisi");
            ((Button)fen.Controls["button1"]).PerformClick();
            // button1 opens the template and closes the window.
            Assert.True(fen.IsDisposed);
        }

        /// <summary>Names and types the template in the confirmation window, then sends it.</summary>
        private static void Confirmer(fenConfirmationUpdateModele fen, string nom, string type)
        {
            ComboBox combo = Types(fen);
            fen.Controls["textNomModel"].Text = nom;
            combo.SelectedItem = combo.Items.Cast<TypeChampDV>().Single(t => t.libelle == type);
            ((Button)fen.Controls["button1"]).PerformClick();
            // On failure, the assertion message lists the texts shown, which explains a refused
            // save.
            Assert.True(fen.IsDisposed, string.Join(" / ", Outils.Messages));
        }

        private static ComboBox Types(Form fen)
        {
            var combo = (ComboBox)fen.Controls["comboType"];
            // The types arrive asynchronously, so the combo is used only once it is filled.
            Outils.Attendre(() => combo.Items.Count > 0, "les types de modèle");
            return combo;
        }

        private static T Fenetre<T>() where T : Form
        {
            T f = null;
            // Skips forms already disposed and returns the most recent one, so a window reopened
            // after a close is found.
            Outils.Attendre(() => (f = Application.OpenForms.OfType<T>().LastOrDefault(x => !x.IsDisposed)) != null, typeof(T).Name);
            return f;
        }

        private static string Lire(string chemin)
        {
            // Returns null for any WebException, which lets callers poll for a file that is not
            // there yet.
            try { using (var c = new WebClient { Encoding = System.Text.Encoding.UTF8 }) return c.DownloadString(Globals.ThisAddIn.adresseRecupUpload + "/" + chemin); }
            catch (WebException) { return null; }
        }

        /// <summary>
        /// A template's record is read from getverifHasPJArticle; Single requires exactly one DATA
        /// element.
        /// </summary>
        private static XElement Fiche(int id) { return XDocument.Parse(Lire("getverifHasPJArticle.php?idModele=" + id)).Descendants("DATA").Single(); }

        /// <summary>The variable ids linked to a template, as the server stand-in keeps them (no endpoint lists them).</summary>
        private static IEnumerable<string> Liaisons(int id)
        {
            // ServeurModule.Demarrer is given the port of the add-in's address to reach the server
            // the add-in talks to.
            var serveur = ServeurModule.Demarrer(new Uri(Globals.ThisAddIn.adresseRecupUpload).Port);
            // The ids are sorted so that two templates' links compare equal whatever order they
            // were posted in.
            return Outils.Champ<Dictionary<string, List<Rec>>>(serveur, "tables")["liaison"].Where(l => l["idModele"] == id.ToString()).Select(l => l["idChamp"]).OrderBy(x => x).ToList();
        }
    }
}
