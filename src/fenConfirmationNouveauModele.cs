using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalmeVel.classe;

namespace TalmeVel
{
    // filled by the issue that delivers it
    public class fenConfirmationNouveauModele : Form
    {
        public fenConfirmationNouveauModele(List<VariableClass> listeVariable, int idModele, List<string> listeEnreg, int id_section)
        {
        }
    }
}
