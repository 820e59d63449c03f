/*
 * Exercises the ribbon as a user does, choosing entries with Choisir and clicking with Cliquer,
 * and checks what it lists, what it inserts into the Word document and what it writes. Many lists
 * refill asynchronously, so Libelles tolerates a list changing mid-read and AttendreLibelles polls
 * until the labels match. Famille prepares the common case of a new template with a data-source
 * type and a family chosen. Demarrage runs a start of the add-in in a separate application domain
 * with its own configuration file, so one start's settings can be read back by a fresh one.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace TalmeVel.Tests
{
    /// <summary>The ribbon's own jobs: company, browsing, inserting a variable, creating a template, settings.</summary>
    public class RubanTests
    {
        /// <summary>The labels of a list that a completion may be refilling.</summary>
        static string[] Libelles(RibbonDropDown liste)
        {
            // A refill in progress can make enumeration throw InvalidOperationException; an empty
            // array then lets the caller's wait try again.
            try { return liste.Items.Select(i => i.Label).ToArray(); }
            catch (InvalidOperationException) { return new string[0]; }
        }

        static void AttendreLibelles(RibbonDropDown liste, params string[] attendus)
        {
            // The failure text lists the labels seen at that moment next to the ones expected.
            Outils.Attendre(() => Libelles(liste).SequenceEqual(attendus), string.Join(", ", attendus) + " ; vus : " + string.Join(", ", Libelles(liste)));
        }

        /// <summary>
        /// A new template, a data-source type and one of its families, as a user chooses them. When the
        /// new template is template 1 of the seed data, an "Alerteur" family follows the others.
        /// </summary>
        static Ribbon1 Famille(out Word.Application word, int type, int famille)
        {
            Ribbon1 ruban = Outils.Demarrer(out word);
            ruban.tbCreer.Cliquer();
            ruban.dDTypedebase.Choisir(type);
            ruban.dDFamille.Choisir(famille);
            return ruban;
        }

        static string[] Signets(Word.Document doc)
        {
            // Each text block as Signet=Valeur, for example NOM_CLIENT_1=NOM_CLIENT.
            return doc.Blocs.OfType<Word.Texte>().Select(t => t.Signet + "=" + t.Valeur).ToArray();
        }

        [Fact]
        public void Choisir_une_autre_societe_recharge_le_ruban_depuis_son_serveur()
        {
            Word.Application word;
            Ribbon1 ruban = Famille(out word, 1, 1);
            // The item is kept by reference to prove that the type list is rebuilt, not just kept
            // with the same count.
            RibbonDropDownItem ancien = ruban.dDTypedebase.Items[1];

            ruban.dDSociete.Choisir(1);

            // Changing company clears the families and disables the type list at once, before the
            // second server answers.
            Assert.Empty(ruban.dDFamille.Items);
            Assert.False(ruban.dDTypedebase.Enabled);
            Outils.Attendre(() => ruban.dDTypedebase.Items.Count == 4 && !ruban.dDTypedebase.Items.Contains(ancien), "les types du second serveur");
            // The upload address is rebuilt from the chosen company's server setting plus the
            // module path.
            Assert.Equal(ConfigurationManager.AppSettings["adresseServeur-2"] + "/modules/brabeviaImportModele", Globals.ThisAddIn.adresseRecupUpload);
        }

        [Fact]
        public void Un_type_liste_ses_familles_une_famille_ses_variables_de_type_1_et_la_recherche_les_libelles()
        {
            Word.Application word;
            Ribbon1 ruban = Famille(out word, 1, 1);

            // Take(4) leaves out an Alerteur family that may follow, as Famille's summary notes.
            Assert.Equal(new[] { " ", "Client", "Facture", "Article" }, Libelles(ruban.dDFamille).Take(4));
            AttendreLibelles(ruban.dDVariables, " ", "Nom - Client", "Ville - Client");
            // Searching date gives Date - Facture, a Facture variable, although family Client is
            // chosen.
            ruban.editbRechercher.Text = "date";
            ruban.btnRechercher.Cliquer();
            AttendreLibelles(ruban.dDVariables, " ", "Date - Facture");
        }

        [Fact]
        public void Le_type_des_sections_liste_les_sections_et_coupe_la_recherche_libre()
        {
            Word.Application word;
            Ribbon1 ruban = Famille(out word, 3, 1);

            Assert.Equal(new[] { " ", "Ventes", "Achats" }, Libelles(ruban.dDFamille).Take(3));
            // With sections, free search is off: both the box and its button are disabled.
            Assert.False(ruban.editbRechercher.Enabled);
            Assert.False(ruban.btnRechercher.Enabled);
            AttendreLibelles(ruban.dDVariables, " ", "Client - Ventes", "Montant - Ventes");
            // No section chosen: the table buttons ask for one.
            object m = System.Reflection.Missing.Value;
            word.ActiveDocument.Tables.Add(word.ActiveDocument.ActiveWindow.Selection.Range, 1, 1, ref m, ref m);
            ruban.dDFamille.Choisir(0);
            ruban.tbModifier.Cliquer();
            ruban.tbTabCreer.Cliquer();
            // Both buttons refuse with the same message when the blank section is chosen.
            Assert.Equal(new[] { "Veuillez sélectionner une section", "Veuillez sélectionner une section" }, Outils.Messages);
            // The search for placed variables in a section leaves the others' list as it is.
            ruban.tbAlerteur.Cliquer();
            ruban.dDTypedebase.Choisir(1);
            Assert.True(ruban.btnRechercher.Enabled);
            ruban.dDFamille.Choisir(1);
            AttendreLibelles(ruban.dDVariables, " ", "Nom - Client", "Ville - Client");
            // Inserts Nom - Client, so NOM_CLIENT is the one variable placed in the document.
            ruban.dDVariables.Choisir(1);
            ruban.dDFamille.Choisir(2);
            AttendreLibelles(ruban.dDVariables, " ", "Numéro - Facture", "Date - Facture", "Total HT - Facture");
            ruban.tbAlerteur.Cliquer();
            Outils.Attendre(() => Application.OpenForms.OfType<fenConditionAlphanum>().Any(), "la fenêtre des alertes ; messages : " + string.Join(" / ", Outils.Messages));
            fenConditionAlphanum alertes = Application.OpenForms.OfType<fenConditionAlphanum>().Single();
            // The alert window lists only the placed NOM_CLIENT, although the ribbon now shows
            // Facture's variables.
            Outils.Attendre(() => Outils.Champ<ComboBox>(alertes, "comboVariable").Items.Count == 1, "NOM_CLIENT parmi les variables placées");
            // Its two requests for the alerts are answered before it is closed.
            Outils.Calme();
            alertes.Close();
            // Three messages in all: the two section refusals and one more shown since.
            Assert.Equal(3, Outils.Messages.Count);
        }

        [Fact]
        public void Les_elements_vides_et_la_recherche_vide_ne_font_rien()
        {
            Word.Application word;
            Ribbon1 ruban = Famille(out word, 1, 1);
            AttendreLibelles(ruban.dDVariables, " ", "Nom - Client", "Ville - Client");

            // An empty search, the blank family and the blank variable are each tried; none of
            // them may change the list, insert anything or show a message.
            ruban.editbRechercher.Text = "";
            ruban.btnRechercher.Cliquer();
            ruban.dDFamille.Choisir(0);
            ruban.dDVariables.Choisir(0);
            // The pause and the message pump let any reply started by those choices arrive before
            // the checks.
            Thread.Sleep(500);
            Application.DoEvents();
            Assert.Equal(new[] { " ", "Nom - Client", "Ville - Client" }, Libelles(ruban.dDVariables));
            Assert.Empty(word.ActiveDocument.Blocs);
            Assert.Empty(Outils.Messages);

            // The blank type clears both dependent lists.
            ruban.dDTypedebase.Choisir(0);
            Assert.Empty(ruban.dDFamille.Items);
            Assert.Empty(ruban.dDVariables.Items);
        }

        [Fact]
        public void La_famille_Alerteur_liste_les_libelles_d_alerte_du_modele()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);
            ruban.tbCreer.Cliquer();
            Outils.Attendre(() => ruban.idModele > 0, "le modèle");
            // As fenOuvrirModele does once template 1 of the seed data is open.
            ruban.idModele = 1;

            ruban.dDTypedebase.Choisir(1);
            // Choosing the type loads the template's text and image alert labels into the add-in;
            // the family is chosen only after both arrive.
            Outils.Attendre(() => Globals.ThisAddIn.listeTextComplementAlerte != "" && Globals.ThisAddIn.listeImageAlerte != "", "les alertes");
            // Alerteur is found by its label, as it comes after the families of the type.
            ruban.dDFamille.Choisir(Array.IndexOf(Libelles(ruban.dDFamille), "Alerteur"));

            Assert.Equal(new[] { " ", "TEXTE_RETARD", "TEXTE_REMISE", "IMAGE_PROMO" }, Libelles(ruban.dDVariables));
        }

        [Fact]
        public void Choisir_une_variable_l_insere_au_curseur_dans_son_signet()
        {
            Word.Application word;
            Ribbon1 ruban = Famille(out word, 1, 1);
            AttendreLibelles(ruban.dDVariables, " ", "Nom - Client", "Ville - Client");

            // Each choice inserts, at the cursor, a text whose bookmark is the code with the first
            // free suffix, _1 here.
            ruban.dDVariables.Choisir(1);
            ruban.dDVariables.Choisir(2);

            Assert.Equal(new[] { "NOM_CLIENT_1=NOM_CLIENT", "VILLE_CLIENT_1=VILLE_CLIENT" }, Signets(word.ActiveDocument));
        }

        [Fact]
        public void Les_signets_prennent_le_premier_numero_libre_de_1_a_5_puis_trois_soulignes()
        {
            Word.Application word;
            Ribbon1 ruban = Famille(out word, 1, 1);
            AttendreLibelles(ruban.dDVariables, " ", "Nom - Client", "Ville - Client");

            // Seven insertions: suffixes _1 to _5, then the sixth and seventh take three
            // underscores, NOM_CLIENT___6 and NOM_CLIENT___7.
            for (int i = 0; i < 7; i++) ruban.dDVariables.Choisir(1);
            Word.Document doc = word.ActiveDocument;
            Assert.Equal(new[] { "_1", "_2", "_3", "_4", "_5", "___6", "___7" }.Select(n => "NOM_CLIENT" + n + "=NOM_CLIENT"), Signets(doc));
            // Clearing the bookmark of NOM_CLIENT_2 frees number 2, so the next insertion takes it
            // instead of 8.
            doc.Blocs.OfType<Word.Texte>().First(t => t.Signet == "NOM_CLIENT_2").Signet = null;
            ruban.dDVariables.Choisir(1);
            Assert.Equal("NOM_CLIENT_2=NOM_CLIENT", Signets(doc).Last());
        }

        [Fact]
        public void Creer_un_modele_le_cree_sur_le_serveur_et_ouvre_l_edition()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);

            ruban.tbCreer.Cliquer();

            Outils.Attendre(() => ruban.idModele > 0, "l'id du modèle");
            // The server answers for the new id with a DATA element, showing that the template
            // exists there.
            string reponse = new WebClient().DownloadString(Globals.ThisAddIn.adresseRecupUpload + "/getverifHasPJArticle.php?idModele=" + ruban.idModele);
            Assert.Contains("<DATA>", reponse);
            // Créer also enables saving, table creation and the type and variable lists.
            Assert.True(ruban.tbEnregistrer.Enabled && ruban.tbTabCreer.Enabled && ruban.dDTypedebase.Enabled && ruban.dDVariables.Enabled);
        }

        /// <summary>
        /// The add-in started as Hote.Main starts it: in a domain of its own configured by this file,
        /// so a file written by one start is read by the next.
        /// </summary>
        public class Demarrage : MarshalByRefObject
        {
            /// <summary>
            /// The ribbon found by Societes, kept for Parametrer in the same domain.
            /// </summary>
            Ribbon1 ruban;

            public static Demarrage Avec(string config)
            {
                // A domain named with a fresh Guid, sharing the test binaries but reading this
                // configuration file.
                var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
                // The object is created in the new domain; because it is a MarshalByRefObject, the
                // caller gets a proxy and each call runs there.
                return (Demarrage)AppDomain.CreateDomain("TalmeVel" + Guid.NewGuid(), null, setup).CreateInstanceAndUnwrap(typeof(Demarrage).Assembly.FullName, typeof(Demarrage).FullName);
            }

            public string[] Societes()
            {
                Word.Application word;
                // Starts the add-in in this domain and keeps the ribbon; this must come before
                // Parametrer.
                ruban = (Ribbon1)Hote.Hote.Joindre(out word);
                // Each company label with the address the add-in then holds.
                return ruban.dDSociete.Items.Select(i => i.Label + " " + Globals.ThisAddIn.adresseRecup).ToArray();
            }

            /// <summary>Créer, then the settings typed and saved; the message boxes are closed as they come.</summary>
            public void Parametrer(string societe, string adresse)
            {
                ruban.tbCreer.Cliquer();
                // With no company configured, Créer opens the settings window instead of creating
                // a template.
                fenParametrage fen = Application.OpenForms.OfType<fenParametrage>().Single();
                ((TextBox)fen.Controls["textSociete"]).Text = societe;
                ((TextBox)fen.Controls["textAdresse"]).Text = adresse;
                // Every 100 ms, open message boxes are closed so that they do not hold up the
                // save.
                var fermeur = new System.Windows.Forms.Timer { Interval = 100 };
                fermeur.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList()) f.Close(); };
                fermeur.Start();
                ((Button)fen.Controls["button1"]).PerformClick();
                // Pumps messages for up to 15 s until the settings window is disposed, then stops
                // the closer.
                for (DateTime fin = DateTime.Now.AddSeconds(15); !fen.IsDisposed && DateTime.Now < fin; Thread.Sleep(20)) Application.DoEvents();
                fermeur.Stop();
            }
        }

        [Fact]
        public void Sans_societe_Creer_ouvre_le_parametrage_qui_ecrit_la_config_lue_au_demarrage_suivant()
        {
            lock (Outils.Messages) Outils.Messages.Clear(); // Outils starts the server stand-in
            string adresse = ConfigurationManager.AppSettings["adresseServeur-1"];
            // A configuration with empty appSettings gives a start with no company.
            string fichier = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "sans-societe.config");
            File.WriteAllText(fichier, "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings /></configuration>");
            try
            {
                Demarrage premier = Demarrage.Avec(fichier);
                Assert.Empty(premier.Societes());
                premier.Parametrer("Société Sud", adresse);

                // A second domain on the same file lists the saved company with the typed address.
                Assert.Equal(new[] { "Société Sud " + adresse }, Demarrage.Avec(fichier).Societes());
            }
            finally
            {
                File.Delete(fichier);
            }
        }

        [Fact]
        public void Le_parametrage_refuse_un_champ_vide_et_un_serveur_muet_sans_rien_ecrire()
        {
            // The test domain's own configuration file is read before and compared after, to prove
            // that nothing was written.
            string fichier = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            string origine = File.ReadAllText(fichier);
            lock (Outils.Messages) Outils.Messages.Clear();
            fenParametrage fen = new fenParametrage();
            fen.Show();
            Outils.Champ<TextBox>(fen, "textSociete").Text = "Société Sud";

            // The first save has no address and is refused; the second has an address under which
            // the server is expected not to answer.
            Outils.Champ<Button>(fen, "button1").PerformClick();
            Outils.Champ<TextBox>(fen, "textAdresse").Text = ConfigurationManager.AppSettings["adresseServeur-1"] + "/ailleurs";
            Outils.Champ<Button>(fen, "button1").PerformClick();
            Outils.Attendre(() => Outils.Messages.Count == 2, "les deux refus");

            Assert.StartsWith("Veuillez saisir", Outils.Messages[0]);
            Assert.StartsWith("Le serveur ne répond pas", Outils.Messages[1]);
            Assert.Equal(origine, File.ReadAllText(fichier));
            fen.Close();
        }
    }
}
