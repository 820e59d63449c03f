/*
 * Reports an exception by building a ChildException from it and a title, then calling Show; the
 * one-argument overload uses the title "Exception".
 */
using System.Windows.Forms;
using System;

namespace TalmeVel.classe
{
    class ExceptionHelper
    {
        public static void displayMessageBox(Exception ex)
        {
            displayMessageBox(ex, "Exception");
        }

        public static void displayMessageBox(Exception ex, string titre)
        {
            ChildException objAlert = new ChildException(ex,titre);
            objAlert.Show();
        }
    }
}
