/*
 * Pairs an encrypted script's path with the path of its expanded plain copy.
 */
namespace Bellero.ScriptServices.ScriptHost.Wrapper
{
    public class ExpansionFilePaths
    {
        public string DecryptFilePath { get; set; }

        public string EncryptFilePath { get; set; }
    }
}
