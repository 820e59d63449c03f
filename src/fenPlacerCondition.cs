/*
 * Lets the user attach a formatting rule to one template variable. The user picks a condition from
 * a list supplied by the server, types a criterion and chooses a font style, and the rule is then
 * posted back to the server. When the window is shown, it downloads the conditions and binds them
 * to comboBox1, and only then downloads any rule already saved, which selects the matching
 * condition and fills the summary labels. The style fields are shared state: either that saved
 * rule or the font dialog writes them, and button1_Click reads them to build the request. The
 * window closes after a save unless the server answers "ERR".
 */
using TalmeVel.classe;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Net;
using System.Xml.Linq;
using System.Diagnostics;
using System.Reflection;

namespace TalmeVel
{
    public partial class fenPlacerCondition : Form
    {
        /// <summary>
        /// The variable being edited: its labels fill the header, its ids go into both requests and
        /// the save, and it is handed to every companion window.
        /// </summary>
        private VariableAlerte varF;
        private int idModeleF;
        private string libelle;
        /// <summary>
        /// The style fields below start as null or false, so a rule saved without loading or
        /// choosing a style sends a null colour and font, and taille falls back to 11 in
        /// button1_Click.
        /// </summary>
        private string tailleCaractere;
        private string couleurCaractere;
        private string police;
        private bool isItalic;
        private bool isSouligne;
        private bool isGras;
        /// <summary>
        /// Set from the font dialog and reset to false when a saved rule loads, but never sent to
        /// the server.
        /// </summary>
        private bool isBarre;
        /// <summary>
        /// Null until the condition list arrives. It is comboBox1's data source, and the saved-rule
        /// handler searches it by index, which is safe only because that handler is requested after
        /// the list is assigned.
        /// </summary>
        List<Condition> listCOndition;

        public fenPlacerCondition(VariableAlerte variable, String typeInfo,String libVariable, int idModele,int isExterieur)
        {
            InitializeComponent();
            varF = variable;
            libelle = libVariable;
            idModeleF = idModele;
            label1.Text = "Libelle : " + varF.libelleAlerte;
            labelType.Text = "Type : " + varF.typeInfo;
            // The form is populated asynchronously. getCondition fills the combo box, and its
            // completion handler then loads any rule already saved for this variable. The labels
            // and fields stay empty until both responses arrive.
            // The request starts once the window is shown, so that its replies can be marshalled to it.
            Shown += (s, e) => getCondition(variable.idTypeInfo);
            // Any positive value disables the "Résultat" font button, so the style can only come
            // from a saved rule.
            if(isExterieur > 0)
            {
                button2.Enabled = false;
            }
        }

        /// <summary>
        /// Errors thrown while building or starting the request are shown here. Errors in the reply
        /// itself surface in the completion handler through e.Result.
        /// </summary>
        private void getConditionDejaEnregistre(VariableAlerte var)
        {
            try
            {
                WebClientHelper helper = new WebClientHelper(
                    string.Format(
                        "{0}/getModelConditionAssociation.php?id=" + var.id,
                        Globals.ThisAddIn.adresseRecupUpload
                    )
                );
                helper.DownloadComplete += helper_DownloadCompleteModelConditionAssociation;
                helper.Execute();
            }
            catch (Exception max)
            {
                MessageBox.Show("chargement donnees : " + max.Message);
            }
        }

        /// <summary>
        /// Parses the saved-rule XML and copies it onto the form and into the style fields.
        /// </summary>
        private void helper_DownloadCompleteModelConditionAssociation(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // The reply comes on the download's thread: the controls are filled on the window's.
                if (InvokeRequired) { Invoke(new DownloadStringCompletedEventHandler(helper_DownloadCompleteModelConditionAssociation), sender, e); return; }
                string response = e.Result;
                XDocument xdoc = XDocument.Parse(response);
                var data = from dat in xdoc.Descendants("DATA")
                           select new
                           {
                               // Missing string elements give null. Missing boolean or int
                               // elements make the explicit XElement casts throw, which the catch
                               // below reports.
                               tailleCaractere = (String)
                                            dat.Element("taille"),
                               couleur = (String)
                                            dat.Element("couleur"),
                               police = (String)
                                            dat.Element("police"),
                               italic = (Boolean)
                                            dat.Element("isItalic"),
                               isSouligne = (Boolean)
                                            dat.Element("isSouligne"),
                               isGras = (Boolean)
                                            dat.Element("isGras"),
                               critere = (String)
                                            dat.Element("val1"),
                               id_condition = (int)
                                            dat.Element("id_condition"),
                               mettrePJArticle = (int)
                                            dat.Element("mettrePJArticle")

                           };
                // With no DATA element, nothing changes and the form keeps its empty labels and
                // default fields.
                if (data.Count() > 0)
                {
                    // If the reply holds several DATA elements, each pass overwrites the labels
                    // and fields, so the last one wins.
                    foreach (var variableDansModele in data)
                    {
                        labelTaille.Text = "Taille : " + variableDansModele.tailleCaractere;
                        labelCouleur.Text = "Couleur : " + getCouleurFrench(variableDansModele.couleur);
                        labelPolice.Text = "Police : " + variableDansModele.police;
                        // Concatenating a bool with "" gives "True" or "False", which is the form
                        // getStatut expects.
                        labelItalic.Text = "Italic : " + getStatut(variableDansModele.italic+"");
                        labelSouligne.Text = "Souligne : " + getStatut(variableDansModele.isSouligne+"");
                        labelGras.Text = "Gras : " + getStatut(variableDansModele.isGras+"");
                        textCritere.Text = variableDansModele.critere;
                        // i counts the conditions that come before the first one whose id matches
                        // the saved id_condition. That count is the position of the match in
                        // comboBox1, which is bound to listCOndition in the same order. Example:
                        // with ids 4, 7, 9 and a saved id of 9, i ends at 2. If no id matches, the
                        // combo keeps its selection and the saved style is still loaded.
                        int i = 0;
                        bool trouve = false;
                        foreach(Condition condi in listCOndition)
                        {
                            if(condi.id.Equals((variableDansModele.id_condition)))
                            {
                                trouve = true;
                            }
                            else
                            {
                                if(!trouve)
                                    i++;
                            }
                        }
                        if (trouve)
                            comboBox1.SelectedIndex = i;
                        couleurCaractere = variableDansModele.couleur;
                        tailleCaractere = variableDansModele.tailleCaractere;
                        police = variableDansModele.police;
                        isItalic = variableDansModele.italic;
                        isSouligne = variableDansModele.isSouligne;
                        isGras = variableDansModele.isGras;
                        // Strikeout is not part of the saved data, so it is cleared rather than
                        // kept from an earlier dialog choice.
                        isBarre = false;
                    }
                    
                    
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }

        /// <summary>
        /// Starts the chain: its completion handler binds the list and then requests the saved
        /// rule.
        /// </summary>
        private void getCondition(String idTypeInf)
        {
            try
            {
                WebClientHelper helper = new WebClientHelper(
                    string.Format(
                        "{0}/getCondition.php?id=" + idTypeInf ,
                        Globals.ThisAddIn.adresseRecupUpload
                    )
                );
                helper.DownloadComplete += helper_DownloadCompleteCOndition;
                helper.Execute();

            }
            catch (Exception max)
            {
                MessageBox.Show("chargement donnees : " + max.Message);
            }
        }

        private void helper_DownloadCompleteCOndition(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // The reply comes on the download's thread: the controls are filled on the window's.
                if (InvokeRequired) { Invoke(new DownloadStringCompletedEventHandler(helper_DownloadCompleteCOndition), sender, e); return; }
                string response = e.Result;
                XDocument xdoc = XDocument.Parse(response);
                var data = from dat in xdoc.Descendants("DATA")
                           select new Condition

                           {
                               id =
                                           (int)
                                           dat.Element("id"),
                               libelle =
                                           (String)
                                           dat.Element("libelleCondition")


                           };
                // A new list replaces any previous one, so the combo always reflects only the
                // latest reply.
                listCOndition = new List<Condition>();
                foreach (Condition condi in data)
                {
                    listCOndition.Add(condi);
                }
               
              
                // DisplayMember shows each Condition's libelle, and SelectedItem returns the
                // Condition object itself.
                comboBox1.DataSource = listCOndition;
                comboBox1.DisplayMember = "libelle";
                
                getConditionDejaEnregistre(varF);
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }

        /// <summary>
        /// Lets the user choose a style with the font dialog. Any result other than Cancel copies
        /// the chosen font into the shared fields and the summary labels.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            FontDialog myFontDialog = new FontDialog();

            myFontDialog.ShowApply = true;
            myFontDialog.ShowEffects = true;
            myFontDialog.ShowColor = true;
            myFontDialog.FontMustExist = true;
            myFontDialog.AllowVerticalFonts = true;
            myFontDialog.AllowScriptChange = true;
            if (myFontDialog.ShowDialog() != DialogResult.Cancel)
            {
                // Font.Size is a float converted with the current culture, so a size of ten and a
                // half may come out as "10,5". button1_Click handles that form when parsing.
                tailleCaractere = myFontDialog.Font.Size+"";
                couleurCaractere = myFontDialog.Color.Name;
                police = myFontDialog.Font.FontFamily.Name;
                isItalic = myFontDialog.Font.Italic;
                isSouligne = myFontDialog.Font.Underline;
                isGras = myFontDialog.Font.Bold;
                isBarre = myFontDialog.Font.Strikeout;

                labelTaille.Text = "Taille : " + tailleCaractere;
                labelCouleur.Text = "Couleur : " + getCouleurFrench(myFontDialog.Color.Name);
                // Only this path tints the colour label; a loaded rule shows the colour name in
                // the default colour.
                labelCouleur.ForeColor = myFontDialog.Color;
                labelPolice.Text = "Police : " + police;
                labelItalic.Text = "Italic : " + getStatut(isItalic+"");
                labelSouligne.Text = "Souligne : " + getStatut((isSouligne + ""));
                labelGras.Text = "Gras : " + getStatut((isGras + ""));
                

                
                
            }
        }

        /// <summary>
        /// Maps the strings "True" and "False" to Oui and Non. Any other input, including null,
        /// gives an empty string.
        /// </summary>
        private string getStatut(string statut)
        {
            string statutRetour = "";
            switch (statut)
            {
                case "True":
                    statutRetour = "Oui";
                    break;
                case "False":
                    statutRetour = "Non";
                    break;
            }
            return statutRetour;
        }

        /// <summary>
        /// Turns a Color.Name into a French label for the known named colours. Custom colours,
        /// whose Name is a hexadecimal ARGB string, and unknown names give an empty string, leaving
        /// the label as "Couleur : ".
        /// </summary>
        private string getCouleurFrench(string name)
        {
            string couleur = "";
            switch(name)
            {
                case "Red":
                    couleur = "Rouge";
                    break;
                case "Blue":
                    couleur = "Bleu";
                    break;
                case "Green":
                    couleur = "Vert";
                    break;
                case "Black":
                    couleur = "Noir";
                    break;
                case "Maroon":
                    couleur = "Rouge foncé";
                    break;
                case "Olive":
                    couleur = "Marron clair";
                    break;
                case "Navy":
                    couleur = "Bleu foncé";
                    break;
                case "Purple":
                    couleur = "Violet";
                    break;
                case "Teal":
                    couleur = "Bleu Vert";
                    break;
                case "Gray":
                    couleur = "Gris";
                    break;
                case "Silver":
                    couleur = "Gris clair";
                    break;
                case "Lime":
                    couleur = "Vert clair";
                    break;
                case "Yellow":
                    couleur = "Jaune";
                    break;
                case "Fuchsia":
                    couleur = "Magenta";
                    break;
                case "Aqua":
                    couleur = "Cyan";
                    break;
                case "White":
                    couleur = "Blanc";
                    break;
               
            }
            return couleur;
        }

        /// <summary>
        /// Checks the selection and the criterion, then posts the rule. Nothing is sent if either
        /// is missing.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Condition condi = (Condition)comboBox1.SelectedItem;
            if(condi != null)
            {
                if(!textCritere.Text.Equals(""))
                {
                    try
                    {
                       // The server receives the flags as "0" or "1" instead of the bools' text.
                       string gras = "0";
                       if(isGras)
                       {
                           gras = "1";
                       }
                       string souligne = "0";
                       if (isSouligne)
                       {
                           souligne = "1";
                       }
                       string italic = "0";
                       if (isItalic)
                       {
                           italic = "1";
                       }
                       int taille = 11;
                       try
                       {
                           if (tailleCaractere != null)
                           {
                               // Removes the comma fractions the font dialog produces, so the
                               // value parses as a whole number. For example, "10,5" becomes "10"
                               // and "9,75" becomes "9", while "11,25" matches neither ",75" nor
                               // ",5" and becomes "11" through the last Replace. Any other
                               // fraction, such as "10,8", throws a FormatException; its stack
                               // trace is shown and taille keeps 11.
                               taille = int.Parse(tailleCaractere.Replace(",75", "").Replace(",5", "").Replace(",25", ""));
                           }
                           else
                           {
                               taille = 11;
                           }
                       }
                       catch (Exception errTaille)
                       {
                           MessageBox.Show(errTaille.StackTrace);
                       }
                       HttpHelper helper = new HttpHelper(
                        new Uri(String.Format("{0}/updateNvelleRegleSurModele.php"
                        , Globals.ThisAddIn.adresseRecupUpload)),
                        "POST",
                      new KeyValuePair<string, string>("idModele", idModeleF+""),
                      new KeyValuePair<string, string>("idChamp", varF.idVariable),
                      new KeyValuePair<string, string>("idCondition", condi.id + ""),
                      new KeyValuePair<string, string>("val1", textCritere.Text),
                      new KeyValuePair<string, string>("couleur", couleurCaractere),
                      new KeyValuePair<string, string>("isCouleur", "1"),
                       new KeyValuePair<string, string>("isGras", gras),
                      new KeyValuePair<string, string>("isSouligne", souligne),
                      new KeyValuePair<string, string>("id", varF.id),
                      new KeyValuePair<string, string>("taille", taille + ""),
                      new KeyValuePair<string, string>("police", police),
                      new KeyValuePair<string, string>("libelleVariable", libelle),
                      new KeyValuePair<string, string>("isItalic", italic));
                        helper.ResponseComplete += AddCompleteUpdateModele;
                        helper.Execute();
                        
                    }catch(Exception errr)
                    {
                        MessageBox.Show(errr.Message+"\n"+errr.InnerException);
                    }                  
                }
                else
                {
                    MessageBox.Show("Veuillez définir un critére");
                    return;
                }
            }
            else
            {
                MessageBox.Show("Veuillez choisir une condition");
            }
        }

        /// <summary>
        /// Handles the save reply. "ERR" shows a message and leaves the window open so the user can
        /// try again. Any other reply closes the window.
        /// </summary>
        private void AddCompleteUpdateModele(HttpResponseCompleteEventArgs e)
        {
            if (e.Response.Equals("ERR"))
            {

                MessageBox.Show("Erreur dans l'enregistrement");
                return;
            }
            // Close is marshalled to the window's thread through Invoke, because this callback may
            // run on the request's thread.
            this.Invoke((MethodInvoker)delegate
             {
                 Close();
             });
        }

        /// <summary>
        /// The companion windows are opened modeless with Show, so this form stays usable and the
        /// same window can be opened more than once.
        /// </summary>
        private void button3_Click(object sender, EventArgs e)
        {
            fenTexteComplementaire f = new fenTexteComplementaire(varF);
            f.Show();
        }

        private void buttonPJ_Click(object sender, EventArgs e)
        {
            // The attachment window also receives the template id; the other companion windows
            // receive only the variable.
            fenPJComplement f = new fenPJComplement(idModeleF,varF);
            f.Show();
        }

        private void button4_Click(object sender, EventArgs e)
        {
            fenImageComplement f = new fenImageComplement(varF);
            f.Show();
        }

        private void button5_Click(object sender, EventArgs e)
        {
            fenScriptExterneSurCondition f = new fenScriptExterneSurCondition(varF);
            f.Show();
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            fenAutreCondition f = new fenAutreCondition(varF);
            f.Show();
        }
    }
}
