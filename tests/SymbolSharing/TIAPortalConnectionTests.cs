/*
 * Builds TIA Portal file connections directly with a Module whose boolean argument is false in one
 * test and true in the other. With false, the status is SystemError and the OnlyHMIVariables
 * parameter is private. With true, a project that does not open leaves nothing to close, and the
 * status stays ConnectionIdentified.
 */
namespace Bellero.Tests.SymbolSharing
{
    using JaldeMex.SymbolSharing;
    using JaldeMex.SymbolSharing.TIAPortal;
    using Xunit;

    // The engine's module folder and links are shared: these tests run one after the other.
    [Collection("SymbolSharing")]
    public class TIAPortalConnectionTests
    {
        [Fact]
        public void WithoutTheCommunicationAPIAConnectionIsInSystemErrorAndHidesItsOption()
        {
            TIAPortalFileConnection Connection = new TIAPortalFileConnection(SymbolsFormatAccess.ReadSource, new Module(false));
            Connection.IdentifierName = "Line1.ap15";

            Assert.Equal(ConnectionStatus.SystemError, Connection.Status);
            Assert.True(Connection.Parameters["OnlyHMIVariables"].Private);
            // The link name is the file name without extension: "Line1.ap15" gives "Line1".
            Assert.Equal("Line1", Connection.ConnectionLinkName);
        }

        [Fact]
        public void AProjectThatCannotBeOpenedLeavesNoHandle()
        {
            TIAPortalFileConnection Connection = new TIAPortalFileConnection(SymbolsFormatAccess.ReadSource, new Module(true));
            Connection.IdentifierName = "Line1.ap15";

            Assert.False(Connection.TryOpenProject());
            // Closing also fails, since the failed open kept no project handle.
            Assert.False(Connection.CloseProject());
            Assert.Equal(ConnectionStatus.ConnectionIdentified, Connection.Status);
        }
    }
}
