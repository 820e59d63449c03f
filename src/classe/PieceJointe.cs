/*
 * Internal plain record; id and ordre are ints while id_modele and condition_id are strings, so
 * those are held as text and stay null until set.
 */
using System.Windows.Forms;
using Microsoft.Office.Tools.Word;
using Microsoft.Office.Interop.Word;
using System.Windows;
using System.Windows.Controls;
using TalmeVel.classe;

namespace TalmeVel.classe
{
    class PieceJointe
    {

        public int id { get; set; }
        public string libelle { get; set; }
        public string dossier { get; set; }
        public string nomfichierserveur { get; set; }
        public string id_modele { get; set; }
        public string condition_id { get; set; }
        public string condition_image { get; set; }
        public int ordre { get; set; }
    }
}
