/*
 * Holds the result of splitting a decrypted import file into its parsed header, the payload bytes
 * after it, and an error flag.
 */
using System;
using Bellero.DomainLayer.Interface.Services.UserManagement.ImportExport;

namespace Bellero.DomainLayer.Services.UserManagement.ImportExport
{
    public class RuntimeFileContent : IRuntimeFileContent
    {
        public byte[] Data { get; set; }
        public IHeader Header { get; set; }
        public Boolean IsError { get; set; }
    }
}
