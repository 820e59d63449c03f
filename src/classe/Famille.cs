/*
 * Public plain record pairing an int id with a libelle string.
 */
namespace TalmeVel.classe
{
    public class Famille
    {
        public int id { get; set; }
        public string libelle { get; set; }
    }
}
