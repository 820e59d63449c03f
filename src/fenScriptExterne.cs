/*
 * Lets the user pick an external script from the server's list and inserts, at the cursor, a
 * two-row, one-column Word table holding the script's label and path. It then registers that table
 * on the server for the template. On Shown the list is downloaded and the combo is filled through
 * Invoke; picking an entry shows its description and path. Insertion builds the table in the
 * document first and only then posts it. A reply other than ERR calls fenModifTableau.envoiDoc
 * with the template id, closes the form and shows a confirmation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Interop.Word;
using TalmeVel.classe;

namespace TalmeVel
{
    /// <summary>
    /// Inserts at the cursor a table built by an external script: one column, row 1 the script's
    /// label, row 2 its path, registered on the server with that path (creer_par_script 1).
    /// </summary>
    public class fenScriptExterne : Form
    {
        private Label label1;
        private ComboBox comboScript;
        private Label label2;
        private RichTextBox textDescription;
        private Label label3;
        private TextBox textLien;
        private Button button1;
        private Button button2;

        /// <summary>
        /// The template id given by the caller, sent as idModele.
        /// </summary>
        int idModeleF;
        /// <summary>
        /// Missing.Value fills the optional COM arguments of Tables.Add, which the interop
        /// signature takes by ref.
        /// </summary>
        object oMissing = Missing.Value;

        public fenScriptExterne(int idModele)
        {
            InitializeComponent();
            idModeleF = idModele;
        }

        /// <summary>
        /// The list is requested once the window is shown, so that the reply's Invoke reaches it.
        /// </summary>
        private void fenScriptExterne_Shown(object sender, EventArgs e)
        {
            // The request is made only once, when the window is first shown.
            getScript();
        }

        private void getScript()
        {
            try
            {
                classe.WebClientHelper helper = new classe.WebClientHelper(string.Format("{0}/getScriptExterne.php", Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += helper_DownloadCompleteScript;
                helper.Execute();
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }

        void helper_DownloadCompleteScript(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument doc = XDocument.Parse(e.Result);
                // Each DATA element becomes a Script. A missing libelle, description or lien gives
                // a null string, while a missing or non-numeric id throws, and then nothing is
                // listed.
                List<Script> elements = (from data in doc.Descendants("DATA")
                                         select new Script()
                                         {
                                             id = (int)data.Element("id"),
                                             libelle = (string)data.Element("libelle"),
                                             description = (string)data.Element("description"),
                                             lien = (string)data.Element("lien")
                                         }).ToList();
                comboScript.Invoke(new MethodInvoker(delegate
                {
                    // The combo is emptied before filling, so it shows exactly the scripts of this
                    // reply.
                    comboScript.Items.Clear();
                    foreach (Script script in elements)
                    {
                        comboScript.Items.Add(script);
                    }
                    // The items are whole Script objects. DisplayMember shows their libelle, while
                    // SelectedItem still returns the full object with its path.
                    comboScript.DisplayMember = "libelle";
                }));
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }

        private void comboScript_SelectedIndexChanged(object sender, EventArgs e)
        {
            Script script = (Script)comboScript.SelectedItem;
            // When the selection is cleared, the description and path boxes keep their previous
            // text.
            if (script != null)
            {
                textDescription.Text = script.description;
                textLien.Text = script.lien;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Script script = (Script)comboScript.SelectedItem;
            if (script == null)
            {
                MessageBox.Show("Veuillez sélectionner un script");
                return;
            }
            // The name is computed before the new table exists. With 2 tables already in the
            // document, the new one is registered as Tableau3.
            string libTab = "Tableau" + (Globals.ThisAddIn.Application.ActiveDocument.Tables.Count + 1);
            // The table is placed on the current selection's range; a selection that is not
            // collapsed is replaced by the table.
            Range range = Globals.ThisAddIn.Application.ActiveWindow.Selection.Range;
            Table tableau = Globals.ThisAddIn.Application.ActiveDocument.Tables.Add(range, 2, 1, ref oMissing, ref oMissing);
            // Row 1 gets the script's label and row 2 its path.
            tableau.Cell(1, 1).Range.Text = script.libelle;
            tableau.Cell(2, 1).Range.Text = script.lien;
            try
            {
                // The path is sent both as listSignet and as cheminScript, and nbColonne 1 matches
                // the single-column table just built.
                classe.HttpHelper httphelperAdd = new classe.HttpHelper(new Uri(string.Format("{0}/ajoutLigneTableauModuleWordModele.php", Globals.ThisAddIn.adresseRecupUpload)), "POST",
                    new KeyValuePair<String, String>("idModele", "" + idModeleF),
                    new KeyValuePair<String, String>("idTableau", libTab),
                    new KeyValuePair<String, String>("nbColonne", "1"),
                    new KeyValuePair<String, String>("listSignet", script.lien),
                    new KeyValuePair<String, String>("cheminScript", script.lien));
                httphelperAdd.ResponseComplete += AddCompleteTableauScript;
                httphelperAdd.Execute();
            }
            catch (Exception ex)
            {
                TalmeVel.classe.ExceptionHelper.displayMessageBox(ex);
            }
        }

        void AddCompleteTableauScript(classe.HttpResponseCompleteEventArgs e)
        {
            // The reply may arrive off the UI thread, so the messages and Close go through this
            // form's Invoke.
            this.Invoke(new MethodInvoker(delegate
            {
                if (e.Response.Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans l'ajout");
                }
                else
                {
                    // envoiDoc is reached only after the server has accepted the row.
                    fenModifTableau.envoiDoc(idModeleF);
                    // Close runs before the message, so the confirmation appears after this window
                    // is gone.
                    this.Close();
                    MessageBox.Show("Le tableau a été ajouté");
                }
            }));
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.comboScript = new ComboBox();
            this.label2 = new Label();
            this.textDescription = new RichTextBox();
            this.label3 = new Label();
            this.textLien = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 18);
            this.label1.Name = "label1";
            this.label1.Size = new Size(40, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Script :";
            this.comboScript.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboScript.FormattingEnabled = true;
            this.comboScript.Location = new Point(95, 15);
            this.comboScript.Name = "comboScript";
            this.comboScript.Size = new Size(300, 21);
            this.comboScript.TabIndex = 1;
            this.comboScript.SelectedIndexChanged += new EventHandler(this.comboScript_SelectedIndexChanged);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(12, 48);
            this.label2.Name = "label2";
            this.label2.Size = new Size(66, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Description :";
            this.textDescription.Location = new Point(95, 45);
            this.textDescription.Name = "textDescription";
            this.textDescription.ReadOnly = true;
            this.textDescription.Size = new Size(300, 80);
            this.textDescription.TabIndex = 3;
            this.textDescription.Text = "";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(12, 137);
            this.label3.Name = "label3";
            this.label3.Size = new Size(36, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Lien :";
            this.textLien.Location = new Point(95, 134);
            this.textLien.Name = "textLien";
            this.textLien.ReadOnly = true;
            this.textLien.Size = new Size(300, 20);
            this.textLien.TabIndex = 5;
            this.button1.Location = new Point(209, 168);
            this.button1.Name = "button1";
            this.button1.Size = new Size(90, 23);
            this.button1.TabIndex = 6;
            this.button1.Text = "Insérer";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(305, 168);
            this.button2.Name = "button2";
            this.button2.Size = new Size(90, 23);
            this.button2.TabIndex = 7;
            this.button2.Text = "Annuler";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(410, 203);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textLien);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textDescription);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboScript);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "fenScriptExterne";
            this.Shown += new EventHandler(this.fenScriptExterne_Shown);
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Tableau par script";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
