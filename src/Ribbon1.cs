/*
 * Runs a Word ribbon tab that builds document templates against a remote server. It loads
 * data-source types, their families and their variables over HTTP, inserts variables into the
 * document as numbered bookmarks, and opens the forms that create templates, edit tables, set
 * alerts and save. Ribbon1_Load takes the server base address,
 * Globals.ThisAddIn.adresseRecupUpload, from the chosen company and starts the first loads.
 * Selection cascades from type to family to variable, and each step refills the next drop-down.
 * Most answers arrive asynchronously in handlers that rebuild the drop-downs and cached lists, so
 * those lists are current only once their answers are in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using TalmeVel.classe;
using System.Net;
using Microsoft.Office.Tools.Ribbon;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using Application = System.Windows.Forms.Application;
using System.Net.NetworkInformation;
using System.Web.UI;
using System.Configuration;
namespace TalmeVel
{
    public partial class Ribbon1 : RibbonBase
    {
        List<VariableClass> list;
        List<VariableClass> listSelection;
        /// <summary>
        /// Every variable from getAllVariable.php, replaced on each answer. Outside Dordalin mode,
        /// tbAlerteur_Click and tbEnregistrer_Click search it for bookmarks placed in the document.
        /// </summary>
        List<VariableClass> listAllVariable;
        List<String> listColDV;
        String dossierLocal;
        /// <summary>
        /// Family XML of the last type looked up. dDTypedebase_SelectionChanged and
        /// idFamilleParTypeBdd write it, and fen_FormClosed reads it again. It stays null until one
        /// of them has run.
        /// </summary>
        XDocument listeFamille;
        XDocument listeVariable;
        List<VariableClass> listeVariableGlobale;
        /// <summary>
        /// Grows with each getVariableParCritere.php answer handled by getVariableType and is never
        /// cleared, so getVariableParLibelle can still find the results of earlier searches.
        /// </summary>
        List<VariableClass> listeVariableTypeGlobale;
        /// <summary>
        /// Variable set of the current section. tbTabCreer_Click and tbModifier_Click refill it
        /// from listAllVariableDordalinTemp, but only when the section id changes.
        /// </summary>
        List<VariableClass> listAllVariableDordalin;
        /// <summary>
        /// Every variable of the last variable answer, of every field type, replaced by
        /// helper_DownloadCompleteVariable. getVariableDordalinEncour reads it, and in Dordalin
        /// mode it is the list the bookmark scans search.
        /// </summary>
        List<VariableClass> listAllVariableDordalinTemp;
        /// <summary>
        /// Holds "oui" or "non" rather than a bool, because the value is sent as is in the
        /// isDordalin query parameter of the family and variable requests.
        /// </summary>
        public static String isDordalinDynamique = "non";
        /// <summary>
        /// Static, so the section chosen here is shared with every Ribbon1 instance. 0 means no
        /// section is chosen, and Dordalin tables are refused until it is above 0.
        /// </summary>
        public static int id_section = 0;
        int compteur;
        /// <summary>
        /// Id of the template being edited. It is 0 or less until the server returns an id or one
        /// is read from a "_brabevia" document name.
        /// </summary>
        public int idModele;
        /// <summary>
        /// Tables in the active document plus one, recomputed before each use. It numbers the next
        /// table name, so a document with 2 tables gives "Tableau3".
        /// </summary>
        private int nbTableau;
        private int nbTableauDV;
        /// <summary>
        /// Whether the "Alerteur" entry has been added to dDFamille since
        /// dDTypedebase_SelectionChanged last rebuilt it. It keeps the two alert handlers and
        /// fen_FormClosed from adding a second entry.
        /// </summary>
        private bool alerteurExiste;
        /// <summary>
        /// Raw XML of the data-source types. idTypeBdd and getTypeBdd treat null as "not loaded
        /// yet" and answer -1 or null without looking at listBdd.
        /// </summary>
        XDocument listeTypeBdd;
        public Famille fam1;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Creates the controls first and then every list, so a lookup made before any server
        /// answer arrives finds nothing instead of failing on a null list.
        /// </summary>
        public Ribbon1()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
            list = new List<VariableClass>();
            listSelection = new List<VariableClass>();
            listAllVariable = new List<VariableClass>();
            listColDV = new List<String>();
            listeVariableGlobale = new List<VariableClass>();
            listeVariableTypeGlobale = new List<VariableClass>();
            listAllVariableDordalin = new List<VariableClass>();
            listAllVariableDordalinTemp = new List<VariableClass>();
            listBdd = new List<BDD>();
            listFamille = new List<Famille>();
        }
        internal RibbonGroup grpAdministration;
        internal RibbonToggleButton tbAcceder;
        internal RibbonGroup grpVariables;
        internal RibbonGroup grpOption;
        internal RibbonToggleButton tbAlerteur;
        internal RibbonToggleButton tbPJ;
        internal RibbonToggleButton tbScript;
        internal RibbonGroup grpTableau;
        internal RibbonToggleButton tbTabCreer;
        internal RibbonToggleButton tbModifier;
        internal RibbonToggleButton tbSupprimer;
        internal RibbonGroup grpModele;
        internal RibbonToggleButton tbCreer;
        internal RibbonToggleButton tbOuvrir;
        internal RibbonToggleButton tbEnregistrer;
        internal RibbonTab tab1;
        internal RibbonDropDown dDTypedebase;
        internal RibbonDropDown dDVariables;
        internal RibbonDropDown dDFamille;
        internal RibbonButton btnRechercher;
        internal RibbonEditBox editbRechercher;
        internal RibbonDropDown dDSociete;
        
        /// <summary>
        /// Data-source types from getBDD.php, in server order. The lookups below match on
        /// libelle_type.
        /// </summary>
        List<BDD> listBdd;
        /// <summary>
        /// Families of the current type, refilled by dDTypedebase_SelectionChanged.
        /// getFamilleEncour matches the label selected in dDFamille against it.
        /// </summary>
        private List<Famille> listFamille;
        public BDD getBddEncour(String libelle)
        {
            // Returns the first type whose libelle_type equals the label, or null when none does.
            // The blank entry " " gives null unless a type carries that label.
            return listBdd.Where(x=>x.libelle_type==libelle).FirstOrDefault();
        }
        /// <summary>
        /// The blank entry and the "Alerteur" entry are never put into listFamille, so both give
        /// null here; the table handlers read that null as "no section".
        /// </summary>
        public Famille getFamilleEncour(String libelle)
        {
            return listFamille.Where(x => x.libelle == libelle).FirstOrDefault();
        }
        /// <summary>
        /// Looks a variable up by its full label in the last variable answer. With duplicate labels
        /// the first one received wins, and no match gives null.
        /// </summary>
        public VariableClass getVariableDordalinEncour(String libelle)
        {
            return listAllVariableDordalinTemp.Where(x => x.libelleVariableComplet == libelle).FirstOrDefault();
        }
        /// <summary>
        /// Requests the variables of family critere; helper_DownloadCompleteVariable rebuilds
        /// dDVariables when the answer arrives. The 500 ms sleep blocks the calling thread after
        /// the request starts, and nothing here waits for the answer or reads it.
        /// </summary>
        private void ChargementVariableParFamille(int critere)
        {
            try
            {
                // The id and the Dordalin flag are concatenated into the format string, so only
                // {0} is filled, with the server base address.
                WebClientHelper helper = new WebClientHelper(string.Format("{0}/getVarParFamilleAll.php?id="+critere+"&isDordalin="+isDordalinDynamique, Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += new DownloadStringCompletedEventHandler(helper_DownloadCompleteVariable);
                helper.Execute();
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err, "chargement donnees");
            }
        }
        /// <summary>
        /// Asks the server about template idModele; helper_DownloadCompleteGetVerif stores the
        /// answer in the add-in's globals. It is called once idModele is known: after a new
        /// template is created, or after a "_brabevia" document is loaded.
        /// </summary>
        private void verifPJArticle()
        {
            try
            {
                WebClientHelper helper = new WebClientHelper(string.Format("{0}/getverifHasPJArticle.php?idModele=" + idModele, Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += new DownloadStringCompletedEventHandler(helper_DownloadCompleteGetVerif);
                helper.Execute();
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err, "chargement donnees");
            }
        }
        /// <summary>
        /// Copies every DATA row into the add-in globals, so with several rows the last one wins.
        /// Each parse has its own try: a missing or non-numeric field shows an error, but the other
        /// fields are still set. Int32.Parse throws on a null field.
        /// </summary>
        private void helper_DownloadCompleteGetVerif(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument doc = XDocument.Parse(e.Result);
                var modeleVerif = from data in doc.Descendants("DATA")
                                  select new
                                  {
                                      mettrePJArticle = (String)data.Element("mettrePJArticle"),
                                      idTypePJ = (String)data.Element("id_type_pj"),
                                      libelle = (String)data.Element("libelle"),
                                      idTypeModele = (String)data.Element("id_type_modele")
                                  };

                
                foreach (var t in modeleVerif)
                {

                    try
                    {
                        // Example: "2" with id_type_pj "5" sets mettrePJArticle to 2 and
                        // idTypePJARticle to 5. Both "0" and "-1" take the else branch and reset
                        // both values to 0.
                        int mettrePJArticle = Int32.Parse(t.mettrePJArticle);
                        // A value above 0 sets the attachment flag and its type; a value of 0
                        // clears both, so a template does not keep the previous template's.
                        if (mettrePJArticle > 0)
                        {
                            try
                            {
                                Globals.ThisAddIn.mettrePJArticle = mettrePJArticle;
                            }
                            catch (Exception errw)
                            {
                                ExceptionHelper.displayMessageBox(errw);
                            }
                            try
                            {
                                Globals.ThisAddIn.idTypePJARticle = Int32.Parse(t.idTypePJ);
                            }
                            catch (Exception errw)
                            {
                                ExceptionHelper.displayMessageBox(errw);
                            }
                            
                        }
                        else
                        {
                            Globals.ThisAddIn.mettrePJArticle = 0;
                            Globals.ThisAddIn.idTypePJARticle = 0;
                        }
                    }
                    catch (Exception errw)
                    {
                        ExceptionHelper.displayMessageBox(errw);
                    }
                    

                    // The template name and type are set from each row whether or not its
                    // attachment fields parsed.
                    Globals.ThisAddIn.nomModele = t.libelle;
                    try
                    {
                        Globals.ThisAddIn.idTypeModele = Int32.Parse(t.idTypeModele);
                    }
                    catch (Exception errw)
                    {
                        ExceptionHelper.displayMessageBox(errw);
                    }

                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// Starts loading the data-source types. helper_DownloadCompleteGetBDD fills listBdd and
        /// dDTypedebase from the answer.
        /// </summary>
        private void getBDD()
        {
            try
            {
                WebClientHelper helper = new WebClientHelper(string.Format("{0}/getBDD.php", Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += new DownloadStringCompletedEventHandler(helper_DownloadCompleteGetBDD);
                helper.Execute();

            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// Reselects a section from outside the ribbon. It forces the first "Dordalin " data-source
        /// type, reloads its families, and then selects the family whose server id equals
        /// id_section1. An id of 0 or less does nothing.
        /// </summary>
        public void rechargerSection(int id_section1)
        {
            try
            {
                if (id_section1 > 0)
                {
                    id_section = id_section1;
                    // Only labels starting with "Dordalin " (with the trailing space) match. If
                    // none matches, SelectedItem becomes null and the following Label read throws
                    // into the catch.
                    dDTypedebase.SelectedItem = dDTypedebase.Items.Where(x=>x.Label.StartsWith("Dordalin ")).FirstOrDefault();
                    // Called directly, so that dDFamille is rebuilt with the families of that type
                    // before the loop below reads its items.
                    dDTypedebase_SelectionChanged(null,null);
                    String libelleSection = "";
                    // Each label costs one synchronous request, so a type with n families can take
                    // up to n round trips before the section is found. libelleSection stays ""
                    // when no id matches.
                    for (int i = 0; i < dDFamille.Items.Count; i++)
                    {
                        // Every call to idFamilleParTypeBdd issues its own request and waits for
                        // its answer.
                        if (idFamilleParTypeBdd(dDFamille.Items[i].Label, dDTypedebase.SelectedItem.Label) == id_section1)
                        {
                            libelleSection = dDFamille.Items[i].Label;
                            break;
                        }
                    }
                    // With no match, libelleSection is "" and the selection becomes null;
                    // dDFamille_SelectionChanged then throws on the null item, and the catch below
                    // receives it.
                    dDFamille.SelectedItem=dDFamille.Items.Where(x => x.Label== libelleSection).FirstOrDefault();
                    dDFamille_SelectionChanged(null,null);
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// Replaces listBdd with the types in the answer and rebuilds dDTypedebase as a blank entry
        /// " " followed by one entry per type, in the same order. The (int) casts throw when an
        /// element is missing, which sends the whole answer to the catch; the (String) casts give
        /// null instead.
        /// </summary>
        private void helper_DownloadCompleteGetBDD(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                listeTypeBdd = XDocument.Parse(e.Result);
                var bddListe = from data in listeTypeBdd.Descendants("DATA")
                               select new BDD
                               {
                                   id = (int)data.Element("id"),
                                   adresseIP = (String)data.Element("adresseIP"),
                                   login = (String)data.Element("login"),
                                   libelle = (String)data.Element("libelle"),
                                   mdp = (String)data.Element("mdp"),
                                   isSage = (int)data.Element("sageOuiNon"),
                                   id_type = (int)data.Element("id_type"),
                                   libelle_type = (String)data.Element("libelle_type")
                               };
                listBdd.Clear();
                // bddListe is a deferred query. It is parsed here for AddRange, and again in the
                // loop below to build the labels.
                listBdd.AddRange(bddListe);
                dDTypedebase.Items.Clear();

                RibbonDropDownItem item = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                item.Label = " ";
                dDTypedebase.Items.Add(item);
                foreach (var t in bddListe)
                {


                    RibbonDropDownItem item1 = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();


                    item1.Label = t.libelle_type;
                    dDTypedebase.Items.Add(item1);


                }
                String libelle = dDTypedebase.SelectedItem.Label;
                idTypeBdd(libelle);
                if(dDTypedebase.Items.Count>0){
                    // Index 0 is the blank entry, so the list opens with no type chosen.
                    dDTypedebase.SelectedItemIndex = 0;
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// Starts loading every variable; the answer goes to helper_DownloadCompleteALlVariable.
        /// </summary>
        private void getAllVariable()
        {
            try
            {
                WebClientHelper helper = new WebClientHelper(string.Format("{0}/getAllVariable.php", Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += new DownloadStringCompletedEventHandler(helper_DownloadCompleteALlVariable);
                helper.Execute();
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// Posts one form field to ajoutNouveauModele.php. AddCompleteNewModele reads the new
        /// template id from the reply.
        /// </summary>
        private void creeNouveauModele()
        {
            try
            {
                var item = new KeyValuePair<string, string>("modele", "akao");
                HttpHelper helper = new HttpHelper(new Uri(Globals.ThisAddIn.adresseRecupUpload + "/ajoutNouveauModele.php"), "POST", new KeyValuePair<string, string>[] { item });
                helper.ResponseComplete += new HttpResponseCompleteEventHandler(AddCompleteNewModele);
                helper.Execute();
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// The reply is either "ERR" or the new id as text. Example: "57" sets idModele to 57 and
        /// asks verifPJArticle for the template's settings. Any other text fails to parse, resets
        /// idModele to 0 and shows an error.
        /// </summary>
        private void AddCompleteNewModele(HttpResponseCompleteEventArgs e)
        {
            string resp = e.Response;
            if (resp.Equals("ERR"))
            {
                MessageBox.Show("Erreur dans l'ajout");
                return;
            }
            else
            {
                try
                {
                    idModele = Int32.Parse(resp);
                    verifPJArticle();
                }
                catch (Exception err)
                {
                    idModele = 0;
                    ExceptionHelper.displayMessageBox(err, "Erreur lors du chargement de l'application");
                }
            }
        }
        private void ChargementVariable()
        {
            try
            {
                WebClientHelper helper = new WebClientHelper(string.Format("{0}/getVariable.php", Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += new DownloadStringCompletedEventHandler(helper_DownloadCompleteVariable);
                helper.Execute();
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err, "chargement donnees");
            }
        }
        private void ChargementTypeDV()
        {
            try
            {
                WebClientHelper helper = new WebClientHelper(string.Format("{0}/getModelDocDV.php", Globals.ThisAddIn.adresseRecupUpload));
                helper.Execute();
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err, "chargement donnees");
            }
        }
        /// <summary>
        /// Handles the text alerts of the current template. When the answer has at least one row,
        /// it adds a single "Alerteur" entry with id 999 to dDFamille. It then appends each label
        /// followed by ";" to listeTextComplementAlerte.
        /// </summary>
        private void helper_DownloadCompleteAlerteur(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument doc = XDocument.Parse(e.Result);
                var variableListe = from data in doc.Descendants("DATA")
                                    select new
                                    {
                                        libelleAlerte = (String)data.Element("libelleSignetTexteComp"),
                                    };
                if (variableListe.Count() > 0)
                {
                    Famille fam = new Famille();
                    fam.id = 999;
                    fam.libelle = "Alerteur";
                    Boolean alerteurSelectionne = false;
                    for (int i = 0; i < dDFamille.Items.Count; i++)
                    {
                        if (!alerteurSelectionne && dDFamille.SelectedItem.Label == "Alerteur")
                        {
                            alerteurSelectionne = true;
                        }
                    }
                    // The two alert callbacks run at once on pool threads: the check and the add are one step.
                    lock (dDFamille)
                    if (!alerteurSelectionne && !alerteurExiste)
                    {
                        RibbonDropDownItem itemLib = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                        itemLib.Label = fam.libelle;
                        itemLib.Tag = fam;
                        dDFamille.Items.Add(itemLib);
                        alerteurExiste = true;
                    }
                }
                // The string is only appended to here, so loading the same template's type again
                // repeats its labels. dDFamille_SelectionChanged drops the repeats when it splits
                // the string.
                foreach (var t in variableListe)
                {
                    Globals.ThisAddIn.listeTextComplementAlerte=Globals.ThisAddIn.listeTextComplementAlerte+t.libelleAlerte+";";
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// Same steps as helper_DownloadCompleteAlerteur, for the image alerts, whose labels go to
        /// listeImageAlerte. Whichever of the two answers arrives first adds the "Alerteur" entry.
        /// </summary>
        private void helper_DownloadCompletePJ(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument doc = XDocument.Parse(e.Result);
                var variableListe = from data in doc.Descendants("DATA")
                                    select new
                                    {
                                        libelleAlerte = (String)data.Element("libelleSignetImage"),
                                    };
                if (variableListe.Count() > 0)
                {
                    Famille fam = new Famille();
                    fam.id = 999;
                    fam.libelle = "Alerteur";
                    Boolean alerteurSelectionne = false;
                    for (int i = 0; i < dDFamille.Items.Count; i++)
                    {
                        if (!alerteurSelectionne && dDFamille.SelectedItem.Label == "Alerteur")
                        {
                            alerteurSelectionne = true;
                        }
                    }
                    // The two alert callbacks run at once on pool threads: the check and the add are one step.
                    lock (dDFamille)
                    if (!alerteurSelectionne && !alerteurExiste)
                    {
                        RibbonDropDownItem itemLib = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                        itemLib.Label = fam.libelle;
                        itemLib.Tag = fam;
                        dDFamille.Items.Add(itemLib);
                        alerteurExiste = true;
                    }
                }
                foreach (var t in variableListe)
                {
                    Globals.ThisAddIn.listeImageAlerte=Globals.ThisAddIn.listeImageAlerte+t.libelleAlerte+";";
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// Parses every variable, with its table type id, into two lists. listAllVariable is
        /// cleared first; listeVariableGlobale is not, so it also keeps the rows of earlier
        /// answers.
        /// </summary>
        private void helper_DownloadCompleteALlVariable(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument doc = XDocument.Parse(e.Result);
                var variableListe = from data in doc.Descendants("DATA")
                                    select new VariableClass
                                    {
                                        idVariable = (int)data.Element("id"),
                                        libelleVariable = (String)data.Element("code_modele"),
                                        libelleTypeInfo = (String)data.Element("libelleTypeInfo"),
                                        description = (String)data.Element("description"),
                                        libelleVariableComplet = (String)data.Element("libelleChamp"),
                                        typeChampModele = (String)data.Element("id_type_champ_modele"),
                                        id_type_tableau = (int)data.Element("id_type_tableau")
                                    };
                listAllVariable.Clear();
                foreach(var v in variableListe)
                {
                    listAllVariable.Add(v);
                    listeVariableGlobale.Add(v);
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// Adds the search answer to listeVariableTypeGlobale without clearing it first.
        /// </summary>
        private void getVariableType(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument doc = XDocument.Parse(e.Result);
                var variableListe = from data in doc.Descendants("DATA")
                                    select new VariableClass
                                    {
                                        idVariable = (int)data.Element("id"),
                                        libelleVariable = (String)data.Element("code_modele"),
                                        libelleTypeInfo = (String)data.Element("libelleTypeInfo"),
                                        description = (String)data.Element("description"),
                                        libelleVariableComplet = (String)data.Element("libelleChamp"),
                                        typeChampModele = (String)data.Element("id_type_champ_modele")
                                    };
                foreach (var v in variableListe)
                {
                    listeVariableTypeGlobale.Add(v);
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        private void chargementVariableType(String critere,BDD bdd)
        {
            WebClientHelper helper = new WebClientHelper(string.Format("{0}/getVariableParCritere.php?critere=" + Uri.EscapeDataString(critere ?? "") + "&idType="+bdd.id_type, Globals.ThisAddIn.adresseRecupUpload));
            helper.DownloadComplete += new DownloadStringCompletedEventHandler(getVariableType);
            helper.Execute();
            System.Threading.Thread.Sleep(500);
        }
        /// <summary>
        /// In Dordalin mode the variable comes from the local cache only. Otherwise a search
        /// request is started, and the accumulated results are scanned.
        /// </summary>
        private VariableClass getVariableParLibelle(String libelle,String libFamille)
        {
            if (isDordalinDynamique == "oui")
            {
                return getVariableDordalinEncour(libelle);
            }
            chargementVariableType(libelle,getTypeBdd(dDTypedebase.SelectedItem.Label));
            try
            {
                foreach (VariableClass v in listeVariableTypeGlobale)
                {
                    // Matches "<label> - <family>" regardless of case. Example: label "Nom" with
                    // family "Client" matches "NOM - CLIENT". The scan sees only what has reached
                    // listeVariableTypeGlobale at that moment.
                    if (v.libelleVariableComplet.ToUpper().Equals(libelle.ToUpper() +" - "+libFamille.ToUpper()))
                    {
                        return v;
                    }
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
            return null;
        }
        private void getTypeBdd(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                listeTypeBdd = XDocument.Parse(e.Result);

            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// Maps a type label to its id_type. It returns -1 when the types are not loaded yet or
        /// when no type has that label, and the family requests send that -1 unchanged as idType.
        /// </summary>
        private int idTypeBdd(String libelle)
        {
            if (listeTypeBdd == null)
            {
                return -1;
            }
            foreach (var x in listBdd)
            {
                if (x.libelle_type == libelle)
                {
                    return x.id_type;
                }
            }
            return -1;

        }
        /// <summary>
        /// Same lookup as idTypeBdd, but returns the whole BDD. The click handlers treat a null
        /// result as "no type chosen".
        /// </summary>
        private BDD getTypeBdd(String libelle)
        {
            if (listeTypeBdd == null)
            {
                return null;
            }
            foreach (var x in listBdd)
            {
                if (x.libelle_type == libelle)
                {
                    return x;
                }
            }
            return null;
            
        }
        /// <summary>
        /// Fetches the families of a data-source type into listeFamille, waiting for the answer,
        /// then looks the label up there.
        /// </summary>
        private int idFamilleParTypeBdd(String libelleFamille, String libelleBdd)
        {
            // DownloadString blocks until the whole answer is in, so the lookup below always sees
            // this type's families. It also overwrites listeFamille, which fen_FormClosed reads
            // later.
            WebClient client = new WebClient();
            listeFamille = XDocument.Parse(client.DownloadString(string.Format("{0}/getFamilleVariable.php?idType=" + idTypeBdd(libelleBdd)+ "&isDordalin="+isDordalinDynamique, Globals.ThisAddIn.adresseRecupUpload)));
            var variableListe = from data in listeFamille.Descendants("DATA")
                                select new Famille
                                {
                                    id = (int)data.Element("id"),
                                    libelle = (String)data.Element("libelle")

                                };

            // The label test runs before the "Alerteur" test on each row. So "Alerteur" gives 999
            // as soon as the first row is read, while an empty answer gives -1 for any label,
            // "Alerteur" included.
            foreach (var t in variableListe)
            {
                if (t.libelle == libelleFamille)
                {
                    return t.id;
                }
                if (libelleFamille == "Alerteur"){
                    return 999;
                }


            }
            return -1;
        }
        private int idFamille(String libelle)
        {
            WebClientHelper helper1 = new WebClientHelper(string.Format("{0}/getFamilleVariable.php?idType=" + 1, Globals.ThisAddIn.adresseRecupUpload));
            helper1.DownloadComplete += new DownloadStringCompletedEventHandler(getFamille);
            helper1.Execute();
            var variableListe = from data in listeFamille.Descendants("DATA")
                                select new Famille
                                {
                                    id = (int)data.Element("id"),
                                    libelle = (String)data.Element("libelle")
                                };
            foreach (var t in variableListe)
            {
                if (t.libelle == libelle)
                {
                    return t.id;
                }
            }
            return -1;
        }
        private void getFamille(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                listeFamille = XDocument.Parse(e.Result);
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// Rebuilds dDVariables with a blank first entry, then only the variables whose field type
        /// is "1". The full list, with all types, is kept in listAllVariableDordalinTemp.
        /// </summary>
        private void helper_DownloadCompleteVariable(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument doc = XDocument.Parse(e.Result);
                var variableListe = from data in doc.Descendants("DATA")
                                    select new VariableClass
                                    {
                                        idVariable = (int)data.Element("id"),
                                        libelleVariable = (String)data.Element("code_modele"),
                                        libelleTypeInfo = (String)data.Element("libelleTypeInfo"),
                                        description = (String)data.Element("description"),
                                        libelleVariableComplet = (String)data.Element("libelleChamp"),
                                        typeChampModele = (String)data.Element("id_type_champ_modele"),
                                    };
                list.Clear();

                dDVariables.Items.Clear();
                // Index 0 is a placeholder variable with an empty code, so even the blank entry
                // has a Tag to read.
                RibbonDropDownItem item = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                VariableClass temp = new VariableClass();
                temp.idVariable = 0;
                temp.libelleVariable = "";
                temp.libelleTypeInfo = "";
                temp.description = "";
                temp.libelleVariableComplet = " ";
                temp.typeChampModele = "";
                item.Label = " ";
                item.Tag = temp;
                dDVariables.Items.Add(item);
                foreach (var t in variableListe)
                {

                    // A row without id_type_champ_modele has a null type. Equals then throws, the
                    // catch shows the error, and the cache below keeps its previous contents.
                    if (t.typeChampModele.Equals("1"))
                    {
                        RibbonDropDownItem item1 = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                        item1.Label = t.libelleVariableComplet;
                        item1.Tag = t;

                        dDVariables.Items.Add(item1);
                    }
                }
                listAllVariableDordalinTemp.Clear();
                // The query runs again here, so the cache holds separate objects from the item
                // tags, with the same values.
                listAllVariableDordalinTemp.AddRange(variableListe);

            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        /// <summary>
        /// Searches variables by text within the type's id_type. The text is URL-escaped, and null
        /// becomes "". Through helper_DownloadCompleteVariable, the answer replaces both
        /// dDVariables and listAllVariableDordalinTemp.
        /// </summary>
        private void ChargementVariableParCritere(String critere, BDD bdd)
        {
            try
            {
                WebClientHelper helper = new WebClientHelper(string.Format("{0}/getVariableParCritere.php?critere=" + Uri.EscapeDataString(critere ?? "") + "&idType=" + bdd.id_type, Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += new DownloadStringCompletedEventHandler(helper_DownloadCompleteVariable);
                helper.Execute();
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err, "chargement donnees");
            }
        }
        private void textRechercheCahnged(object sender, EventArgs e)
        {
            BDD bdd = (BDD)dDTypedebase.SelectedItem;
            if (bdd != null)
            {
                if (editbRechercher.Text != null && !editbRechercher.Text.Equals(""))
                {
                    ChargementVariableParCritere(editbRechercher.Text, bdd);
                }
            }
            else
            {
                MessageBox.Show("Veuillez sélectionner un type de base de données");
            }

        }
        private void comboFamille_SelectedIndexChanged(object sender, EventArgs e)
        {
            Famille famille = (Famille)dDFamille.SelectedItem;
            if (famille != null)
            {
                if (famille.id != 999)
                {
                    ChargementVariableParFamille(famille.id);
                }
                else
                {
                    
                    String enrg = Globals.ThisAddIn.listeTextComplementAlerte;
                    String[] libelle = enrg.Split(';');
                    List<VariableClass> tabVariableRech = new List<VariableClass>();
                    foreach (String j in libelle)
                    {
                        if (!j.Equals(""))
                        {
                            VariableClass v = new VariableClass();
                            v.libelleVariable = j;
                            v.libelleVariableComplet = j;
                            tabVariableRech.Add(v);
                        }
                    }
                    String enrg1 = Globals.ThisAddIn.listeImageAlerte;
                    String[] libelle1 = enrg1.Split(';');

                    foreach (String j in libelle1)
                    {
                        if (!j.Equals(""))
                        {

                            VariableClass v = new VariableClass();
                            v.libelleVariable = j;
                            v.libelleVariableComplet = j;
                            tabVariableRech.Add(v);
                        }
                    }
                }
            }
        }
        private void ChargementVariableParFamilleAncien(int critere)
        {
            try
            {
                WebClientHelper helper = new WebClientHelper(string.Format("{0}/getVarParFamilleAll.php?id=" + critere, Globals.ThisAddIn.adresseRecupUpload));
                helper.DownloadComplete += new DownloadStringCompletedEventHandler(helper_DownloadCompleteVariable);
                helper.Execute();
                System.Threading.Thread.Sleep(500);
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err, "chargement donnees");
            }
        }
        /// <summary>
        /// Runs when the alert form closes. For each non-empty alert string, it makes sure
        /// dDFamille has the "Alerteur" entry, selects that entry, and turns the ";"-separated
        /// labels into variables. Those variables are then added after the items dDVariables
        /// already holds, not in their place.
        /// </summary>
        private void fen_FormClosed(object sender, FormClosedEventArgs e)
        {
            List<VariableClass> tabVariableRech = new List<VariableClass>();
            String enrg = Globals.ThisAddIn.listeTextComplementAlerte;
            if (!enrg.Equals(""))
            {
                Famille fam = new Famille();
                fam.id = 999;
                fam.libelle = "Alerteur";
                Boolean alerteurSelectionne=false;
                // Indexes are counted over the server families, but they are applied to dDFamille,
                // whose index 0 is the blank entry.
                // listeFamille is null until a family list has been received.
                IEnumerable<Famille> famMAin = from data in (listeFamille ?? new XDocument()).Descendants("DATA")
                    select new Famille
                    {
                        id = (int)data.Element("id"),
                        libelle = (String)data.Element("libelle")
                    };

                for (int i = 0; i < dDFamille.Items.Count; i++)
                {
                    if (!alerteurSelectionne && dDFamille.SelectedItem.Label == "Alerteur")
                    {
                        alerteurSelectionne = true;
                    }
                }
                if (!alerteurSelectionne &&!alerteurExiste)
                {
                    RibbonDropDownItem itemLib = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                    itemLib.Label = fam.libelle;
                    itemLib.Tag = fam;
                    dDFamille.Items.Add(itemLib);
                    alerteurExiste = true;
                }
                int indiceAlerteur = 0;
                foreach (var t in famMAin)
                {
                    if (t.id == 999)
                    {
                        dDFamille.SelectedItemIndex = indiceAlerteur;
                    }
                    else
                    {
                        indiceAlerteur++;
                    }
                }
                // Example: "Montant;Date;" splits into "Montant", "Date" and "", and the empty
                // part is skipped.
                String[] libelle = enrg.Split(';');

                foreach (String j in libelle)
                {
                    if (!j.Equals(""))
                    {
                        VariableClass v = new VariableClass();
                        v.libelleVariable = j;
                        v.libelleVariableComplet = j;
                        tabVariableRech.Add(v);
                    }
                }
            }
            
            String enrg1 = Globals.ThisAddIn.listeImageAlerte;
            if (!enrg1.Equals(""))
            {
                Famille fam = new Famille();
                fam.id = 999;
                fam.libelle = "Alerteur";
                Boolean alerteurSelectionne = false;
                for (int i = 0; i < dDFamille.Items.Count; i++)
                {
                    if (!alerteurSelectionne && dDFamille.SelectedItem.Label == "Alerteur")
                    {
                        alerteurSelectionne = true;
                    }
                }
                if (!alerteurSelectionne && !alerteurExiste)
                {
                    RibbonDropDownItem itemLib = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                    itemLib.Label = fam.libelle;
                    itemLib.Tag = fam;
                    dDFamille.Items.Add(itemLib);
                    alerteurExiste = true;
                }
                int indiceAlerteur = 0;
                // Example: the items " " (id -1), two families with ids 4 and 7, then "Alerteur"
                // (id 999) stop the count at 3, so index 3, the Alerteur entry, is selected.
                foreach (var item in dDFamille.Items)
                {
                    Famille t = item.Tag as Famille;
                    if (t != null && t.id == 999)
                    {
                        dDFamille.SelectedItemIndex = indiceAlerteur;
                    }
                    else
                    {
                        indiceAlerteur++;
                    }
                }
                String[] libelle = enrg1.Split(';');


                foreach (String j in libelle)
                {
                    if (!j.Equals(""))
                    {

                        VariableClass v = new VariableClass();
                        v.libelleVariable = j;
                        v.libelleVariableComplet = j;
                        tabVariableRech.Add(v);

                    }
                }
            }
                foreach (VariableClass v in tabVariableRech)
                {
                    // Labels built from strings keep the field type "1" that VariableClass starts
                    // with, so they are listed.
                    if (v.typeChampModele.Equals("1"))
                    {
                        RibbonDropDownItem item1 = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                        item1.Label = v.libelleVariableComplet;
                        item1.Tag = v;
                        dDVariables.Items.Add(item1);
                    }
                }
                dDVariables.SelectedItemIndex = 0;
        }
        private void buttonTab_Click(object sender, EventArgs e)
        {
            BDD bdd = (BDD)dDTypedebase.SelectedItem;
            if (bdd != null)
            {
                nbTableau = Globals.ThisAddIn.Application.ActiveDocument.Tables.Count + 1;
                if (nbTableau > 1)
                {
                    fenTableauMain tableau = new fenTableauMain("tableau" + nbTableau, idModele, bdd, id_section);
                    tableau.Show();
                }
                else
                {
                    fenAjoutTableau tableau = new fenAjoutTableau("tableau" + nbTableau, idModele, bdd, id_section);
                    tableau.Show();
                }
            }
            else
            {
                MessageBox.Show("Veuillez selectionner un type de base de données");
            }
        }
        private void helper_DownloadCompleteColDV(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                XDocument doc = XDocument.Parse(e.Result);
                var colListe = from data in doc.Descendants("DATA").Elements()
                               select data;
                listColDV.Clear();
                foreach (var t in colListe)
                {
                    if (!listColDV.Contains(t.Name.ToString())&&!t.Name.ToString().Equals("id") && !t.Name.ToString().Equals("deleted"))
                    {
                        listColDV.Add(t.Name.ToString());
                    }
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {

            fenAdministrationGeneral fenTab = new fenAdministrationGeneral();
            fenTab.Show();
        }
        private void button3_Click_1(object sender, EventArgs e)
        {
            fenScriptExterne f = new fenScriptExterne(idModele);
            f.Show();
        }
        /// <summary>
        /// Builds one company for each i from 1 to nbrSoc, from the appSettings keys
        /// "adresseServeur-i" and "societe-i"; a missing key leaves that field null. Example:
        /// nbrSoc 2 reads the keys ending in -1 and -2. A count of zero or less gives an empty
        /// list.
        /// </summary>
        public List<classe.societe> listeSociete(int nbrSoc)
        {
            List<classe.societe> listeSoc = new List<classe.societe>();
            for (int i = 1; i <= nbrSoc; i++)
            {
                classe.societe societe1 = new classe.societe();
                societe1.adresseBrabevia = ConfigurationManager.AppSettings["adresseServeur-" + i];
                societe1.libelleSociete = ConfigurationManager.AppSettings["societe-" + i];
                listeSoc.Add(societe1);
            }
            return listeSoc;
        }
        

        /// <summary>
        /// Runs when Office loads the ribbon, and again from dDSociete_SelectionChanged with e
        /// null. Only the first kind reads the company list from the config. Both then take the
        /// server address from the company selected in dDSociete, clear families and variables,
        /// start loading variables and types, and read the template id from the document name.
        /// While adresseRecup still contains "adresse", everything after the reset of nomModele is
        /// skipped.
        /// </summary>
        private void Ribbon1_Load(object sender, RibbonUIEventArgs e)
        {
            try
            {
                if (e != null)
                {
                    Globals.ThisAddIn.adresseRecup = "adresse";
                    try
                    {
                        // Convert.ToInt32 returns 0 for a missing key and throws on non-numeric
                        // text; the catch maps that failure to 0 as well.
                        Globals.ThisAddIn.nbrSoc = Convert.ToInt32(ConfigurationManager.AppSettings["nbrSoc"]);
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.nbrSoc = 0;
                    }
                    if (Globals.ThisAddIn.nbrSoc>0)
                    {
                        Globals.ThisAddIn.listeSociete = listeSociete(Globals.ThisAddIn.nbrSoc);
                        dDSociete.Items.Clear();
                        foreach(classe.societe s in Globals.ThisAddIn.listeSociete)
                        {
                            RibbonDropDownItem item = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                            item.Label = s.libelleSociete;
                            item.Tag = s;
                            dDSociete.Items.Add(item);
                        }
                        // The first company is the default until the selected one is read below.
                        Globals.ThisAddIn.adresseRecup = ConfigurationManager.AppSettings["adresseServeur-" + 1];
                        Globals.ThisAddIn.adresseRecupUpload = ConfigurationManager.AppSettings["adresseServeur-" + 1] + "/modules/brabeviaImportModele";
                    }
                    else
                    {
                        Globals.ThisAddIn.adresseRecup = "adresse";
                    }
                }

                Globals.ThisAddIn.nomModele = "";

                if (!Globals.ThisAddIn.adresseRecup.Contains("adresse"))
                {
                    // If no company has the selected label, societ is null, and the next line
                    // throws into the outer catch before any data is loaded.
                    String libSoc = dDSociete.SelectedItem.Label;
                    var societ = Globals.ThisAddIn.listeSociete.Where(x => x.libelleSociete == libSoc).FirstOrDefault();
                    Globals.ThisAddIn.adresseRecup = societ.adresseBrabevia;
                    Globals.ThisAddIn.adresseRecupUpload = societ.adresseBrabevia + "/modules/brabeviaImportModele";
                    
                    dDVariables.Items.Clear();

                    dDFamille.Items.Clear();
                    // Neither request waits. The type list and listAllVariable are filled only
                    // when their answers arrive.
                    getAllVariable();
                    getBDD();
                   
                    try
                    {
                        if (Globals.ThisAddIn.Application.ActiveDocument != null)
                        {
                            // Documents named "<id>_brabevia.doc" or "<id>_brabevia.docx" are
                            // templates from the server. Example: "42_brabevia.docx" gives id 42 and
                            // enables saving.
                            if (Globals.ThisAddIn.Application.ActiveDocument.Name.Contains("_brabevia"))
                            {
                                String nomModele = Globals.ThisAddIn.Application.ActiveDocument.Name.Replace("_brabevia", "").Replace(".docx", "");
                                String nomNumber = nomModele.Replace(".doc", "");
                                // A name such as "copie_brabevia.docx" leaves "copie" after the
                                // replacements. Parse throws, the empty catch swallows it,
                                // idModele keeps its value, and saving is not enabled here.
                                idModele = Int32.Parse(nomNumber);
                                tbEnregistrer.Enabled = true;
                                verifPJArticle();
                            }
                        }
                    }
                    catch (Exception ea)
                    {

                    }
                    ToolTip t = new ToolTip();
                    t.AutoPopDelay = 5000;
                    t.InitialDelay = 1000;
                    t.ReshowDelay = 500;
                    t.ShowAlways = true;
                    // Only creating and opening templates are enabled here; the other controls
                    // wait for tbCreer_Click or tbOuvrir_Click.
                    tbCreer.Enabled = true;
                    tbOuvrir.Enabled = true;
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }

        }
        /// <summary>
        /// Unchecks the toggle first so it acts as a push button, as every toggle handler here
        /// does. It settles the section for the selected type, then opens fenAjoutTableau named
        /// after the next table number. Any exception, including having no type selected, ends in
        /// the "select a type" message.
        /// </summary>
        private void tbTabCreer_Click(object sender, RibbonControlEventArgs e)
        {
            tbTabCreer.Checked = false;

            nbTableau = Globals.ThisAddIn.Application.ActiveDocument.Tables.Count + 1;
            try
            {
                BDD bddE = getTypeBdd(dDTypedebase.SelectedItem.Label);
                if (bddE != null)
                {
                    if (isDordalinDynamique == "oui")
                    {
                        Famille fam = getFamilleEncour(this.dDFamille.SelectedItem.Label);
                        // Switching to another section copies the last downloaded variables as the
                        // section's variable set. The blank or "Alerteur" item is no section.
                        if (fam == null)
                        {
                            id_section = 0;
                        }
                        else if (Ribbon1.id_section != fam.id)
                        {
                            id_section = fam.id;
                            listAllVariableDordalin.Clear();
                            listAllVariableDordalin.AddRange(listAllVariableDordalinTemp);
                        }
                    }
                    else
                    {
                        id_section = 0;
                    }
                    // Dordalin data sources require a chosen section, meaning id_section above 0.
                    if (bddE.libelle_type.ToLower().Contains("dordalin") && id_section<=0)
                    {
                        MessageBox.Show("Veuillez sélectionner une section");
                    }
                    else
                    {
                        // Document.Tables counts top-level tables only, so a document with one
                        // table, even one holding nested tables, gives "Tableau2".
                        fenAjoutTableau tableau = new fenAjoutTableau("Tableau" + nbTableau.ToString(), idModele, bddE, id_section);
                        tableau.Show();
                        // Show does not wait for the form, so this counts the tables as they were
                        // before the user adds one. Count + 1 is at least 1, so modifying and
                        // deleting are enabled whenever the form opens.
                        nbTableau = Globals.ThisAddIn.Application.ActiveDocument.Tables.Count + 1;
                        if (nbTableau >= 1)
                        {
                            tbModifier.Enabled = true;
                            tbSupprimer.Enabled = true;
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Veuillez sélectionner un type de base de données");
                }
            }
            catch
            {
                MessageBox.Show("Veuillez sélectionner un type de base de données");
            }

        }
        private void combTypedebase_TextChanged(object sender, RibbonControlEventArgs e)
        {
        }
        /// <summary>
        /// Opens the attachment form for idModele, which is 0 or less when no template has been
        /// created or loaded.
        /// </summary>
        private void tbPJ_Click(object sender, RibbonControlEventArgs e)
        {
            tbPJ.Checked = false;
            fenPieceJointe fen = new fenPieceJointe(idModele);
            fen.Show();
        }
        /// <summary>
        /// Opens the template picker with this ribbon and enables the editing controls at once,
        /// without waiting for a choice. The type selection is reset to the blank entry, and
        /// families and variables are cleared, so nothing from the previous template stays
        /// selectable.
        /// </summary>
        private void tbOuvrir_Click(object sender, RibbonControlEventArgs e)
        {
            tbOuvrir.Checked = false;
            fenOuvrirModele fen = new fenOuvrirModele(this);
            fen.Show();
            tbEnregistrer.Enabled = true;
            tbAcceder.Enabled = true;
            tbAlerteur.Enabled = true;
            tbEnregistrer.Enabled = true;
            tbPJ.Enabled = true;
            tbScript.Enabled = true;
            tbTabCreer.Enabled = true;
            btnRechercher.Enabled = true;
            dDVariables.Enabled = true;
            dDTypedebase.Enabled = true;
            dDFamille.Enabled = true;
            editbRechercher.Enabled = true;
            tbSupprimer.Enabled = true;
            tbModifier.Enabled = true;
            if (dDTypedebase.Items.Count > 0)
            {
                dDTypedebase.SelectedItemIndex = 0;
                dDFamille.Items.Clear();
                dDVariables.Items.Clear();
            }
        }
        private void comboBox1_TextChanged(object sender, RibbonControlEventArgs e)
        {

        }
        /// <summary>
        /// Dispatches on the id in the selected item's Tag, read as dynamic, so the Tag must expose
        /// an int id. A negative id (the blank entry) does nothing, 999 lists the alert labels, and
        /// any other id requests that family's variables. A server family with id 999 would also be
        /// handled as the alert family.
        /// </summary>
        private void dDFamille_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            int idChamps = ((dynamic)dDFamille.SelectedItem.Tag).id;
            if (idChamps >= 0)
            {
                if (idChamps != 999)
                {
                    ChargementVariableParFamille(idChamps);
                }
                else
                {
                    // The alert list merges both strings with repeats removed. Example: text
                    // "A;B;A;" and images "B;C;" give A, B and C, once each.
                    String enrg = Globals.ThisAddIn.listeTextComplementAlerte;
                    String[] libelle = enrg.Split(';');
                    List<VariableClass> tabVariableRech = new List<VariableClass>();
                    foreach (String j in libelle)
                    {
                        if (!j.Equals(""))
                        {
                            VariableClass v = new VariableClass();
                            v.libelleVariable = j;
                            v.libelleVariableComplet = j;
                            Boolean dejaAjoute = false;
                            foreach (VariableClass v1 in tabVariableRech)
                            {
                                if (v1.libelleVariableComplet == v.libelleVariableComplet)
                                {
                                    dejaAjoute = true;
                                }
                            }
                            if (!dejaAjoute)
                            {
                                tabVariableRech.Add(v);
                            }
                        }
                    }
                    String enrg1 = Globals.ThisAddIn.listeImageAlerte;
                    String[] libelle1 = enrg1.Split(';');
                    
                    foreach (String j in libelle1)
                    {
                        if (!j.Equals(""))
                        {

                            VariableClass v = new VariableClass();
                            v.libelleVariable = j;
                            v.libelleVariableComplet = j;
                            Boolean dejaAjoute = false;
                            foreach (VariableClass v1 in tabVariableRech)
                            {
                                if (v1.libelleVariableComplet == v.libelleVariableComplet)
                                {
                                    dejaAjoute = true;
                                }
                            }
                            if (!dejaAjoute)
                            {
                                tabVariableRech.Add(v);
                            }
                        }
                    }
                    dDVariables.Items.Clear();
                    VariableClass temp = new VariableClass();
                    temp.idVariable = 0;
                    temp.libelleVariable = "";
                    temp.libelleTypeInfo = "";
                    temp.description = "";
                    temp.libelleVariableComplet = " ";
                    temp.typeChampModele = "";
                    RibbonDropDownItem itemInit = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                    itemInit.Label = " ";
                    itemInit.Tag = temp;
                    dDVariables.Items.Add(itemInit);
                    foreach (var t in tabVariableRech)
                    {

                        if (t.typeChampModele.Equals("1"))
                        {
                            RibbonDropDownItem item1 = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                            item1.Label = t.libelleVariableComplet;
                            item1.Tag = t;

                            dDVariables.Items.Add(item1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the families for the chosen type. It resets alerteurExiste and sets Dordalin
        /// mode from the type label. It then downloads the families synchronously and fills
        /// dDFamille and listFamille. For a known template it also starts the two alert requests,
        /// which may add "Alerteur" later. A blank selection clears families and variables instead.
        /// </summary>
        private void dDTypedebase_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            try
            {
                alerteurExiste = false;
                String enrg = dDTypedebase.SelectedItem.Label;
                int idTypeDb = idTypeBdd(enrg);
                if (enrg != null && enrg!=" ")
                {
                    isDordalinDynamique = "non";
                    // This test needs "Dordalin " with a capital D and the trailing space.
                    // tbTabCreer_Click and tbModifier_Click instead require a section for any type
                    // whose label contains "dordalin" in any case.
                    BDD varTemp = getBddEncour(enrg);
                    // Dordalin types are detected by the "Dordalin " substring. Free-text search
                    // is disabled for them, because their variables come by section.
                    if (varTemp != null && varTemp.libelle_type.Contains("Dordalin "))
                    {
                        isDordalinDynamique = "oui";
                        editbRechercher.Enabled = false;
                        btnRechercher.Enabled = false;
                    }
                    else
                    {
                        isDordalinDynamique = "non";
                        editbRechercher.Enabled = true;
                        btnRechercher.Enabled = true;
                    }
                    WebClient client = new WebClient();
                    // DownloadString blocks the ribbon until the families arrive. An unreachable
                    // server throws into the outer catch before dDFamille is touched.
                    String page1 = client.DownloadString(String.Format("{0}/getFamilleVariable.php?idType=" + idTypeDb + "&isDordalin=" + isDordalinDynamique, Globals.ThisAddIn.adresseRecupUpload));

                    try
                    {
                        
                        XDocument doc = XDocument.Parse(page1);
                        // Kept for fen_FormClosed, which re-reads the families of the current type.
                        listeFamille = doc;
                        var familles = from data in doc.Descendants("DATA")
                                                 select new Famille
                                                 {
                                                     id = (int)data.Element("id"),
                                                     libelle = (String)data.Element("libelle")
                                                 };

                        // Clearing the items also drops any "Alerteur" entry, which is why
                        // alerteurExiste was reset at the top.
                        dDFamille.Items.Clear();

                        RibbonDropDownItem item = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();
                        item.Label = " ";
                        // A negative id, which dDFamille_SelectionChanged skips.
                        item.Tag = new Famille { id = -1, libelle = " " };
                        dDFamille.Items.Add(item);
                        foreach (var t in familles)
                        {

                            RibbonDropDownItem item1 = Globals.Factory.GetRibbonFactory().CreateRibbonDropDownItem();


                            item1.Label = t.libelle;
                            item1.Tag = t;
                            dDFamille.Items.Add(item1);
                           

                        }
                        listFamille.Clear();
                        // familles runs again here, so listFamille holds separate Famille objects
                        // from the item tags. getFamilleEncour compares labels, so the two still
                        // agree.
                        listFamille.AddRange(familles);

                        // The alert requests need a template id, so a new document with idModele 0
                        // gets no "Alerteur" entry from here.
                        if (idModele > 0)
                        {
                            try
                            {
                                WebClientHelper helper = new WebClientHelper(string.Format("{0}/getAlerteurTextComp.php?idModele=" + idModele, Globals.ThisAddIn.adresseRecupUpload));
                                helper.DownloadComplete += new DownloadStringCompletedEventHandler(helper_DownloadCompleteAlerteur);
                                helper.Execute();

                                WebClientHelper helper1 = new WebClientHelper(string.Format("{0}/getAlerteurImageComp.php?idModele=" + idModele, Globals.ThisAddIn.adresseRecupUpload));
                                helper1.DownloadComplete += new DownloadStringCompletedEventHandler(helper_DownloadCompletePJ);
                                helper1.Execute();
                            }
                            catch (Exception err)
                            {
                                ExceptionHelper.displayMessageBox(err);
                            }
                        }
                    }
                    catch (Exception err)
                    {
                        ExceptionHelper.displayMessageBox(err, "Une erreur c'est produite");
                    }
                }
                else
                {
                    if (enrg == "" || enrg == " ")
                    {
                        dDFamille.Items.Clear();
                        dDVariables.Items.Clear();
                    }
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err, "chargement donnees");
            }
        }
        private void tbScript_Click(object sender, RibbonControlEventArgs e)
        {
            tbScript.Checked = false;
            fenScriptExterne f = new fenScriptExterne(idModele);
            f.Show();
        }
        private void tbAcceder_Click(object sender, RibbonControlEventArgs e)
        {
            tbAcceder.Checked = false;
            fenAdministrationGeneral fenTab = new fenAdministrationGeneral();
            fenTab.Show();
        }
        /// <summary>
        /// Finds the variables placed in the document by checking the bookmarks "&lt;code&gt;_1" to
        /// "&lt;code&gt;_5", then opens the alert form on them; when that form closes,
        /// fen_FormClosed refreshes the alert family. Example: a bookmark "CLIENT_3" selects the
        /// variable whose code is CLIENT. Names of the form "&lt;code&gt;___n" are not checked
        /// here.
        /// </summary>
        private void tbAlerteur_Click(object sender, RibbonControlEventArgs e)
        {
            tbAlerteur.Checked = false;
            List<VariableClass> tabVariableRech = new List<VariableClass>();
            List<VariableClass> listeRecherche = listAllVariable;
            if (isDordalinDynamique == "oui")
            {
                // In Dordalin mode the variables of the current section are searched instead;
                // listAllVariable itself is left as it is.
                listeRecherche = listAllVariableDordalinTemp;
            }
            foreach (VariableClass variableC in listeRecherche)
            {

                Boolean signet = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Exists(variableC.libelleVariable + "_1");
                Boolean signet_2 = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Exists(variableC.libelleVariable + "_2");
                Boolean signet_3 = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Exists(variableC.libelleVariable + "_3");
                Boolean signet_4 = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Exists(variableC.libelleVariable + "_4");
                Boolean signet_5 = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Exists(variableC.libelleVariable + "_5");
                if (signet || signet_2 || signet_3 || signet_4 || signet_5)
                {
                    if (!tabVariableRech.Contains(variableC))
                    {
                        tabVariableRech.Add(variableC);
                    }
                }
            }
            if (tabVariableRech.Count > 0)
            {
                BDD bdd = getTypeBdd(dDTypedebase.SelectedItem.Label);
                if (bdd != null)
                {
                    fenConditionAlphanum fichier = new fenConditionAlphanum(idModele, tabVariableRech, bdd);
                    fichier.FormClosed += new FormClosedEventHandler(fen_FormClosed);
                    fichier.Show();
                }
                else
                {
                    MessageBox.Show("Veuillez choisir un type de base de données");
                }
            }
            else
            {
                MessageBox.Show("Aucune variable sur le document");
            }

        }
        /// <summary>
        /// With a configured server, it clears families and variables, asks the server for a new
        /// template and enables the editing controls right away; idModele changes only when
        /// AddCompleteNewModele gets the reply. Without one, it opens fenParametrage.
        /// </summary>
        private void tbCreer_Click(object sender, RibbonControlEventArgs e)
        {
            tbCreer.Checked = false;
            Globals.ThisAddIn.nomModele = "";
            if (!Globals.ThisAddIn.adresseRecup.Contains("adresse"))
            {
                dDFamille.Items.Clear();
                dDVariables.Items.Clear();
                creeNouveauModele();
                tbEnregistrer.Enabled = true;
                tbAcceder.Enabled = true;
                tbAlerteur.Enabled = true;
                tbEnregistrer.Enabled = true;
                tbPJ.Enabled = true;
                tbScript.Enabled = true;
                tbTabCreer.Enabled = true;
                btnRechercher.Enabled = true;
                dDVariables.Enabled = true;
                dDTypedebase.Enabled = true;
                dDFamille.Enabled = true;
                editbRechercher.Enabled = true;
            }
            else
            {
                fenParametrage fen = new fenParametrage();
                fen.Show();
            }
        }
        /// <summary>
        /// Renvoi les tableaux contenus dans la Cell passé en paramétre
        /// </summary>
        /// <param name="cell">
        /// La cellule où l'on souhaite rechercher les tableaux
        /// </param>
        /// <returns></returns>
        private List<Table> findAllTablesInCell(Cell cell)
        {
            var tables = new List<Table>();

            // tables of current cell
            foreach (Table table in cell.Tables)
            {
                tables.Add(table);

                // Word's Cell is 1-based, hence the +1. A row with fewer cells than
                // table.Columns.Count, as after merging, makes Cell throw. There is no catch here,
                // so the exception goes up to the caller's per-cell catch.
                for (var rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
                {
                    for (var colIndex = 0; colIndex < table.Columns.Count; colIndex++)
                    {
                        if (table.Cell(rowIndex+1, colIndex+1).Tables.Count > 0)
                        {
                            var nestTables = findAllTablesInCell(table.Cell(rowIndex + 1, colIndex + 1));
                            tables.AddRange(nestTables);
                        }
                    }
                }
            }

            return tables;
        }
        /// <summary>
        /// Retourne les tableaux contenus dans le document actif
        /// </summary>
        /// <returns></returns>
        private List<Table> findAllTablesInActiveDocument()
        {
            // Document.Tables lists only the top-level tables; nested ones are reached by passing
            // each cell to findAllTablesInCell. Each top-level table is listed before the tables
            // nested in it.
            var tables = new List<Table>();

            // tables from all document
            foreach (Table table in Globals.ThisAddIn.Application.Documents.Application.ActiveDocument.Tables)
            {
                tables.Add(table);
                try
                {
                    // scan all cells for nested tables
                    for (var rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
                    {
                        for (var colIndex = 0; colIndex < table.Columns.Count; colIndex++)
                        {
                            if (table.Rows.Count >= rowIndex + 1)
                            {
                                try
                                {
                                    // Each cell has its own try, so a missing cell in a merged
                                    // table skips only that cell's nested tables.
                                    var c = table.Cell(rowIndex + 1, colIndex + 1);
                                    if (c != null)
                                    {
                                        var nestTables = findAllTablesInCell(c);
                                        tables.AddRange(nestTables);
                                    }
                                }
                                catch (Exception err)
                                {
                                }
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                }
            }

            return tables;
        }

        /// <summary>
        /// Collects the variables placed in the document, then routes the save. Documents that are
        /// not yet server templates go to fenConfirmationNouveauModele. "_brabevia" or "modeleTemp"
        /// documents are saved locally and go to fenConfirmationUpdateModele.
        /// </summary>
        private void tbEnregistrer_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                tbEnregistrer.Checked = false;
                List<VariableClass> tabVariableRech = new List<VariableClass>();
                List<VariableClass> listeRecherche = listAllVariable;
                if (isDordalinDynamique == "oui")
                {
                    listeRecherche = listAllVariableDordalinTemp;
                }
                foreach (VariableClass variableC in listeRecherche)
                {

                    Boolean signet = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Exists(variableC.libelleVariable + "_1");
                    Boolean signet_2 = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Exists(variableC.libelleVariable + "_2");
                    Boolean signet_3 = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Exists(variableC.libelleVariable + "_3");
                    Boolean signet_4 = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Exists(variableC.libelleVariable + "_4");
                    Boolean signet_5 = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.Exists(variableC.libelleVariable + "_5");
                    // Also counts the names used from the sixth insert on, "<code>___n"; for code
                    // "A", a bookmark "A___7" is enough.
                    var signetSuite = Globals.ThisAddIn.Application.ActiveDocument.Bookmarks.OfType<Bookmark>().Where(x => x.Name.StartsWith(variableC.libelleVariable + "___")).FirstOrDefault()!=null;
                    if (signet || signet_2 || signet_3 || signet_4 || signet_5 || signetSuite)
                    {
                        if (!tabVariableRech.Contains(variableC))
                        {
                            tabVariableRech.Add(variableC);
                        }
                    }
                }
                if (tabVariableRech.Count() > 0)
                {
                    if (!Globals.ThisAddIn.Application.ActiveDocument.Name.Contains("_brabevia") && !Globals.ThisAddIn.Application.ActiveDocument.Name.Contains("modeleTemp"))
                    {
                        if (tabVariableRech.Count() > 0)
                        {
                            List<String> listeEnreg = new List<String>();
                            // Builds one string per table: the cell texts joined by ";", with the
                            // header row skipped when the table has more than one row and Word's
                            // end-of-cell mark "\r\a" removed. Example: rows Nom|Qté, X|2 and Y|3
                            // give "X;2;Y;3", while a single row A|B gives "A;B". A table that
                            // fails midway keeps what was read so far.
                            foreach (Table table in findAllTablesInActiveDocument())
                            {
                                String enreg = "";
                                int compteur = 0;
                                try
                                {

                                    foreach (Row c in table.Rows)
                                    {
                                        if (table.Rows.Count > 1)
                                        {
                                            if (compteur++ == 0)
                                            {
                                                continue;
                                            }
                                        }
                                        foreach (var c1 in c.Cells)
                                        {
                                            if (!enreg.Equals(""))
                                            {
                                                enreg = enreg + ";";
                                            }

                                            enreg = enreg + ((Cell)c1).Range.Text.Replace("\r\a", "");
                                        }
                                    }
                                }
                                catch (Exception err)
                                {
                                }
                                listeEnreg.Add(enreg);
                            }
                            // A new document without a template id opens no form and shows no
                            // message.
                            if (idModele > 0)
                            {
                                fenConfirmationNouveauModele fen = new fenConfirmationNouveauModele(tabVariableRech, idModele, listeEnreg, id_section);
                                fen.Show();
                            }
                        }
                    }
                    else
                    {
                        List<String> listeEnreg = new List<String>();
                        foreach (Table table in findAllTablesInActiveDocument())
                        {
                            String enreg = "";
                            int compteur = 0;
                            try
                            {

                                foreach (Row c in table.Rows)
                                {
                                    if (table.Rows.Count > 1)
                                    {
                                        if (compteur++ == 0)
                                        {
                                            continue;
                                        }
                                    }
                                    foreach (var c1 in c.Cells)
                                    {
                                        if (!enreg.Equals(""))
                                        {
                                            enreg = enreg + ";";
                                        }

                                        enreg = enreg + ((Cell)c1).Range.Text.Replace("\r\a", "");
                                    }
                                }
                            }
                            catch (Exception err)
                            {
                            }
                            listeEnreg.Add(enreg);
                        }
                        if (Globals.ThisAddIn.Application.ActiveDocument.Name.Contains("_brabevia"))
                        {
                            // Example: "42_brabevia.doc" or "42_brabevia.docx" gives 42.
                            String nomModele = Globals.ThisAddIn.Application.ActiveDocument.Name.Replace("_brabevia", "").Replace(".docx", "").Replace(".doc", "");
                            try
                            {
                                // A name that is not a number after the replacements sets idModele
                                // to 0, and the update form then receives 0.
                                idModele = Convert.ToInt32(nomModele);
                            }
                            catch
                            {
                                idModele = 0;
                            }
                            // The folder is created when missing, so SaveAs has somewhere to
                            // write.
                            String mainDir = Config.dossierLocal;

                            if (!System.IO.Directory.Exists(mainDir))
                            {
                                System.IO.Directory.CreateDirectory(mainDir);
                            }
                            object fichier = Config.dossierLocal + "/modeleTemp.doc";
                            object missing = System.Reflection.Missing.Value;
                            try
                            {
                                // File.Delete does nothing when the file does not exist. Any other
                                // failure is shown, and the save still goes ahead.
                                File.Delete(Config.dossierLocal + "/modeleTemp.doc");
                            }
                            catch(Exception err)
                            {
                                ExceptionHelper.displayMessageBox(err);
                            }
                            object fileformat = WdSaveFormat.wdFormatDocument;

                            // After SaveAs, the active document is the copy
                            // C:/brabevia/modeleTemp.doc, not the one first opened.
                            Globals.ThisAddIn.Application.Documents.Application.ActiveDocument.SaveAs(ref fichier,
                                            ref fileformat, ref missing, ref missing,
                                            ref missing, ref missing,
                                            ref missing, ref missing,
                                            ref missing, ref missing,
                                            ref missing, ref missing,
                                            ref missing, ref missing,
                                            ref missing, ref missing);
                            Globals.ThisAddIn.Application.Documents.Application.ActiveDocument.Save();
                            // Taken after Save, so both files match the document as saved; the
                            // copy overwrites any earlier modeleTemp2.doc.
                            System.IO.File.Copy(Config.dossierLocal + "/modeleTemp.doc", Config.dossierLocal + "/modeleTemp2.doc", true);
                            fenConfirmationUpdateModele fenM = new fenConfirmationUpdateModele(tabVariableRech, idModele, listeEnreg, id_section);
                            fenM.Show();
                        }
                        else
                        {
                            // A "modeleTemp" document keeps the current idModele, since its name
                            // holds no id.
                            String mainDir = Config.dossierLocal;

                            if (!System.IO.Directory.Exists(mainDir))
                            {
                                System.IO.Directory.CreateDirectory(mainDir);
                            }
                            object fichier = Config.dossierLocal + "/modeleTemp.doc";
                            object missing = System.Reflection.Missing.Value;
                            try
                            {
                                File.Delete(Config.dossierLocal + "/modeleTemp.doc");
                            }
                            catch (Exception err)
                            {
                                ExceptionHelper.displayMessageBox(err);
                            }
                            object fileformat = WdSaveFormat.wdFormatDocument;

                            Globals.ThisAddIn.Application.Documents.Application.ActiveDocument.SaveAs(ref fichier,
                                            ref fileformat, ref missing, ref missing,
                                            ref missing, ref missing,
                                            ref missing, ref missing,
                                            ref missing, ref missing,
                                            ref missing, ref missing,
                                            ref missing, ref missing,
                                            ref missing, ref missing);
                            Globals.ThisAddIn.Application.Documents.Application.ActiveDocument.Save();
                            System.IO.File.Copy(Config.dossierLocal + "/modeleTemp.doc", Config.dossierLocal + "/modeleTemp2.doc", true);
                            fenConfirmationUpdateModele fenM = new fenConfirmationUpdateModele(tabVariableRech, idModele, listeEnreg, id_section);
                            fenM.Show();
                        }
                    }
                }
                else
                {
                    MessageBox.Show("Aucune variable détecté sur le document", "Erreur");
                }

            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }
        private void comboBox1_TextChanged_2(object sender, RibbonControlEventArgs e)
        {

        }
        /// <summary>
        /// Searching needs a type found in listBdd; empty or null text sends nothing.
        /// </summary>
        private void btnRechercher_Click(object sender, RibbonControlEventArgs e)
        {
            BDD bdd = getTypeBdd(dDTypedebase.SelectedItem.Label);
            if (bdd != null)
            {
                if (editbRechercher.Text != null && !editbRechercher.Text.Equals(""))
                {
                    ChargementVariableParCritere(editbRechercher.Text, bdd);
                }
            }
            else
            {
                MessageBox.Show("Veuillez sélectionner un type de base de données");
            }
        }
        /// <summary>
        /// Needs at least one table in the document, meaning Count + 1 above 1. The section rules
        /// are those of tbTabCreer_Click, after which fenModifTableau opens with the current table
        /// count plus one as its name.
        /// </summary>
        private void tbModifier_Click(object sender, RibbonControlEventArgs e)
        {
            tbModifier.Checked = false;
            nbTableau = Globals.ThisAddIn.Application.ActiveDocument.Tables.Count + 1;
            if (nbTableau > 1)
            {
                BDD bddE = getTypeBdd(dDTypedebase.SelectedItem.Label);
                if (bddE != null)
                {
                    if (isDordalinDynamique == "oui")
                    {
                        Famille fam = getFamilleEncour(this.dDFamille.SelectedItem.Label);
                        if (fam == null)
                        {
                            id_section = 0;
                        }
                        else if (Ribbon1.id_section != fam.id)
                        {
                            id_section = fam.id;
                            listAllVariableDordalin.Clear();
                            listAllVariableDordalin.AddRange(listAllVariableDordalinTemp);
                        }
                    }
                    else
                    {
                        id_section = 0;
                    }
                    if (bddE.libelle_type.ToLower().Contains("dordalin") && id_section<=0)
                    {
                        MessageBox.Show("Veuillez sélectionner une section");
                    }
                    else
                    {
                        fenModifTableau tableau = new fenModifTableau("Tableau" + nbTableau.ToString(), idModele, bddE, id_section);
                        tableau.Show();
                    }
                }
                else
                {
                    MessageBox.Show("Veuillez sélectionner un type de base de données");
                }
            }
            else
            {
                MessageBox.Show("Veuillez créer un tableau");
            }
        }
        /// <summary>
        /// Needs at least one table. fenSuppTableau receives the template and the type, but no
        /// section.
        /// </summary>
        private void tbSupprimer_Click(object sender, RibbonControlEventArgs e)
        {
            tbSupprimer.Checked = false;
            nbTableau = Globals.ThisAddIn.Application.ActiveDocument.Tables.Count + 1;
            nbTableau = Globals.ThisAddIn.Application.ActiveDocument.Tables.Count + 1;
            if (nbTableau > 1)
            {
                BDD bdd = getTypeBdd(dDTypedebase.SelectedItem.Label);
                if (bdd != null)
                {
                    fenSuppTableau tableau = new fenSuppTableau("Tableau" + nbTableau.ToString(), idModele, bdd);
                    tableau.Show();
                }
                else
                {
                    MessageBox.Show("Veuillez sélectionner un type de base de données");
                }
            }
            else
            {
                MessageBox.Show("Veuillez créer un tableau");
            }
        }
        private void editbRechercher_TextChanged(object sender, RibbonControlEventArgs e)
        {

        }
        private void editbRechercher_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                BDD bdd = getTypeBdd(dDTypedebase.SelectedItem.Label);
                if (bdd != null)
                {
                    if (editbRechercher.Text != null && !editbRechercher.Text.Equals(""))
                    {
                        ChargementVariableParCritere(editbRechercher.Text, bdd);
                    }
                }
                else
                {
                    MessageBox.Show("Veuillez sélectionner un type de base de données");
                }
            }
        }

        /// <summary>
        /// Switching company disables the editing controls, then reruns Ribbon1_Load with e null.
        /// That run skips rereading the config, but points every later request at the newly
        /// selected company and reloads types and variables.
        /// </summary>
        private void dDSociete_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            tbEnregistrer.Enabled = false;
            tbAcceder.Enabled = false;
            tbAlerteur.Enabled = false;
            tbEnregistrer.Enabled = false;
            tbPJ.Enabled = false;
            tbScript.Enabled = false;
            tbTabCreer.Enabled = false;
            btnRechercher.Enabled = false;
            dDVariables.Enabled = false;
            dDTypedebase.Enabled = false;
            dDFamille.Enabled = false;
            editbRechercher.Enabled = false;
            Ribbon1_Load(sender, null);
        }

        /// <summary>
        /// Inserts the chosen variable at the cursor: its code as text, inside a bookmark
        /// "&lt;code&gt;_n", n the first of 1 to 5 not in the document, then "&lt;code&gt;___n" from
        /// 6 on (the names tbEnregistrer_Click and tbAlerteur_Click look for). The cursor moves
        /// after it. The blank first item, whose code is "", inserts nothing.
        /// </summary>
        private void dDVariables_SelectionChanged(object sender, RibbonControlEventArgs e)
        {
            try
            {
                VariableClass variable = (VariableClass)dDVariables.SelectedItem.Tag;
                if (!variable.libelleVariable.Equals(""))
                {
                    Document doc = Globals.ThisAddIn.Application.ActiveDocument;
                    int n = 1;
                    // Gaps are reused: with only "CLIENT_2" present, n stops at 1 and "CLIENT_1"
                    // is added. With "CLIENT_1" to "CLIENT_5" all present, the name becomes
                    // "CLIENT___6".
                    while (doc.Bookmarks.Exists(variable.libelleVariable + (n <= 5 ? "_" : "___") + n))
                    {
                        n++;
                    }
                    Range range = doc.ActiveWindow.Selection.Range;
                    // Setting Text replaces whatever the selection covered, and the range then
                    // spans the new text, which becomes the bookmark.
                    range.Text = variable.libelleVariable;
                    object signet = range;
                    doc.Bookmarks.Add(variable.libelleVariable + (n <= 5 ? "_" : "___") + n, ref signet);
                    doc.ActiveWindow.Selection.SetRange(range.End, range.End);
                }
            }
            catch (Exception err)
            {
                ExceptionHelper.displayMessageBox(err);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the ribbon tab with five groups and wires each handler. Only tbCreer, tbOuvrir
        /// and dDSociete start enabled; the rest wait for tbCreer_Click, tbOuvrir_Click,
        /// tbTabCreer_Click or the type selection.
        /// </summary>
        private void InitializeComponent()
        {
            this.tab1 = this.Factory.CreateRibbonTab();
            this.grpModele = this.Factory.CreateRibbonGroup();
            this.tbCreer = this.Factory.CreateRibbonToggleButton();
            this.tbOuvrir = this.Factory.CreateRibbonToggleButton();
            this.tbEnregistrer = this.Factory.CreateRibbonToggleButton();
            this.grpTableau = this.Factory.CreateRibbonGroup();
            this.tbTabCreer = this.Factory.CreateRibbonToggleButton();
            this.tbModifier = this.Factory.CreateRibbonToggleButton();
            this.tbSupprimer = this.Factory.CreateRibbonToggleButton();
            this.grpOption = this.Factory.CreateRibbonGroup();
            this.tbAlerteur = this.Factory.CreateRibbonToggleButton();
            this.tbPJ = this.Factory.CreateRibbonToggleButton();
            this.tbScript = this.Factory.CreateRibbonToggleButton();
            this.grpVariables = this.Factory.CreateRibbonGroup();
            this.dDTypedebase = this.Factory.CreateRibbonDropDown();
            this.editbRechercher = this.Factory.CreateRibbonEditBox();
            this.dDFamille = this.Factory.CreateRibbonDropDown();
            this.dDVariables = this.Factory.CreateRibbonDropDown();
            this.btnRechercher = this.Factory.CreateRibbonButton();
            this.grpAdministration = this.Factory.CreateRibbonGroup();
            this.tbAcceder = this.Factory.CreateRibbonToggleButton();
            this.dDSociete = this.Factory.CreateRibbonDropDown();
            this.tab1.SuspendLayout();
            this.grpModele.SuspendLayout();
            this.grpTableau.SuspendLayout();
            this.grpOption.SuspendLayout();
            this.grpVariables.SuspendLayout();
            this.grpAdministration.SuspendLayout();
            // 
            // tab1
            // 
            this.tab1.ControlId.ControlIdType = RibbonControlIdType.Office;
            this.tab1.Groups.Add(this.grpModele);
            this.tab1.Groups.Add(this.grpTableau);
            this.tab1.Groups.Add(this.grpOption);
            this.tab1.Groups.Add(this.grpVariables);
            this.tab1.Groups.Add(this.grpAdministration);
            this.tab1.Label = "Sysazo";
            this.tab1.Name = "tab1";
            // 
            // grpModele
            // 
            this.grpModele.Items.Add(this.tbCreer);
            this.grpModele.Items.Add(this.tbOuvrir);
            this.grpModele.Items.Add(this.tbEnregistrer);
            this.grpModele.Label = "Modèle";
            this.grpModele.Name = "grpModele";
            // 
            // tbCreer
            // 
            this.tbCreer.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.tbCreer.Image = Properties.Resources.add;
            this.tbCreer.Label = "Créer";
            this.tbCreer.Name = "tbCreer";
            this.tbCreer.ShowImage = true;
            this.tbCreer.Click += new RibbonControlEventHandler(this.tbCreer_Click);
            // 
            // tbOuvrir
            // 
            this.tbOuvrir.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.tbOuvrir.Image = Properties.Resources.folder;
            this.tbOuvrir.Label = "Ouvrir";
            this.tbOuvrir.Name = "tbOuvrir";
            this.tbOuvrir.ShowImage = true;
            this.tbOuvrir.Click += new RibbonControlEventHandler(this.tbOuvrir_Click);
            // 
            // tbEnregistrer
            // 
            this.tbEnregistrer.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.tbEnregistrer.Enabled = false;
            this.tbEnregistrer.Image = Properties.Resources.disquette;
            this.tbEnregistrer.Label = "Enregistrer";
            this.tbEnregistrer.Name = "tbEnregistrer";
            this.tbEnregistrer.ShowImage = true;
            this.tbEnregistrer.Click += new RibbonControlEventHandler(this.tbEnregistrer_Click);
            // 
            // grpTableau
            // 
            this.grpTableau.Items.Add(this.tbTabCreer);
            this.grpTableau.Items.Add(this.tbModifier);
            this.grpTableau.Items.Add(this.tbSupprimer);
            this.grpTableau.Label = "Tableau";
            this.grpTableau.Name = "grpTableau";
            // 
            // tbTabCreer
            // 
            this.tbTabCreer.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.tbTabCreer.Enabled = false;
            this.tbTabCreer.Image = Properties.Resources.add;
            this.tbTabCreer.Label = "Créer";
            this.tbTabCreer.Name = "tbTabCreer";
            this.tbTabCreer.ShowImage = true;
            this.tbTabCreer.Click += new RibbonControlEventHandler(this.tbTabCreer_Click);
            // 
            // tbModifier
            // 
            this.tbModifier.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.tbModifier.Enabled = false;
            this.tbModifier.Image = Properties.Resources.pen;
            this.tbModifier.Label = "Modifier";
            this.tbModifier.Name = "tbModifier";
            this.tbModifier.ShowImage = true;
            this.tbModifier.Click += new RibbonControlEventHandler(this.tbModifier_Click);
            // 
            // tbSupprimer
            // 
            this.tbSupprimer.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.tbSupprimer.Enabled = false;
            this.tbSupprimer.Image = Properties.Resources.delete;
            this.tbSupprimer.Label = "Supprimer";
            this.tbSupprimer.Name = "tbSupprimer";
            this.tbSupprimer.ShowImage = true;
            this.tbSupprimer.Click += new RibbonControlEventHandler(this.tbSupprimer_Click);
            // 
            // grpOption
            // 
            this.grpOption.Items.Add(this.tbAlerteur);
            this.grpOption.Items.Add(this.tbPJ);
            this.grpOption.Items.Add(this.tbScript);
            this.grpOption.Label = "Option";
            this.grpOption.Name = "grpOption";
            // 
            // tbAlerteur
            // 
            this.tbAlerteur.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.tbAlerteur.Enabled = false;
            this.tbAlerteur.Image = Properties.Resources.th1;
            this.tbAlerteur.Label = "Alerteur";
            this.tbAlerteur.Name = "tbAlerteur";
            this.tbAlerteur.ShowImage = true;
            this.tbAlerteur.Click += new RibbonControlEventHandler(this.tbAlerteur_Click);
            // 
            // tbPJ
            // 
            this.tbPJ.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.tbPJ.Enabled = false;
            this.tbPJ.Image = Properties.Resources.trombone;
            this.tbPJ.Label = "PJ";
            this.tbPJ.Name = "tbPJ";
            this.tbPJ.ShowImage = true;
            this.tbPJ.Click += new RibbonControlEventHandler(this.tbPJ_Click);
            // 
            // tbScript
            // 
            this.tbScript.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.tbScript.Enabled = false;
            this.tbScript.Image = Properties.Resources.th;
            this.tbScript.Label = "Script";
            this.tbScript.Name = "tbScript";
            this.tbScript.ShowImage = true;
            this.tbScript.Click += new RibbonControlEventHandler(this.tbScript_Click);
            // 
            // grpVariables
            // 
            this.grpVariables.Items.Add(this.dDTypedebase);
            this.grpVariables.Items.Add(this.editbRechercher);
            this.grpVariables.Items.Add(this.dDFamille);
            this.grpVariables.Items.Add(this.dDVariables);
            this.grpVariables.Items.Add(this.btnRechercher);
            this.grpVariables.Label = "Variables";
            this.grpVariables.Name = "grpVariables";
            // 
            // dDTypedebase
            // 
            this.dDTypedebase.Enabled = false;
            this.dDTypedebase.Label = "Type de base";
            this.dDTypedebase.Name = "dDTypedebase";
            this.dDTypedebase.SizeString = "xxxxxxxxxxxxxxx";
            this.dDTypedebase.SelectionChanged += new RibbonControlEventHandler(this.dDTypedebase_SelectionChanged);
            // 
            // editbRechercher
            // 
            this.editbRechercher.Enabled = false;
            this.editbRechercher.Label = "Rechercher   ";
            this.editbRechercher.Name = "editbRechercher";
            this.editbRechercher.SizeString = "aaaaaaaaaaaaaaa";
            this.editbRechercher.Text = null;
            // 
            // dDFamille
            // 
            this.dDFamille.Enabled = false;
            this.dDFamille.Label = "Famille";
            this.dDFamille.Name = "dDFamille";
            this.dDFamille.SizeString = "xxxxxxxxxxxxxxx";
            this.dDFamille.SelectionChanged += new RibbonControlEventHandler(this.dDFamille_SelectionChanged);
            // 
            // dDVariables
            // 
            this.dDVariables.Enabled = false;
            this.dDVariables.Label = "Variables";
            this.dDVariables.Name = "dDVariables";
            this.dDVariables.SelectionChanged += new RibbonControlEventHandler(this.dDVariables_SelectionChanged);
            // 
            // btnRechercher
            // 
            this.btnRechercher.Enabled = false;
            this.btnRechercher.Image = Properties.Resources.refresh;
            this.btnRechercher.Label = " ";
            this.btnRechercher.Name = "btnRechercher";
            this.btnRechercher.ShowImage = true;
            this.btnRechercher.Click += new RibbonControlEventHandler(this.btnRechercher_Click);
            // 
            // grpAdministration
            // 
            this.grpAdministration.Items.Add(this.tbAcceder);
            this.grpAdministration.Items.Add(this.dDSociete);
            this.grpAdministration.Label = "Administration";
            this.grpAdministration.Name = "grpAdministration";
            // 
            // tbAcceder
            // 
            this.tbAcceder.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.tbAcceder.Enabled = false;
            this.tbAcceder.Image = Properties.Resources.admin;
            this.tbAcceder.Label = "Accèder";
            this.tbAcceder.Name = "tbAcceder";
            this.tbAcceder.ShowImage = true;
            this.tbAcceder.Click += new RibbonControlEventHandler(this.tbAcceder_Click);
            // 
            // dDSociete
            // 
            this.dDSociete.Label = "Société";
            this.dDSociete.Name = "dDSociete";
            this.dDSociete.SelectionChanged += new RibbonControlEventHandler(this.dDSociete_SelectionChanged);
            // 
            // Ribbon1
            // 
            this.Name = "Ribbon1";
            this.RibbonType = "Microsoft.Word.Document";
            this.Tabs.Add(this.tab1);
            this.Load += new RibbonUIEventHandler(this.Ribbon1_Load);
            this.tab1.ResumeLayout(false);
            this.tab1.PerformLayout();
            this.grpModele.ResumeLayout(false);
            this.grpModele.PerformLayout();
            this.grpTableau.ResumeLayout(false);
            this.grpTableau.PerformLayout();
            this.grpOption.ResumeLayout(false);
            this.grpOption.PerformLayout();
            this.grpVariables.ResumeLayout(false);
            this.grpVariables.PerformLayout();
            this.grpAdministration.ResumeLayout(false);
            this.grpAdministration.PerformLayout();
        }
    }
}
