// Stand-in for the web server module, continued (see ServeurModule.cs): the endpoint that
// fenDupplicationModele adds.
using System.Linq;

namespace TalmeVel.Serveur
{
    public partial class ServeurModule
    {
        /// <summary>Copies a template (record, stored document, field and table links) under a new name and type.</summary>
        object ajoutDupplicationModele(Appel a)
        {
            Rec m = Un("modele", a["idModele"]);
            int type;
            if (m == null || a["nomModele"] == "" || !a.Int("idType", out type)) return "ERR";
            var copie = new Rec();
            foreach (var k in m) copie[k.Key] = k.Value;
            copie["id"] = NouvelId("modele").ToString();
            copie["libelle"] = a["nomModele"];
            copie["id_type_modele"] = type.ToString();
            T("modele").Add(copie);
            byte[] document = Fichier(m["id"] + "_brabevia.doc");
            if (document != null) fichiers[copie["id"] + "_brabevia.doc"] = document;
            foreach (Rec l in T("liaison").Where(l => l["idModele"] == m["id"]).ToList())
                T("liaison").Add(new Rec { { "idModele", copie["id"] }, { "idChamp", l["idChamp"] } });
            foreach (Rec t in Tableaux(m["id"]).ToList())
            {
                var ct = new Rec();
                foreach (var k in t) ct[k.Key] = k.Value;
                ct["id"] = NouvelId("tableau").ToString();
                ct["idModele"] = copie["id"];
                ct["colonnes"] = ct["ids"] = "";
                MettreColonnes(ct, Codes(t["colonnes"]));
                T("tableau").Add(ct);
            }
            return copie["id"];
        }
    }
}
