/*
 * A confirmation dialog: Supprimer posts the attachment id it was given to deletePJModele.php on
 * the add-in's upload address, and Annuler simply closes it. button1_Click only starts the
 * request. The reply comes back through HttpHelper's ResponseComplete event to AddCompleteSuppPJ,
 * which closes the form through Invoke unless the server answered ERR.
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
    /// Asks before deleting one attachment, of a template or of an alert condition; the opener
    /// reloads its list when this window closes.
    /// </summary>
    public class fenSupprimePJ : Form
    {
        /// <summary>
        /// Id of the attachment to delete. It is set once by the constructor and sent as the idPJ
        /// form field.
        /// </summary>
        private int idPJF;

        private IContainer components;

        private Label label1;

        private Button button1;

        private Button button2;

        public fenSupprimePJ(int idPJ)
        {
            InitializeComponent();
            idPJF = idPJ;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                KeyValuePair<string, string>[] parameters = new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("idPJ", string.Format("{0}", idPJF))
                };
                HttpHelper suppPJ = new HttpHelper(new Uri(string.Format("{0}/deletePJModele.php", Globals.ThisAddIn.adresseRecupUpload)), "POST", parameters);
                // The handler is attached before Execute starts the request, so the reply is not
                // missed.
                suppPJ.ResponseComplete += AddCompleteSuppPJ;
                suppPJ.Execute();
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        private void AddCompleteSuppPJ(HttpResponseCompleteEventArgs e)
        {
            string result = e.Response;
            // Only the exact reply ERR counts as a failure, and it leaves the dialog open. Any
            // other reply, empty text included, is taken as success.
            if (result.Equals("ERR"))
            {
                MessageBox.Show("Erreur dans la suppression");
            }
            else
            {
                // Close has to run on the thread that owns the form, so it goes through Invoke.
                Invoke((MethodInvoker)delegate
                {
                    Close();
                });
            }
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
            this.button1 = new Button();
            this.button2 = new Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(22, 20);
            this.label1.Name = "label1";
            this.label1.Size = new Size(215, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Voulez-vous supprimer cette pièce jointe ?";
            this.button1.Location = new Point(52, 52);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Supprimer";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(143, 52);
            this.button2.Name = "button2";
            this.button2.Size = new Size(75, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "Annuler";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(270, 90);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label1);
            this.Name = "fenSupprimePJ";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Supprimer une pièce jointe";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
