/*
 * Checks the add-in's start-up through Outils.Demarrer. The company drop-down comes from the
 * configuration and the base types come from the server, with a blank first item. The variable
 * list arrives later and is polled for NOM_CLIENT before checking that tbCreer is enabled and that
 * Word holds a new Document1.
 */
using System.Collections.Generic;
using System.Linq;
using TalmeVel.classe;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace TalmeVel.Tests
{
    public class ChargementTests
    {
        [Fact]
        public void Le_chargement_lit_les_societes_de_la_config_puis_les_types_et_les_variables_du_serveur()
        {
            Word.Application word;
            Ribbon1 ruban = Outils.Demarrer(out word);

            Assert.Equal(new[] { "Société de démonstration", "Société Nord" }, ruban.dDSociete.Items.Select(i => i.Label));
            Assert.Equal(new[] { " ", "Gestion commerciale", "Comptabilité", "Dordalin Sections" }, ruban.dDTypedebase.Items.Select(i => i.Label));
            Outils.Attendre(() => Outils.Champ<List<VariableClass>>(ruban, "listAllVariable").Any(v => v.libelleVariable == "NOM_CLIENT"), "les variables");
            Assert.True(ruban.tbCreer.Enabled);
            Assert.Equal("Document1", word.ActiveDocument.Name);
        }
    }
}
