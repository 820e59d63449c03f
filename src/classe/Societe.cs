/*
 * Holds two public string fields, not properties; both start null.
 */
namespace TalmeVel.classe
{
   public class societe
    {
       public  string libelleSociete;

       public string adresseBrabevia;
    }
}
