/*
 * Duplicates a server-side template under a new name. The template id and type id come from the
 * constructor and are posted with the typed name to ajoutDupplicationModele.php. The reply is
 * handled on the UI thread: "ERR" shows an error and leaves the form open, while any other reply
 * is shown as the copy's number and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalmeVel.classe;

namespace TalmeVel
{
    /// <summary>
    /// Duplique un modele sur le serveur (fiche, document, liaisons des champs et des tableaux)
    /// sous un nouveau nom et le type choisi dans fenConfirmationUpdateModele.
    /// </summary>
    public class fenDupplicationModele : Form
    {
        /// <summary>
        /// Both ids are fixed by the constructor and sent as strings in the request.
        /// </summary>
        int idModeleF = 0;
        int idTypeF = 0;

        public fenDupplicationModele(int idModele, int idType)
        {
            InitializeComponent();
            idModeleF = idModele;
            idTypeF = idType;
        }

        /// <summary>
        /// Envoie la duplication
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click(object sender, EventArgs e)
        {
            // Only a null or exactly empty name is refused.
            if (textNomModel.Text == null || textNomModel.Text.Equals(""))
            {
                MessageBox.Show("Veuillez renseigner le nom du modele");
                return;
            }
            try
            {
                HttpHelper helper = new HttpHelper(
                    new Uri(String.Format("{0}/ajoutDupplicationModele.php", Globals.ThisAddIn.adresseRecupUpload)),
                    "POST",
                    new KeyValuePair<string, string>("idModele", "" + idModeleF),
                    new KeyValuePair<string, string>("nomModele", textNomModel.Text),
                    new KeyValuePair<string, string>("idType", "" + idTypeF)
                );
                helper.ResponseComplete += AddCompleteDupplication;
                helper.Execute();
            }
            catch (Exception ex)
            {
                // The "Duplication" argument is passed along with the exception for display.
                ExceptionHelper.displayMessageBox(ex, "Duplication");
            }
        }

        /// <summary>
        /// Evenement complete : le serveur repond "ERR" ou l'id de la copie
        /// </summary>
        /// <param name="e"></param>
        private void AddCompleteDupplication(HttpResponseCompleteEventArgs e)
        {
            // The reply arrives off the UI thread, so the message and the closing go through Invoke.
            this.Invoke(new MethodInvoker(() =>
            {
                // On failure the form stays open, so another name can be tried without reopening
                // it.
                if (e.Response.Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans la duplication du modèle");
                }
                else
                {
                    // The reply text is shown as is, as the number of the copy.
                    MessageBox.Show("Le modèle a été dupliqué sous le numéro " + e.Response);
                    this.Close();
                }
            }));
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// UseVisualStyleBackColor is false on button1 so that its custom BackColor is drawn.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textNomModel = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(87, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Nom de la copie :";
            // 
            // textNomModel
            // 
            this.textNomModel.Location = new System.Drawing.Point(119, 19);
            this.textNomModel.Name = "textNomModel";
            this.textNomModel.Size = new System.Drawing.Size(192, 20);
            this.textNomModel.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.FromArgb(255, 192, 192);
            this.button1.Location = new System.Drawing.Point(177, 57);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(134, 25);
            this.button1.TabIndex = 2;
            this.button1.Text = "Dupliquer";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // fenDupplicationModele
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(329, 100);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textNomModel);
            this.Controls.Add(this.label1);
            this.Name = "fenDupplicationModele";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Dupliquer le modèle";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textNomModel;
        private System.Windows.Forms.Button button1;
    }
}
