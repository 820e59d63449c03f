// Stand-in for the web server module (continued): the endpoints that the alert windows add,
// listed in the header of ServeurModule.cs.
// An alert (table "alerte"): id, idModele, idVariable, libelleAlerte, descriptionAlerte, idScript.
using System.Linq;

namespace TalmeVel.Serveur
{
    public partial class ServeurModule
    {
        /// <summary>The alerts of one variable on one template, with the variable's info type and code.</summary>
        object getVariableAlerte(Appel a)
        {
            return Xml(T("alerte").Where(x => x["idModele"] == a["idModele"] && x["idVariable"] == a["idVariable"]).Select(x =>
            {
                Rec v = Un("variable", x["idVariable"]) ?? new Rec();
                return new Rec { { "id", x["id"] }, { "libelleAlerte", x["libelleAlerte"] }, { "descriptionAlerte", x["descriptionAlerte"] },
                    { "idModele", x["idModele"] }, { "idVariable", x["idVariable"] }, { "typeInfo", Un("typeinfo", v["typeInfo"])?["libelle"] ?? "" },
                    { "idTypeInfo", v["typeInfo"] }, { "code_modele", v["code"] } };
            }), "id", "libelleAlerte", "descriptionAlerte", "idModele", "idVariable", "typeInfo", "idTypeInfo", "code_modele");
        }

        object ajoutVariableAlerte(Appel a)
        {
            int m, v;
            if (!a.Int("idModele", out m) || !a.Int("idVariable", out v) || a["libelle"] == "") return "ERR";
            var al = new Rec { { "id", NouvelId("alerte").ToString() }, { "idModele", m.ToString() }, { "idVariable", v.ToString() },
                { "libelleAlerte", a["libelle"] }, { "descriptionAlerte", a["description"] }, { "idScript", "" } };
            T("alerte").Add(al);
            return al["id"];
        }

        /// <summary>A complement (text or image) of an alert, kept under the alert's template.</summary>
        string Complement(Appel a, string table, string champLibelle, string champ)
        {
            Rec al = Un("alerte", a["id"]);
            if (al == null || a["libelleSignet"] == "" || a[champ] == "") return "ERR";
            var c = new Rec { { "id", NouvelId(table).ToString() }, { "idModele", al["idModele"] }, { "alerte", al["id"] },
                { champLibelle, a["libelleSignet"] }, { champ, a[champ] } };
            T(table).Add(c);
            return c["id"];
        }
        object ajoutTexteComplementaire(Appel a) { return Complement(a, "textecomp", "libelleSignetTexteComp", "texte"); }
        object ajoutImageComplement(Appel a) { return Complement(a, "imagecomp", "libelleSignetImage", "cleImage"); }

        object getScriptSurCondition(Appel a) { return Xml(T("alerte").Where(x => x["id"] == a["id"]), "idScript"); }
        object updateScriptSurCondition(Appel a)
        {
            Rec al = Un("alerte", a["id"]);
            if (al == null || Un("script", a["idScript"]) == null) return "ERR";
            al["idScript"] = a["idScript"];
            return "OK";
        }
    }
}
