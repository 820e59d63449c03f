// Server stand-in, continued: the endpoints that the table windows add (fenAjoutTableau, fenScriptExterne).
using System.Linq;

namespace TalmeVel.Serveur
{
    public partial class ServeurModule
    {
        /// <summary>A new table named idTableau whose columns are the codes of listSignet; with a
        /// cheminScript, a table built by that script.</summary>
        object ajoutLigneTableauModuleWordModele(Appel a)
        {
            int m;
            string[] codes = Codes(a["listSignet"]);
            if (!a.Int("idModele", out m) || codes.Length == 0 || a["idTableau"] == "") return "ERR";
            Rec t = NouveauTableau(m.ToString(), a["idTableau"]);
            MettreColonnes(t, codes);
            t["nbColonne"] = a.Int("nbColonne", codes.Length).ToString();
            t["cheminScript"] = a["cheminScript"];
            t["creer_par_script"] = a["cheminScript"] == "" ? "0" : "1";
            return t["id"];
        }

        object getScriptExterne(Appel a)
        {
            return Xml(T("script").Select(s => new Rec { { "id", s["id"] }, { "libelle", s["libelle"] }, { "description", s["description"] },
                { "lien", s["lien"] }, { "nom_script_systeme", s["nom_script_systeme"] }, { "isPHP", s.Int("isPHP", 0).ToString() },
                { "isWSDL", s.Int("isWSDL", 0).ToString() }, { "lienWSDL", s["lienWSDL"] }, { "methodeWSDL", s["methodeWSDL"] },
                { "id_table_externe", s.Int("id_table_externe", 0).ToString() } }),
                "id", "libelle", "description", "lien", "nom_script_systeme", "isPHP", "isWSDL", "lienWSDL", "methodeWSDL", "id_table_externe");
        }
    }
}
