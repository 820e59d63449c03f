/*
 * Public plain record with an int id and a libelle string.
 */
namespace TalmeVel.classe
{
  public  class GroupeTableau
    {
        public int id { get; set; }
        public string libelle { get; set; }
    }
}
