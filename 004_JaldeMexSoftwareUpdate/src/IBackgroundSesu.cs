/*
 * Declares a WCF service contract that needs a session and offers two operations: a ping keyed by
 * process id and command-line evaluation.
 */
using System.ServiceModel;

namespace JaldeMex.SoftwareUpdate
{
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IBackgroundSesu
    {
        [OperationContract]
        bool Ping(int pid);
        [OperationContract]
        bool EvaluateCommandLine(string[] args);
    }
}
