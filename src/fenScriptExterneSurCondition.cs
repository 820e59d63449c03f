/*
 * Lets the user choose which external script runs for an alert, and saves that choice on the
 * server. On Shown the script list is downloaded. Its handler binds the list to the combo and
 * then, from inside the same Invoke, requests the alert's current script; that second handler
 * selects the matching entry. Chaining the two downloads this way means listScript is filled
 * before the lookup can run. Valider posts the alert id and the chosen script id, and the form
 * closes unless the reply is ERR.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using TalmeVel.classe;

namespace TalmeVel
{
    /// <summary>
    /// Attaches one of the external scripts to an alert. The script already attached is
    /// selected again on opening.
    /// </summary>
    public class fenScriptExterneSurCondition : Form
    {
        /// <summary>
        /// The alert being edited. Its id keys both the lookup and the update, and its label is
        /// shown at the top.
        /// </summary>
        private VariableAlerte varF;
        /// <summary>
        /// Bound to the combo and searched by the second download. It is assigned on the UI thread
        /// inside Invoke, before that download starts.
        /// </summary>
        private List<Script> listScript;

        private IContainer components;
        private Label label1;
        private Label label2;
        private ComboBox comboScript;
        private Button button1;
        private Button button2;

        public fenScriptExterneSurCondition(VariableAlerte alerte)
        {
            InitializeComponent();
            varF = alerte;
            // label1 gets no text in InitializeComponent; the alert's label is shown here instead.
            label1.Text = "Alerte : " + varF.libelleAlerte;
        }

        private void fenScriptExterneSurCondition_Shown(object sender, EventArgs e)
        {
            try
            {
                WebClientHelper helper = new WebClientHelper(string.Format("{0}/getScriptExterne.php", Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += helper_DownloadCompleteScript;
                helper.Execute();
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        /// <summary>
        /// Fills the list, then asks for the script attached to the alert, whose handler looks it
        /// up in that list.
        /// </summary>
        private void helper_DownloadCompleteScript(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument xdoc = XDocument.Parse(e.Result);
                List<Script> scripts = (from data in xdoc.Descendants("DATA")
                                        select new Script
                                        {
                                            id = (int)data.Element("id"),
                                            libelle = (string)data.Element("libelle"),
                                            description = (string)data.Element("description"),
                                            lien = (string)data.Element("lien")
                                        }).ToList();
                comboScript.Invoke((MethodInvoker)delegate
                {
                    listScript = scripts;
                    comboScript.DataSource = listScript;
                    comboScript.DisplayMember = "libelle";
                    // Binding selects the first script. Setting -1 clears that selection, so
                    // nothing looks attached until the server's reply selects the stored script.
                    comboScript.SelectedIndex = -1;
                    // The alert id is joined to the format string before formatting; with id 7,
                    // the address replaces {0} and the request ends in
                    // getScriptSurCondition.php?id=7.
                    WebClientHelper helper = new WebClientHelper(string.Format("{0}/getScriptSurCondition.php?id=" + varF.id, Globals.ThisAddIn.adresseRecupUpload));
                    helper.DownloadComplete += helper_DownloadCompleteScriptCondition;
                    helper.Execute();
                });
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        private void helper_DownloadCompleteScriptCondition(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument xdoc = XDocument.Parse(e.Result);
                // Each DATA element sets the selection again, so with several elements the last
                // one decides; with none, the combo stays empty.
                foreach (XElement data in xdoc.Descendants("DATA"))
                {
                    string idScript = (string)data.Element("idScript");
                    comboScript.Invoke((MethodInvoker)delegate
                    {
                        // Ids are compared as text, so script id 5 matches idScript "5". A missing
                        // or unknown idScript makes FindIndex return -1, which clears the
                        // selection.
                        comboScript.SelectedIndex = listScript.FindIndex(s => (s.id + "").Equals(idScript));
                    });
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // SelectedItem is null when nothing is chosen, which is also the state when the alert
            // had no script attached.
            Script script = (Script)comboScript.SelectedItem;
            if (script == null)
            {
                MessageBox.Show("Veuillez choisir un script");
                return;
            }
            try
            {
                // varF.id is passed as it is, and the script id is sent as decimal text.
                HttpHelper helper = new HttpHelper(new Uri(string.Format("{0}/updateScriptSurCondition.php", Globals.ThisAddIn.adresseRecupUpload)), "POST",
                    new KeyValuePair<string, string>("id", varF.id),
                    new KeyValuePair<string, string>("idScript", script.id + ""));
                helper.ResponseComplete += AddCompleteScript;
                helper.Execute();
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        private void AddCompleteScript(HttpResponseCompleteEventArgs e)
        {
            // The reply is read before switching threads. Only ERR keeps the form open and shows
            // an error; any other reply closes it.
            string result = e.Response;
            this.Invoke((MethodInvoker)delegate
            {
                if (result.Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans l'enregistrement");
                    return;
                }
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
            this.comboScript = new ComboBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(20, 15);
            this.label1.Name = "label1";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(20, 45);
            this.label2.Name = "label2";
            this.label2.Text = "Script";
            this.comboScript.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboScript.FormattingEnabled = true;
            this.comboScript.Location = new Point(100, 42);
            this.comboScript.Name = "comboScript";
            this.comboScript.Size = new Size(250, 21);
            this.comboScript.TabIndex = 0;
            this.button1.Location = new Point(170, 80);
            this.button1.Name = "button1";
            this.button1.Size = new Size(87, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "Valider";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(263, 80);
            this.button2.Name = "button2";
            this.button2.Size = new Size(87, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "Fermer";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(370, 118);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboScript);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Name = "fenScriptExterneSurCondition";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Script externe sur condition";
            this.Shown += new EventHandler(this.fenScriptExterneSurCondition_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
