/*
 * Collects a company name and a server address, and saves them into the add-in's config only after
 * the address's getBDD.php answers with XML that parses. button1_Click checks the two fields and
 * starts the download. The completion handler switches to the UI thread, parses the reply and
 * calls enregistrerSociete, which replaces the three settings and saves the file; the form then
 * closes. Any failure along this path leaves the config file unchanged and the form open for
 * another attempt.
 */
using System;
using System.Configuration;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using TalmeVel.classe;

namespace TalmeVel
{
    /// <summary>
    /// Opened by Ribbon1.tbCreer_Click while no company is configured. The typed server address is
    /// tested on the module's getBDD.php; only then are nbrSoc, societe-1 and adresseServeur-1
    /// written into the add-in's config file, which Ribbon1_Load reads at the next start.
    /// </summary>
    public class fenParametrage : Form
    {
        public fenParametrage()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // Because of Trim, a field holding only spaces counts as empty. Both fields must be
            // filled before any request goes out.
            if (textSociete.Text.Trim().Equals("") || textAdresse.Text.Trim().Equals(""))
            {
                MessageBox.Show("Veuillez saisir le nom de la société et l'adresse du serveur");
                return;
            }
            try
            {
                WebClientHelperConfig helper = new WebClientHelperConfig(string.Format("{0}/modules/brabeviaImportModele/getBDD.php", textAdresse.Text.Trim()));
                // The handler is attached before Execute, so a completion cannot be raised before
                // something listens for it.
                helper.DownloadComplete += new DownloadStringCompletedEventHandler(helper_DownloadCompleteGetBDD);
                helper.Execute();
            }
            catch (Exception err)
            {
                // Only errors raised while building or starting the request land here, such as an
                // address that cannot form a URL. Download failures reach the completion handler
                // instead.
                ExceptionHelper.displayMessageBox(err, "Paramétrage");
            }
        }

        /// <summary>
        /// WebClientHelperConfig also calls this when the download failed: e.Error is then set and
        /// reading e.Result would throw. The reply may arrive off the UI thread, hence Invoke.
        /// </summary>
        void helper_DownloadCompleteGetBDD(object sender, DownloadStringCompletedEventArgs e)
        {
            this.Invoke(new MethodInvoker(delegate
            {
                if (e.Error != null)
                {
                    MessageBox.Show("Le serveur ne répond pas, le paramétrage n'est pas enregistré : " + e.Error.Message);
                    return;
                }
                try
                {
                    // A reply that is not the module's XML throws here, and nothing is written.
                    XDocument.Parse(e.Result);
                    // The text boxes are read again after the reply arrives, so the saved values
                    // are whatever the fields hold at that moment.
                    enregistrerSociete(textSociete.Text.Trim(), textAdresse.Text.Trim());
                    MessageBox.Show("Le paramétrage est enregistré. Il sera pris en compte au prochain démarrage de Word.");
                    this.Close();
                }
                catch (Exception err)
                {
                    ExceptionHelper.displayMessageBox(err, "Paramétrage");
                }
            }));
        }

        /// <summary>
        /// Writes the company as the first and only one into the config file of the add-in's
        /// domain (TalmeVel.dll.config under Word).
        /// </summary>
        private void enregistrerSociete(String societe, String adresse)
        {
            ExeConfigurationFileMap fichier = new ExeConfigurationFileMap();
            // The map points at the current AppDomain's configuration file, so the settings go to
            // the add-in's own file rather than to the host program's file.
            fichier.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            Configuration config = ConfigurationManager.OpenMappedExeConfiguration(fichier, ConfigurationUserLevel.None);
            // Each key is removed before it is added. AppSettings.Add on an existing key would
            // combine the old and new values instead of replacing them, so this order leaves
            // exactly the new value.
            config.AppSettings.Settings.Remove("nbrSoc");
            config.AppSettings.Settings.Add("nbrSoc", "1");
            config.AppSettings.Settings.Remove("societe-1");
            config.AppSettings.Settings.Add("societe-1", societe);
            config.AppSettings.Settings.Remove("adresseServeur-1");
            config.AppSettings.Settings.Add("adresseServeur-1", adresse);
            // Only the changed entries are written back. Values already loaded by the running
            // add-in stay as they were, which is why the message asks for a restart.
            config.Save(ConfigurationSaveMode.Modified);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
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

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textSociete = new System.Windows.Forms.TextBox();
            this.textAdresse = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Société :";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(18, 56);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(108, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Adresse du serveur :";
            // 
            // textSociete
            // 
            this.textSociete.Location = new System.Drawing.Point(140, 19);
            this.textSociete.Name = "textSociete";
            this.textSociete.Size = new System.Drawing.Size(250, 20);
            this.textSociete.TabIndex = 1;
            // 
            // textAdresse
            // 
            this.textAdresse.Location = new System.Drawing.Point(140, 53);
            this.textAdresse.Name = "textAdresse";
            this.textAdresse.Size = new System.Drawing.Size(250, 20);
            this.textAdresse.TabIndex = 3;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(148, 92);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(118, 24);
            this.button1.TabIndex = 4;
            this.button1.Text = "Enregistrer";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(272, 92);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(118, 24);
            this.button2.TabIndex = 5;
            this.button2.Text = "Annuler";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // fenParametrage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(410, 130);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textAdresse);
            this.Controls.Add(this.textSociete);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "fenParametrage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Paramétrage du serveur";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textSociete;
        private System.Windows.Forms.TextBox textAdresse;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
    }
}
