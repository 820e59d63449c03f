/*
 * Handles a template's attachment settings in two parts. A button opens fenPJComplement for the
 * template's own attachments. A checkbox and a type list decide whether the articles' attachments
 * are added, and as which type. The checkbox starts from the add-in's mettrePJArticle; on Shown
 * the types are downloaded, bound to the combo, and the add-in's idTypePJARticle is preselected.
 * Saving posts the template id, the flag and the type id. Only a reply other than ERR copies those
 * values into the add-in's global fields, so the add-in keeps what the server accepted.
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
    /// The template's own attachments, those with no condition, handled in fenPJComplement, and
    /// the template's option to attach the articles' attachments, with their type.
    /// </summary>
    public class fenPieceJointe : Form
    {
        /// <summary>
        /// The template id given by the caller, sent as idModele on each save.
        /// </summary>
        private int idModeleF;

        /// <summary>
        /// Flag of the last save attempt, 1 or 0. It is held until the server's reply decides
        /// whether the add-in takes it.
        /// </summary>
        private int mettrePJArticleF;

        /// <summary>
        /// Type id of the last save attempt, or 0 when no type was selected. It is copied to the
        /// add-in only on success.
        /// </summary>
        private int idTypePJF;

        /// <summary>
        /// The downloaded types. The combo is bound to this list, so its items and SelectedItem are
        /// TypePJ objects.
        /// </summary>
        private List<TypePJ> listTypePJ;

        private IContainer components;

        private GroupBox groupPJModele;

        private Button buttonPJ;

        private GroupBox groupPJArticle;

        private CheckBox checkPJArticle;

        private Label labelTypePJ;

        private ComboBox comboTypePJ;

        private Button buttonEnregistrer;

        private Button button1;

        public fenPieceJointe(int idModele)
        {
            InitializeComponent();
            idModeleF = idModele;
            // Any positive value checks the box. A save sends back only 1 or 0.
            checkPJArticle.Checked = Globals.ThisAddIn.mettrePJArticle > 0;
        }

        /// <summary>
        /// The types are asked for once the window is shown, so that the list can be filled.
        /// </summary>
        private void fenPieceJointe_Shown(object sender, EventArgs e)
        {
            try
            {
                WebClientHelper wCH = new WebClientHelper(string.Format("{0}/getTypePJ.php", Globals.ThisAddIn.adresseRecupUpload));
                wCH.DownloadComplete += helper_DownloadCompleteTypePJ;
                wCH.Execute();
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        /// <summary>
        /// Lists the attachment types and selects the one the add-in holds for this template.
        /// </summary>
        private void helper_DownloadCompleteTypePJ(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // Each DATA element must have an integer id. If one is missing or not numeric, the
                // cast throws, the catch shows the error and the combo stays unfilled.
                XDocument loadedData = XDocument.Parse(e.Result);
                listTypePJ = (from data in loadedData.Descendants("DATA")
                              select new TypePJ
                              {
                                  id = (int)data.Element("id"),
                                  libelle = (string)data.Element("libelle")
                              }).ToList();
                // The completion may arrive off the UI thread, so binding and selection go through
                // the combo's Invoke.
                comboTypePJ.Invoke((MethodInvoker)delegate
                {
                    comboTypePJ.DataSource = listTypePJ;
                    comboTypePJ.DisplayMember = "libelle";
                    // Types are matched on id. If none matches, for example when the add-in holds
                    // 0, the combo keeps the selection it got from binding.
                    TypePJ type = listTypePJ.FirstOrDefault(t => t.id == Globals.ThisAddIn.idTypePJARticle);
                    if (type != null)
                    {
                        comboTypePJ.SelectedItem = type;
                    }
                });
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        /// <summary>
        /// The template's own attachments are those whose condition is empty.
        /// </summary>
        private void buttonPJ_Click(object sender, EventArgs e)
        {
            fenPJComplement f = new fenPJComplement(idModeleF, new VariableAlerte());
            f.Text = "Pièces jointes du modèle";
            // Show is modeless, so this window stays usable while the attachment window is open.
            f.Show();
        }

        private void buttonEnregistrer_Click(object sender, EventArgs e)
        {
            // SelectedItem is null while the types have not arrived or when the list is empty;
            // idTypePJ is then sent as 0.
            TypePJ type = (TypePJ)comboTypePJ.SelectedItem;
            // These fields are set before the request so that the reply handler copies exactly
            // what was sent.
            mettrePJArticleF = checkPJArticle.Checked ? 1 : 0;
            idTypePJF = type != null ? type.id : 0;
            try
            {
                // Every value goes out as decimal text. For example, template 12 with the box
                // checked and type 3 sends idModele=12, mettrePJArticle=1, idTypePJ=3.
                KeyValuePair<string, string>[] parameters = new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("idModele", string.Format("{0}", idModeleF)),
                    new KeyValuePair<string, string>("mettrePJArticle", string.Format("{0}", mettrePJArticleF)),
                    new KeyValuePair<string, string>("idTypePJ", string.Format("{0}", idTypePJF))
                };
                HttpHelper updatePJArticle = new HttpHelper(new Uri(string.Format("{0}/updatePJArticleModele.php", Globals.ThisAddIn.adresseRecupUpload)), "POST", parameters);
                updatePJArticle.ResponseComplete += AddCompleteUpdatePJArticle;
                updatePJArticle.Execute();
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        /// <summary>
        /// Once the server holds the option, the add-in holds it too, as getverifHasPJArticle would
        /// give it when the template is opened again.
        /// </summary>
        private void AddCompleteUpdatePJArticle(HttpResponseCompleteEventArgs e)
        {
            // Only the exact reply ERR counts as a failure; any other text is treated as success.
            if (e.Response.Equals("ERR"))
            {
                MessageBox.Show("Erreur dans l'enregistrement");
            }
            else
            {
                Globals.ThisAddIn.mettrePJArticle = mettrePJArticleF;
                Globals.ThisAddIn.idTypePJARticle = idTypePJF;
            }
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
            this.groupPJModele = new GroupBox();
            this.buttonPJ = new Button();
            this.groupPJArticle = new GroupBox();
            this.checkPJArticle = new CheckBox();
            this.labelTypePJ = new Label();
            this.comboTypePJ = new ComboBox();
            this.buttonEnregistrer = new Button();
            this.button1 = new Button();
            this.groupPJModele.SuspendLayout();
            this.groupPJArticle.SuspendLayout();
            this.SuspendLayout();
            this.groupPJModele.Controls.Add(this.buttonPJ);
            this.groupPJModele.Location = new Point(12, 12);
            this.groupPJModele.Name = "groupPJModele";
            this.groupPJModele.Size = new Size(300, 60);
            this.groupPJModele.TabIndex = 0;
            this.groupPJModele.TabStop = false;
            this.groupPJModele.Text = "Pièces jointes du modèle";
            this.buttonPJ.Location = new Point(15, 22);
            this.buttonPJ.Name = "buttonPJ";
            this.buttonPJ.Size = new Size(270, 23);
            this.buttonPJ.TabIndex = 0;
            this.buttonPJ.Text = "Ajouter, ordonner, ouvrir ou supprimer";
            this.buttonPJ.UseVisualStyleBackColor = true;
            this.buttonPJ.Click += new EventHandler(this.buttonPJ_Click);
            this.groupPJArticle.Controls.Add(this.buttonEnregistrer);
            this.groupPJArticle.Controls.Add(this.comboTypePJ);
            this.groupPJArticle.Controls.Add(this.labelTypePJ);
            this.groupPJArticle.Controls.Add(this.checkPJArticle);
            this.groupPJArticle.Location = new Point(12, 82);
            this.groupPJArticle.Name = "groupPJArticle";
            this.groupPJArticle.Size = new Size(300, 130);
            this.groupPJArticle.TabIndex = 1;
            this.groupPJArticle.TabStop = false;
            this.groupPJArticle.Text = "Pièces jointes des articles";
            this.checkPJArticle.AutoSize = true;
            this.checkPJArticle.Location = new Point(15, 24);
            this.checkPJArticle.Name = "checkPJArticle";
            this.checkPJArticle.Size = new Size(207, 17);
            this.checkPJArticle.TabIndex = 0;
            this.checkPJArticle.Text = "Joindre les pièces jointes des articles";
            this.checkPJArticle.UseVisualStyleBackColor = true;
            this.labelTypePJ.AutoSize = true;
            this.labelTypePJ.Location = new Point(12, 58);
            this.labelTypePJ.Name = "labelTypePJ";
            this.labelTypePJ.Size = new Size(116, 13);
            this.labelTypePJ.TabIndex = 1;
            this.labelTypePJ.Text = "Type de pièce jointe :";
            this.comboTypePJ.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboTypePJ.FormattingEnabled = true;
            this.comboTypePJ.Location = new Point(134, 55);
            this.comboTypePJ.Name = "comboTypePJ";
            this.comboTypePJ.Size = new Size(151, 21);
            this.comboTypePJ.TabIndex = 2;
            this.buttonEnregistrer.Location = new Point(198, 94);
            this.buttonEnregistrer.Name = "buttonEnregistrer";
            this.buttonEnregistrer.Size = new Size(87, 23);
            this.buttonEnregistrer.TabIndex = 3;
            this.buttonEnregistrer.Text = "Enregistrer";
            this.buttonEnregistrer.UseVisualStyleBackColor = true;
            this.buttonEnregistrer.Click += new EventHandler(this.buttonEnregistrer_Click);
            this.button1.Location = new Point(225, 222);
            this.button1.Name = "button1";
            this.button1.Size = new Size(87, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Fermer";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new EventHandler(this.button1_Click);
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(324, 256);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupPJArticle);
            this.Controls.Add(this.groupPJModele);
            this.Name = "fenPieceJointe";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Pièces jointes du modèle";
            this.Shown += new EventHandler(this.fenPieceJointe_Shown);
            this.groupPJModele.ResumeLayout(false);
            this.groupPJArticle.ResumeLayout(false);
            this.groupPJArticle.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
