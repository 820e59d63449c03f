using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalmeVel.classe;

namespace TalmeVel
{
    // filled by the issue that delivers it
    public class fenPieceJointe : Form
    {
        public fenPieceJointe(int idModele)
        {
        }
    }
}
