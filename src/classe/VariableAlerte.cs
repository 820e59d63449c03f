/*
 * Public plain record in which every member is a string, including the ids and the isCouleur,
 * isSouligne, isGras and isTableau values, so all are held as text and read as null until set.
 */
namespace TalmeVel.classe
{
   public class VariableAlerte
    {
        public string id{ get; set;}
        public string libelleAlerte{ get; set;}
        public string descriptionAlerte{ get; set;}
        public string idCondition{ get; set;}
        public string crit1{ get; set;}
        public string crit2{ get; set;}
        public string couleur{ get; set;}
        public string isCouleur { get; set; }
        public string isSouligne{ get; set;}
        public string isGras{ get; set;}
        public string idModele { get; set; }
        public string idVariable{ get; set;}
        public string typeInfo{ get; set;}
        public string idTypeInfo{ get; set;}

        public string isTableau {get; set;}

        public string code_modele { get; set; }
    }
}
