// Stand-in for the web server module (continued): the endpoints of the template attachment window
// (fenPieceJointe), of the attachment delete window (fenSupprimePJ) and the seeded PHP script
// script/historique.php that fenApercuResultat can call. Listed in ServeurModule.cs's header.
using System.Linq;

namespace TalmeVel.Serveur
{
    public partial class ServeurModule
    {
        object getTypePJ(Appel a) { return Xml(T("typepj"), "id", "libelle"); }

        /// <summary>Sets a template's "articles' attachments" option, read back by getverifHasPJArticle.</summary>
        object updatePJArticleModele(Appel a)
        {
            Rec m = Un("modele", a["idModele"]);
            int mettre, type;
            if (m == null || !a.Int("mettrePJArticle", out mettre) || !a.Int("idTypePJ", out type)
                || (mettre > 0 && Un("typepj", type.ToString()) == null)) return "ERR";
            m["mettrePJArticle"] = mettre.ToString();
            m["id_type_pj"] = type.ToString();
            return "OK";
        }

        /// <summary>Deletes an attachment and its file; the later ones of its list move up one place.</summary>
        object deletePJModele(Appel a)
        {
            Rec p = Un("pj", a["idPJ"]);
            if (p == null) return "ERR";
            T("pj").Remove(p);
            fichiers.Remove(p["nomfichierserveur"]);
            foreach (var x in T("pj").Where(x => x["id_modele"] == p["id_modele"] && x["condition_id"] == p["condition_id"] && x.Int("ordre") > p.Int("ordre")))
                x["ordre"] = (x.Int("ordre") - 1).ToString();
            return "OK";
        }

        /// <summary>The seeded PHP script "Historique client": answers for the client key given as cle.</summary>
        object script_historique(Appel a)
        {
            if (a["cle"] == "") return "ERR";
            return Xml(new[] { new Rec { { "cle", a["cle"] }, { "libelle", "Historique du client " + a["cle"].ToUpperInvariant() } } }, "cle", "libelle");
        }
    }
}
