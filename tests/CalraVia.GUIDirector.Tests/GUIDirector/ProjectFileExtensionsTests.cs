/*
 * Checks ProjectFileExtensions' rules as the test expects them: an Id is accepted once, and a Name
 * shared by two Ids shows up once in the dialog filter. A lookup by file name returns every Id of
 * the extension in registration order and does not match a different letter case.
 */
using CalraVia.GUIDirector.Model;
using Xunit;

namespace CalraVia.Tests.GUIDirector
{
    public class ProjectFileExtensionsTests
    {
        [Fact]
        public void DialogFilterAndLookupFollowTheRegisteredExtensions()
        {
            var extensions = new ProjectFileExtensions();
            Assert.True(extensions.AddProjectFileExtension(new ProjectFileExtension { Id = "old", Name = "prj" }));
            Assert.True(extensions.AddProjectFileExtension(new ProjectFileExtension { Id = "new", Name = "prj" }));
            Assert.True(extensions.AddProjectFileExtension(new ProjectFileExtension { Id = "dev", Name = "dpz" }));
            Assert.False(extensions.AddProjectFileExtension(new ProjectFileExtension { Id = "dev", Name = "x" }));

            Assert.Equal("*.prj;*.dpz", extensions.GetExtensionsForDialog());
            Assert.Equal(new[] { "old", "new" }, extensions.GetExtensionIdsByFileName("plant/a.prj"));
            Assert.Empty(extensions.GetExtensionIdsByFileName("a.PRJ"));
        }
    }
}
