/*
 * Plain data record of ids, text fields and int flags; isSage and isSQLServer are ints rather than
 * bools, so unset ones read as 0.
 */
namespace TalmeVel.classe
{
    public class BDD
    {
        public int id { get; set; }
        public string adresseIP { get; set; }
        public string login { get; set; }
        public string mdp { get; set; }
        public string libelle { get; set; }// cela remplace le db name
        public int isSage { get; set; }// 1 si sage sinon 0 / sage 100
        public int id_type { get; set; }
        public string libelle_type { get; set; }
       public int isSQLServer { get; set; }
    }
}
