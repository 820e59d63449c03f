/*
 * Internal plain record; hasTabImbrique and id_type_tableau are ints while
 * tabImbriqueOrientationVertical is a string, so that value is held as text; strings stay null and
 * ints 0 until set.
 */
namespace TalmeVel.classe
{
  class VariableClassRecup
    {
        //Deuxieme classe cree pour le contenu des onglest  recup

        public int id { set; get; }
        public string libelle { set; get; }

        public string code { set; get; }
        public int hasTabImbrique { set; get; }
        public string colImbrique { set; get; }
        public string nomColonne { get; set; }

        public string typeInfo { get; set; }


        public string groupSur { get; set; }

        public string typeOperation { get; set; }

        public string listeSignetImb { get; set; }

        public int id_type_tableau { get; set; }

        public string tabImbriqueOrientationVertical  { get; set; }

    }
}
