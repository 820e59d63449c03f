/*
 * Lets the user add another alert that shares the given alert's template and variable. The source
 * alert passed to the constructor stays in varF and supplies the template id and variable id for
 * the POST to ajoutVariableAlerte.php. The reply comes back through AddCompleteAlerte on the UI
 * thread, where the text boxes are read a second time. If the reply is not "ERR", a new
 * VariableAlerte is built from the returned id, the typed label and description, and fields copied
 * from varF. That alert is then handed to fenPlacerCondition, and this form closes.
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
    /// Another alert on the same variable and template as the given one; once added, its
    /// condition is set in fenPlacerCondition.
    /// </summary>
    public class fenAutreCondition : Form
    {
        /// <summary>
        /// Source alert from the caller; its template id, variable id, type info and code are
        /// reused for both the request and the new alert.
        /// </summary>
        private VariableAlerte varF;

        private IContainer components;
        private Label label1;
        private Label label2;
        private TextBox textLibelle;
        private Label label3;
        private TextBox textDescription;
        private Button button1;
        private Button button2;

        public fenAutreCondition(VariableAlerte alerte)
        {
            InitializeComponent();
            varF = alerte;
            // The header shows the template code of the source alert; nothing else in the form
            // changes it.
            label1.Text = "Variable : " + varF.code_modele;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Only an exactly empty label is refused; a label made only of spaces is sent as
            // typed.
            if (textLibelle.Text.Equals(""))
            {
                MessageBox.Show("Veuillez saisir un libellé");
                return;
            }
            try
            {
                // idModele and idVariable are posted as the strings held in varF, so the new alert
                // lands on the same template and variable.
                HttpHelper helper = new HttpHelper(new Uri(string.Format("{0}/ajoutVariableAlerte.php", Globals.ThisAddIn.adresseRecupUpload)), "POST",
                    new KeyValuePair<string, string>("idModele", varF.idModele),
                    new KeyValuePair<string, string>("idVariable", varF.idVariable),
                    new KeyValuePair<string, string>("libelle", textLibelle.Text),
                    new KeyValuePair<string, string>("description", textDescription.Text));
                // The reply handler is attached before Execute starts the request.
                helper.ResponseComplete += AddCompleteAlerte;
                helper.Execute();
            }
            catch (Exception ex)
            {
                // Only exceptions thrown while building or starting the request land here; a
                // server-side failure arrives as an "ERR" reply instead.
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        /// <summary>
        /// The server answers the new alert's id; the new alert takes the variable's fields from
        /// the first one.
        /// </summary>
        private void AddCompleteAlerte(HttpResponseCompleteEventArgs e)
        {
            string result = e.Response;
            // Invoke runs the block on the UI thread and waits for it, because it reads the text
            // boxes and opens a form.
            this.Invoke((MethodInvoker)delegate
            {
                // Only the exact reply "ERR" counts as failure; any other text is taken as the id
                // of the new alert.
                if (result.Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans l'ajout");
                    return;
                }
                VariableAlerte alerte = new VariableAlerte();
                alerte.id = result;
                alerte.libelleAlerte = textLibelle.Text;
                alerte.descriptionAlerte = textDescription.Text;
                alerte.idModele = varF.idModele;
                alerte.idVariable = varF.idVariable;
                alerte.typeInfo = varF.typeInfo;
                alerte.idTypeInfo = varF.idTypeInfo;
                alerte.code_modele = varF.code_modele;
                // The alert's own typeInfo and code_modele fill the arguments that
                // fenConditionAlphanum fills from the selected variable, and the template id
                // string is parsed to int here.
                fenPlacerCondition f = new fenPlacerCondition(alerte, alerte.typeInfo, alerte.code_modele, int.Parse(alerte.idModele), 0);
                f.Show();
                // Show is modeless, so this form closes at once while the condition window stays
                // open.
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
            this.textDescription = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(20, 15);
            this.label1.Name = "label1";
            this.label2.AutoSize = true;
            this.label2.Location = new Point(20, 45);
            this.label2.Name = "label2";
            this.label2.Text = "Libellé";
            this.textLibelle.Location = new Point(100, 42);
            this.textLibelle.Name = "textLibelle";
            this.textLibelle.Size = new Size(250, 20);
            this.textLibelle.TabIndex = 0;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(20, 75);
            this.label3.Name = "label3";
            this.label3.Text = "Description";
            this.textDescription.Location = new Point(100, 72);
            this.textDescription.Name = "textDescription";
            this.textDescription.Size = new Size(250, 20);
            this.textDescription.TabIndex = 1;
            this.button1.Location = new Point(170, 110);
            this.button1.Name = "button1";
            this.button1.Size = new Size(87, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Valider";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(263, 110);
            this.button2.Name = "button2";
            this.button2.Size = new Size(87, 23);
            this.button2.TabIndex = 3;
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
            this.Controls.Add(this.textDescription);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Name = "fenAutreCondition";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Autre condition";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
