/*
 * Reads a Microsoft cabinet file by walking its header, folder table and file table, and returns
 * one named file as an XML document. The constructor opens the file and keeps it open until
 * Dispose. ReadChecksumCabFile calls ReadFile, which finds the matching file entry. ReadFolder
 * then rebuilds that entry's whole folder block by block, and the entry's slice of it is returned.
 * ReadString reads the zero-terminated names, and every read shares one stream position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml.Linq;

namespace Bellero.Main.Signature
{
    /// <summary>
    /// Reads one file out of the shipped checksum cabinet (Microsoft cabinet, stored or MSZIP blocks). Every MSZIP block
    /// is inflated on its own, which holds for the small checksum list; a block that refers back into an earlier block
    /// fails to inflate, and the caller then treats the checksums as not verified.
    /// </summary>
    internal sealed class ChecksumCabReader : IDisposable
    {
        /// <summary>
        /// Header flag bits for a reserve area, a previous cabinet and a next cabinet; each one
        /// that is set adds fields that must be skipped before the folder table.
        /// </summary>
        private const ushort ReservePresent = 0x0004;
        private const ushort PreviousCabinet = 0x0001;
        private const ushort NextCabinet = 0x0002;
        private readonly FileStream _stream;
        private readonly BinaryReader _reader;

        public ChecksumCabReader(string cabFilePath)
        {
            _stream = File.OpenRead(cabFilePath);
            _reader = new BinaryReader(_stream, Encoding.ASCII);
        }

        public XDocument ReadChecksumCabFile(string fileName)
        {
            using (var content = new MemoryStream(ReadFile(fileName)))
            {
                return XDocument.Load(content);
            }
        }

        private byte[] ReadFile(string fileName)
        {
            // Rewinds so that each call parses the header from the start, even after an earlier
            // call left the stream inside a folder's data.
            _stream.Position = 0;
            if (new string(_reader.ReadChars(4)) != "MSCF")
            {
                throw new InvalidDataException("Not a cabinet file.");
            }

            _reader.ReadUInt32(); // reserved
            _reader.ReadUInt32(); // cabinet size
            _reader.ReadUInt32(); // reserved
            var filesOffset = _reader.ReadUInt32();
            _reader.ReadUInt32(); // reserved
            _reader.ReadBytes(2); // version
            var folderCount = _reader.ReadUInt16();
            var fileCount = _reader.ReadUInt16();
            var flags = _reader.ReadUInt16();
            _reader.ReadUInt16(); // set id
            _reader.ReadUInt16(); // cabinet index
            // The per-folder and per-data-block reserve sizes stay zero unless the header
            // announces them; they are needed later to skip the right number of bytes after each
            // folder entry and each data block header.
            int folderReserve = 0, dataReserve = 0;
            if ((flags & ReservePresent) != 0)
            {
                var headerReserve = _reader.ReadUInt16();
                folderReserve = _reader.ReadByte();
                dataReserve = _reader.ReadByte();
                _reader.ReadBytes(headerReserve);
            }

            // A linked cabinet stores two zero-terminated strings per link, and they are read only
            // to move past them.
            if ((flags & PreviousCabinet) != 0)
            {
                ReadString();
                ReadString();
            }

            if ((flags & NextCabinet) != 0)
            {
                ReadString();
                ReadString();
            }

            var folders = new List<(uint Start, ushort BlockCount, ushort Compression)>();
            for (var i = 0; i < folderCount; i++)
            {
                folders.Add((_reader.ReadUInt32(), _reader.ReadUInt16(), _reader.ReadUInt16()));
                _reader.ReadBytes(folderReserve);
            }

            // The file table starts at an absolute offset taken from the header, so the reader
            // jumps there rather than continuing after the folder table.
            _stream.Position = filesOffset;
            for (var i = 0; i < fileCount; i++)
            {
                var size = _reader.ReadUInt32();
                var offsetInFolder = _reader.ReadUInt32();
                var folderIndex = _reader.ReadUInt16();
                _reader.ReadBytes(6); // date, time, attributes
                var name = ReadString();
                if (string.Equals(name, fileName, StringComparison.OrdinalIgnoreCase))
                {
                    // ReadFolder moves the stream into the folder's data, so the loop must return
                    // here and read no further file entries. For example, an entry with size 300
                    // and offset 100 gets bytes 100 to 399 of the decompressed folder.
                    var folderData = ReadFolder(folders[folderIndex], dataReserve);
                    var result = new byte[size];
                    Array.Copy(folderData, offsetInFolder, result, 0, size);
                    return result;
                }
            }

            throw new FileNotFoundException($"{fileName} is not in the cabinet.");
        }

        private byte[] ReadFolder((uint Start, ushort BlockCount, ushort Compression) folder, int dataReserve)
        {
            // The low four bits of the folder's compression field give its type: 0 is stored, 1 is
            // MSZIP, and anything higher is refused.
            var compression = folder.Compression & 0x000F;
            if (compression > 1)
            {
                throw new NotSupportedException("Only stored and MSZIP cabinets are read.");
            }

            _stream.Position = folder.Start;
            var output = new MemoryStream();
            for (var block = 0; block < folder.BlockCount; block++)
            {
                _reader.ReadUInt32(); // checksum
                var compressedSize = _reader.ReadUInt16();
                var uncompressedSize = _reader.ReadUInt16();
                _reader.ReadBytes(dataReserve);
                var data = _reader.ReadBytes(compressedSize);
                if (compression == 0)
                {
                    output.Write(data, 0, data.Length);
                    continue;
                }

                // Each MSZIP block starts with the two bytes 'C' and 'K'; the DeflateStream reads
                // the raw deflate data that follows them.
                if (data.Length < 2 || data[0] != 'C' || data[1] != 'K')
                {
                    throw new InvalidDataException("MSZIP block without its signature.");
                }

                using (var inflater = new DeflateStream(new MemoryStream(data, 2, data.Length - 2), CompressionMode.Decompress))
                {
                    var buffer = new byte[uncompressedSize];
                    var read = 0;
                    int count;
                    // Read can return fewer bytes than asked, so it is called until the buffer of
                    // the block's uncompressed size is full or the stream ends; only the bytes
                    // actually read are appended.
                    while (read < buffer.Length && (count = inflater.Read(buffer, read, buffer.Length - read)) > 0)
                    {
                        read += count;
                    }

                    output.Write(buffer, 0, read);
                }
            }

            return output.ToArray();
        }

        private string ReadString()
        {
            var bytes = new List<byte>();
            byte b;
            // Collects bytes up to the zero terminator, which is consumed but not kept.
            while ((b = _reader.ReadByte()) != 0)
            {
                bytes.Add(b);
            }

            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        public void Dispose()
        {
            _reader.Dispose();
            _stream.Dispose();
        }
    }
}
