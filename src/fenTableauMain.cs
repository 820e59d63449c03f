/*
 * Menu window that opens the add, edit or delete table window with its stored label, model id and
 * database object, then closes itself; the delete window is the only one not given the section id.
 */
using System;
using System.Windows.Forms;
using TalmeVel.classe;

namespace TalmeVel
{
    public partial class fenTableauMain : Form
    {
        BDD bdd;
        string libTab;
        int idModele;
        int id_SectionTabMain;
        /// <summary>
        /// Only stores the arguments; nothing is loaded until a button is clicked.
        /// </summary>
        public fenTableauMain(string libTab1, int idModele1, BDD bdd1, int idSec)
        {
            InitializeComponent();
            bdd = bdd1;
            libTab = libTab1;
            idModele = idModele1;
            id_SectionTabMain = idSec;
        }
        private void button1_Click(object sender, EventArgs e)
        {
            fenAjoutTableau fenAj = new fenAjoutTableau(libTab, idModele, bdd, id_SectionTabMain);
            fenAj.Show();
            this.Close();
        }

        private void button2_Click(object sender, EventArgs e)
        {
            fenModifTableau fenModif = new fenModifTableau(libTab, idModele, bdd, id_SectionTabMain);
            fenModif.Show();
            this.Close();
        }

        private void button3_Click(object sender, EventArgs e)
        {
            fenSuppTableau fenSupp = new fenSuppTableau(libTab, idModele, bdd);
            fenSupp.Show();
            this.Close();
        }
    }
}
