/*
 * Plain data record with int idModele and version, text fields, and isDefaut stored as an int
 * rather than a bool, 0 until set.
 */
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.Office.Interop.Word;
using System.Windows.Forms;
using System.Net.Mail;

namespace TalmeVel.classe
{
    public class Modele
    {
        public int idModele { get; set; }
        public string libelleModelle { get; set; }
        public int version { get; set; }
        public string description { get; set; }
        public string nomModele { get; set; }
        public int isDefaut { get; set; }
    }
}
