/*
 * Takes a bookmark label and a text for the alert passed to the constructor and posts them, with
 * the alert's id, to ajoutTexteComplementaire.php. On success it appends the bookmark name to a
 * semicolon-separated list held by ThisAddIn, then closes. button1_Click checks the fields and
 * starts the request. The reply arrives in AddCompleteTexte, which does its work on the form's
 * thread through Invoke. libelleSignet carries the underscored label from the click to the reply
 * handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TalmeVel.classe;

namespace TalmeVel
{
    /// <summary>
    /// Text complement of an alert: a bookmark label and the text shown when the condition holds.
    /// Once stored, the label joins ThisAddIn.listeTextComplementAlerte, listed in the "Alerteur"
    /// family.
    /// </summary>
    public class fenTexteComplementaire : Form
    {
        /// <summary>
        /// The alert being completed: its id is posted, and its label titles the window.
        /// </summary>
        private VariableAlerte varF;
        private string libelleSignet;

        private IContainer components;
        private Label label1;
        private Label label2;
        private TextBox textLibelle;
        private Label label3;
        private TextBox textTexte;
        private Button button1;
        private Button button2;

        public fenTexteComplementaire(VariableAlerte alerte)
        {
            InitializeComponent();
            varF = alerte;
            label1.Text = "Alerte : " + varF.libelleAlerte;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Each check returns before the request, so an empty label or text sends nothing.
            if (textLibelle.Text.Equals(""))
            {
                MessageBox.Show("Veuillez saisir un libellé");
                return;
            }
            if (textTexte.Text.Equals(""))
            {
                MessageBox.Show("Veuillez saisir un texte");
                return;
            }
            // The label becomes a bookmark name, which holds no spaces.
            libelleSignet = textLibelle.Text.Replace(" ", "_");
            try
            {
                HttpHelper helper = new HttpHelper(new Uri(string.Format("{0}/ajoutTexteComplementaire.php", Globals.ThisAddIn.adresseRecupUpload)), "POST",
                    new KeyValuePair<string, string>("id", varF.id),
                    new KeyValuePair<string, string>("libelleSignet", libelleSignet),
                    new KeyValuePair<string, string>("texte", textTexte.Text));
                helper.ResponseComplete += AddCompleteTexte;
                helper.Execute();
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        private void AddCompleteTexte(HttpResponseCompleteEventArgs e)
        {
            string result = e.Response;
            // The error box and the list update both run on the form's thread. On ERR the window
            // stays open with its fields kept.
            this.Invoke((MethodInvoker)delegate
            {
                if (result.Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans l'enregistrement");
                    return;
                }
                // Each stored name is followed by a semicolon. For example, a list "a;" and the
                // label "mon signet" give "a;mon_signet;".
                Globals.ThisAddIn.listeTextComplementAlerte = Globals.ThisAddIn.listeTextComplementAlerte + libelleSignet + ";";
                Close();
            });
        }

        private void button2_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.textLibelle = new TextBox();
            this.label3 = new Label();
            this.textTexte = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(20, 15);
            this.label1.Name = "label1";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(20, 45);
            this.label2.Name = "label2";
            this.label2.Text = "Libellé du signet";
            this.textLibelle.Location = new Point(120, 42);
            this.textLibelle.Name = "textLibelle";
            this.textLibelle.Size = new Size(230, 20);
            this.textLibelle.TabIndex = 0;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(20, 75);
            this.label3.Name = "label3";
            this.label3.Text = "Texte";
            this.textTexte.Location = new Point(120, 72);
            this.textTexte.Multiline = true;
            this.textTexte.Name = "textTexte";
            this.textTexte.Size = new Size(230, 100);
            this.textTexte.TabIndex = 1;
            this.button1.Location = new Point(170, 185);
            this.button1.Name = "button1";
            this.button1.Size = new Size(87, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Valider";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(263, 185);
            this.button2.Name = "button2";
            this.button2.Size = new Size(87, 23);
            this.button2.TabIndex = 3;
            this.button2.Text = "Fermer";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(370, 222);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textLibelle);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textTexte);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Name = "fenTexteComplementaire";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Texte complémentaire";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
