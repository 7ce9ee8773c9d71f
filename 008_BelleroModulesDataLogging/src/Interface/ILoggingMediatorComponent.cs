namespace Bellero.Modules.DataLogging.Interface;

/// <summary>A part of the data logging module that the mediator passes messages to (the logging explorer).</summary>
public interface ILoggingMediatorComponent
{
    void MessageFromMediator(string message);
}
