namespace Bellero.Tests.Start
{
    using System;
    using System.IO;
    using Bellero.Main;
    using Xunit;

    /// <summary>
    /// The start's first check: shipped assemblies that carry no trusted signature stop the start with a message.
    /// </summary>
    public class SignatureCheckTests
    {
        [Fact]
        public void UnsignedShippedAssemblyStopsTheStart()
        {
            Assert.True(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Domain.Core.dll")));

            var error = SignatureHelper.ValidateSignatures();

            Assert.Equal("MSG_INVALID_SIGNATURE_APPLICATION_LAUNCH_EXIT", error);
        }
    }
}
