/*
 * Holds a const folder path, which is inlined into callers when they compile.
 */
using System.Net.Mail;
using System.Windows;
using System.Windows.Forms;

namespace TalmeVel.classe
{
    class Config
    {
        public const string dossierLocal = "C:/brabevia"; 
    }
}
