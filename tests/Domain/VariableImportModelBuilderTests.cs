using System.Linq;
using Bellero.DomainLayer.Services.Variable.ImportExport;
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
    }
}
