using System;
using System.Collections.Generic;
using System.IO;

namespace Bellero.DomainLayer.Services.Download.BootData
{
    // ===========================================================
    // クラス ： CreateCommonData
    // ===========================================================
    /// <summary>
    /// Base of the boot data writers: the image is built in m_aBuff, the data part from offset 64
    /// (DSCデータ部) and the 64-byte header in front of it (MakeHeader), then written to the output
    /// folder as OutputFile. Multi-byte values are little-endian, as the pixel data.
    /// </summary>
    [Bellero.Utilities.CoverageExcludeAttribute]
    internal class CreateCommonData
    {
        // 起動データのファイル名
        protected const string OutputFile = "boot_data.img";

        // ヘッダのサイズとデータバージョン
        private const int HEADER_SIZE = 64;
        private const uint DATA_VERSION = 7;

        // 起動データバッファ
        protected readonly List<byte> m_aBuff = new List<byte>();

        //-----------------------------------------------------------
        //  メンバ：SetData_8 / SetData_32 / FillData_8 / AddData_8
        //  概　要：バッファのオフセットへ書き込む(足りない分は0で延ばす)
        //-----------------------------------------------------------
        protected void SetData_8(int offset, byte value)
        {
            while (m_aBuff.Count <= offset)
            {
                m_aBuff.Add(0x00);
            }

            m_aBuff[offset] = value;
        }

        protected void SetData_32(int offset, uint value)
        {
            for (int i = 0; i < 4; i++)
            {
                SetData_8(offset + i, (byte)(value >> (8 * i)));
            }
        }

        protected void FillData_8(int offset, byte value, int size)
        {
            for (int i = 0; i < size; i++)
            {
                SetData_8(offset + i, value);
            }
        }

        protected void AddData_8(byte value)
        {
            m_aBuff.Add(value);
        }

        //-----------------------------------------------------------
        //  メンバ：MakeHeader
        //  概　要：先頭64byteのヘッダを作成する
        //  Data_Version, Protect_Neg_Flag, FlashType, PromotionAddress, DataAlign, データ部のサイズ,
        //  データ部のCRC32、残りは0xFF
        //-----------------------------------------------------------
        protected void MakeHeader(uint protectNegFlag, uint flashType, uint promotionAddress, uint dataAlign)
        {
            FillData_8(0, 0xFF, HEADER_SIZE);
            int dataSize = Math.Max(0, m_aBuff.Count - HEADER_SIZE);
            SetData_32(0, DATA_VERSION);
            SetData_32(4, protectNegFlag);
            SetData_32(8, flashType);
            SetData_32(12, promotionAddress);
            SetData_32(16, dataAlign);
            SetData_32(20, (uint)dataSize);
            SetData_32(24, Crc32(m_aBuff, HEADER_SIZE, dataSize));
        }

        //-----------------------------------------------------------
        //  メンバ：OutputFile_create
        //  概　要：起動データをファイルに出力し、そのパスを返す
        //-----------------------------------------------------------
        protected string OutputFile_create(string directoryPath, string fileName)
        {
            Directory.CreateDirectory(directoryPath);
            string path = Path.Combine(directoryPath, fileName);
            File.WriteAllBytes(path, m_aBuff.ToArray());
            return path;
        }

        private static uint Crc32(List<byte> data, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }

            return ~crc;
        }
    }
}
