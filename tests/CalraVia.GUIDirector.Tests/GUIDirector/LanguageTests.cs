/*
 * Checks that choosing Italian from the menu changes the window title and the grid's ProjectName
 * header only once the confirmation is answered OK. The finally block switches back to English, so
 * the next tests on the shared program still see English texts even if an assertion failed.
 */
using System.Windows.Forms;
using Xunit;

namespace CalraVia.Tests.GUIDirector
{
    [Collection("ProgramB")]
    public class LanguageTests
    {
        private readonly ProgramB _program = ProgramB.Instance;

        [Fact]
        public void TheLanguageChangesOnceConfirmed()
        {
            _program.NewPlant();
            try
            {
                Assert.Equal(new[] { "Change the language of the program?" }, _program.Click("language_it", ProgramB.Press(DialogResult.Cancel)));
                Assert.Equal("New plant * - CalraVia_Plant | Project", Texts());

                _program.Click("language_it", ProgramB.Press(DialogResult.OK));
                Assert.Equal("Nuovo impianto * - CalraVia_Plant | Progetto", Texts());
            }
            finally
            {
                _program.Click("language_en", ProgramB.Press(DialogResult.OK));
            }
            Assert.Equal("New plant * - CalraVia_Plant | Project", Texts());
        }

        private string Texts()
        {
            return _program.Run(() => _program.Window.Text + " | " + _program.Control<DataGridView>("plantGrid").Columns["ProjectName"].HeaderText);
        }
    }
}
