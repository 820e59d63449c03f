/*
 * Drives the add-in's alert windows end to end, with the alerts kept per placed variable. Ouvrir
 * starts Word and the ribbon, creates a template other than template 1, places the client's first
 * two variables and opens fenConditionAlphanum from the Alerteur button. Condition goes one step
 * further: it adds the alert "Client VIP" and opens fenPlacerCondition on it. The tests then set
 * private controls by name, click their buttons and poll with Outils.Attendre for the asynchronous
 * answers. Results are checked in the windows, in the add-in's globals and by reading the server's
 * pages through Get, and Dispose closes every form a test left open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using TalmeVel.classe;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace TalmeVel.Tests
{
    /// <summary>Alerts on the variables placed in a template, from the ribbon's Alerteur button.</summary>
    public class AlertesTests : IDisposable
    {
        /// <summary>
        /// Set by Ouvrir and read later by the tests for idModele and for the ribbon's drop-downs.
        /// </summary>
        private Ribbon1 ruban;
        /// <summary>
        /// The Word instance joined by Outils.Demarrer, used to check bookmarks in the active
        /// document.
        /// </summary>
        private Word.Application word;

        /// <summary>
        /// xUnit calls this after each test on its own instance, so windows left open by one test
        /// are not found by Fenetre in the next.
        /// </summary>
        public void Dispose()
        {
            // The list is copied first, because closing a form removes it from OpenForms while the
            // loop runs.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
            // Lets the close messages be handled before the next test starts.
            Application.DoEvents();
        }

        /// <summary>
        /// Returns the most recently opened form of type T, so a window opened a second time is
        /// found instead of the first one.
        /// </summary>
        private static T Fenetre<T>() where T : Form
        {
            T f = null;
            // The assignment inside the condition keeps the form found, so it can be returned once
            // the wait ends.
            Outils.Attendre(() => (f = Application.OpenForms.OfType<T>().LastOrDefault()) != null, typeof(T).Name);
            return f;
        }

        /// <summary>
        /// Reads a designer control by its field name, which the tests need because these controls
        /// are private.
        /// </summary>
        private static C Ctrl<C>(Form f, string nom) { return Outils.Champ<C>(f, nom); }

        /// <summary>
        /// Reads a server page as UTF-8 text at the add-in's upload address; a failed request
        /// throws and fails the test.
        /// </summary>
        private string Get(string php)
        {
            return new WebClient { Encoding = System.Text.Encoding.UTF8 }.DownloadString(Globals.ThisAddIn.adresseRecupUpload + "/" + php);
        }

        /// <summary>A new template with two variables placed, and the alert window opened from the ribbon.</summary>
        private fenConditionAlphanum Ouvrir()
        {
            // The local r is what the waiting lambdas capture, and the field keeps the ribbon for
            // the test itself.
            Ribbon1 r = ruban = Outils.Demarrer(out word);
            // tbCreer is clicked only once the add-in's full variable list has come back.
            Outils.Attendre(() => Outils.Champ<List<VariableClass>>(r, "listAllVariable").Count > 0, "les variables");
            ruban.tbCreer.Cliquer();
            // idModele is set only when the server answers the creation, so it is polled for.
            Outils.Attendre(() => r.idModele > 0, "le modèle");
            // Template 1 of the seed data already has alert labels.
            if (r.idModele == 1) { ruban.tbCreer.Cliquer(); Outils.Attendre(() => r.idModele > 1, "un autre modèle"); }
            // Choosing the first base type and the first family fills dDVariables with three
            // items, which the next wait expects.
            ruban.dDTypedebase.Choisir(1);
            ruban.dDFamille.Choisir(1);
            Outils.Attendre(() => r.dDVariables.Items.Count == 3, "les variables du client");
            // Choosing items 1 and 2 places two variables in the document; these are the two that
            // comboVariable must list below.
            ruban.dDVariables.Choisir(1);
            ruban.dDVariables.Choisir(2);
            ruban.tbAlerteur.Cliquer();
            fenConditionAlphanum f = Fenetre<fenConditionAlphanum>();
            Outils.Attendre(() => Ctrl<ComboBox>(f, "comboVariable").Items.Count == 2, "les variables placées");
            // The alerts are asked for twice on opening; an answer arriving after an added alert's would empty the list.
            Outils.Calme();
            return f;
        }

        /// <summary>
        /// Types the label and clicks add, then waits until the list holds attendu alerts and
        /// selects the last one. For example, attendu 1 selects index 0, the alert just added.
        /// </summary>
        private static void AjouterAlerte(Form f, string libelle, int attendu)
        {
            Ctrl<TextBox>(f, "textLibelle").Text = libelle;
            Ctrl<Button>(f, "buttonAjouter").PerformClick();
            Outils.Attendre(() => Ctrl<ListBox>(f, "listBoxAlerte").Items.Count == attendu, "l'alerte " + libelle);
            Ctrl<ListBox>(f, "listBoxAlerte").SelectedIndex = attendu - 1;
        }

        /// <summary>The first variable's alert "Client VIP", opened in fenPlacerCondition once its conditions are loaded.</summary>
        private fenPlacerCondition Condition(out fenConditionAlphanum alertes)
        {
            // Each caller gets its own template, so the alert added next is that template's first
            // one.
            alertes = Ouvrir();
            AjouterAlerte(alertes, "Client VIP", 1);
            // buttonCondition works on the alert that AjouterAlerte left selected.
            Ctrl<Button>(alertes, "buttonCondition").PerformClick();
            fenPlacerCondition f = Fenetre<fenPlacerCondition>();
            // The Texte type offers three conditions; waiting for them shows that the condition
            // list has been loaded.
            Outils.Attendre(() => Ctrl<ComboBox>(f, "comboBox1").Items.Count == 3, "les conditions du type Texte");
            // Its saved rule comes in another answer, whose Invoke a test ended before would wait for forever.
            Outils.Calme();
            return f;
        }

        [Fact]
        public void Une_alerte_ajoutee_sur_une_variable_placee_s_ouvre_dans_fenPlacerCondition()
        {
            // The first test checks each step that Ouvrir and Condition take for the other tests.
            fenConditionAlphanum f = Ouvrir();
            // Only the two variables placed in the document are offered, each shown with its
            // complete label.
            Assert.Equal(new[] { "Nom - Client", "Ville - Client" },
                Ctrl<ComboBox>(f, "comboVariable").Items.Cast<VariableClass>().Select(v => v.libelleVariableComplet));
            // With an empty label the add is refused; Outils closes the message box and keeps its
            // text in Messages.
            Ctrl<Button>(f, "buttonAjouter").PerformClick();
            Outils.Attendre(() => Outils.Messages.Contains("Veuillez saisir un libellé"), "le refus du libellé vide");
            AjouterAlerte(f, "Client VIP", 1);
            // Changing the variable reloads the list: the city has no alert, and going back to the
            // name brings back its single alert.
            Ctrl<ComboBox>(f, "comboVariable").SelectedIndex = 1;
            Outils.Attendre(() => Ctrl<ListBox>(f, "listBoxAlerte").Items.Count == 0, "les alertes de la ville");
            Ctrl<ComboBox>(f, "comboVariable").SelectedIndex = 0;
            Outils.Attendre(() => Ctrl<ListBox>(f, "listBoxAlerte").Items.Count == 1, "les alertes du nom");
            Ctrl<ListBox>(f, "listBoxAlerte").SelectedIndex = 0;

            // fenPlacerCondition shows the selected alert's label and the type of its variable.
            Ctrl<Button>(f, "buttonCondition").PerformClick();
            fenPlacerCondition p = Fenetre<fenPlacerCondition>();
            Assert.Equal("Libelle : Client VIP", Ctrl<Label>(p, "label1").Text);
            Assert.Equal("Type : Texte", Ctrl<Label>(p, "labelType").Text);
            Outils.Attendre(() => Ctrl<ComboBox>(p, "comboBox1").Items.Count == 3, "les conditions du type Texte");
            // Waits for the pending answers, as Condition does, before the test ends and the forms
            // are closed.
            Outils.Calme();
        }

        [Fact]
        public void La_condition_enregistree_est_reselectionnee_a_la_reouverture()
        {
            fenConditionAlphanum alertes;
            fenPlacerCondition f = Condition(out alertes);
            // Index 1 of the Texte conditions is the one that must come back as "Contient" on
            // reopening.
            Ctrl<ComboBox>(f, "comboBox1").SelectedIndex = 1;
            // A condition without a criterion is refused before anything is saved.
            Ctrl<Button>(f, "button1").PerformClick();
            Outils.Attendre(() => Outils.Messages.Contains("Veuillez définir un critére"), "le refus du critère vide");
            Ctrl<TextBox>(f, "textCritere").Text = "Dupont";
            Ctrl<Button>(f, "button1").PerformClick();
            // The window closes itself once the save succeeds, so its disposal marks the end of
            // the save.
            Outils.Attendre(() => f.IsDisposed, "l'enregistrement");

            // The alert window is still open and its alert still selected, so the same alert's
            // condition is reopened.
            Ctrl<Button>(alertes, "buttonCondition").PerformClick();
            fenPlacerCondition g = Fenetre<fenPlacerCondition>();
            // The saved criterion comes back asynchronously; once it is shown, the condition and
            // size have been reapplied.
            Outils.Attendre(() => Ctrl<TextBox>(g, "textCritere").Text == "Dupont", "la règle enregistrée");
            Assert.Equal("Contient", ((Condition)Ctrl<ComboBox>(g, "comboBox1").SelectedItem).libelle);
            Assert.Equal("Taille : 11", Ctrl<Label>(g, "labelTaille").Text);
        }

        /// <summary>The FontDialog is modal: its values are set as button2_Click sets them.</summary>
        [Fact]
        public void Le_style_choisi_est_poste_taille_entiere_et_drapeaux_0_1()
        {
            fenConditionAlphanum alertes;
            fenPlacerCondition f = Condition(out alertes);
            // The id of the alert that AjouterAlerte selected, used to read its rule back from the
            // server.
            string alerte = ((VariableAlerte)Ctrl<ListBox>(alertes, "listBoxAlerte").SelectedItem).id;
            // These private fields are the ones button2_Click fills from the FontDialog; the size
            // is a text with a decimal comma.
            foreach (var champ in new Dictionary<string, object> { { "tailleCaractere", "12,75" }, { "couleurCaractere", "Red" },
                { "police", "Arial" }, { "isGras", true }, { "isItalic", false }, { "isSouligne", true } })
                typeof(fenPlacerCondition).GetField(champ.Key, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(f, champ.Value);
            // The criterion is filled because an empty one is refused, as the test above shows.
            Ctrl<TextBox>(f, "textCritere").Text = "Dupont";
            Ctrl<Button>(f, "button1").PerformClick();
            Outils.Attendre(() => f.IsDisposed, "l'enregistrement");

            // The rule is read back by alert id, because the window shows nothing of what it
            // posted.
            string regle = Get("getModelConditionAssociation.php?id=" + alerte);
            // "12,75" must be posted as the whole number 12, true and false as 1 and 0, and
            // id_condition as 1 while comboBox1 was never changed.
            foreach (string attendu in new[] { "<taille>12</taille>", "<couleur>Red</couleur>", "<police>Arial</police>", "<isGras>1</isGras>",
                "<isItalic>0</isItalic>", "<isSouligne>1</isSouligne>", "<id_condition>1</id_condition>" })
                Assert.Contains(attendu, regle);
        }

        [Fact]
        public void Le_texte_complementaire_est_stocke_et_son_libelle_liste_dans_Alerteur_a_la_fermeture()
        {
            fenConditionAlphanum alertes;
            fenPlacerCondition p = Condition(out alertes);
            // button3 opens the window for the alert's additional text.
            Ctrl<Button>(p, "button3").PerformClick();
            fenTexteComplementaire f = Fenetre<fenTexteComplementaire>();
            Ctrl<TextBox>(f, "textLibelle").Text = "texte vip";
            // A label without a text is refused, and the window stays open for the text to be
            // typed.
            Ctrl<Button>(f, "button1").PerformClick();
            Outils.Attendre(() => Outils.Messages.Contains("Veuillez saisir un texte"), "le refus du texte vide");
            Ctrl<TextBox>(f, "textTexte").Text = "Client prioritaire";
            Ctrl<Button>(f, "button1").PerformClick();
            Outils.Attendre(() => f.IsDisposed, "l'enregistrement");
            // The label "texte vip" is kept with its space turned into an underscore and followed
            // by a semicolon.
            Assert.Equal("texte_vip;", Globals.ThisAddIn.listeTextComplementAlerte);
            // The server lists the text's label for the template, under the same underscored form.
            Assert.Contains("<libelleSignetTexteComp>texte_vip</libelleSignetTexteComp>", Get("getAlerteurTextComp.php?idModele=" + ruban.idModele));

            // Closing the alert window adds an Alerteur family to the ribbon, whose variables
            // include the new label.
            alertes.Close();
            Assert.Contains("Alerteur", ruban.dDFamille.Items.Select(i => i.Label));
            Assert.Contains("texte_vip", ruban.dDVariables.Items.Select(i => i.Label));
            // Choosing that family and then the label places the text, which is bookmarked with
            // the suffix _1 like other variables.
            ruban.dDFamille.Choisir(ruban.dDFamille.Items.ToList().FindIndex(i => i.Label == "Alerteur"));
            ruban.dDVariables.Choisir(ruban.dDVariables.Items.ToList().FindIndex(i => i.Label == "texte_vip"));
            Assert.True(word.ActiveDocument.Bookmarks.Exists("texte_vip_1"));
        }

        /// <summary>The file dialog is modal: the file is set in the box as buttonParcourir_Click sets it.</summary>
        [Fact]
        public void L_image_complementaire_est_envoyee_et_son_libelle_liste()
        {
            fenConditionAlphanum alertes;
            fenPlacerCondition p = Condition(out alertes);
            // The id of the selected alert, which is part of the uploaded image's file name.
            string alerte = ((VariableAlerte)Ctrl<ListBox>(alertes, "listBoxAlerte").SelectedItem).id;
            string fichier = Path.Combine(Path.GetTempPath(), "logo.png");
            // Larger than one upload chunk, so it is sent in two requests.
            byte[] image = new byte[16000000];
            // The file holds 16,000,000 zero bytes; only its length is checked once it reaches the
            // server.
            File.WriteAllBytes(fichier, image);
            Ctrl<Button>(p, "button4").PerformClick();
            fenImageComplement f = Fenetre<fenImageComplement>();
            Ctrl<TextBox>(f, "textLibelle").Text = "logo vip";
            // The path is written into the box directly, so the modal file dialog is never opened.
            Ctrl<TextBox>(f, "textFichier").Text = fichier;
            Ctrl<Button>(f, "button1").PerformClick();
            Outils.Attendre(() => f.IsDisposed, "l'enregistrement");
            // As with the text, the label "logo vip" is kept as "logo_vip;".
            Assert.Equal("logo_vip;", Globals.ThisAddIn.listeImageAlerte);
            Assert.Contains("<libelleSignetImage>logo_vip</libelleSignetImage>", Get("getAlerteurImageComp.php?idModele=" + ruban.idModele));
            // Polls the uploaded file until its length matches the local file; a WebException, for
            // a file not yet there, counts as not yet. For alert 7 the file read is
            // modele/_image_critere_7_logo.png.
            Outils.Attendre(() => { try { return new WebClient().DownloadData(Globals.ThisAddIn.adresseRecupUpload + "/modele/_image_critere_" + alerte + "_logo.png").Length == image.Length; } catch (WebException) { return false; } }, "l'image envoyée");

        }

        [Fact]
        public void Le_script_attache_a_l_alerte_est_reselectionne()
        {
            fenConditionAlphanum alertes;
            fenPlacerCondition p = Condition(out alertes);
            Ctrl<Button>(p, "button5").PerformClick();
            fenScriptExterneSurCondition f = Fenetre<fenScriptExterneSurCondition>();
            // At least two scripts must be listed so that index 1 can be chosen.
            Outils.Attendre(() => Ctrl<ComboBox>(f, "comboScript").Items.Count >= 2, "les scripts");
            Ctrl<ComboBox>(f, "comboScript").SelectedIndex = 1;
            Ctrl<Button>(f, "button1").PerformClick();
            Outils.Attendre(() => f.IsDisposed, "l'enregistrement");

            // The script window is reopened from the same condition window, and it must reselect
            // the script just saved.
            Ctrl<Button>(p, "button5").PerformClick();
            fenScriptExterneSurCondition g = Fenetre<fenScriptExterneSurCondition>();
            Outils.Attendre(() => Ctrl<ComboBox>(g, "comboScript").SelectedIndex == 1, "le script attaché");
        }

        [Fact]
        public void Une_autre_alerte_sur_la_meme_variable_s_ouvre_dans_fenPlacerCondition()
        {
            fenConditionAlphanum alertes;
            fenPlacerCondition p = Condition(out alertes);
            // The link's click handler is called directly through reflection, with a null sender
            // and null event arguments.
            typeof(fenPlacerCondition).GetMethod("linkLabel1_LinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(p, new object[] { null, null });
            // fenAutreCondition asks for the new alert's label on the same variable.
            fenAutreCondition f = Fenetre<fenAutreCondition>();
            Ctrl<TextBox>(f, "textLibelle").Text = "Client export";
            Ctrl<Button>(f, "button1").PerformClick();
            Outils.Attendre(() => f.IsDisposed, "l'ajout");
            // After the add, a new fenPlacerCondition opens for the new alert; Fenetre returns the
            // last one opened, not the first window.
            fenPlacerCondition g = Fenetre<fenPlacerCondition>();
            Assert.Equal("Libelle : Client export", Ctrl<Label>(g, "label1").Text);
            Outils.Attendre(() => Ctrl<ComboBox>(g, "comboBox1").Items.Count == 3, "les conditions du type Texte");

            // Reloading the name's alerts by going through the city shows the two alerts now kept
            // for the name.
            Ctrl<ComboBox>(alertes, "comboVariable").SelectedIndex = 1;
            Outils.Attendre(() => Ctrl<ListBox>(alertes, "listBoxAlerte").Items.Count == 0, "les alertes de la ville");
            Ctrl<ComboBox>(alertes, "comboVariable").SelectedIndex = 0;
            Outils.Attendre(() => Ctrl<ListBox>(alertes, "listBoxAlerte").Items.Count == 2, "les deux alertes du nom");
        }

        [Fact]
        public void Les_pieces_jointes_de_la_condition_se_reordonnent_et_se_suppriment()
        {
            fenConditionAlphanum alertes;
            // buttonPJ opens the attachment window of the condition that Condition opened.
            Ctrl<Button>(Condition(out alertes), "buttonPJ").PerformClick();
            fenPJComplement f = Fenetre<fenPJComplement>();
            ListBox liste = Ctrl<ListBox>(f, "listPieceJointe");
            // DataSource is set once the first list has arrived, and only then are files added.
            Outils.Attendre(() => liste.DataSource != null, "la liste");
            foreach (string nom in new[] { "a.pdf", "b.pdf" })
            {
                string chemin = Path.Combine(Path.GetTempPath(), nom);
                File.WriteAllText(chemin, nom);
                // The count before each add makes each wait expect exactly one more item.
                int avant = liste.Items.Count;
                // The file is chosen through button2's file dialog, in the way
                // PiecesJointesAdminTests does it.
                PiecesJointesAdminTests.ChoisirFichier(Ctrl<Button>(f, "button2"), chemin);
                Outils.Attendre(() => liste.Items.Count == avant + 1, nom);
            }
            liste.SelectedIndex = 0;
            // Moving a.pdf down from the top puts b.pdf first.
            Ctrl<Button>(f, "buttonDown").PerformClick();
            Outils.Attendre(() => ((PieceJointe)liste.Items[0]).libelle == "b.pdf", "a.pdf descendu");
            liste.SelectedIndex = 0;
            // b.pdf, now first, is deleted after confirming in fenSupprimePJ.
            Ctrl<Button>(f, "button3").PerformClick();
            Ctrl<Button>(Fenetre<fenSupprimePJ>(), "button1").PerformClick();
            Outils.Attendre(() => liste.Items.Count == 1, "la suppression");
            // The remaining a.pdf is renumbered to order 1 after the deletion.
            Assert.Equal(new object[] { "a.pdf", 1 }, new object[] { ((PieceJointe)liste.Items[0]).libelle, ((PieceJointe)liste.Items[0]).ordre });
            // The template's attachment list read with an empty condition_id holds no DATA row.
            Assert.DoesNotContain("<DATA>", Get("getPJSurModele.php?condition_id=&cle=" + ruban.idModele));
        }
    }
}
