using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalmeVel.classe;

namespace TalmeVel
{
    // filled by the issue that delivers it
    public class fenConditionAlphanum : Form
    {
        public fenConditionAlphanum(int idModele, List<VariableClass> listeVariable, BDD bdd)
        {
        }
    }
}
