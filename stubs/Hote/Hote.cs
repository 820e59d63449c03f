// Stand-in for Word as the host of the add-in: it starts with one blank document, creates the
// add-in as Word's runtime does (ThisAddIn in its own AppDomain configured by TalmeVel.dll.config,
// its startup, its ribbon, the ribbon's Load), and shows the ribbon tab as a window of plain
// controls above a plain view of the active document.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Ribbon;
using Application = Microsoft.Office.Interop.Word.Application;

namespace TalmeVel.Hote
{
    public static class Hote
    {
        [STAThread]
        public static void Main()
        {
            string dossier = AppDomain.CurrentDomain.BaseDirectory;
            var setup = new AppDomainSetup { ApplicationBase = dossier, ConfigurationFile = Path.Combine(dossier, "TalmeVel.dll.config") };
            AppDomain.CreateDomain("TalmeVel", null, setup).DoCallBack(Lancer);
        }

        private static void Lancer()
        {
            Application word;
            RibbonBase ruban = Joindre(out word);
            System.Windows.Forms.Application.Run(new FenetreHote(word, ruban));
        }

        /// <summary>
        /// Starts Word with a blank document and joins the add-in to it. Download completions then
        /// arrive on pool threads, as the add-in's waits expect.
        /// </summary>
        public static RibbonBase Joindre(out Application word)
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            word = new Application();
            object m = Missing.Value;
            word.Documents.Add(ref m, ref m, ref m, ref m);
            RibbonBase ruban = (RibbonBase)new ThisAddIn().Demarrer(word).Single();
            ruban.DeclencherLoad();
            return ruban;
        }
    }

    /// <summary>The ribbon tab as plain controls, and the active document as text, redrawn as they change.</summary>
    public class FenetreHote : Form
    {
        private readonly Application word;
        private readonly List<Action> miseAJour = new List<Action>();
        private readonly TextBox vueDocument = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 10) };
        private object documentAffiche;
        private int versionDocument = -1;

        public FenetreHote(Application word, RibbonBase ruban)
        {
            this.word = word;
            Text = "Word (stand-in)";
            Size = new Size(1100, 700);
            var bandeau = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 190 };
            Gestionnaire.Afficher = ex => BeginInvoke(new Action(() => MessageBox.Show(this, ex.ToString(), "Erreur du complément")));
            foreach (RibbonTab tab in ruban.Tabs)
                foreach (RibbonGroup groupe in tab.Groups)
                {
                    var boite = new GroupBox { Text = groupe.Label, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
                    var contenu = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false };
                    foreach (RibbonControl controle in groupe.Items) contenu.Controls.Add(Creer(controle));
                    boite.Controls.Add(contenu);
                    bandeau.Controls.Add(boite);
                }
            Controls.Add(vueDocument);
            Controls.Add(bandeau);
            // This window polls every 250 ms and redraws only controls whose Version changed, so a
            // change made by the add-in shows up to one tick late. Office redraws a ribbon control
            // as soon as its property is set.
            var minuterie = new Timer { Interval = 250 };
            minuterie.Tick += (s, e) => Rafraichir();
            minuterie.Start();
        }

        private Control Creer(RibbonControl controle)
        {
            Control c;
            RibbonDropDown liste = controle as RibbonDropDown;
            RibbonEditBox saisie = controle as RibbonEditBox;
            RibbonButton bouton = controle as RibbonButton;
            if (liste != null)
            {
                var combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
                combo.SelectionChangeCommitted += (s, e) => liste.Choisir(combo.SelectedIndex);
                c = combo;
                Suivre(controle, () =>
                {
                    combo.BeginUpdate();
                    combo.Items.Clear();
                    combo.Items.AddRange(liste.Items.Select(i => (object)(i.Label ?? "")).ToArray());
                    combo.SelectedIndex = liste.SelectedItemIndex;
                    combo.EndUpdate();
                });
            }
            else if (saisie != null)
            {
                var texte = new TextBox { Width = 180 };
                texte.TextChanged += (s, e) => saisie.Text = texte.Text;
                c = texte;
                Suivre(controle, () => { });
            }
            else
            {
                var b = new Button { Text = controle.Label, AutoSize = true };
                b.Click += (s, e) => bouton.Cliquer();
                c = b;
                Suivre(controle, () => { });
            }
            var panneau = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Margin = new Padding(1) };
            if (!(controle is RibbonButton)) panneau.Controls.Add(new Label { Text = controle.Label, AutoSize = true, Anchor = AnchorStyles.Left });
            panneau.Controls.Add(c);
            miseAJour.Add(() => c.Enabled = controle.Enabled);
            return panneau;
        }

        /// <summary>Redraws a control only when its ribbon control has changed since last time.</summary>
        private void Suivre(RibbonControl controle, Action redessiner)
        {
            int vue = -1;
            miseAJour.Add(() =>
            {
                if (vue == controle.Version) return;
                int version = controle.Version;
                redessiner();
                vue = version;
            });
        }

        private void Rafraichir()
        {
            foreach (Action a in miseAJour)
            {
                // The add-in's completions change the ribbon from pool threads: a list read while it
                // changes is redrawn at the next tick.
                try { a(); } catch (InvalidOperationException) { } catch (ArgumentException) { }
            }
            Document doc = word.Documents.Count > 0 ? word.ActiveDocument : null;
            if (doc == documentAffiche && (doc == null || doc.Version == versionDocument)) return;
            documentAffiche = doc;
            versionDocument = doc == null ? -1 : doc.Version;
            var sb = new StringBuilder();
            if (doc != null) { sb.AppendLine("[" + doc.Name + "]"); Ecrire(doc, sb, ""); }
            vueDocument.Text = sb.ToString().Replace("\n", "\r\n").Replace("\r\r\n", "\r\n");
        }

        private static void Ecrire(Conteneur c, StringBuilder sb, string marge)
        {
            foreach (object bloc in c.Blocs)
            {
                Texte t = bloc as Texte;
                if (t != null) sb.Append(t.Signet == null ? t.Valeur : "[" + t.Signet + ": " + t.Valeur + "]");
                else
                {
                    sb.AppendLine();
                    foreach (Row r in ((Table)bloc).Rows)
                    {
                        sb.Append(marge + "| ");
                        foreach (Cell cell in r.Cells)
                        {
                            if (cell.Tables.Count == 0) Ecrire(cell, sb, marge);
                            else { sb.AppendLine(); Ecrire(cell, sb, marge + "    "); sb.Append(marge); }
                            sb.Append(" | ");
                        }
                        sb.AppendLine();
                    }
                }
            }
        }
    }
}
