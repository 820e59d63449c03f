using System;
using System.Collections.Generic;
using Microsoft.Office.Tools.Ribbon;
using Word = Microsoft.Office.Interop.Word;

namespace TalmeVel
{
    /// <summary>
    /// The add-in as Word loads it: it holds Word's application and the settings shared by the
    /// ribbon and the windows (server address, companies, the template being edited).
    /// </summary>
    public partial class ThisAddIn : Microsoft.Office.Tools.AddInBase
    {
        internal Word.Application Application;
        public String adresseRecup;
        public String adresseRecupUpload;
        public int nbrSoc;
        public List<classe.societe> listeSociete;
        public String nomModele;
        public int idTypeModele;
        public int mettrePJArticle;
        public int idTypePJARticle;
        public int idSection;
        public String listeTextComplementAlerte = "";
        public String listeImageAlerte = "";
        public String globalRecupVarImbriqueCHoisit = "";

        protected override void Initialize()
        {
            Application = ApplicationHote;
            Globals.ThisAddIn = this;
            Globals.Factory = new Microsoft.Office.Tools.Word.ApplicationFactory();
        }

        protected override IRibbonExtension[] CreateRibbonObjects()
        {
            return new IRibbonExtension[] { new Ribbon1() };
        }
    }

    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn;
        internal static Microsoft.Office.Tools.Word.ApplicationFactory Factory;
    }
}
