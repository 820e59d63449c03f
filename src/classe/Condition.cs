/*
 * Internal plain record pairing an int id with a libelle string.
 */
namespace TalmeVel.classe
{
    class Condition
    {
        public int id { get; set; }
        public string libelle { get; set; }
    }
}
