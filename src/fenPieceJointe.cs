using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using TalmeVel.classe;

namespace TalmeVel
{
    /// <summary>
    /// The template's own attachments, those with no condition, handled as fenPJComplement does,
    /// and the template's option to attach the articles' attachments, with their type.
    /// </summary>
    public class fenPieceJointe : fenPJComplement
    {
        private int idModeleP;

        private int mettrePJArticleP;

        private int idTypePJP;

        private List<TypePJ> listTypePJ;

        private GroupBox groupPJArticle;

        private CheckBox checkPJArticle;

        private Label labelTypePJ;

        private ComboBox comboTypePJ;

        private Button buttonEnregistrer;

        public fenPieceJointe(int idModele)
            : base(idModele, new VariableAlerte())
        {
            InitializeComponent();
            idModeleP = idModele;
            checkPJArticle.Checked = Globals.ThisAddIn.mettrePJArticle > 0;
        }

        /// <summary>
        /// The types are asked for once the window exists, so that the list can be filled.
        /// </summary>
        private void fenPieceJointe_Load(object sender, EventArgs e)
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
                XDocument loadedData = XDocument.Parse(e.Result);
                listTypePJ = (from data in loadedData.Descendants("DATA")
                              select new TypePJ
                              {
                                  id = (int)data.Element("id"),
                                  libelle = (string)data.Element("libelle")
                              }).ToList();
                comboTypePJ.Invoke((MethodInvoker)delegate
                {
                    comboTypePJ.DataSource = listTypePJ;
                    comboTypePJ.DisplayMember = "libelle";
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

        private void buttonEnregistrer_Click(object sender, EventArgs e)
        {
            TypePJ type = (TypePJ)comboTypePJ.SelectedItem;
            mettrePJArticleP = checkPJArticle.Checked ? 1 : 0;
            idTypePJP = type != null ? type.id : 0;
            try
            {
                KeyValuePair<string, string>[] parameters = new KeyValuePair<string, string>[]
                {
                    new KeyValuePair<string, string>("idModele", string.Format("{0}", idModeleP)),
                    new KeyValuePair<string, string>("mettrePJArticle", string.Format("{0}", mettrePJArticleP)),
                    new KeyValuePair<string, string>("idTypePJ", string.Format("{0}", idTypePJP))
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
            if (e.Response.Equals("ERR"))
            {
                MessageBox.Show("Erreur dans l'enregistrement");
            }
            else
            {
                Globals.ThisAddIn.mettrePJArticle = mettrePJArticleP;
                Globals.ThisAddIn.idTypePJARticle = idTypePJP;
            }
        }

        private void InitializeComponent()
        {
            this.groupPJArticle = new GroupBox();
            this.checkPJArticle = new CheckBox();
            this.labelTypePJ = new Label();
            this.comboTypePJ = new ComboBox();
            this.buttonEnregistrer = new Button();
            this.groupPJArticle.SuspendLayout();
            this.SuspendLayout();
            this.groupPJArticle.Controls.Add(this.buttonEnregistrer);
            this.groupPJArticle.Controls.Add(this.comboTypePJ);
            this.groupPJArticle.Controls.Add(this.labelTypePJ);
            this.groupPJArticle.Controls.Add(this.checkPJArticle);
            this.groupPJArticle.Location = new Point(370, 17);
            this.groupPJArticle.Name = "groupPJArticle";
            this.groupPJArticle.Size = new Size(236, 168);
            this.groupPJArticle.TabIndex = 14;
            this.groupPJArticle.TabStop = false;
            this.groupPJArticle.Text = "Pièces jointes des articles";
            this.checkPJArticle.AutoSize = true;
            this.checkPJArticle.Location = new Point(12, 26);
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
            this.comboTypePJ.Location = new Point(15, 76);
            this.comboTypePJ.Name = "comboTypePJ";
            this.comboTypePJ.Size = new Size(205, 21);
            this.comboTypePJ.TabIndex = 2;
            this.buttonEnregistrer.Location = new Point(133, 128);
            this.buttonEnregistrer.Name = "buttonEnregistrer";
            this.buttonEnregistrer.Size = new Size(87, 23);
            this.buttonEnregistrer.TabIndex = 3;
            this.buttonEnregistrer.Text = "Enregistrer";
            this.buttonEnregistrer.UseVisualStyleBackColor = true;
            this.buttonEnregistrer.Click += new EventHandler(this.buttonEnregistrer_Click);
            this.ClientSize = new Size(618, 242);
            this.Controls.Add(this.groupPJArticle);
            this.Name = "fenPieceJointe";
            this.Text = "Pièces jointes du modèle";
            this.Load += new EventHandler(this.fenPieceJointe_Load);
            this.groupPJArticle.ResumeLayout(false);
            this.groupPJArticle.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
