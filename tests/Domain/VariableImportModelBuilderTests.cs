/*
 * Feeds tab-separated lines through DataProviderFactory to its model builder and checks the
 * variables and types it reads back. The first line is the header that names the columns, and each
 * later line is one row whose RowType cell is Variable or VariableType. The last test checks the
 * folder-limit question an import asks before it runs.
 */
using System.Collections.Generic;
using System.Linq;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Variable;
using Bellero.DomainLayer.Services.Variable;
using Bellero.DomainLayer.Services.Variable.ImportExport;
using Bellero.Tests.ScreenDesignToa;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    public class VariableImportModelBuilderTests
    {
        // As VariableImport joins them: the factory's provider over the file's lines, and its model builder.
        private static VariableImportResult Read(params string[] lines)
        {
            var factory = new DataProviderFactory();
            return factory.GetModelBuilder(factory.GetDataProvider(lines.ToList(), "\t")).GetImportDataRows();
        }

        [Fact]
        public void AVariableNamedWithItsFolderGoesIntoThatFolder()
        {
            // The text before the dot becomes the folder name and the rest becomes the variable
            // name.
            var variable = Read("RowType\tType\tName", "Variable\tINT\tCat.C").Variables.Single();

            Assert.Equal("Cat", variable.FolderName);
            Assert.Equal("C", variable.Name);
        }

        [Fact]
        public void ATypeIsReadFromAFileWithoutAnElementTypeColumn()
        {
            var type = Read("RowType\tType\tName", "VariableType\tStructure\tMotor").Types.Single();

            Assert.Equal("Motor", type.Name);
        }

        [Fact]
        public void AnImportIntoAProjectNearTheFolderLimitCountsOnlyItsNewFolders()
        {
            // Three folders of a limit of five; the import brings one of them and two new ones.
            var queries = GlobalActionParserTests.Answers.Create<IVariableQueryProvider>(new Dictionary<string, object> { ["GetAllVariableFolderNames"] = new[] { "Line", "Tank", "Pump" } });
            // GetFolderCount answers 3 and the query provider lists the same three names, so Line
            // counts as an existing folder. The 3 existing folders plus the new Valve and Motor
            // make 5, which reaches the limit and is still allowed.
            var variables = GlobalActionParserTests.Answers.Create<IVariableService>(new Dictionary<string, object> { ["QueryProvider"] = queries, ["GetFolderCount"] = 3 });
            var limits = GlobalActionParserTests.Answers.Create<IApplicationLimits>(new Dictionary<string, object> { ["VariableFolder"] = 5 });

            // As VariableImport asks it before it imports.
            Assert.True(new VariableApplicationLimit(variables, null, limits, null).CanAddFolder(new HashSet<string> { "Line", "Valve", "Motor" }));
        }
    }
}
