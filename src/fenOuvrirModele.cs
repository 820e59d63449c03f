/*
 * Lets the user pick a document template on a server and open it in Word. When the window is
 * shown, the template types are fetched asynchronously into the combo box. Selecting a type
 * fetches that type's templates into the list, and selecting a template shows its label and
 * description. Opening a template closes Word's current window without saving and opens the
 * template file from the server. It then fetches the template's attachment, type and section
 * settings synchronously into the add-in globals and asks the ribbon to reload that section. Every
 * server reply is XML whose DATA elements are read by child name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Net;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms;
using System.Reflection;

namespace TalmeVel
{
    using classe;

    public class fenOuvrirModele : Form
    {
        /// <summary>
        /// Filled by the reply handlers and bound as the list box's data source; it is cleared and
        /// refilled in place, so the same instance stays bound.
        /// </summary>
        private List<Modele> listModele = new List<Modele>();

        //gestion fenetre parent
        Ribbon1 rb1;

        public fenOuvrirModele(Ribbon1 rb)
        {
            InitializeComponent();
            // The request starts once the window is shown, so that the reply's Invoke reaches its controls
            // (Mono runs Invoke on the calling thread for a control with no handle, and during Show).
            Shown += (s, e) => getTypeModele();
            this.rb1 = rb;
        }

        /// <summary>
        /// Parses a reply into an XDocument. With DTD processing prohibited, a reply containing a
        /// DOCTYPE throws XmlException instead of being parsed, and the null resolver means no
        /// external entity or schema is fetched; every caller catches such failures and shows them
        /// in a message box.
        /// </summary>
        private static XDocument lireXml(string contenu)
        {
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (XmlReader reader = XmlReader.Create(new StringReader(contenu), settings))
            {
                return XDocument.Load(reader);
            }
        }

        /// <summary>
        /// Asks the server for the template types asynchronously, when the window is shown.
        /// </summary>
        private void getTypeModele()
        {
            // The try only covers building and starting the request; errors in the reply surface
            // later, in helper_DownloadCompleteTypeModelDoc.
            try
            {
                // The request goes to "<adresseRecupUpload>/getTypeModelDoc.php".
                WebClientHelper helper = new WebClientHelper(string.Format("{0}/getTypeModelDoc.php", Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += helper_DownloadCompleteTypeModelDoc;
                helper.Execute();
            }
            catch (Exception e)
            {
                ExceptionHelper.displayMessageBox(e);
            }
        }

        /// <summary>
        /// Reading e.Result throws when the download failed or was cancelled, so network errors
        /// land in the catch and are shown the same way as parse errors.
        /// </summary>
        void helper_DownloadCompleteTypeModelDoc(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument xdoc = lireXml(e.Result);

                // Each DATA element becomes one TypeChampDV; a missing id or libelle child gives
                // null rather than an error. The query is deferred, so it runs when the items are
                // added below and again for Count().
                var filters = from data in xdoc.Descendants("DATA")
                              select new TypeChampDV
                              {
                                  id = (string)data.Element("id"),
                                  libelle = (string)data.Element("libelle")
                              };

                // The combo box is only changed through Invoke, since the reply may arrive on a
                // thread other than the one that owns the control.
                comboType.Invoke(new MethodInvoker(() =>
                {
                    // DataSource is cleared first because Items cannot be edited while the combo
                    // box is bound.
                    comboType.DataSource = null;
                    comboType.Items.Clear();

                    foreach (var t in filters)
                    {
                        comboType.Items.Add(t);
                    }

                    this.comboType.DisplayMember = "libelle";
                    // Selecting the first type raises comboType_SelectedIndexChanged, which
                    // requests that type's templates; with no DATA element nothing is selected and
                    // the template list keeps its previous content.
                    if (filters.Count() > 0)
                    {
                       comboType.SelectedIndex = 0;
                    }
                }));               
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }


        private void helper_DownloadCompleteVariable(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument xdoc = lireXml(e.Result);

                var variables = from data in xdoc.Descendants("DATA")
                                select new Modele
                                {
                                    idModele = (int)data.Element("id"),
                                    description = (string)data.Element("description"),
                                    libelleModelle = (string)data.Element("libelle")
                                };

                listModele.Clear();
                foreach (var var in variables)
                {
                    listModele.Add(var);
                }

                listIdModele.Invoke(new MethodInvoker(() =>
                {
                    listIdModele.DataSource = null;
                    listIdModele.DataSource = listModele;
                    this.listIdModele.DisplayMember = "libelleModelle";


                }));
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }
        /// <summary>
        /// SelectedItem is null when the list is empty or unbound, and then both read-only boxes
        /// keep their previous text.
        /// </summary>
        private void listIdModele_SelectedIndexChanged(object sender, EventArgs e)
        {
            Modele mod = (Modele)listIdModele.SelectedItem;
            if (mod != null)
            {
                textIntitule.Text = mod.libelleModelle;
                textDescription.Text = mod.description;
            }
        }

        /// <summary>
        /// Copies the opened template's settings from the server into the add-in globals, then
        /// reloads the ribbon's section. The download is synchronous, so the form's thread waits
        /// for the reply.
        /// </summary>
        private void verifPJArticle(int idModele)
        {
            try
            {
                string info;
                using (WebClient client = new WebClient())
                {
                    // idModele is appended before formatting, then {0} is replaced by the server
                    // address: idModele 12 gives
                    // "<adresseRecupUpload>/getverifHasPJArticle.php?idModele=12".
                    info = client.DownloadString(string.Format("{0}/getverifHasPJArticle.php?idModele=" + idModele, Globals.ThisAddIn.adresseRecupUpload));
                }
                try
                {
                    XDocument xdoc = lireXml(info);

                    // A missing child element gives null for its field; each field is parsed on
                    // its own below, so one bad value does not stop the others from being stored.
                    var filtre = from data in xdoc.Descendants("DATA")
                                 select new
                                 {
                                     mettrePJArticle = (string)data.Element("mettrePJArticle"),
                                     idTypePJ = (string)data.Element("id_type_pj"),
                                     nomModele = (string)data.Element("libelle"),
                                     id_type_modele = (string)data.Element("id_type_modele"),
                                     idsection = (string)data.Element("id_section")
                                 };



                    int i;
                    // With several DATA elements, each one overwrites the globals in turn and the
                    // last one wins; with none, the globals stay unchanged.
                    foreach (var f in filtre)
                    {

                        try
                        {
                            // A value above 0 sets the attachment flag and its type; a value of 0
                            // clears both, so a template without attachments does not keep the
                            // previous template's. A missing value or text that is not a number
                            // leaves the previous mettrePJArticle and idTypePJARticle in place.
                            i = int.Parse(f.mettrePJArticle);
                            if (i > 0)
                            {
                                try
                                {
                                    Globals.ThisAddIn.mettrePJArticle = i;
                                }
                                catch (Exception ex)
                                {
                                }

                                try
                                {
                                    Globals.ThisAddIn.idTypePJARticle = int.Parse(f.idTypePJ);
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                            else
                            {
                                Globals.ThisAddIn.mettrePJArticle = 0;
                                Globals.ThisAddIn.idTypePJARticle = 0;
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                        // nomModele is copied as is, so a missing libelle sets it to null.
                        Globals.ThisAddIn.nomModele = f.nomModele;
                        // A missing or non-numeric id_type_modele leaves idTypeModele at its
                        // previous value.
                        try
                        {
                            Globals.ThisAddIn.idTypeModele = int.Parse(f.id_type_modele);
                        }
                        catch (Exception e)
                        {
                        }

                        // Unlike idTypeModele, a missing or non-numeric id_section resets
                        // idSection to 0 instead of keeping the old section.
                        try
                        {
                            Globals.ThisAddIn.idSection = int.Parse(f.idsection);
                        }
                        catch (Exception e)
                        {
                            Globals.ThisAddIn.idSection = 0;
                        }


                    }

                }
                catch (Exception e)
                {
                    ExceptionHelper.displayMessageBox(e);
                }

                // This runs even when the reply could not be parsed, because that error is caught
                // above; the section reloaded is then whatever idSection already held. Only a
                // failed download skips the reload.
                rb1.rechargerSection(Globals.ThisAddIn.idSection);


            }
            catch (Exception e)
            {
                ExceptionHelper.displayMessageBox(e);
            }
        }

        private void helper_DownloadCompleteGetVerif(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument xdoc = lireXml(e.Result);

                var filtre = from data in xdoc.Descendants("DATA")
                             select new
                             {
                                 mettrePJArticle = (string)data.Element("mettrePJArticle"),
                                 idTypePJ = (string)data.Element("id_type_pj"),
                                 nomModele = (string)data.Element("libelle"),
                                 id_type_modele = (string)data.Element("id_type_modele"),
                                 idsection = (string)data.Element("id_section")
                             };



                int i;
                foreach (var f in filtre)
                {

                    try
                    {
                        i = int.Parse(f.mettrePJArticle);
                        if (i > 0)
                        {
                            try
                            {
                                Globals.ThisAddIn.mettrePJArticle = i;
                            }
                            catch (Exception ex)
                            {
                            }

                            try
                            {
                                Globals.ThisAddIn.idTypePJARticle = int.Parse(f.idTypePJ);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        else
                        {
                            Globals.ThisAddIn.mettrePJArticle = 0;
                            Globals.ThisAddIn.idTypePJARticle = 0;
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                    Globals.ThisAddIn.nomModele = f.nomModele;
                    try
                    {
                        Globals.ThisAddIn.idTypeModele = int.Parse(f.id_type_modele);
                    }
                    catch (Exception ex)
                    {

                    }

                    try
                    {
                        Globals.ThisAddIn.idSection = int.Parse(f.idsection);
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.idSection = 0;
                    }


                }


            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }

        /// <summary>
        /// The two alert lists are reset to empty before anything else, so they end up empty even
        /// when opening the template fails.
        /// </summary>
        private void actionOuvrirModele(int idModele)
        {

            try
            {
                Globals.ThisAddIn.listeTextComplementAlerte = "";
                Globals.ThisAddIn.listeImageAlerte = "";

                // Missing.Value fills every optional parameter of the Word interop calls below,
                // which take them by ref.
                Object missing = Missing.Value;

                try
                {
                    // The path is built from the server address. For example, idModele 12 gives
                    // "<adresseRecupUpload>/modele/12_brabevia.doc".
                    Object name = Globals.ThisAddIn.adresseRecupUpload + "/modele/" + idModele + "_brabevia.doc";
                    Object saveOption = WdSaveOptions.wdDoNotSaveChanges;
                    // The current window is closed without saving, so any unsaved edits are
                    // discarded. With no document open there is no window to close.
                    if (Globals.ThisAddIn.Application.Documents.Count > 0)
                    {
                        Globals.ThisAddIn.Application.ActiveDocument.ActiveWindow.Close(ref saveOption, ref missing);
                    }

                    // Word opens the file straight from the built path; a failure here jumps to
                    // the catch below before the globals or rb1.idModele change.
                    Microsoft.Office.Interop.Word.Document doc = Globals.ThisAddIn.Application.Documents.Open(ref name, ref missing, ref missing,
                                                              ref missing, ref missing, ref missing, ref missing,
                                                              ref missing, ref missing, ref missing, ref missing,
                                                             ref missing, ref missing, ref missing, ref missing, ref missing);

                    // Settings are fetched only after the document has opened, and rb1.idModele is
                    // set after that, so a failed open leaves the ribbon's previous id in place.
                    verifPJArticle(idModele);


                    this.rb1.idModele = idModele;

                    // The catch below closes the form as well, so it closes whether or not the
                    // template opened.
                    this.Close();
                }
                catch (Exception ex)
                {
                    // On failure every open document is closed without saving, with errors from
                    // that close ignored. After the message, a new blank document is added so Word
                    // is left with a document open.
                    this.Close();
                    Object saveOption = WdSaveOptions.wdDoNotSaveChanges;
                    try
                    {
                        Globals.ThisAddIn.Application.Documents.Close(ref saveOption, ref missing, ref missing);
                    }
                    catch (Exception)
                    {

                    }
                    ExceptionHelper.displayMessageBox(ex, "Erreur sur l'ouverture du modele");
                    Globals.ThisAddIn.Application.Documents.Add(ref missing, ref missing, ref missing, ref missing);
                }
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
           
        }

        /// <summary>
        /// Opens the selected template; with nothing selected the click does nothing. The
        /// double-click handler below does the same.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Modele mod = (Modele)listIdModele.SelectedItem;
            if (mod != null)
            {
                actionOuvrirModele(mod.idModele);
            }
        }

        /// <summary>
        /// Closes the form without opening a template or changing any global.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void listIdModele_DoubleClick(object sender, EventArgs e)
        {
            Modele mod = (Modele)listIdModele.SelectedItem;
            if (mod != null)
            {
                actionOuvrirModele(mod.idModele);
            }
        }

        /// <summary>
        /// Each selection starts a new asynchronous request, handled by
        /// helper_DownloadCompleteVariableModele; the reply that arrives last fills the list.
        /// </summary>
        private void comboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            TypeChampDV type = (TypeChampDV)comboType.SelectedItem;
            if (type != null)
            {
                string cle = type.id;
                try
                {
                    // The key is appended before formatting: a type id "3" gives
                    // "<adresseRecupUpload>/getModeleSelonType.php?cle=3".
                    WebClientHelper helper = new WebClientHelper(string.Format("{0}/getModeleSelonType.php?cle="+cle, Globals.ThisAddIn.adresseRecupUpload));
                    helper.DownloadComplete += helper_DownloadCompleteVariableModele;
                    helper.Execute();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("chargement donnees : " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Unlike the other reply handlers, errors here are shown in a plain message box holding
        /// only the exception text.
        /// </summary>
        private void helper_DownloadCompleteVariableModele(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument xdoc = lireXml(e.Result);

                // id and isDefaut use explicit int conversions, so a DATA element missing either
                // one, or holding non-numeric text, throws while listModele is being refilled.
                // listModele is then left cleared or partly filled, and the list box is not
                // rebound.
                var variables = from data in xdoc.Descendants("DATA")
                                select new Modele
                                {
                                    idModele = (int)data.Element("id"),
                                    description = (string)data.Element("description"),
                                    libelleModelle = (string)data.Element("libelle"),
                                    isDefaut = (int)data.Element("isDefaut")
                                };

                listModele.Clear();
                foreach (var var in variables)
                {
                    listModele.Add(var);
                }

                listIdModele.Invoke(new MethodInvoker(() =>
                {
                    // DataSource is set to null before the same list is assigned again, because
                    // assigning the instance already bound would not make the list box reread its
                    // changed content.
                    listIdModele.DataSource = null;
                    listIdModele.DataSource = listModele;
                    // The list shows each Modele's libelleModelle, while SelectedItem still
                    // returns the whole Modele to the selection and open handlers.
                    this.listIdModele.DisplayMember = "libelleModelle";


                }));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void fenOuvrirModele_Load(object sender, EventArgs e)
        {

        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The designer container is disposed only when called through Dispose rather than from a
        /// finalizer; here components is never assigned, so only the base form's cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls. It wires list selection and double-click, both buttons
        /// and the type combo to the handlers above. Both text boxes are read-only, so they only
        /// display the selected template.
        /// </summary>
        private void InitializeComponent()
        {
            this.listIdModele = new System.Windows.Forms.ListBox();
            this.textIntitule = new System.Windows.Forms.TextBox();
            this.textDescription = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.comboType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // listIdModele
            // 
            this.listIdModele.FormattingEnabled = true;
            this.listIdModele.Location = new System.Drawing.Point(21, 62);
            this.listIdModele.Name = "listIdModele";
            this.listIdModele.Size = new System.Drawing.Size(150, 238);
            this.listIdModele.TabIndex = 0;
            this.listIdModele.SelectedIndexChanged += new System.EventHandler(this.listIdModele_SelectedIndexChanged);
            this.listIdModele.DoubleClick += new System.EventHandler(this.listIdModele_DoubleClick);
            // 
            // textIntitule
            // 
            this.textIntitule.Location = new System.Drawing.Point(289, 63);
            this.textIntitule.Name = "textIntitule";
            this.textIntitule.ReadOnly = true;
            this.textIntitule.Size = new System.Drawing.Size(177, 20);
            this.textIntitule.TabIndex = 1;
            // 
            // textDescription
            // 
            this.textDescription.AcceptsReturn = true;
            this.textDescription.Location = new System.Drawing.Point(289, 111);
            this.textDescription.Multiline = true;
            this.textDescription.Name = "textDescription";
            this.textDescription.ReadOnly = true;
            this.textDescription.Size = new System.Drawing.Size(255, 156);
            this.textDescription.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(212, 63);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(44, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Intitulé :";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(212, 111);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(66, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Description :";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(302, 289);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(118, 24);
            this.button1.TabIndex = 5;
            this.button1.Text = "Ouvrir";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(426, 289);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(118, 24);
            this.button2.TabIndex = 6;
            this.button2.Text = "Annuler";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // comboType
            // 
            this.comboType.FormattingEnabled = true;
            this.comboType.Location = new System.Drawing.Point(274, 12);
            this.comboType.Name = "comboType";
            this.comboType.Size = new System.Drawing.Size(192, 21);
            this.comboType.TabIndex = 8;
            this.comboType.SelectedIndexChanged += new System.EventHandler(this.comboType_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(167, 15);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(89, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Type de modèle :";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 41);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(48, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Modèle :";
            // 
            // fenOuvrirModele
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(573, 325);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.comboType);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textDescription);
            this.Controls.Add(this.textIntitule);
            this.Controls.Add(this.listIdModele);
            this.Name = "fenOuvrirModele";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Ouvrir un modèle";
            this.Load += new System.EventHandler(this.fenOuvrirModele_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Designer-created controls; comboType and listIdModele are also updated from the reply
        /// handlers through Invoke.
        /// </summary>
        private System.Windows.Forms.ListBox listIdModele;
        private System.Windows.Forms.TextBox textIntitule;
        private System.Windows.Forms.TextBox textDescription;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ComboBox comboType;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
    }
}
