/*
 * Drives the add-in's windows for template attachments, administration scripts and error display
 * as a user would, through the ribbon that Outils.Demarrer returns and through controls found by
 * name. Most steps are asynchronous, so each action is followed by Outils.Attendre on a visible
 * effect. Results are then checked both in the controls and against what the server at
 * adresseRecupUpload returns. Outils.Messages collects the messages shown, so tests can assert on
 * refusals and on the absence of errors. ChoisirFichier answers an open-file dialog from a timer,
 * because the click that shows the dialog does not return until the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using TalmeVel.classe;
using TalmeVel.Serveur;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace TalmeVel.Tests
{
    /// <summary>Template attachments (fenPieceJointe, fenSupprimePJ), administration and scripts, errors.</summary>
    public class PiecesJointesAdminTests
    {
        /// <summary>
        /// Searches the whole control tree, nested containers included, and takes the first match;
        /// a name that matches nothing throws IndexOutOfRangeException rather than returning null.
        /// </summary>
        private static T C<T>(Form f, string nom) where T : Control { return (T)f.Controls.Find(nom, true)[0]; }

        private static T Ouverte<T>() where T : Form
        {
            Outils.Attendre(() => Application.OpenForms.OfType<T>().Any(), typeof(T).Name);
            // Last picks the most recently opened window of that type when an earlier one is still
            // open.
            return Application.OpenForms.OfType<T>().Last();
        }

        private static fenPieceJointe OuvrirPJ(Ribbon1 ruban)
        {
            ruban.tbCreer.Cliquer();
            // The attachment window is opened only once idModele is positive, that is once the new
            // template has its id.
            Outils.Attendre(() => ruban.idModele > 0, "le nouveau modèle");
            return PJ(ruban);
        }

        private static fenPieceJointe PJ(Ribbon1 ruban)
        {
            ruban.tbPJ.Cliquer();
            fenPieceJointe fen = Ouverte<fenPieceJointe>();
            // The type list fills after the window opens; waiting for its two entries lets callers
            // index it, as SelectedIndex = 1 does.
            Outils.Attendre(() => C<ComboBox>(fen, "comboTypePJ").Items.Count == 2, "les types de pièce jointe");
            return fen;
        }

        private static List<PieceJointe> Liste(fenPJComplement fen)
        {
            // A new list of the items at this moment, so a later reload of the ListBox does not
            // alter a list a test already holds.
            return C<ListBox>(fen, "listPieceJointe").Items.Cast<PieceJointe>().ToList();
        }

        /// <summary>Picks a file in the open-file dialog that the button shows, as a user types its name there.</summary>
        internal static void ChoisirFichier(Button bouton, string chemin)
        {
            // The timer ticks on the UI thread, inside the message loop of the dialog that the
            // click opens, so the dialog can be filled while PerformClick is still waiting for it
            // to close.
            var minuterie = new Timer { Interval = 50 };
            int essais = 0;
            minuterie.Tick += (s, e) =>
            {
                // Clicked again while the dialog stays open; after 5 s it is closed, so that the test fails rather than hangs.
                Form d = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible);
                if (d == null) return;
                if (++essais > 100) { d.Close(); return; }
                // The dialog object is read from the form's non-public owner field; its name box
                // and open button are then read from FileDialog's non-public fields.
                object dialogue = Outils.Champ<object>(d, "owner");
                Func<string, object> champ = n => typeof(FileDialog).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialogue);
                ((ComboBox)champ("fileNameComboBox")).Text = chemin;
                ((Button)champ("openSaveButton")).PerformClick();
            };
            // Started before the click because the click returns only when the dialog is gone;
            // disposed after, so no later tick touches another dialog.
            minuterie.Start();
            bouton.PerformClick();
            minuterie.Dispose();
        }

        [Fact]
        public void Les_pieces_jointes_du_modele_s_ajoutent_se_deplacent_et_se_suppriment()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);
            fenPieceJointe pj = OuvrirPJ(ruban);
            C<Button>(pj, "buttonPJ").PerformClick();
            fenPJComplement fen = Ouverte<fenPJComplement>();
            // Waiting for the binding ensures that the count read as avant below is of the loaded
            // list.
            Outils.Attendre(() => C<ListBox>(fen, "listPieceJointe").DataSource != null, "la liste");
            // A folder per template id, for example pj42 for template 42, holds the files to
            // attach.
            string dossier = Path.Combine(Path.GetTempPath(), "pj" + ruban.idModele);
            Directory.CreateDirectory(dossier);
            foreach (string nom in new[] { "plan.pdf", "photo.png" })
            {
                File.WriteAllText(Path.Combine(dossier, nom), "contenu de " + nom);
                int avant = Liste(fen).Count;
                ChoisirFichier(C<Button>(fen, "button2"), Path.Combine(dossier, nom));
                Outils.Attendre(() => Liste(fen).Count == avant + 1, "la pièce jointe " + nom);
            }

            // Index 1 is photo.png, picked second; moving it up makes it first and plan.pdf
            // second.
            C<ListBox>(fen, "listPieceJointe").SelectedIndex = 1;
            C<Button>(fen, "buttonUp").PerformClick();
            Outils.Attendre(() => Liste(fen)[0].libelle == "photo.png", "photo.png remontée");
            // Index 0 is now photo.png, so the deletion confirmed in fenSupprimePJ removes it and
            // leaves plan.pdf.
            C<ListBox>(fen, "listPieceJointe").SelectedIndex = 0;
            C<Button>(fen, "button3").PerformClick();
            fenSupprimePJ supp = Ouverte<fenSupprimePJ>();
            C<Button>(supp, "button1").PerformClick();
            Outils.Attendre(() => Liste(fen).Count == 1, "la suppression");

            PieceJointe reste = Liste(fen)[0];
            // plan.pdf was at order 2 after the move; its order of 1 here shows that the deletion
            // renumbers the rest.
            Assert.Equal(new object[] { "plan.pdf", 1 }, new object[] { reste.libelle, reste.ordre });
            // The server returns the text written above for the attachment's id, so the upload
            // stored the file's content.
            Assert.Equal("contenu de plan.pdf", new WebClient().DownloadString(Globals.ThisAddIn.adresseRecupUpload + "/getPj.php?id=" + reste.id));

            // Two files picked at once are numbered one after the other. Each answer reloads the list:
            // the test ends after both reloads, as a reload's Invoke left for after its end never returns.
            // A reload still on its way would renumber the second file.
            Outils.Calme();
            int rechargements = 0;
            // Only rebinding to a list counts; a DataSource set to null is not a reload.
            C<ListBox>(fen, "listPieceJointe").DataSourceChanged += (s, e) => { if (((ListBox)s).DataSource != null) rechargements++; };
            // Two quoted paths in the name box pick both files at once.
            ChoisirFichier(C<Button>(fen, "button2"), "\"" + Path.Combine(dossier, "plan.pdf") + "\" \"" + Path.Combine(dossier, "photo.png") + "\"");
            List<PieceJointe> ensemble = null;
            // ensemble keeps the list that met the count, so the orders checked below are those of
            // that very list.
            Outils.Attendre(() => (ensemble = Liste(fen)).Count == 3, "les deux pièces jointes choisies ensemble");
            Outils.Attendre(() => rechargements == 2, "les deux rechargements");
            // With plan.pdf at order 1, the two new files take 2 and 3, not the same number.
            Assert.Equal(new[] { 1, 2, 3 }, ensemble.Select(p => p.ordre));
            // No message was shown during the whole test, refusals and server errors included.
            Assert.Empty(Outils.Messages);
            fen.Close();
            pj.Close();
        }

        [Fact]
        public void L_option_pieces_jointes_des_articles_est_enregistree_puis_relue()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);
            fenPieceJointe fen = OuvrirPJ(ruban);
            ComboBox types = C<ComboBox>(fen, "comboTypePJ");
            Assert.False(C<CheckBox>(fen, "checkPJArticle").Checked);
            C<CheckBox>(fen, "checkPJArticle").Checked = true;
            // Index 1 is the second type; it is stored as id 2 and reads back as Photo.
            types.SelectedIndex = 1;
            C<Button>(fen, "buttonEnregistrer").PerformClick();
            Outils.Attendre(() => Globals.ThisAddIn.mettrePJArticle == 1, "l'option dans le complément");
            Assert.Equal(2, Globals.ThisAddIn.idTypePJARticle);
            string verif = new WebClient().DownloadString(Globals.ThisAddIn.adresseRecupUpload + "/getverifHasPJArticle.php?idModele=" + ruban.idModele);
            Assert.Contains("<mettrePJArticle>1</mettrePJArticle><id_type_pj>2</id_type_pj>", verif);
            fen.Close();

            // Reopening the window must show the saved option again: box ticked, Photo selected.
            fen = PJ(ruban);
            types = C<ComboBox>(fen, "comboTypePJ");
            Assert.True(C<CheckBox>(fen, "checkPJArticle").Checked);
            Assert.Equal("Photo", ((TypePJ)types.SelectedItem).libelle);
            fen.Close();

            // A new template does not keep this one's option.
            ruban.tbCreer.Cliquer();
            Outils.Attendre(() => Globals.ThisAddIn.mettrePJArticle == 0 && Globals.ThisAddIn.idTypePJARticle == 0, "l'option du nouveau modèle");
        }

        [Fact]
        public void Un_envoi_sans_serveur_montre_l_erreur_de_connexion_qui_se_ferme()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);
            fenPieceJointe fen = OuvrirPJ(ruban);
            // The real address is kept so the finally block restores it even when a wait fails,
            // leaving later tests a working server.
            string adresse = Globals.ThisAddIn.adresseRecupUpload;
            // Port 1 on localhost is expected to refuse the connection, so the save fails before
            // any answer.
            Globals.ThisAddIn.adresseRecupUpload = "http://localhost:1";
            try
            {
                C<Button>(fen, "buttonEnregistrer").PerformClick();
                Outils.Attendre(() => Outils.Messages.Contains("Erreur de connexion au serveur."), "l'erreur de connexion");
                // The error box must be gone again without the test closing it.
                Outils.Attendre(() => !Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm"), "l'erreur fermée");
            }
            finally
            {
                Globals.ThisAddIn.adresseRecupUpload = adresse;
            }
            fen.Close();
        }

        [Fact]
        public void L_administration_ajoute_un_script_PHP_et_un_script_WSDL()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);
            ruban.tbCreer.Cliquer();
            // Access to administration is enabled only after Créer, so the test waits for the
            // button before clicking it.
            Outils.Attendre(() => ruban.tbAcceder.Enabled, "l'administration");
            ruban.tbAcceder.Cliquer();
            fenAdministrationGeneral admin = Ouverte<fenAdministrationGeneral>();

            C<Button>(admin, "button1").PerformClick();
            fenAdminAjoutScript fen = Ouverte<fenAdminAjoutScript>();
            C<TextBox>(fen, "textLibellePHP").Text = "Relevé PHP";
            C<TextBox>(fen, "textLienPHP").Text = "http://exemple.test/releve.php";
            C<Button>(fen, "button1").PerformClick();
            // A successful save disposes the window; a refusal leaves it open and the wait fails.
            Outils.Attendre(() => fen.IsDisposed, "le script PHP enregistré");

            C<Button>(admin, "button1").PerformClick();
            fen = Ouverte<fenAdminAjoutScript>();
            C<CheckBox>(fen, "checkWSDL").Checked = true;
            C<TextBox>(fen, "textLibelleWSDL").Text = "Stock WSDL";
            C<TextBox>(fen, "textLienWSDL").Text = "http://exemple.test/stock.wsdl";
            C<TextBox>(fen, "textMethodeWSDL").Text = "getStock";
            C<Button>(fen, "button1").PerformClick();
            Outils.Attendre(() => fen.IsDisposed, "le script WSDL enregistré");

            // Joins five columns of the last stored script with this label, so empty columns show
            // as empty segments: a PHP script ends in 1|0||.
            Func<string, string> champs = lib =>
            {
                Rec s = Outils.Donnees("script").Last(r => r["libelle"] == lib);
                return string.Join("|", new[] { "lien", "isPHP", "isWSDL", "lienWSDL", "methodeWSDL" }.Select(k => s[k]));
            };
            Assert.Equal("http://exemple.test/releve.php|1|0||", champs("Relevé PHP"));
            // A WSDL script's lien is the server's script folder, adresseRecupUpload plus
            // /script/, while its own address goes to lienWSDL.
            Assert.Equal(Globals.ThisAddIn.adresseRecupUpload + "/script/|0|1|http://exemple.test/stock.wsdl|getStock", champs("Stock WSDL"));
            admin.Close();
        }

        [Fact]
        public void Un_champ_requis_vide_est_refuse_sans_rien_envoyer()
        {
            Word.Application word;
            Outils.Demarrer(out word);
            // The row count before the refusals, to prove below that none of them sent a script.
            int avant = Outils.Donnees("script").Count;
            fenAdminAjoutScript fen = new fenAdminAjoutScript();
            fen.Show();
            // Three refusals in turn: a PHP script without a label, a test with a link but no key,
            // and a WSDL script without a method.
            C<TextBox>(fen, "textLienPHP").Text = "http://exemple.test/sans-libelle.php";
            C<Button>(fen, "button1").PerformClick();
            C<Button>(fen, "boutonTestPHP").PerformClick();
            C<CheckBox>(fen, "checkWSDL").Checked = true;
            C<TextBox>(fen, "textLibelleWSDL").Text = "Sans méthode";
            C<TextBox>(fen, "textLienWSDL").Text = "http://exemple.test/service.wsdl";
            C<Button>(fen, "button1").PerformClick();

            Outils.Attendre(() => Outils.Messages.Count == 3, "les trois refus");
            Assert.Equal(new[] { "Veuillez renseigner le libelle du script", "Veuillez renseigner le lien ainsi que la cle de test",
                "Veuillez renseigner le nom de la méthode utilisée" }, Outils.Messages);
            Assert.False(fen.IsDisposed);
            Assert.False(Application.OpenForms.OfType<fenApercuResultat>().Any());
            Assert.Equal(avant, Outils.Donnees("script").Count);
            fen.Close();
        }

        [Fact]
        public void L_apercu_montre_la_reponse_du_script_pour_la_cle_ou_l_erreur()
        {
            Word.Application word;
            Outils.Demarrer(out word);
            fenAdminAjoutScript fen = new fenAdminAjoutScript();
            fen.Show();
            // The same key serves both links; the first script answers with it, and the second
            // does not exist.
            C<TextBox>(fen, "textCle").Text = "c042";
            foreach (string script in new[] { "historique.php", "absent.php" })
            {
                C<TextBox>(fen, "textLienPHP").Text = Globals.ThisAddIn.adresseRecupUpload + "/script/" + script;
                C<Button>(fen, "boutonTestPHP").PerformClick();
            }
            // Each click opened one preview, in click order, so [0] is historique.php and [1] is
            // absent.php.
            var apercus = Application.OpenForms.OfType<fenApercuResultat>().ToList();
            Outils.Attendre(() => apercus.All(a => C<TextBox>(a, "textResultat").Text != ""), "les réponses");

            // The answer echoes the key as sent, and in capitals in the label.
            Assert.Contains("<cle>c042</cle><libelle>Historique du client C042</libelle>", C<TextBox>(apercus[0], "textResultat").Text);
            // A failed request is shown as text starting with Erreur : and holding the HTTP
            // status, here 404.
            Assert.StartsWith("Erreur : ", C<TextBox>(apercus[1], "textResultat").Text);
            Assert.Contains("404", C<TextBox>(apercus[1], "textResultat").Text);
            apercus.ForEach(a => a.Close());
            fen.Close();
        }

        [Fact]
        public void Une_erreur_s_affiche_avec_son_titre_son_message_et_son_detail()
        {
            // The exception is thrown, not just created, so its stack trace names this test
            // method, which is checked in the detail below.
            try
            {
                throw new InvalidOperationException("Le modèle est introuvable");
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex, "Ouverture du modèle");
            }
            // displayMessageBox has returned while its window stays open, so the window is found
            // among the open forms.
            ChildException fen = Application.OpenForms.OfType<ChildException>().Last();
            Assert.Equal("Ouverture du modèle", fen.Text);
            Assert.Equal("Le modèle est introuvable", C<Label>(fen, "labelMessage").Text);
            Assert.Contains("System.InvalidOperationException: Le modèle est introuvable", C<TextBox>(fen, "textDetail").Text);
            Assert.Contains(nameof(Une_erreur_s_affiche_avec_son_titre_son_message_et_son_detail), C<TextBox>(fen, "textDetail").Text);
            fen.Close();
        }
    }
}
