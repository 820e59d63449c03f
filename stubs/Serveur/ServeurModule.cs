// Stand-in for the web server module: a small working replacement, for development and tests.
// HttpListener on http://127.0.0.1:<port>/modules/brabeviaImportModele/ ; data from donnees.xml
// (beside the assembly), changes kept in memory for the run. Lists answer
// <?xml ...?><ROOT><DATA>..</DATA></ROOT>; POSTs answer an id, "OK", or "ERR" (missing/invalid value).
// Variable rows (V) = id, code_modele, libelleTypeInfo, description, libelleChamp ("LABEL - FAMILY"),
// id_type_champ_modele, id_type_tableau, id_type_info ("" for Numerique fields, as fenModifTableau reads it).
// Endpoints (name: parameters -> reply):
//   addLiaisonModeleChampDoc.php: POST idModele, idChamp -> OK | ERR
//   ajoutNouveauModele.php: POST modele -> new template id | ERR
//   ajoutScriptExterne.php: POST libelle, description, lien, isWSDL, isPHP, lienWSDL, methodeWSDL -> id | ERR
//   deleteLigneTableauModuleWordModele.php: POST idModele -> OK (tables unlinked, kept for relinking) | ERR
//   deleteTableau.php: POST idModele, id -> OK | ERR
//   enregistrePJModele.php: POST idModele, cleDoc, libelle, numeroElement, condition_id, condition_image -> id | ERR
//   FileUpload.php: POST raw body, ?filename=K&append=0|1 -> OK | ERR
//   getAlerteurImageComp.php: idModele -> libelleSignetImage
//   getAlerteurTextComp.php: idModele -> libelleSignetTexteComp
//   getAllVariable.php: -> V (all)
//   getBDD.php: -> id, adresseIP, login, libelle, mdp, sageOuiNon, id_type, libelle_type
//   getChampsImbriqueAll.php: idType -> V (nested-table fields)
//   getChampsImbriqueCritereAll.php: idType, critere -> V (nested-table fields, label search)
//   getCondition.php: id (info type) -> id, libelleCondition
//   getFamilleVariable.php: idType, isDordalin -> id, libelle (families; sections of the Dordalin type)
//   getModelConditionAssociation.php: id (alert) -> taille, couleur, police, isItalic, isSouligne, isGras, val1, id_condition, mettrePJArticle
//   getModelDocDV.php: -> id, libelle (template types)
//   getModeleSelonType.php: cle (template type) -> id, description, libelle, isDefaut
//   getPj.php: id (attachment) -> stored file bytes | 404
//   getPJSurModele.php: cle (template), condition_id -> id, libelle, id_modele, dossier, nomfichierserveur, ordre
//   getTypeModelDoc.php: [idSection] -> id, libelle (all; with idSection: common ones + that section's)
//   getTypeTableau.php: id (data-source type), idsection -> id, libelle
//   getVariable.php: -> V (all)
//   getVariableGroupeTableauAll.php: idType -> V (table column fields)
//   getVariableGroupeTableauCritereAll.php: critere, idType, famille, idTabExakto -> V (column fields of a table type)
//   getVariableGroupeTableauOptionAll.php: idType -> V (optional column fields)
//   getVariableParCritere.php: critere, idType -> V (family variables, label search)
//   getVariableParType.php: idType, idTabExakto -> V (column fields of a table type)
//   getVarParFamilleAll.php: id (family/section), isDordalin -> V
//   getverifHasPJArticle.php: idModele -> mettrePJArticle, id_type_pj, libelle, id_type_modele, id_section
//   modele/<key>: GET -> stored file bytes (FileUpload key) | 404
//   recupColonneTableau.php: idModele, nomTab, [idsection] -> one row per column: ID, code, libelle, colonne,
//       sousTotalSur, colTypeOperation, typeInfo, hasImbrique, colImbrique, listeSignetImbrique,
//       orientationVertical, tabImbriqueOrientationVertical, id_type_tableau
//   recupInfoTableauScript.php: id (table), nomTab -> id, cheminScript
//   recupTableau.php: idModele -> id, nom_tableau, creer_par_script
//   suppLiaisonModeleChampDoc.php: POST idModele -> OK | ERR
//   updateLigneTableauModuleWordModele.php: POST idModele, idTableau, nbColonne, listSignet, sousTotalSur, id, operationType, operation -> table id | ERR
//   updateLigneTableauModuleWordModeleImb.php: same + listeSignetImbrique, colImbrique, orientationVertical -> table id | ERR
//   updateLigneTableauModuleWordModeleSelonSignet.php: POST idModele, idTableau (codes joined by ';') -> table id | OK | ERR
//   updateNomModele.php: POST idModele, nomModele, idType, idSection, hasTypeChange -> OK | ERR
//   updateNvelleRegleSurModele.php: POST idModele, idChamp, id, idCondition, val1, couleur, isCouleur, isGras, isSouligne, isItalic, taille, police, libelleVariable -> OK | ERR
//   updatePJModeleDown.php / updatePJModeleUp.php: POST idPJ, ordre, ordreAncien, idModele -> OK | ERR
//   updatePJNvelleRegleSurModele.php: POST id, listepj, signetAlerte -> OK | ERR
// Endpoints in the other partial files of this folder:
//   ajoutImageComplement.php (ServeurAlertes.cs): POST id (alert), libelleSignet, cleImage (FileUpload key) -> id | ERR;
//       the label is then listed by getAlerteurImageComp for the alert's template. Caller: fenImageComplement.button1_Click
//   ajoutTexteComplementaire.php (ServeurAlertes.cs): POST id (alert), libelleSignet, texte -> id | ERR; the label is then
//       listed by getAlerteurTextComp for the alert's template. Caller: fenTexteComplementaire.button1_Click
//   ajoutVariableAlerte.php (ServeurAlertes.cs): POST idModele, idVariable, libelle, description -> new alert id | ERR.
//       Callers: fenConditionAlphanum.buttonAjouter_Click, fenAutreCondition.button1_Click
//   getScriptSurCondition.php (ServeurAlertes.cs): id (alert) -> idScript. Caller: fenScriptExterneSurCondition
//   getVariableAlerte.php (ServeurAlertes.cs): idModele, idVariable -> id, libelleAlerte, descriptionAlerte, idModele,
//       idVariable, typeInfo, idTypeInfo, code_modele (classe/VariableAlerte). Caller: fenConditionAlphanum.getAlerte
//   updateScriptSurCondition.php (ServeurAlertes.cs): POST id (alert), idScript -> OK | ERR. Caller: fenScriptExterneSurCondition.button1_Click
//   ajoutDupplicationModele.php (ServeurDupplication.cs): POST idModele, nomModele, idType -> id of the copy | ERR;
//       copies the template's record, stored document, field and table links; caller fenDupplicationModele.button1_Click
//   ServeurPiecesJointes.cs:
//   deletePJModele.php: POST idPJ -> OK | ERR (the later attachments of its list move up) ; caller fenSupprimePJ
//   getTypePJ.php: -> id, libelle (attachment types) ; caller fenPieceJointe
//   updatePJArticleModele.php: POST idModele, mettrePJArticle (0|1), idTypePJ -> OK | ERR ; caller fenPieceJointe
//   script/historique.php: cle -> cle, libelle (the seeded PHP script) | ERR ; caller fenApercuResultat
//   ajoutLigneTableauModuleWordModele.php (ServeurTableaux.cs): POST idModele, idTableau (table name), nbColonne,
//       listSignet (codes ';'), [cheminScript] -> new table id | ERR; with cheminScript the table is built by that
//       script (creer_par_script 1). Callers: fenAjoutTableau.button1_Click, fenScriptExterne.button1_Click
//   getScriptExterne.php (ServeurTableaux.cs): -> id, libelle, description, lien, nom_script_systeme, isPHP, isWSDL,
//       lienWSDL, methodeWSDL, id_table_externe (classe/Script). Callers: fenScriptExterne, fenScriptExterneSurCondition
// An endpoint is a method "object <name>(Appel a)" of this class (name = the .php path without ".php", '/' as '_'),
// returning a string (XML or text), a byte[] (file) or null (404).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Xml.Linq;

namespace TalmeVel.Serveur
{
    /// <summary>A stored record: field name -> value ("" when absent).</summary>
    public class Rec : Dictionary<string, string>
    {
        public new string this[string k]
        {
            get { string v; return TryGetValue(k, out v) && v != null ? v : ""; }
            set { base[k] = value; }
        }
        public int Int(string k, int defaut = -1) { int i; return int.TryParse(this[k], out i) ? i : defaut; }
    }

    /// <summary>One request: its query and form values, and its raw body.</summary>
    public class Appel
    {
        public NameValueCollection P;
        public byte[] Corps;
        public string this[string k] { get { return (P[k] ?? "").Trim(); } }
        public int Int(string k, int defaut = -1) { int i; return int.TryParse(this[k], out i) ? i : defaut; }
        public bool Int(string k, out int v) { return int.TryParse(this[k], out v); }
    }

    public partial class ServeurModule
    {
        public const string Base = "/modules/brabeviaImportModele/";
        static readonly Dictionary<int, ServeurModule> actifs = new Dictionary<int, ServeurModule>();
        readonly object verrou = new object();
        readonly Dictionary<string, List<Rec>> tables = new Dictionary<string, List<Rec>>();
        readonly Dictionary<string, byte[]> fichiers = new Dictionary<string, byte[]>();
        int dernierIdColonne;
        HttpListener ecoute;
        public int Port { get; private set; }

        public static void Main(string[] args)
        {
            Demarrer(int.Parse(args[0]));
            Console.WriteLine("Serveur: http://127.0.0.1:" + args[0] + Base);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Starts the server on this port, or returns the one already running there.</summary>
        public static ServeurModule Demarrer(int port)
        {
            lock (actifs)
            {
                ServeurModule s;
                if (actifs.TryGetValue(port, out s)) return s;
                s = new ServeurModule(port, Path.Combine(Path.GetDirectoryName(new Uri(typeof(ServeurModule).Assembly.CodeBase).LocalPath), "donnees.xml"));
                actifs[port] = s;
                return s;
            }
        }

        ServeurModule(int port, string fichierDonnees)
        {
            Port = port;
            // Under Mono, HttpUtility's default encoder reads the web configuration, which replaces the
            // process's configuration system: an add-in run in the same process (the tests) would lose
            // its App.config. The plain encoder reads nothing.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
            if (File.Exists(fichierDonnees))
                foreach (var e in XDocument.Load(fichierDonnees).Root.Elements())
                {
                    var r = new Rec();
                    foreach (var at in e.Attributes()) r[at.Name.LocalName] = at.Value;
                    T(e.Name.LocalName).Add(r);
                }
            ecoute = new HttpListener();
            ecoute.Prefixes.Add("http://127.0.0.1:" + port + "/");
            ecoute.Start();
            new Thread(Boucle) { IsBackground = true }.Start();
        }

        public void Arreter()
        {
            lock (actifs) { if (actifs.ContainsKey(Port) && actifs[Port] == this) actifs.Remove(Port); }
            try { ecoute.Stop(); ecoute.Close(); } catch { }
        }

        void Boucle()
        {
            while (ecoute.IsListening)
            {
                HttpListenerContext c;
                try { c = ecoute.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Servir(c));
            }
        }

        void Servir(HttpListenerContext c)
        {
            int code = 200;
            object rep;
            try
            {
                string brut = c.Request.RawUrl;
                int q = brut.IndexOf('?');
                string chemin = Uri.UnescapeDataString(q < 0 ? brut : brut.Substring(0, q));
                var a = new Appel { P = HttpUtility.ParseQueryString(q < 0 ? "" : brut.Substring(q + 1), Encoding.UTF8) };
                var ms = new MemoryStream();
                if (c.Request.HasEntityBody) c.Request.InputStream.CopyTo(ms);
                a.Corps = ms.ToArray();
                if (c.Request.HttpMethod == "POST" && !chemin.EndsWith("/FileUpload.php"))
                    a.P.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(a.Corps), Encoding.UTF8));
                rep = null;
                if (chemin.StartsWith(Base))
                {
                    string nom = chemin.Substring(Base.Length);
                    MethodInfo m = nom.EndsWith(".php") ? GetType().GetMethod(nom.Substring(0, nom.Length - 4).Replace('/', '_'),
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(Appel) }, null) : null;
                    lock (verrou)
                    {
                        if (nom.StartsWith("modele/")) rep = Fichier(nom.Substring(7));
                        else if (m != null && m.ReturnType == typeof(object)) rep = m.Invoke(this, new object[] { a });
                    }
                }
                if (rep == null) { code = 404; rep = "Not found"; }
            }
            catch (Exception e) { code = 500; rep = (e.InnerException ?? e).Message; }
            try
            {
                var s = rep as string;
                byte[] octets = s != null ? new UTF8Encoding(false).GetBytes(s) : (byte[])rep;
                c.Response.StatusCode = code;
                c.Response.ContentType = s == null ? "application/octet-stream"
                    : s.StartsWith("<?xml") ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
                c.Response.ContentLength64 = octets.Length;
                c.Response.OutputStream.Write(octets, 0, octets.Length);
                c.Response.Close();
            }
            catch { }
        }

        // ---- helpers ----
        protected List<Rec> T(string nom)
        {
            List<Rec> l;
            if (!tables.TryGetValue(nom, out l)) tables[nom] = l = new List<Rec>();
            return l;
        }
        protected int NouvelId(string nom) { return T(nom).Select(r => r.Int("id", 0)).DefaultIfEmpty(0).Max() + 1; }
        protected Rec Un(string nom, string id) { return T(nom).FirstOrDefault(r => r["id"] == id); }
        protected byte[] Fichier(string cle) { byte[] b; return fichiers.TryGetValue(cle, out b) ? b : null; }
        protected static bool Contient(string s, string critere) { return s.IndexOf(critere, StringComparison.OrdinalIgnoreCase) >= 0; }
        protected static string[] Codes(string liste) { return liste.Split(';').Select(x => x.Trim()).Where(x => x != "").ToArray(); }

        protected static string Xml(IEnumerable<Rec> lignes, params string[] champs)
        {
            var root = new XElement("ROOT", lignes.Select(r => new XElement("DATA", champs.Select(ch => new XElement(ch, r[ch])))));
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + root.ToString(SaveOptions.DisableFormatting);
        }

        static readonly string[] ChampsVar = { "id", "code_modele", "libelleTypeInfo", "description", "libelleChamp",
            "id_type_champ_modele", "id_type_tableau", "id_type_info" };

        /// <summary>A stored variable as the client reads it.</summary>
        protected Rec Var(Rec v)
        {
            Rec groupe = v.Int("tableau") > 0 ? Un("typetableau", v["tableau"]) : Un("famille", v["famille"]);
            string ti = Un("typeinfo", v["typeInfo"])?["libelle"] ?? "";
            return new Rec {
                { "id", v["id"] }, { "code_modele", v["code"] }, { "libelleTypeInfo", ti }, { "description", v["description"] },
                { "libelleChamp", v["libelle"] + " - " + (groupe != null ? groupe["libelle"] : v["groupe"]) },
                { "id_type_champ_modele", v["champ"] == "" ? "1" : v["champ"] },
                { "id_type_tableau", v.Int("tableau", 0).ToString() },
                { "id_type_info", ti == "Numerique" ? "" : v["typeInfo"] } };
        }
        protected string Vars(Func<Rec, bool> filtre) { return Xml(T("variable").Where(filtre).Select(Var), ChampsVar); }

        // ---- data sources, families, variables ----
        object getBDD(Appel a) { return Xml(T("bdd"), "id", "adresseIP", "login", "libelle", "mdp", "sageOuiNon", "id_type", "libelle_type"); }
        object getFamilleVariable(Appel a) { return Xml(T("famille").Where(f => f["idType"] == a["idType"]), "id", "libelle"); }
        object getAllVariable(Appel a) { return Vars(v => true); }
        object getVariable(Appel a) { return Vars(v => true); }
        object getVarParFamilleAll(Appel a) { return Vars(v => v["famille"] == a["id"]); }
        object getVariableParCritere(Appel a)
        {
            return Vars(v => v.Int("famille") > 0 && v["type"] == a["idType"] && Contient(v["libelle"], a["critere"]));
        }
        object getVariableGroupeTableauAll(Appel a) { return Vars(v => v.Int("tableau") > 0 && v["type"] == a["idType"]); }
        object getVariableGroupeTableauCritereAll(Appel a)
        {
            int t = a.Int("famille") > 0 ? a.Int("famille") : a.Int("idTabExakto");
            return Vars(v => v.Int("tableau") > 0 && v["type"] == a["idType"] && (t <= 0 || v.Int("tableau") == t) && Contient(v["libelle"], a["critere"]));
        }
        object getVariableParType(Appel a)
        {
            int t = a.Int("idType") > 0 ? a.Int("idType") : a.Int("idTabExakto");
            return Vars(v => v.Int("tableau") > 0 && v.Int("tableau") == t);
        }
        object getVariableGroupeTableauOptionAll(Appel a) { return Vars(v => v["option"] == "1" && v["type"] == a["idType"]); }
        object getChampsImbriqueAll(Appel a) { return Vars(v => v["imbrique"] == "1" && v["type"] == a["idType"]); }
        object getChampsImbriqueCritereAll(Appel a)
        {
            return Vars(v => v["imbrique"] == "1" && v["type"] == a["idType"] && Contient(v["libelle"], a["critere"]));
        }
        object getTypeTableau(Appel a)
        {
            int s = a.Int("idsection");
            return Xml(T("typetableau").Where(t => t["idType"] == a["id"] && (s <= 0 || t.Int("section", 0) == 0 || t.Int("section") == s)), "id", "libelle");
        }

        // ---- templates ----
        object getTypeModelDoc(Appel a)
        {
            int s = a.Int("idSection", 0);
            return Xml(T("typemodele").Where(t => a.P["idSection"] == null || t.Int("section", 0) == 0 || t.Int("section") == s), "id", "libelle");
        }
        object getModelDocDV(Appel a) { return Xml(T("typemodele"), "id", "libelle"); }
        object getModeleSelonType(Appel a) { return Xml(T("modele").Where(m => m["id_type_modele"] == a["cle"]), "id", "description", "libelle", "isDefaut"); }
        object getverifHasPJArticle(Appel a)
        {
            return Xml(T("modele").Where(m => m["id"] == a["idModele"]), "mettrePJArticle", "id_type_pj", "libelle", "id_type_modele", "id_section");
        }
        object ajoutNouveauModele(Appel a)
        {
            if (a["modele"] == "") return "ERR";
            var m = new Rec { { "id", NouvelId("modele").ToString() }, { "libelle", "" }, { "description", "" }, { "id_type_modele", "0" },
                { "id_section", "0" }, { "isDefaut", "0" }, { "mettrePJArticle", "0" }, { "id_type_pj", "0" } };
            T("modele").Add(m);
            return m["id"];
        }
        object updateNomModele(Appel a)
        {
            Rec m = Un("modele", a["idModele"]);
            if (m == null) return "ERR";
            m["libelle"] = a["nomModele"];
            m["id_type_modele"] = a.Int("idType", 0).ToString();
            m["id_section"] = a.Int("idSection", 0).ToString();
            return "OK";
        }
        object FileUpload(Appel a)
        {
            string k = a["filename"];
            if (k == "") return "ERR";
            byte[] vieux = Fichier(k);
            fichiers[k] = a["append"] == "1" && vieux != null ? vieux.Concat(a.Corps).ToArray() : a.Corps;
            return "OK";
        }

        // ---- field links ----
        object suppLiaisonModeleChampDoc(Appel a)
        {
            int m;
            if (!a.Int("idModele", out m)) return "ERR";
            T("liaison").RemoveAll(l => l.Int("idModele") == m);
            return "OK";
        }
        object addLiaisonModeleChampDoc(Appel a)
        {
            int m, c;
            if (!a.Int("idModele", out m) || !a.Int("idChamp", out c)) return "ERR";
            if (!T("liaison").Any(l => l.Int("idModele") == m && l.Int("idChamp") == c))
                T("liaison").Add(new Rec { { "idModele", m.ToString() }, { "idChamp", c.ToString() } });
            return "OK";
        }

        // ---- tables of a template ----
        // A table: id, idModele, nom_tableau, creer_par_script, cheminScript, colonnes (codes ';'), ids (column ids ';'),
        // sousTotalSur, colTypeOperation, operation, nbColonne, hasImbrique, colImbrique, listeSignetImbrique, orientationVertical,
        // lie ("0" = unlinked by the save's first step, waiting to be relinked; such a table is not listed).
        protected IEnumerable<Rec> Tableaux(string idModele, bool lie = true)
        {
            return T("tableau").Where(t => t["idModele"] == idModele && (t["lie"] != "0") == lie);
        }

        protected Rec NouveauTableau(string idModele, string nom)
        {
            var t = new Rec { { "id", NouvelId("tableau").ToString() }, { "idModele", idModele }, { "nom_tableau", nom },
                { "creer_par_script", "0" }, { "cheminScript", "" }, { "colonnes", "" }, { "ids", "" }, { "sousTotalSur", "id" },
                { "colTypeOperation", "" }, { "operation", "" }, { "nbColonne", "0" }, { "hasImbrique", "0" }, { "colImbrique", "" },
                { "listeSignetImbrique", "" }, { "orientationVertical", "0" } };
            T("tableau").Add(t);
            return t;
        }

        /// <summary>Sets the column codes, keeping the column id of a code already there.</summary>
        protected void MettreColonnes(Rec t, string[] codes)
        {
            string[] anciens = Codes(t["colonnes"]), ids = Codes(t["ids"]);
            t["ids"] = string.Join(";", codes.Select(c =>
            {
                int i = Array.IndexOf(anciens, c);
                return i >= 0 && i < ids.Length ? ids[i] : (++dernierIdColonne + 1000).ToString();
            }));
            t["colonnes"] = string.Join(";", codes);
        }

        object recupTableau(Appel a) { return Xml(Tableaux(a["idModele"]).OrderBy(t => t.Int("id")), "id", "nom_tableau", "creer_par_script"); }
        object recupInfoTableauScript(Appel a) { return Xml(T("tableau").Where(t => t["id"] == a["id"]), "id", "cheminScript"); }
        object recupColonneTableau(Appel a)
        {
            Rec t = Tableaux(a["idModele"]).FirstOrDefault(x => x["nom_tableau"].Trim() == a["nomTab"]);
            var lignes = new List<Rec>();
            if (t != null)
            {
                string[] codes = Codes(t["colonnes"]), ids = Codes(t["ids"]);
                var vars = codes.Select(c => T("variable").FirstOrDefault(v => v["code"] == c)).ToArray();
                var typeTab = vars.FirstOrDefault(v => v != null && v.Int("tableau") > 0);
                for (int i = 0; i < codes.Length; i++)
                {
                    Rec v = vars[i] != null ? Var(vars[i]) : null;
                    lignes.Add(new Rec {
                        { "ID", i < ids.Length ? ids[i] : "0" }, { "code", codes[i] }, { "libelle", v != null ? v["libelleChamp"] : codes[i] },
                        { "colonne", t["colonnes"] }, { "sousTotalSur", t["sousTotalSur"] }, { "colTypeOperation", t["colTypeOperation"] },
                        { "typeInfo", v != null && v["libelleTypeInfo"] == "Numerique" ? "Numerique" : "AlphaNumerique" },
                        { "hasImbrique", t.Int("hasImbrique", 0).ToString() }, { "colImbrique", t["colImbrique"] },
                        { "listeSignetImbrique", t["listeSignetImbrique"] }, { "orientationVertical", t["orientationVertical"] },
                        { "tabImbriqueOrientationVertical", t.Int("orientationVertical", 0).ToString() },
                        { "id_type_tableau", typeTab != null ? typeTab["tableau"] : "0" } });
                }
            }
            return Xml(lignes, "ID", "hasImbrique", "code", "colImbrique", "libelle", "colonne", "sousTotalSur", "colTypeOperation",
                "typeInfo", "listeSignetImbrique", "orientationVertical", "tabImbriqueOrientationVertical", "id_type_tableau");
        }

        object updateLigneTableauModuleWordModele(Appel a) { return MajTableau(a, false); }
        object updateLigneTableauModuleWordModeleImb(Appel a) { return MajTableau(a, true); }
        string MajTableau(Appel a, bool imb)
        {
            int m;
            string[] codes = Codes(a["listSignet"]);
            if (!a.Int("idModele", out m) || codes.Length == 0) return "ERR";
            string idm = m.ToString();
            Rec t = (a["id"] != "" ? Tableaux(idm).FirstOrDefault(x => Codes(x["ids"]).Contains(a["id"])) : null)
                ?? Tableaux(idm).FirstOrDefault(x => string.Equals(x["nom_tableau"], a["idTableau"], StringComparison.OrdinalIgnoreCase))
                ?? NouveauTableau(idm, a["idTableau"]);
            MettreColonnes(t, codes);
            t["nbColonne"] = a.Int("nbColonne", codes.Length).ToString();
            t["sousTotalSur"] = a["sousTotalSur"] == "" ? "id" : a["sousTotalSur"];
            t["colTypeOperation"] = a["operationType"];
            t["operation"] = a["operation"];
            t["hasImbrique"] = imb ? "1" : "0";
            t["listeSignetImbrique"] = imb ? a["listeSignetImbrique"] : "";
            t["colImbrique"] = imb ? a["colImbrique"] : "";
            t["orientationVertical"] = imb ? a.Int("orientationVertical", 0).ToString() : "0";
            return t["id"];
        }

        object deleteTableau(Appel a)
        {
            Rec t = Tableaux(a["idModele"]).FirstOrDefault(x => x["id"] == a["id"]);
            if (t == null) return "ERR";
            T("tableau").Remove(t);
            return "OK";
        }

        /// <summary>Save step 1: unlinks the template's tables; step 3 relinks them by their codes.</summary>
        object deleteLigneTableauModuleWordModele(Appel a)
        {
            int m;
            if (!a.Int("idModele", out m)) return "ERR";
            foreach (var t in Tableaux(m.ToString()).ToList()) t["lie"] = "0";
            return "OK";
        }

        /// <summary>Relinks the unlinked table sharing most codes with this Word table, else creates one
        /// when a code is a known field; a table with no known code is ignored.</summary>
        object updateLigneTableauModuleWordModeleSelonSignet(Appel a)
        {
            int m;
            if (!a.Int("idModele", out m)) return "ERR";
            string idm = m.ToString();
            string[] codes = Codes(a["idTableau"]);
            Rec t = Tableaux(idm, false).OrderByDescending(x => Codes(x["colonnes"]).Count(codes.Contains)).FirstOrDefault();
            if (t != null && Codes(t["colonnes"]).Any(codes.Contains))
            {
                t["lie"] = "1";
                return t["id"];
            }
            if (!codes.Any(c => T("variable").Any(v => v["code"] == c))) return "OK";
            int n = Tableaux(idm).Count() + 1;
            while (T("tableau").Any(x => x["idModele"] == idm && x["nom_tableau"] == "tableau" + n)) n++;
            t = NouveauTableau(idm, "tableau" + n);
            MettreColonnes(t, codes);
            t["nbColonne"] = codes.Length.ToString();
            return t["id"];
        }

        // ---- alerts, conditions, attachments ----
        object getCondition(Appel a) { return Xml(T("condition").Where(c => c["typeInfo"] == a["id"]), "id", "libelleCondition"); }
        object getModelConditionAssociation(Appel a)
        {
            return Xml(T("regle").Where(r => r["alerte"] == a["id"]), "taille", "couleur", "police", "isItalic", "isSouligne", "isGras",
                "val1", "id_condition", "mettrePJArticle");
        }
        object updateNvelleRegleSurModele(Appel a)
        {
            int c;
            if (a["id"] == "" || !a.Int("idCondition", out c)) return "ERR";
            Rec r = T("regle").FirstOrDefault(x => x["alerte"] == a["id"]);
            if (r == null) T("regle").Add(r = new Rec { { "id", NouvelId("regle").ToString() }, { "alerte", a["id"] }, { "mettrePJArticle", "0" } });
            Func<string, string> b = k => a[k] == "1" || a[k].ToLower() == "true" ? "1" : "0";
            r["idModele"] = a["idModele"]; r["idChamp"] = a["idChamp"]; r["id_condition"] = c.ToString(); r["val1"] = a["val1"];
            r["couleur"] = a["couleur"]; r["isCouleur"] = b("isCouleur"); r["isGras"] = b("isGras"); r["isSouligne"] = b("isSouligne");
            r["isItalic"] = b("isItalic"); r["taille"] = a.Int("taille", 11).ToString(); r["police"] = a["police"];
            r["libelleVariable"] = a["libelleVariable"];
            return "OK";
        }
        object updatePJNvelleRegleSurModele(Appel a)
        {
            if (a["id"] == "") return "ERR";
            Rec r = T("pjregle").FirstOrDefault(x => x["alerte"] == a["id"]);
            if (r == null) T("pjregle").Add(r = new Rec { { "id", NouvelId("pjregle").ToString() }, { "alerte", a["id"] } });
            r["listepj"] = a["listepj"]; r["signetAlerte"] = a["signetAlerte"];
            return "OK";
        }
        object getAlerteurTextComp(Appel a) { return Xml(T("textecomp").Where(x => x["idModele"] == a["idModele"]), "libelleSignetTexteComp"); }
        object getAlerteurImageComp(Appel a) { return Xml(T("imagecomp").Where(x => x["idModele"] == a["idModele"]), "libelleSignetImage"); }

        object getPJSurModele(Appel a)
        {
            return Xml(T("pj").Where(p => p["id_modele"] == a["cle"] && p["condition_id"] == a["condition_id"]).OrderBy(p => p.Int("ordre")),
                "id", "libelle", "id_modele", "dossier", "nomfichierserveur", "ordre");
        }
        object enregistrePJModele(Appel a)
        {
            int m;
            if (!a.Int("idModele", out m) || a["cleDoc"] == "") return "ERR";
            var p = new Rec { { "id", NouvelId("pj").ToString() }, { "id_modele", m.ToString() }, { "condition_id", a["condition_id"] },
                { "condition_image", a["condition_image"] }, { "libelle", a["libelle"] }, { "dossier", "pj" }, { "nomfichierserveur", a["cleDoc"] },
                { "ordre", a.Int("numeroElement", T("pj").Count(x => x["id_modele"] == m.ToString() && x["condition_id"] == a["condition_id"]) + 1).ToString() } };
            T("pj").Add(p);
            return p["id"];
        }
        object getPj(Appel a) { Rec p = Un("pj", a["id"]); return p == null ? null : Fichier(p["nomfichierserveur"]); }
        object updatePJModeleUp(Appel a) { return DeplacerPJ(a); }
        object updatePJModeleDown(Appel a) { return DeplacerPJ(a); }
        string DeplacerPJ(Appel a)
        {
            Rec p = Un("pj", a["idPJ"]);
            int ordre;
            if (p == null || !a.Int("ordre", out ordre)) return "ERR";
            string ancien = a["ordreAncien"] == "" ? p["ordre"] : a["ordreAncien"];
            foreach (var x in T("pj").Where(x => x != p && x["id_modele"] == p["id_modele"] && x["condition_id"] == p["condition_id"] && x.Int("ordre") == ordre))
                x["ordre"] = ancien;
            p["ordre"] = ordre.ToString();
            return "OK";
        }

        // ---- external scripts ----
        object ajoutScriptExterne(Appel a)
        {
            if (a["libelle"] == "" || a["lien"] == "") return "ERR";
            var s = new Rec { { "id", NouvelId("script").ToString() } };
            foreach (var k in new[] { "libelle", "description", "lien", "lienWSDL", "methodeWSDL" }) s[k] = a[k];
            s["isWSDL"] = a.Int("isWSDL", 0).ToString();
            s["isPHP"] = a.Int("isPHP", 0).ToString();
            T("script").Add(s);
            return s["id"];
        }
    }
}
