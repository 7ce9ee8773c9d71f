/*
 * Checks the SUSJSON file connection on its own, with no module folder or link: its owner is a
 * minimal module whose every step answers DataError or false. Setting IdentifierName gives the
 * link name, and the Indentation parameter drives FileIndentation.
 */
namespace Bellero.Tests.SymbolSharing
{
    using System.IO;
    using JaldeMex.SymbolSharing;
    using JaldeMex.SymbolSharing.SUSJSON;
    using Xunit;

    // The engine's module folder and links are shared: these tests run one after the other.
    [Collection("SymbolSharing")]
    public class SUSJSONConnectionTests
    {
        /// <summary>A module with no labels of its own, as the connection's owner.</summary>
        private class OwnerModule : ModuleCommonBase
        {
            /// <summary>
            /// No document is opened in this test; the override only fills the out argument and
            /// reports a data error.
            /// </summary>
            protected override SubscribeResult OnOpenDocument(Stream FromStream, out object TheSourceDocument) { TheSourceDocument = null; return SubscribeResult.DataError; }
            protected override void OnDispose() { }
            protected override void OnClose() { }
            protected override bool UpdateLinkInformation(object TheSourceDocumant) => false;
            protected override bool UpdateDataTypes(object SourceContent) => false;
            protected override bool UpdateSymbols(object SourceContent) => false;
            protected override bool CollectFutureSymbols(object TheSourceDocumant) => false;
            protected override bool LoadSourceSymbols(object SourceContent) => false;
            protected override bool LoadSourceDataTypes(object SourceContent) => false;
            protected override bool CollectSourceDataTypes(object SourceContent) => false;
            protected override bool OnFillLinkInformationInfoFromSource(object SourceContent) => false;
            protected override bool OnPublish(Stream DestinationContent) => false;
        }

        [Fact]
        public void OnlyTheExactValueYesIndentsTheFile()
        {
            // Read-target access with the do-nothing owner; the connection is used only for its
            // name and parameters.
            SUSJSONFileConnection Connection = new SUSJSONFileConnection(SymbolsFormatAccess.ReadTarget, new OwnerModule());
            Connection.IdentifierName = "plant.json";

            // The link name is the file name without its extension: "plant.json" gives "plant".
            Assert.Equal("plant", Connection.ConnectionLinkName);
            Assert.False(Connection.FileIndentation);
            Connection.Parameters["Indentation"].Value = "yes";
            // The match is case-sensitive: "yes" leaves indentation off, and only "Yes" turns it
            // on.
            Assert.False(Connection.FileIndentation);
            Connection.Parameters["Indentation"].Value = "Yes";
            Assert.True(Connection.FileIndentation);
        }
    }
}
