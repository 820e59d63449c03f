/*
 * Public record whose id is a string, unlike the int ids elsewhere.
 */
namespace TalmeVel.classe
{
  public  class TypeChampDV
    {

        public string id { get; set; }
        public string libelle { get; set; }
    }
}
