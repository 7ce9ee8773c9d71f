namespace Bellero.Tests.Modules
{
    using System;
    using System.Collections.Generic;
    using Bellero.Modules.DataLogging.Helpers;
    using Bellero.Modules.DataLogging.Interface;
    using Xunit;

    /// <summary>
    /// The data logging mediator passes a message to each registered part once; a part registers once, and after it
    /// leaves it receives nothing.
    /// </summary>
    public class LoggingMediatorTests
    {
        [Fact]
        public void ARegisteredPartReceivesMessagesUntilItLeaves()
        {
            var part = new Part();
            LoggingConcreteMediator.RegisterComponent(part);
            try
            {
                LoggingConcreteMediator.Send("refresh");
                Assert.Throws<InvalidOperationException>(() => LoggingConcreteMediator.RegisterComponent(part));
            }
            finally
            {
                LoggingConcreteMediator.UnRegisterComponent(part);
            }

            LoggingConcreteMediator.Send("again");
            Assert.Equal(new[] { "refresh" }, part.Messages);
        }

        private sealed class Part : ILoggingMediatorComponent
        {
            public List<string> Messages { get; } = new List<string>();

            public void MessageFromMediator(string message) => Messages.Add(message);
        }
    }
}
