/*
 * Manages the alerts of one template, variable by variable. When the window is shown, the caller's
 * variable list is bound to the combo. Each selection then fetches that variable's alerts as XML
 * from getVariableAlerte.php and rebinds the list box. The "Nouvelle alerte" group posts a label
 * and description, and on success clears the fields and refetches the list. The Condition button,
 * or a double-click on an alert, opens fenPlacerCondition for the selected alert together with the
 * selected variable. idModeleF goes into every request, and listAlerte is replaced by each reply.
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
    /// Alerts on the variables placed in the document: the alerts of the chosen variable on this
    /// template, adding one, and opening the selected one in fenPlacerCondition.
    /// </summary>
    public class fenConditionAlphanum : Form
    {
        /// <summary>
        /// Template id, put into every fetch and add request.
        /// </summary>
        private int idModeleF;
        private BDD bddF;
        /// <summary>
        /// Caller's variable list, bound as the combo's data source; every selected item is
        /// therefore cast to VariableClass.
        /// </summary>
        private List<VariableClass> listVariable;
        /// <summary>
        /// Alerts from the latest reply; the list box is bound to this list and each reply replaces
        /// it.
        /// </summary>
        private List<VariableAlerte> listAlerte;

        private IContainer components;
        private Label label1;
        private ComboBox comboVariable;
        private Label label2;
        private ListBox listBoxAlerte;
        private Button buttonCondition;
        private GroupBox groupBox1;
        private Label label3;
        private TextBox textLibelle;
        private Label label4;
        private TextBox textDescription;
        private Button buttonAjouter;
        private Button buttonFermer;

        public fenConditionAlphanum(int idModele, List<VariableClass> listeVariable, BDD bdd)
        {
            InitializeComponent();
            idModeleF = idModele;
            listVariable = listeVariable;
            bddF = bdd;
        }

        /// <summary>
        /// The variables are bound once the window is shown, so the reply of getAlerte can be
        /// marshalled to it.
        /// </summary>
        private void fenConditionAlphanum_Shown(object sender, EventArgs e)
        {
            // DisplayMember is set after binding, so each variable is shown by its
            // libelleVariableComplet.
            comboVariable.DataSource = listVariable;
            comboVariable.DisplayMember = "libelleVariableComplet";
            // Loads the alerts of the variable selected once binding is done.
            getAlerte();
        }

        /// <summary>
        /// Every change of variable reloads the list, so the list box always follows the combo.
        /// </summary>
        private void comboVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            getAlerte();
        }

        private void getAlerte()
        {
            // With an empty variable list nothing is selected, so no request is sent and the list
            // box keeps whatever it showed before.
            VariableClass variable = (VariableClass)comboVariable.SelectedItem;
            if (variable != null)
            {
                try
                {
                    // The ids are concatenated into the format string, and only {0} is filled with
                    // the base address. With idModeleF 12 and idVariable "5", the result is
                    // "<base>/getVariableAlerte.php?idModele=12&idVariable=5".
                    WebClientHelper helper = new WebClientHelper(string.Format("{0}/getVariableAlerte.php?idModele=" + idModeleF + "&idVariable=" + variable.idVariable, Globals.ThisAddIn.adresseRecupUpload));
                    helper.DownloadComplete += helper_DownloadCompleteAlerte;
                    helper.Execute();
                }
                catch (Exception ex)
                {
                    ExceptionHelper.displayMessageBox(ex);
                }
            }
        }

        /// <summary>
        /// Reading e.Result throws when the download failed; that exception is caught below and
        /// shown.
        /// </summary>
        private void helper_DownloadCompleteAlerte(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // Each DATA element becomes one alert. A missing child element casts to a null
                // string, and a reply with no DATA element yields an empty list that clears the
                // box.
                XDocument xdoc = XDocument.Parse(e.Result);
                List<VariableAlerte> alertes = (from data in xdoc.Descendants("DATA")
                                                select new VariableAlerte
                                                {
                                                    id = (string)data.Element("id"),
                                                    libelleAlerte = (string)data.Element("libelleAlerte"),
                                                    descriptionAlerte = (string)data.Element("descriptionAlerte"),
                                                    idModele = (string)data.Element("idModele"),
                                                    idVariable = (string)data.Element("idVariable"),
                                                    typeInfo = (string)data.Element("typeInfo"),
                                                    idTypeInfo = (string)data.Element("idTypeInfo"),
                                                    code_modele = (string)data.Element("code_modele")
                                                }).ToList();
                // The download may complete off the UI thread, so the list is rebound through Invoke.
                listBoxAlerte.Invoke((MethodInvoker)delegate
                {
                    listAlerte = alertes;
                    // The binding is cleared first so the box drops the previous list before
                    // taking the new one.
                    listBoxAlerte.DataSource = null;
                    listBoxAlerte.DataSource = listAlerte;
                    listBoxAlerte.DisplayMember = "libelleAlerte";
                });
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        private void buttonAjouter_Click(object sender, EventArgs e)
        {
            // Checked again here because the combo can be empty.
            VariableClass variable = (VariableClass)comboVariable.SelectedItem;
            if (variable == null)
            {
                MessageBox.Show("Veuillez choisir une variable");
                return;
            }
            if (textLibelle.Text.Equals(""))
            {
                MessageBox.Show("Veuillez saisir un libellé");
                return;
            }
            try
            {
                HttpHelper helper = new HttpHelper(new Uri(string.Format("{0}/ajoutVariableAlerte.php", Globals.ThisAddIn.adresseRecupUpload)), "POST",
                    new KeyValuePair<string, string>("idModele", idModeleF + ""),
                    new KeyValuePair<string, string>("idVariable", variable.idVariable + ""),
                    new KeyValuePair<string, string>("libelle", textLibelle.Text),
                    new KeyValuePair<string, string>("description", textDescription.Text));
                helper.ResponseComplete += AddCompleteAlerte;
                helper.Execute();
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        /// <summary>
        /// The server answers the new alert's id, or "ERR"; the list is then reloaded.
        /// </summary>
        private void AddCompleteAlerte(HttpResponseCompleteEventArgs e)
        {
            string result = e.Response;
            this.Invoke((MethodInvoker)delegate
            {
                // On "ERR" the typed fields are kept so the user can retry. Otherwise they are
                // cleared, and the list is refetched for the current variable so the new alert
                // appears.
                if (result.Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans l'ajout");
                    return;
                }
                textLibelle.Text = "";
                textDescription.Text = "";
                getAlerte();
            });
        }

        private void buttonCondition_Click(object sender, EventArgs e)
        {
            VariableClass variable = (VariableClass)comboVariable.SelectedItem;
            VariableAlerte alerte = (VariableAlerte)listBoxAlerte.SelectedItem;
            // An alert and a variable must both be selected. The variable's libelleTypeInfo,
            // libelleVariable and isExterieur are passed, unlike fenAutreCondition, which passes
            // the alert's own fields and 0.
            if (variable != null && alerte != null)
            {
                fenPlacerCondition f = new fenPlacerCondition(alerte, variable.libelleTypeInfo, variable.libelleVariable, idModeleF, variable.isExterieur);
                // Modeless, so several condition windows can be open at once, and this window
                // stays usable.
                f.Show();
            }
            else
            {
                // Shown also when no variable is selected.
                MessageBox.Show("Veuillez choisir une alerte");
            }
        }

        private void buttonFermer_Click(object sender, EventArgs e)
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
        /// The list box's DoubleClick is wired to the same handler as the Condition button, and the
        /// Shown event that starts the first load is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.comboVariable = new ComboBox();
            this.label2 = new Label();
            this.listBoxAlerte = new ListBox();
            this.buttonCondition = new Button();
            this.groupBox1 = new GroupBox();
            this.label3 = new Label();
            this.textLibelle = new TextBox();
            this.label4 = new Label();
            this.textDescription = new TextBox();
            this.buttonAjouter = new Button();
            this.buttonFermer = new Button();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(20, 20);
            this.label1.Name = "label1";
            this.label1.Text = "Variable";
            this.comboVariable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboVariable.FormattingEnabled = true;
            this.comboVariable.Location = new Point(100, 17);
            this.comboVariable.Name = "comboVariable";
            this.comboVariable.Size = new Size(250, 21);
            this.comboVariable.TabIndex = 0;
            this.comboVariable.SelectedIndexChanged += new EventHandler(this.comboVariable_SelectedIndexChanged);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(20, 50);
            this.label2.Name = "label2";
            this.label2.Text = "Alertes";
            this.listBoxAlerte.FormattingEnabled = true;
            this.listBoxAlerte.Location = new Point(100, 50);
            this.listBoxAlerte.Name = "listBoxAlerte";
            this.listBoxAlerte.Size = new Size(250, 108);
            this.listBoxAlerte.TabIndex = 1;
            this.listBoxAlerte.DoubleClick += new EventHandler(this.buttonCondition_Click);
            this.buttonCondition.Location = new Point(250, 164);
            this.buttonCondition.Name = "buttonCondition";
            this.buttonCondition.Size = new Size(100, 23);
            this.buttonCondition.TabIndex = 2;
            this.buttonCondition.Text = "Condition";
            this.buttonCondition.UseVisualStyleBackColor = true;
            this.buttonCondition.Click += new EventHandler(this.buttonCondition_Click);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.textLibelle);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.textDescription);
            this.groupBox1.Controls.Add(this.buttonAjouter);
            this.groupBox1.Location = new Point(12, 196);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(350, 110);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Nouvelle alerte";
            this.label3.AutoSize = true;
            this.label3.Location = new Point(8, 22);
            this.label3.Name = "label3";
            this.label3.Text = "Libellé";
            this.textLibelle.Location = new Point(88, 19);
            this.textLibelle.Name = "textLibelle";
            this.textLibelle.Size = new Size(250, 20);
            this.textLibelle.TabIndex = 0;
            this.label4.AutoSize = true;
            this.label4.Location = new Point(8, 48);
            this.label4.Name = "label4";
            this.label4.Text = "Description";
            this.textDescription.Location = new Point(88, 45);
            this.textDescription.Name = "textDescription";
            this.textDescription.Size = new Size(250, 20);
            this.textDescription.TabIndex = 1;
            this.buttonAjouter.Location = new Point(238, 74);
            this.buttonAjouter.Name = "buttonAjouter";
            this.buttonAjouter.Size = new Size(100, 23);
            this.buttonAjouter.TabIndex = 2;
            this.buttonAjouter.Text = "Ajouter";
            this.buttonAjouter.UseVisualStyleBackColor = true;
            this.buttonAjouter.Click += new EventHandler(this.buttonAjouter_Click);
            this.buttonFermer.Location = new Point(262, 316);
            this.buttonFermer.Name = "buttonFermer";
            this.buttonFermer.Size = new Size(100, 23);
            this.buttonFermer.TabIndex = 4;
            this.buttonFermer.Text = "Fermer";
            this.buttonFermer.UseVisualStyleBackColor = true;
            this.buttonFermer.Click += new EventHandler(this.buttonFermer_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(374, 351);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.comboVariable);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.listBoxAlerte);
            this.Controls.Add(this.buttonCondition);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonFermer);
            this.Name = "fenConditionAlphanum";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Gestion des alertes";
            this.Shown += new EventHandler(this.fenConditionAlphanum_Shown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
