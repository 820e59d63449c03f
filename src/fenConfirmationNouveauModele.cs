using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Office.Interop.Word;
using TalmeVel.classe;

namespace TalmeVel
{
    /// <summary>
    /// Premiere sauvegarde d'un modele : le document actif est enregistre dans le dossier local
    /// comme pour une mise a jour (modeleTemp.doc, copie en modeleTemp2.doc), puis la fenetre de
    /// mise a jour envoie le document, le nom, le type, la section et les liaisons. Le document
    /// s'appelant alors modeleTemp.doc, les sauvegardes suivantes passent par la mise a jour.
    /// </summary>
    public class fenConfirmationNouveauModele : fenConfirmationUpdateModele
    {
        public fenConfirmationNouveauModele(List<VariableClass> listeVariable, int idModele, List<string> listeEnreg, int id_section)
            : base(enregistrerDossierLocal(listeVariable), idModele, listeEnreg, id_section)
        {
        }

        /// <summary>
        /// Enregistre le document actif dans le dossier local, avant que le constructeur de base ne
        /// demande les types (leur reponse remplit la liste de la fenetre une fois affichee).
        /// </summary>
        private static List<VariableClass> enregistrerDossierLocal(List<VariableClass> listeVariable)
        {
            Directory.CreateDirectory(Config.dossierLocal);
            object fichier = Config.dossierLocal + "/modeleTemp.doc";
            object fileformat = WdSaveFormat.wdFormatDocument;
            object missing = Missing.Value;
            Globals.ThisAddIn.Application.ActiveDocument.SaveAs(ref fichier,
                            ref fileformat, ref missing, ref missing,
                            ref missing, ref missing,
                            ref missing, ref missing,
                            ref missing, ref missing,
                            ref missing, ref missing,
                            ref missing, ref missing,
                            ref missing, ref missing);
            File.Copy(Config.dossierLocal + "/modeleTemp.doc", Config.dossierLocal + "/modeleTemp2.doc", true);
            return listeVariable;
        }
    }
}
