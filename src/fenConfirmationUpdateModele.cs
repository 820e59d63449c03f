/*
 * Updates a document model on the server, or hands it to the duplication window. Once the window
 * is shown it asks the server for the section's model types, fills the combo box and preselects
 * the current type. The update button starts the local document upload, then sends blocking form
 * POSTs in a set order: delete table links, delete field links, re-create table links, update name
 * and type, re-create field links. A reply of exactly "ERR" stops the sequence. The constructor
 * supplies the model id, section id, field list and table ids; Globals.ThisAddIn supplies the
 * server address and the current name and type, and the update writes the name and type back.
 */
using TalmeVel.classe;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace TalmeVel
{
    public partial class fenConfirmationUpdateModele : Form
    {
        /// <summary>
        /// Replaced on each updateModele call by a new descriptor whose stream is opened on the
        /// local temporary document.
        /// </summary>
        DocClass doc;
        /// <summary>
        /// The constructor replaces this with the caller's list; each entry's idVariable becomes
        /// one field link for the model.
        /// </summary>
        List<VariableClass> listChamp = new List<VariableClass>();
        int compteur = 0;

        int idDocF = 0;
        /// <summary>
        /// Model id sent as idModele in every request and used to build the upload key. Duplication
        /// requires it to be above zero.
        /// </summary>
        int idModeleF = 0;
        /// <summary>
        /// Filters the type list request, counts as a match when preselecting a type, and is sent
        /// with the name update.
        /// </summary>
        int id_section = 0;

        /// <summary>
        /// Table ids whose link to the model is re-created, one request per id.
        /// </summary>
        List<string> listIdTableauSaveF;
        

        

        /// <summary>
        /// Stores the caller's data and prefills the name box with the add-in's current model name,
        /// so an unchanged name is sent back as it was.
        /// </summary>
        public fenConfirmationUpdateModele(List<VariableClass> listChampUsed,int idModele, List<string> listIdTableauSave,int id_sec)
        {
            InitializeComponent();
            listChamp = listChampUsed;
            idModeleF = idModele;
            listIdTableauSaveF = listIdTableauSave;
            textNomModel.Text = Globals.ThisAddIn.nomModele;
            id_section = id_sec;
            // The request starts once the window is shown, so that the reply's Invoke reaches its controls
            // (Mono runs Invoke on the calling thread for a control with no handle, and during Show).
            Shown += (s, e) => getTypeModeleDoc();
        }

        /// <summary>
        /// Recupere le type des modele
        /// </summary>
        private void getTypeModeleDoc()
        {
            // Only building and starting the request is covered here. Errors in the reply are
            // handled by helper_DownloadCompleteTypeModelDoc.
            try
            {
                //on recupere la liste des donnees
                WebClientHelper helper = new WebClientHelper(String.Format("{0}/getTypeModelDoc.php?idSection="+ id_section, Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += helper_DownloadCompleteTypeModelDoc;
                helper.Execute();
            }
            catch (Exception ex)
            {
                MessageBox.Show("chargement donnees : " + ex.Message);
            }
        }

        /// <summary>
        /// Termine le recuperation des types de document
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void helper_DownloadCompleteTypeModelDoc(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result throws when the download failed or was cancelled. That
                // exception reaches the catch below and is shown as a message.
                var xml = System.Xml.Linq.XDocument.Parse(e.Result);
                // Each DATA element anywhere in the reply becomes one type entry, and a missing id
                // or libelle element gives null through the string cast. The query is lazy, so it
                // only runs inside the Invoke below.
                var data = from i in xml.Descendants("DATA")
                           select new TypeChampDV()
                           {
                               id = (String)i.Element("id"),
                               libelle = (String)i.Element("libelle")
                           };

                // Invoke runs the combo update on the control's UI thread. An exception thrown
                // inside it comes back to this method and is caught by the outer handler.
                comboType.Invoke(new MethodInvoker(() =>
                {
                    // The data source is cleared first because WinForms does not allow Items to be
                    // changed while a DataSource is set.
                    comboType.DataSource = null;
                    comboType.Items.Clear();
                    int compteurIndex = 0;
                    int indexPosition = 0;
                    foreach (TypeChampDV type in data)
                    {
                        // A missing or non-numeric id throws here, which stops the filling.
                        // Entries already added stay in the combo and the selection is not set.
                        int typeInt = int.Parse(type.id);
                        // compteurIndex counts every row, so a match gets its own position. With
                        // ids [3, 5, 7] and idTypeModele 5, the position is 1. If two rows match,
                        // the later match wins.
                        if (typeInt == Globals.ThisAddIn.idTypeModele || typeInt == id_section)
                        {
                            indexPosition = compteurIndex;
                            compteurIndex += 1;
                        }
                        else
                        {
                            compteurIndex += 1;
                        }
                        comboType.Items.Add(type);
                    }
                    // Set after the items are added, so each entry shows its libelle rather than
                    // its type name.
                    comboType.DisplayMember = "libelle";
                    try
                    {
                        // With no known type and no section, nothing is selected. If nothing
                        // matched, indexPosition stays 0 and the first entry is chosen. With an
                        // empty list, index 0 throws and the empty catch leaves the combo without
                        // a selection.
                        if (Globals.ThisAddIn.idTypeModele > 0 || id_section > 0)
                        {
                            comboType.SelectedIndex = indexPosition;
                        }
                    }
                    catch (Exception)
                    {

                    }
                }));

            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }


        /// <summary>
        /// Sends the parameters as a url-encoded form in a blocking POST and returns the reply body
        /// as text. An HTTP error status makes GetResponse throw, so callers get an exception
        /// rather than a string.
        /// </summary>
        string HttpPostRequest(string url, Dictionary<string, string> postParameters)
        {
            string postData = "";

            // Each pair becomes key=value&, so {idModele: 12} gives "idModele=12&" with the
            // trailing ampersand kept.
            foreach (string key in postParameters.Keys)
            {
                postData += HttpUtility.UrlEncode(key) + "="
                      + HttpUtility.UrlEncode(postParameters[key]) + "&";
            }

            HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            myHttpWebRequest.Method = "POST";

            // ASCII is enough here because UrlEncode has already turned non-ASCII characters into
            // %XX escapes.
            byte[] data = Encoding.ASCII.GetBytes(postData);

            myHttpWebRequest.ContentType = "application/x-www-form-urlencoded";
            // The length must be set before GetRequestStream and must match the bytes written.
            myHttpWebRequest.ContentLength = data.Length;

            using (Stream requestStream = myHttpWebRequest.GetRequestStream())
            {
                requestStream.Write(data, 0, data.Length);
            }

            // Closing the response also closes its stream, which the reader reads.
            using (HttpWebResponse response = (HttpWebResponse)myHttpWebRequest.GetResponse())
            {
                Stream responseStream = response.GetResponseStream();

                // The body is decoded with the platform's default encoding.
                StreamReader myStreamReader = new StreamReader(responseStream, Encoding.Default);

                string pageContent = myStreamReader.ReadToEnd();

                myStreamReader.Close();
                responseStream.Close();

                // The body is returned untrimmed, so the callers' "ERR" test only matches a reply
                // with no surrounding whitespace or newline.
                return pageContent;
            }
        }

        


        /// <summary>
        /// Envoie le nouveau modele
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click_1(object sender, EventArgs e)
        {
            try
            {
                // An empty name stops the update before any request is sent. A name made only of
                // spaces passes this check.
                if (textNomModel.Text == null || textNomModel.Text.Equals(""))
                {
                    MessageBox.Show("Veuillez renseigner le nom du modele");
                    return;
                }

                // The document upload is started before any link request, and its outcome is not
                // checked here.
                updateModele(idModeleF);

                //Delete les liaisons entre les tableaux du modele
                String urlDeleteTableauModeleString = String.Format("{0}/deleteLigneTableauModuleWordModele.php", Globals.ThisAddIn.adresseRecupUpload);
                Dictionary<string, string> postParamsDeleteTableauModel = new Dictionary<string, string>();
                postParamsDeleteTableauModel.Add("idModele", "" + idModeleF);
                // The first "ERR" reply shows a message and returns, so later steps are skipped
                // and the form stays open.
                if (HttpPostRequest(urlDeleteTableauModeleString, postParamsDeleteTableauModel).Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans la suppression");
                    return;
                }

                //Delete les liaisons champ document
                String urlSuppLiaisonChampDocString = String.Format("{0}/suppLiaisonModeleChampDoc.php", Globals.ThisAddIn.adresseRecupUpload);
                Dictionary<string, string> postParamsLiaisonChampDoc = new Dictionary<string, string>();
                postParamsLiaisonChampDoc.Add("idModele", "" + idModeleF);
                // Field links deleted here are only re-created at the end, after the name update
                // has succeeded.
                if (HttpPostRequest(urlSuppLiaisonChampDocString, postParamsLiaisonChampDoc).Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans la suppression");
                    return;
                }

                //recree les liaisons
                String urlUpdateLigneTableauModeleString = String.Format("{0}/updateLigneTableauModuleWordModeleSelonSignet.php", Globals.ThisAddIn.adresseRecupUpload);
                // An empty table list sends no request and the sequence continues.
                foreach (string idTabE in listIdTableauSaveF)
                {
                    Dictionary<string, string> postParamsLigneTableauxModele = new Dictionary<string, string>();
                    postParamsLigneTableauxModele.Add("idModele", "" + idModeleF);
                    postParamsLigneTableauxModele.Add("idTableau", "" + idTabE);
                    if (HttpPostRequest(urlUpdateLigneTableauModeleString, postParamsLigneTableauxModele).Equals("ERR"))
                    {
                        MessageBox.Show("Erreur dans l'ajout");
                        return;
                    }
                }

                //on recupere le type du modele
                TypeChampDV type = (TypeChampDV)comboType.SelectedItem;
                int idTypeModele = 0;
                int hasTypeChange = 0;

                // With no selection, idType 0 and hasTypeChange 0 are sent. With a stored type 3
                // and a selected id 5, hasTypeChange becomes 1 and the stored type becomes 5.
                if (type != null)
                {
                    int id_type = int.Parse(type.id);
                    if(Globals.ThisAddIn.idTypeModele != id_type)
                    {
                        hasTypeChange = 1;
                    }
                    // The stored type is written before the name request is answered, so an "ERR"
                    // reply leaves it set to the new type.
                    Globals.ThisAddIn.idTypeModele = int.Parse(type.id);
                    idTypeModele = int.Parse(type.id);

                }

                //MAj des liens
                string urlUpdateNomModeleString = String.Format("{0}/updateNomModele.php", Globals.ThisAddIn.adresseRecupUpload);
                Dictionary<string, string> postParamsNomModele = new Dictionary<string, string>();
                postParamsNomModele.Add("idModele", "" + idModeleF);
                postParamsNomModele.Add("nomModele", "" + textNomModel.Text);
                postParamsNomModele.Add("idType", "" + idTypeModele);
                postParamsNomModele.Add("idSection", "" + id_section);
                postParamsNomModele.Add("hasTypeChange", "" + hasTypeChange);
                if (HttpPostRequest(urlUpdateNomModeleString, postParamsNomModele).Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans la mise à jour du nom du modèle");
                    return;
                }
                // The stored name changes only after the server accepts the update.
                Globals.ThisAddIn.nomModele = textNomModel.Text;


                //creer les liaisons entre le modele et le champ du document
                String urlLiaisonChampDocString = String.Format("{0}/addLiaisonModeleChampDoc.php", Globals.ThisAddIn.adresseRecupUpload);
                // Field links are re-added one request per field. A failure part-way through jumps
                // to the catch, or stops at the "ERR" answer, leaving only some links created
                // after the earlier delete.
                foreach (VariableClass champ in listChamp)
                {
                    Dictionary<string, string> postParamsChampDoc = new Dictionary<string, string>();
                    postParamsChampDoc.Add("idModele", "" + idModeleF);
                    postParamsChampDoc.Add("idChamp", "" + champ.idVariable);
                    if (HttpPostRequest(urlLiaisonChampDocString, postParamsChampDoc).Equals("ERR"))
                    {
                        MessageBox.Show("Erreur dans l'ajout");
                        return;
                    }
                 }

                // The form closes only when every request above succeeded. Any exception or "ERR"
                // answer keeps the dialog open, but the server state is already partly changed.
                this.Invoke(new MethodInvoker(() =>
                {
                    this.Close();
                }));
            }
            catch (Exception ex)
            {
                // Network, parse and file errors from any step are reported here with the label
                // "Sauvegarde".
                ExceptionHelper.displayMessageBox(ex, "Sauvegarde");
            }
        }

        /// <summary>
        /// Envoie le nouveau modele
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button1_Click_BAK(object sender, EventArgs e)
        {
            // Does the same work through HttpHelper callbacks. Deleting table links triggers their
            // re-creation, the name update runs on its own, and envoiDoc uploads the document and
            // deletes the field links, whose handler re-adds them. Closing the form does not
            // depend on any of these handlers.
            if (textNomModel.Text != null && !textNomModel.Text.Equals(""))
            {
                //Delete les liaisons entre les tableaux du modele
                try
                {
                    // The empty catch hides any failure to start the delete, and the table links
                    // are then not re-created.
                    HttpHelper helperLigneTableaux = new HttpHelper(
                    new Uri(String.Format("{0}/deleteLigneTableauModuleWordModele.php", Globals.ThisAddIn.adresseRecupUpload)),
                    "POST",
                    new KeyValuePair<string, string>("idModele", "" + idModeleF)
                );
                    helperLigneTableaux.ResponseComplete += AddCompleteDeleteModeleDelete;
                    helperLigneTableaux.Execute();
                }
                catch (Exception)
                {

                }

                //MAj des liens
                try
                {
                    //on recupere le type du modele
                    TypeChampDV type = (TypeChampDV)comboType.SelectedItem;
                    int idTypeModele = 0;
                    int hasTypeChange = 0;

                    if (type != null)
                    {
                        int id_type = int.Parse(type.id);
                        if (Globals.ThisAddIn.idTypeModele != id_type)
                        {
                            hasTypeChange = 1;
                        }
                        // As in the blocking path, the stored type changes before the server's
                        // reply is known.
                        Globals.ThisAddIn.idTypeModele = int.Parse(type.id);
                        idTypeModele = int.Parse(type.id);

                    }

                    HttpHelper helperModele = new HttpHelper(
                    new Uri(String.Format("{0}/updateNomModele.php", Globals.ThisAddIn.adresseRecupUpload)),
                    "POST",
                    new KeyValuePair<string, string>("idModele", "" + idModeleF),
                    new KeyValuePair<string, string>("nomModele", "" + textNomModel.Text),
                    new KeyValuePair<string, string>("idType", "" + idTypeModele),
                    new KeyValuePair<string, string>("idSection", "" + id_section),
                    new KeyValuePair<string, string>("hasTypeChange", "" + hasTypeChange)
                );
                    helperModele.ResponseComplete += AddCompleteModifNomModele;
                    helperModele.Execute();
                    // The name is stored without waiting for the reply that
                    // AddCompleteModifNomModele checks.
                    Globals.ThisAddIn.nomModele = textNomModel.Text;
                }
                catch (Exception)
                {

                }

                envoiDoc(idModeleF);

                this.Invoke(new MethodInvoker(() =>
                {
                    this.Close();
                }));
            }
            else
            {
                MessageBox.Show("Veuillez renseigner le nom du modele");
            }
        }

        /// <summary>
        /// Evenement complete le modele
        /// </summary>
        /// <param name="e"></param>
        private void AddCompleteModifNomModele(HttpResponseCompleteEventArgs e)
        {
            try
            {
                // Only an exact "ERR" reply shows a message; any exception here, such as a null
                // Response, is ignored.
                if (e.Response.Equals("ERR"))
                {
                    MessageBox.Show("Erreur dans la mise à jour du nom du modèle");
                }               
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// Evenement complete
        /// </summary>
        /// <param name="e"></param>
        private void AddCompleteDeleteModeleDelete(HttpResponseCompleteEventArgs e)
        {
            try
            {
                // Runs whatever the delete reply was, sending one re-link request per table id,
                // each checked by AddCompleteModeleLiaison.
                foreach (string idTabE in listIdTableauSaveF)
                {
                    HttpHelper helperLigneTableaux = new HttpHelper(
                    new Uri(String.Format("{0}/updateLigneTableauModuleWordModeleSelonSignet.php", Globals.ThisAddIn.adresseRecupUpload)),
                    "POST",
                    new KeyValuePair<string, string>("idModele", "" + idModeleF),
                    new KeyValuePair<string, string>("idTableau", "" + idTabE)
                );
                    helperLigneTableaux.ResponseComplete += AddCompleteModeleLiaison;
                    helperLigneTableaux.Execute();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Envoie les données
        /// </summary>
        /// <param name="idDoc"></param>
        private void updateModele(int idDoc)
        {
            // The document to upload is always the fixed temporary file in the local folder.
            String path = Config.dossierLocal + "/modeleTemp2.doc";

            FileInfo fileInfo = new FileInfo(path);

            doc = new DocClass();

            // A missing file throws here. In button1_Click_1 that exception is caught before any
            // link request is sent.
            doc.fileStream = fileInfo.OpenRead();

            // The file length is narrowed to Int32 for the upload size.
            doc.tailleTotal = (Int32)fileInfo.Length;

            // The upload key is the model id followed by a fixed suffix, so id 12 gives a key
            // starting with "12_".
            doc.cleGenerer = idDoc + "_brabevia.doc";
            HttpFileUploader uploader = new HttpFileUploader(doc);
            uploader.StartUpload("");
        }

        /// <summary>
        /// Envoie les données
        /// </summary>
        /// <param name="idDoc"></param>
        private void envoiDoc(int idDoc)
        {
            // Starts the upload, then asks the server to delete the model's field links.
            // AddCompleteDeleteModeleLiaison re-adds them when the reply arrives.
            updateModele(idDoc);

            try
            {
                HttpHelper helperLigneTableaux = new HttpHelper(
                    new Uri(String.Format("{0}/suppLiaisonModeleChampDoc.php", Globals.ThisAddIn.adresseRecupUpload)),
                    "POST",
                    new KeyValuePair<string, string>("idModele", "" + idModeleF)
                );
                helperLigneTableaux.ResponseComplete += AddCompleteDeleteModeleLiaison;
                helperLigneTableaux.Execute();
            }
            catch (Exception ex)
            {
                ExceptionHelper.displayMessageBox(ex);
            }
        }
           

        

        /// <summary>
        /// Evenement complete
        /// </summary>
        /// <param name="e"></param>
        private void AddCompleteDeleteModeleLiaison(HttpResponseCompleteEventArgs e)
        {
            // Ignores the delete reply and sends one link request per field. Each request has its
            // own try, so a field that fails to start does not stop the others.
            foreach(VariableClass champ in listChamp)
            {
                try
                {
                    HttpHelper helper = new HttpHelper(
                                                    new Uri(String.Format("{0}/addLiaisonModeleChampDoc.php", Globals.ThisAddIn.adresseRecupUpload)),
                                                    "POST",
                                                    new KeyValuePair<string, string>("idModele", "" + idModeleF),
                                                    new KeyValuePair<string, string>("idChamp", "" + champ.idVariable)
                                                    );
                    helper.ResponseComplete += AddCompleteModeleLiaison;
                    helper.Execute();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Evenement complete du champ libre
        /// </summary>
        /// <param name="e"></param>
        private void AddCompleteModeleLiaison(HttpResponseCompleteEventArgs e)
        {
            // Shared by table-link and field-link replies, so the message does not say which link
            // failed.
            String response = e.Response;
            if (response.Equals("ERR"))
            {
                MessageBox.Show("Erreur dans l'ajout");
            }
        }

        /// <summary>
        /// Dupliquer le modele de document
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button2_Click_1(object sender, EventArgs e)
        {
            // Requires a non-empty name, though only the model id and type are passed on to the
            // duplication window.
            if(textNomModel.Text != null && !textNomModel.Text.Equals(""))
            {
                string nomModele = textNomModel.Text;
                // The name was already checked above, so this branch really depends on idModeleF
                // being above zero.
                if (idModeleF > 0 && !nomModele.Equals(""))
                {
                    try
                    {

                        TypeChampDV type = (TypeChampDV)comboType.SelectedItem;
                        int idTypeModele = 0;
                        // With no selection, reading type.id throws and the type falls back to 0.
                        // A non-numeric id also gives 0.
                        try
                        {
                             idTypeModele = Convert.ToInt32(type.id);
                        }
                        catch
                        {
                            idTypeModele = 0;
                        }


                        // The duplication window opens without blocking, and this dialog then
                        // closes.
                        fenDupplicationModele fen = new fenDupplicationModele(idModeleF, idTypeModele);
                        fen.Show();
                        this.Close();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
                else
                {
                    MessageBox.Show("Erreur sur la récupération des données du modèle");
                    return;
                }
            }
            else
            {
                MessageBox.Show("Veuillez renseigner un nom de modèle");
            }                
        }

        /// <summary>
        /// Event load du formulaire
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fenConfirmationUpdateModele_Load(object sender, EventArgs e)
        {
            
        }
    }
}
