/*
 * Public plain record whose int members default to 0 and whose string members default to null,
 * except typeChampModele, which starts as "1".
 */
namespace TalmeVel.classe
{
  public  class VariableClass
    {
        public int idVariable { set; get; }
        
        public string libelleVariable { set; get; }
      
        public string libelleTypeInfo { set; get; }

        public string description { set; get; }

        public string nomColonneTableau {set; get;}

        public string coLSelect { set; get; } // obtenu par requete

        public string colFrom { set; get; }

        public string colLiaison { set; get; }

        public string libelleVariableComplet { set; get; }

        public string libelleVariableCompletAvecCompteur { set; get; }

        /// <summary>
        /// The initializer runs before any object initializer, so a value assigned there replaces
        /// "1".
        /// </summary>
        public string typeChampModele { get; set; } = "1"; // until a reply sets it: the ribbon lists "1"

        public int idIndex { set; get; }

        public string requete { set; get; }

        public int isExterieur { set; get; }

        public int id_type_tableau { set; get; }
    }
}
