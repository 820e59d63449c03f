/*
 * A Windows Forms dialog that registers an external script with the server, either as a PHP script
 * or as a WSDL web method. Two check boxes act as exclusive options: checking one unchecks the
 * other and swaps which group box is shown. The form opens with the PHP option checked. On
 * validation, the fields of the chosen type are checked for emptiness and then posted through
 * HttpHelper to ajoutScriptExterne.php under Globals.ThisAddIn.adresseRecupUpload. The response
 * callback either reports an error or closes the form, and the PHP group also offers a test that
 * opens a preview window.
 */
using TalmeVel.classe;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TalmeVel
{
    public class fenAdminAjoutScript : Form
    {
        private IContainer components;

        private Label label1;

        private GroupBox groupPHP;

        private CheckBox checkPHP;

        private CheckBox checkWSDL;

        private GroupBox groupWSDL;

        private Button button1;

        private Button button2;

        private Label label2;

        private TextBox textLienPHP;

        private TextBox textCle;

        private Label label3;

        private Button boutonTestPHP;

        private Label label4;

        private RichTextBox richTextDescriptionPHP;

        private TextBox textLibellePHP;

        private Label label5;

        private TextBox textLibelleWSDL;

        private Label label6;

        private RichTextBox richTextWSDL;

        private Label label7;

        private TextBox textMethodeWSDL;

        private Label label8;

        private TextBox textLienWSDL;

        private Label label9;

        public fenAdminAjoutScript()
        {
            this.InitializeComponent();
            // Setting the state raises checkBox1_CheckedChanged, which unchecks WSDL and shows the
            // PHP group, so the form starts on PHP.
            this.checkPHP.CheckState = CheckState.Checked;
        }

        /// <summary>
        /// Acts only when PHP becomes checked. Unchecking PHP on its own leaves the checks and the
        /// visible group as they are.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkPHP.CheckState == CheckState.Checked)
            {
                // Unchecking WSDL raises its handler, but that handler acts only on a checked
                // state, so the two handlers do not bounce off each other.
                this.checkWSDL.CheckState = CheckState.Unchecked;
                this.groupPHP.Visible = true;
                this.groupWSDL.Visible = false;
            }
        }

        private void checkWSDL_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkWSDL.CheckState == CheckState.Checked)
            {
                this.checkPHP.CheckState = CheckState.Unchecked;
                this.groupPHP.Visible = false;
                this.groupWSDL.Visible = true;
            }
        }

        /// <summary>
        /// Fields are checked in order (label, then link, then method for WSDL), and only the first
        /// empty one is reported. Any state where PHP is not checked, including both boxes
        /// unchecked, takes the WSDL branch.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (this.checkPHP.CheckState == CheckState.Checked)
            {
                if (!this.textLibellePHP.Text.Equals(""))
                {
                    if (!this.textLienPHP.Text.Equals(""))
                    {
                        try
                        {
                            // The PHP post sends the same seven keys as the WSDL post, with isPHP
                            // "1", isWSDL "0" and empty WSDL fields. The description may be empty.
                            HttpHelper httpHelper = new HttpHelper(new Uri(string.Format("{0}/ajoutScriptExterne.php", Globals.ThisAddIn.adresseRecupUpload)), "POST", new KeyValuePair<string, string>[]
					{
						new KeyValuePair<string, string>("libelle", this.textLibellePHP.Text),
						new KeyValuePair<string, string>("description", this.richTextDescriptionPHP.Text),
						new KeyValuePair<string, string>("lien", this.textLienPHP.Text),
						new KeyValuePair<string, string>("isWSDL", "0"),
						new KeyValuePair<string, string>("isPHP", "1"),
						new KeyValuePair<string, string>("lienWSDL", ""),
						new KeyValuePair<string, string>("methodeWSDL", "")
					});
                            // The handler is attached before Execute, so it is in place whenever
                            // the response arrives.
                            httpHelper.ResponseComplete += new HttpResponseCompleteEventHandler(this.AddCompleteAjoutScript);
                            httpHelper.Execute();
                            // The form stays open here; only AddCompleteAjoutScript closes it
                            // after a successful response.
                            return;
                        }
                        catch (Exception ex)
                        {
                            // Catches failures raised while building the Uri, such as a malformed
                            // upload address, or while starting the request.
                            MessageBox.Show(ex.Message);
                            return;
                        }
                    }
                    MessageBox.Show("Veuillez renseigner le lien du script");
                    return;
                }
                MessageBox.Show("Veuillez renseigner le libelle du script");
                return;
            }
            else
            {
                if (!this.textLibelleWSDL.Text.Equals(""))
                {
                    if (!this.textLienWSDL.Text.Equals(""))
                    {
                        if (!this.textMethodeWSDL.Text.Equals(""))
                        {
                            try
                            {
                                // For WSDL, "lien" is not typed by the user but built as the
                                // upload address plus "/script/". The user's link goes in lienWSDL
                                // instead.
                                HttpHelper httpHelper = new HttpHelper(new Uri(string.Format("{0}/ajoutScriptExterne.php", Globals.ThisAddIn.adresseRecupUpload)), "POST", new KeyValuePair<string, string>[]
						{
							new KeyValuePair<string, string>("libelle", this.textLibelleWSDL.Text),
							new KeyValuePair<string, string>("description", this.richTextWSDL.Text),
							new KeyValuePair<string, string>("lien", Globals.ThisAddIn.adresseRecupUpload + "/script/"),
							new KeyValuePair<string, string>("isWSDL", "1"),
							new KeyValuePair<string, string>("isPHP", "0"),
							new KeyValuePair<string, string>("lienWSDL", this.textLienWSDL.Text),
							new KeyValuePair<string, string>("methodeWSDL", this.textMethodeWSDL.Text)
						});
                                httpHelper.ResponseComplete += new HttpResponseCompleteEventHandler(this.AddCompleteAjoutScript);
                                httpHelper.Execute();
                                return;
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                                return;
                            }
                        }
                        MessageBox.Show("Veuillez renseigner le nom de la méthode utilisée");
                        return;
                    }
                    MessageBox.Show("Veuillez renseigner le lien du script");
                    return;
                }
                MessageBox.Show("Veuillez renseigner le libelle du script");
                return;
            }
        }

        /// <summary>
        /// Only a response exactly equal to "ERR" counts as failure, and the form then stays open
        /// for correction. Any other text closes the form.
        /// </summary>
        private void AddCompleteAjoutScript(HttpResponseCompleteEventArgs e)
        {
            if (e.Response.Equals("ERR"))
            {
                MessageBox.Show("Erreur dans l'ajout");
                return;
            }
            // Close goes through Invoke so it runs on the form's UI thread, whichever thread
            // raised the callback.
            this.Invoke(new MethodInvoker(delegate
            {
                this.Close();
            }));
        }

        /// <summary>
        /// The test needs both the link and the key and only opens a preview window; nothing is
        /// posted. If the preview cannot be created, the exception's message is shown.
        /// </summary>
        private void boutonTestPHP_Click(object sender, EventArgs e)
        {
            if (!this.textCle.Text.Equals("") && !this.textLienPHP.Text.Equals(""))
            {
                try
                {
                    // Show is modeless, so this dialog stays usable while the preview is open.
                    fenApercuResultat fen = new fenApercuResultat(this.textLienPHP.Text, this.textCle.Text);
                    fen.Show();
                    return;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }
            }
            MessageBox.Show("Veuillez renseigner le lien ainsi que la cle de test");
        }

        /// <summary>
        /// Closes without posting anything.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Both group boxes share nearly the same position and the same 439x294 size, so they
        /// overlap and only their Visible flags decide which one appears. groupWSDL starts hidden.
        /// Layout is suspended while controls are added and then resumed.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.groupPHP = new GroupBox();
            this.checkPHP = new CheckBox();
            this.checkWSDL = new CheckBox();
            this.groupWSDL = new GroupBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.label2 = new Label();
            this.textLienPHP = new TextBox();
            this.label3 = new Label();
            this.textCle = new TextBox();
            this.boutonTestPHP = new Button();
            this.label4 = new Label();
            this.richTextDescriptionPHP = new RichTextBox();
            this.textLibellePHP = new TextBox();
            this.label5 = new Label();
            this.textLibelleWSDL = new TextBox();
            this.label6 = new Label();
            this.richTextWSDL = new RichTextBox();
            this.label7 = new Label();
            this.textMethodeWSDL = new TextBox();
            this.label8 = new Label();
            this.textLienWSDL = new TextBox();
            this.label9 = new Label();
            this.groupPHP.SuspendLayout();
            this.groupWSDL.SuspendLayout();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 18);
            this.label1.Name = "label1";
            this.label1.Size = new Size(80, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Type de script :";
            this.groupPHP.Controls.Add(this.textLibellePHP);
            this.groupPHP.Controls.Add(this.label5);
            this.groupPHP.Controls.Add(this.richTextDescriptionPHP);
            this.groupPHP.Controls.Add(this.label4);
            this.groupPHP.Controls.Add(this.boutonTestPHP);
            this.groupPHP.Controls.Add(this.textCle);
            this.groupPHP.Controls.Add(this.label3);
            this.groupPHP.Controls.Add(this.textLienPHP);
            this.groupPHP.Controls.Add(this.label2);
            this.groupPHP.Location = new Point(12, 52);
            this.groupPHP.Name = "groupPHP";
            this.groupPHP.Size = new Size(439, 294);
            this.groupPHP.TabIndex = 1;
            this.groupPHP.TabStop = false;
            this.groupPHP.Text = "Script PHP";
            this.checkPHP.AutoSize = true;
            this.checkPHP.Location = new Point(114, 17);
            this.checkPHP.Name = "checkPHP";
            this.checkPHP.Size = new Size(48, 17);
            this.checkPHP.TabIndex = 1;
            this.checkPHP.Text = "PHP";
            this.checkPHP.UseVisualStyleBackColor = true;
            this.checkPHP.CheckedChanged += new EventHandler(this.checkBox1_CheckedChanged);
            this.checkWSDL.AutoSize = true;
            this.checkWSDL.Location = new Point(187, 18);
            this.checkWSDL.Name = "checkWSDL";
            this.checkWSDL.Size = new Size(58, 17);
            this.checkWSDL.TabIndex = 2;
            this.checkWSDL.Text = "WSDL";
            this.checkWSDL.UseVisualStyleBackColor = true;
            this.checkWSDL.CheckedChanged += new EventHandler(this.checkWSDL_CheckedChanged);
            this.groupWSDL.Controls.Add(this.textLibelleWSDL);
            this.groupWSDL.Controls.Add(this.label6);
            this.groupWSDL.Controls.Add(this.richTextWSDL);
            this.groupWSDL.Controls.Add(this.label7);
            this.groupWSDL.Controls.Add(this.textMethodeWSDL);
            this.groupWSDL.Controls.Add(this.label8);
            this.groupWSDL.Controls.Add(this.textLienWSDL);
            this.groupWSDL.Controls.Add(this.label9);
            this.groupWSDL.Location = new Point(18, 52);
            this.groupWSDL.Name = "groupWSDL";
            this.groupWSDL.Size = new Size(439, 294);
            this.groupWSDL.TabIndex = 2;
            this.groupWSDL.TabStop = false;
            this.groupWSDL.Text = "Script WSDL";
            this.groupWSDL.Visible = false;
            this.button1.Location = new Point(139, 352);
            this.button1.Name = "button1";
            this.button1.Size = new Size(75, 23);
            this.button1.TabIndex = 7;
            this.button1.Text = "Valider";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.button2.Location = new Point(256, 352);
            this.button2.Name = "button2";
            this.button2.Size = new Size(75, 23);
            this.button2.TabIndex = 8;
            this.button2.Text = "Annuler";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new EventHandler(this.button2_Click);
            this.label2.AutoSize = true;
            this.label2.Location = new Point(26, 65);
            this.label2.Name = "label2";
            this.label2.Size = new Size(33, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Lien :";
            this.textLienPHP.Location = new Point(101, 62);
            this.textLienPHP.Name = "textLienPHP";
            this.textLienPHP.Size = new Size(323, 20);
            this.textLienPHP.TabIndex = 4;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(26, 97);
            this.label3.Name = "label3";
            this.label3.Size = new Size(31, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Clé : ";
            this.textCle.Location = new Point(101, 94);
            this.textCle.Name = "textCle";
            this.textCle.Size = new Size(131, 20);
            this.textCle.TabIndex = 5;
            this.boutonTestPHP.Location = new Point(244, 93);
            this.boutonTestPHP.Name = "boutonTestPHP";
            this.boutonTestPHP.Size = new Size(75, 23);
            this.boutonTestPHP.TabIndex = 5;
            this.boutonTestPHP.Text = "Tester";
            this.boutonTestPHP.UseVisualStyleBackColor = true;
            this.boutonTestPHP.Click += new EventHandler(this.boutonTestPHP_Click);
            this.label4.AutoSize = true;
            this.label4.Location = new Point(26, 135);
            this.label4.Name = "label4";
            this.label4.Size = new Size(66, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Description :";
            this.richTextDescriptionPHP.Location = new Point(98, 135);
            this.richTextDescriptionPHP.Name = "richTextDescriptionPHP";
            this.richTextDescriptionPHP.Size = new Size(326, 128);
            this.richTextDescriptionPHP.TabIndex = 6;
            this.richTextDescriptionPHP.Text = "";
            this.textLibellePHP.Location = new Point(101, 27);
            this.textLibellePHP.Name = "textLibellePHP";
            this.textLibellePHP.Size = new Size(323, 20);
            this.textLibellePHP.TabIndex = 3;
            this.label5.AutoSize = true;
            this.label5.Location = new Point(26, 30);
            this.label5.Name = "label5";
            this.label5.Size = new Size(43, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Libelle :";
            this.textLibelleWSDL.Location = new Point(95, 29);
            this.textLibelleWSDL.Name = "textLibelleWSDL";
            this.textLibelleWSDL.Size = new Size(323, 20);
            this.textLibelleWSDL.TabIndex = 10;
            this.label6.AutoSize = true;
            this.label6.Location = new Point(20, 32);
            this.label6.Name = "label6";
            this.label6.Size = new Size(43, 13);
            this.label6.TabIndex = 17;
            this.label6.Text = "Libelle :";
            this.richTextWSDL.Location = new Point(92, 137);
            this.richTextWSDL.Name = "richTextWSDL";
            this.richTextWSDL.Size = new Size(326, 128);
            this.richTextWSDL.TabIndex = 16;
            this.richTextWSDL.Text = "";
            this.label7.AutoSize = true;
            this.label7.Location = new Point(20, 137);
            this.label7.Name = "label7";
            this.label7.Size = new Size(66, 13);
            this.label7.TabIndex = 15;
            this.label7.Text = "Description :";
            this.textMethodeWSDL.Location = new Point(95, 96);
            this.textMethodeWSDL.Name = "textMethodeWSDL";
            this.textMethodeWSDL.Size = new Size(323, 20);
            this.textMethodeWSDL.TabIndex = 14;
            this.label8.AutoSize = true;
            this.label8.Location = new Point(20, 99);
            this.label8.Name = "label8";
            this.label8.Size = new Size(55, 13);
            this.label8.TabIndex = 11;
            this.label8.Text = "Méthode :";
            this.textLienWSDL.Location = new Point(95, 64);
            this.textLienWSDL.Name = "textLienWSDL";
            this.textLienWSDL.Size = new Size(323, 20);
            this.textLienWSDL.TabIndex = 12;
            this.label9.AutoSize = true;
            this.label9.Location = new Point(20, 67);
            this.label9.Name = "label9";
            this.label9.Size = new Size(33, 13);
            this.label9.TabIndex = 9;
            this.label9.Text = "Lien :";
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(463, 383);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.checkWSDL);
            this.Controls.Add(this.checkPHP);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupWSDL);
            this.Controls.Add(this.groupPHP);
            this.Name = "fenAdminAjoutScript";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Ajouter un script";
            this.groupPHP.ResumeLayout(false);
            this.groupPHP.PerformLayout();
            this.groupWSDL.ResumeLayout(false);
            this.groupWSDL.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
