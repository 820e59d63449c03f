/*
 * Runs one test call once the window appears and writes the answer into the read-only box. The
 * constructor keeps the link and the key and writes the caption. fenApercuResultat_Shown builds
 * the address and starts WebClientHelperConfig. Its completion handler turns an error into its
 * message and posts the text to the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using TalmeVel.classe;

namespace TalmeVel
{
    /// <summary>
    /// Calls the script at lien with the test key as its cle parameter and shows what it answers,
    /// or why the call failed.
    /// </summary>
    public class fenApercuResultat : Form
    {
        private string lienF;

        private string cleF;

        private IContainer components;

        private Label label1;

        private TextBox textResultat;

        private Button button1;

        public fenApercuResultat(string lien, string cle)
        {
            InitializeComponent();
            lienF = lien;
            cleF = cle;
            label1.Text = "Résultat de " + lien + " pour la clé " + cle + " :";
        }

        /// <summary>
        /// The script is called once the window is shown, so that its answer can be shown.
        /// </summary>
        private void fenApercuResultat_Shown(object sender, EventArgs e)
        {
            // The key is appended with '?' or '&' depending on whether lien already has a query:
            // "a.php" gives "a.php?cle=K", and "a.php?x=1" gives "a.php?x=1&cle=K".
            WebClientHelperConfig wCH = new WebClientHelperConfig(lienF + (lienF.Contains("?") ? "&" : "?") + "cle=" + cleF);
            wCH.DownloadComplete += helper_DownloadCompleteResultat;
            wCH.Execute();
        }

        private void helper_DownloadCompleteResultat(object sender, DownloadStringCompletedEventArgs e)
        {
            // Result is read only when Error is null, because reading it after a failed download
            // throws.
            string resultat = e.Error == null ? e.Result : "Erreur : " + e.Error.Message;
            // BeginInvoke posts the update to the UI thread without waiting for it.
            textResultat.BeginInvoke((MethodInvoker)delegate
            {
                textResultat.Text = resultat;
            });
        }

        private void button1_Click(object sender, EventArgs e)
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
            this.textResultat = new TextBox();
            this.button1 = new Button();
            this.SuspendLayout();
            this.label1.AutoEllipsis = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(460, 20);
            this.label1.TabIndex = 0;
            this.textResultat.Location = new Point(12, 32);
            this.textResultat.Multiline = true;
            this.textResultat.Name = "textResultat";
            this.textResultat.ReadOnly = true;
            this.textResultat.ScrollBars = ScrollBars.Both;
            this.textResultat.Size = new Size(460, 220);
            this.textResultat.TabIndex = 1;
            this.button1.Location = new Point(397, 262);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Fermer";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(484, 297);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textResultat);
            this.Controls.Add(this.label1);
            this.Name = "fenApercuResultat";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Aperçu du résultat";
            this.Shown += new EventHandler(this.fenApercuResultat_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
