/*
 * Attaches an image to an alert under a bookmark label. The file can only be picked through the
 * dialog, since its text box is read-only. On validation, the label has its spaces turned into
 * underscores and the file is uploaded under a key built from the alert id and the file name. The
 * alert id, label and key are then posted to ajoutImageComplement.php. The reply comes back
 * through AddCompleteImage on the UI thread; unless it is "ERR", the label and a ";" are appended
 * to ThisAddIn.listeImageAlerte and the form closes. libelleSignet carries the label from the
 * click to the reply.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TalmeVel.classe;

namespace TalmeVel
{
    /// <summary>
    /// Image complement of an alert: a bookmark label and an image file, uploaded under the key
    /// "_image_critere_&lt;alert id&gt;_&lt;file&gt;". Once stored, the label joins
    /// ThisAddIn.listeImageAlerte, listed in the "Alerteur" family.
    /// </summary>
    public class fenImageComplement : Form
    {
        /// <summary>
        /// Target alert; its label fills the header, and its id goes into both the upload key and
        /// the request.
        /// </summary>
        private VariableAlerte varF;
        /// <summary>
        /// Set in button1_Click before the request starts and read in AddCompleteImage, so the
        /// label that is appended is always the one that was sent.
        /// </summary>
        private string libelleSignet;

        private IContainer components;
        private Label label1;
        private Label label2;
        private TextBox textLibelle;
        private Label label3;
        private TextBox textFichier;
        private Button buttonParcourir;
        private Button button1;
        private Button button2;

        public fenImageComplement(VariableAlerte alerte)
        {
            InitializeComponent();
            varF = alerte;
            label1.Text = "Alerte : " + varF.libelleAlerte;
        }

        private void buttonParcourir_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // One entry per extension, so the dialog shows one image type at a time.
            dialog.Filter = "Image (*.jpg)|*.jpg|Image (*.png)|*.png|Image (*.gif)|*.gif";
            dialog.Title = "Choisir une image";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                textFichier.Text = dialog.FileName;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            if (textLibelle.Text.Equals(""))
            {
                MessageBox.Show("Veuillez saisir un libellé");
                return;
            }
            // textFichier is read-only, so it is filled only by a file picked through the dialog.
            if (textFichier.Text.Equals(""))
            {
                MessageBox.Show("Veuillez choisir une image");
                return;
            }
            // The label becomes a bookmark name, which holds no spaces.
            libelleSignet = textLibelle.Text.Replace(" ", "_");
            try
            {
                FileInfo cheminfichier = new FileInfo(textFichier.Text);
                DocClass dc = new DocClass();
                dc.fileStream = cheminfichier.OpenRead();
                // The file length is cast to int for tailleTotal.
                dc.tailleTotal = (int)cheminfichier.Length;
                // Only é, è and à are replaced; for example, "café.jpg" becomes "cafe.jpg".
                dc.fileName = cheminfichier.Name.Replace("é", "e").Replace("è", "e").Replace("à", "a");
                // For alert id "7" and the file "cafe.jpg", the key is
                // "_image_critere_7_cafe.jpg"; the same key is posted as cleImage.
                dc.cleGenerer = "_image_critere_" + varF.id + "_" + dc.fileName;
                HttpFileUploader upload = new HttpFileUploader(dc);
                upload.StartUpload("");
                // The record is posted as soon as StartUpload returns.
                HttpHelper helper = new HttpHelper(new Uri(string.Format("{0}/ajoutImageComplement.php", Globals.ThisAddIn.adresseRecupUpload)), "POST",
                    new KeyValuePair<string, string>("id", varF.id),
                    new KeyValuePair<string, string>("libelleSignet", libelleSignet),
                    new KeyValuePair<string, string>("cleImage", dc.cleGenerer));
                helper.ResponseComplete += AddCompleteImage;
                helper.Execute();
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        private void AddCompleteImage(HttpResponseCompleteEventArgs e)
        {
            string result = e.Response;
            this.Invoke((MethodInvoker)delegate
            {
                if (result.Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans l'enregistrement");
                    return;
                }
                // The list is a ";"-terminated string; for example, "A;" with the label "Photo_1"
                // becomes "A;Photo_1;".
                Globals.ThisAddIn.listeImageAlerte = Globals.ThisAddIn.listeImageAlerte + libelleSignet + ";";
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

        /// <summary>
        /// Tab order runs label, file, browse, Valider, Fermer; label1's text is set in the
        /// constructor instead.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.label2 = new Label();
            this.textLibelle = new TextBox();
            this.label3 = new Label();
            this.textFichier = new TextBox();
            this.buttonParcourir = new Button();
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
            this.label3.Text = "Image";
            this.textFichier.Location = new Point(120, 72);
            this.textFichier.Name = "textFichier";
            this.textFichier.ReadOnly = true;
            this.textFichier.Size = new Size(195, 20);
            this.textFichier.TabIndex = 1;
            this.buttonParcourir.Location = new Point(321, 70);
            this.buttonParcourir.Name = "buttonParcourir";
            this.buttonParcourir.Size = new Size(29, 23);
            this.buttonParcourir.TabIndex = 2;
            this.buttonParcourir.Text = "...";
            this.buttonParcourir.UseVisualStyleBackColor = true;
            this.buttonParcourir.Click += new EventHandler(this.buttonParcourir_Click);
            this.button1.Location = new Point(170, 110);
            this.button1.Name = "button1";
            this.button1.Size = new Size(87, 23);
            this.button1.TabIndex = 3;
            this.button1.Text = "Valider";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(263, 110);
            this.button2.Name = "button2";
            this.button2.Size = new Size(87, 23);
            this.button2.TabIndex = 4;
            this.button2.Text = "Fermer";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(370, 148);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textLibelle);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textFichier);
            this.Controls.Add(this.buttonParcourir);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Name = "fenImageComplement";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Image complémentaire";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
