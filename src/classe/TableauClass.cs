/*
 * Internal record with an int id, a nomTableau string and an int creerParScript.
 */
namespace TalmeVel.classe
{
    class TableauClass
    {
        public int id { get; set; }
        public string nomTableau { get; set; }
        public int creerParScript { get; set; }
    }
}
