/*
 * Public plain record; isPHP and isWSDL are ints rather than bools, and lienWSDL is a separate
 * string beside them, null until set.
 */
namespace TalmeVel.classe
{
   public class Script
    {
        public int id { get; set; }
        public string libelle { get; set; }
        public string description { get; set; }
        public string lien { get; set; }
        public string nom_script_systeme { get; set; }
        public int isPHP { get; set; }
        public int isWSDL { get; set; }
        public string lienWSDL { get; set; }
        public int id_table_externe { get; set; }
    }
}
