using Bellero.UI.Shared;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.Modules.Download
{
    /// <summary>
    /// Class to store information on supported models, BaseBoardIDs, Memory Block and OS types
    /// </summary>
    public static class TargetModelsHelper
    {
        /// <summary>
        /// Enum with IPCs series type
        /// </summary>
        private enum IPCSeries
        {
            /// <summary>
            /// IPC with Peltetros's settings
            /// </summary>
            IpcPeltetro = 3000,

            /// <summary>
            /// IPC with Zallanex's settings
            /// </summary>
            IpcZallanex = 4000
        }

        /// <summary>
        /// Enum with target OS type
        /// </summary>
        public enum TargetOS
        {
            /// <summary>
            /// Target OS type - KANPAI
            /// </summary>
            KANPAI,

            /// <summary>
            /// Target OS type - ZENZAI
            /// </summary>
            ZENZAI,

            /// <summary>
            /// Target OS type - NPUPPY
            /// </summary>
            NPUPPY,

            /// <summary>
            /// Target OS type - WINDOWS
            /// </summary>
            WIN,

            /// <summary>
            /// Target OS type - LT4000
            /// </summary>
            LT4000,

            /// <summary>
            /// Target OS type - LT4000 using MES2300
            /// </summary>
            AURORA,

            /// <summary>
            /// Target OS type - LT4000 using MES2300
            /// </summary>
            AURORA22,

            /// <summary>
            /// Target OS type - Endodeep
            /// </summary>
            KABUTO,
        }

        /// <summary>
        /// Stores associations between the needed targetModels and their baseboardIds
        /// </summary>
        private static readonly Dictionary<UInt32, UInt64> TargetBaseBoardId = new Dictionary<uint, ulong>
        {
            { 7007, 0x8200A80 },
            { 7006, 0x81C0A80 },
            { 7001, 0x8000A80 },
            { 7003, 0x8080A80 },
            { 7002, 0x8040A80 },
            { 7009, 0x82C0A80 },
            { 7010, 0x8300A80 },
            { 7005, 0x8180A80 },
            { 7004, 0x80C0A80 },
            { 5007, 0x200A00 },
            { 5006, 0x1C0A00 },
            { 5005, 0x180A00 },
            { 5001, 0xA00 },
            { 5002, 0x40A00 },
            { 5003, 0x80A00 },
            { 5004, 0xC0A00 },
            { 5011, 0x2C0A00 },
            { 5012, 0x300A00 },
            { 1001, 0x30000680 },
            { 1002, 0x20000680 },
            { 1004, 0x3C000680 },
            { 1003, 0x18000680 },
            { 1005, 0xC000680 },
            { 1006, 0x48000680 },
            { 1007, 0x40000680 },
            { 1008, 0x44000680 },
            { 2001, 0x30000600 },
            { 2002, 0x34000600 },
            { 2003, 0x38000600 },
            { 2004, 0x20000600 },
            { 2005, 0x24000600 },
            { 2006, 0x28000600 },
            { 2007, 0x2C000600 },
            { 2008, 0x1C000600 },
            { 2009, 0x18000600 },
            { 2010, 0xC000600 },
            { 2011, 0x10000600 },
            { 2012, 0x14000600 },
            { 2013, 0x600 },
            { 2014, 0x4000600 },
            { 2015, 0x8000600 },
            { 9001, 0x4000B80 },
            { 9002, 0xC000B80 },
            { 9003, 0xB80 },
            { 10001, 0xB00 },
            { 10002, 0x4000B00 },
            { 10003, 0x8000B00 },
            { 20001, 0x4000C80 },
            { 20002, 0xC000C80 },
            { 20003, 0x14000C80 },
            { 20004, 0x1C000C80 },
            { 20005, 0x24000C80 },
            { 21001, 0xC00 },
            { 21002, 0x8000C00 },
            { 21003, 0x10000C00 },
            { 21004, 0x18000C00 },
            { 21005, 0x20000C00 },
            { 22001, 0x3FF0E84 },
            { 22002, 0xA300E84 },
            { 22003, 0xE510E84 },
            { 23001, 0x7FF0E04 },
            { 23002, 0xA300E04 },
            { 23003, 0xE510E04 },
            { 18001, 0x340A02 },
            { 18002, 0x380A02 },
            { 18003, 0x3C0A02 },
            { 19001, 0x8340A82 },
            { 19002, 0x8380A82 },
            { 19003, 0x83C0A82 },
        };
        //-----------------------

        /// <summary>
        /// Stores the mapping beetween Target Names and associated Target Models numbers.
        /// If a new Target is to be added, its name and associated number must be defined here
        /// </summary>
        private static readonly Dictionary<string, UInt32> TargetModels = new Dictionary<string, uint>
        {
            { "HMIDT351+HMIG3U", 7007 },
            { "HMIDT542+HMIG3U", 7001 },
            { "HMIDT551+HMIG3U", 7006 },
            { "HMIDT642+HMIG3U", 7002 },
            { "HMIDT643+HMIG3U", 7003 },
            { "HMIDT651+HMIG3U", 7005 },
            { "HMIDT732+HMIG3U", 7004 },
            { "HMIDT752+HMIG3U", 7009 },
            { "HMIDT952+HMIG3U", 7010 },
            { "UKNWDISP+HMIG3U", 7998 },
            //--------------------------------------
            { "HMIDT351+HMIG5U", 8007 },
            { "HMIDT542+HMIG5U", 8001 },
            { "HMIDT551+HMIG5U", 8006 },
            { "HMIDT642+HMIG5U", 8002 },
            { "HMIDT643+HMIG5U", 8003 },
            { "HMIDT651+HMIG5U", 8005 },
            { "HMIDT732+HMIG5U", 8004 },
            { "HMIDT752+HMIG5U", 8009 },
            { "HMIDT952+HMIG5U", 8010 },
            { "UKNWDISP+HMIG5U", 8998 },

            //--------------------------------------
            { "HMIDT542+HMIG5U2", 11001 },
            { "HMIDT642+HMIG5U2", 11002 },
            { "HMIDT643+HMIG5U2", 11003 },
            { "HMIDT732+HMIG5U2", 11004 },
            { "HMIDT651+HMIG5U2", 11005 },
            { "HMIDT551+HMIG5U2", 11006 },
            { "HMIDT351+HMIG5U2", 11007 },
            { "HMIZMDAEX+HMIG5U2", 11008 },
            { "HMIDT752+HMIG5U2", 11009 },
            { "HMIDT952+HMIG5U2", 11010 },
            { "UKNWDISP+HMIG5U2", 11998 },
            //--------------------------------------
            { "SP5500TPD+SP5B41", 12001 },
            { "SP5600TPD+SP5B41", 12002 },
            { "SP5660TPD+SP5B41", 12003 },
            { "SP5700TPD+SP5B41", 12004 },
            { "SP5600WAD+SP5B41", 12005 },
            { "SP5500WAD+SP5B41", 12006 },
            { "SP5400WAD+SP5B41", 12007 },
            { "ZGPADEXP1+SP5B41", 12008 },
            { "SP5600TPDRTY1+SP5B41", 12009 },
            { "SP5400WPDTY1+SP5B41", 12010 },
            { "SP5700WCD+SP5B41", 12011 },
            { "SP5800WCD+SP5B41", 12012 },
            { "UKNWDISP+SP5B41", 12998 },
            //--------------------------------------

            { "SP5400WAD+SP5B10", 5007 },
            { "SP5500WAD+SP5B10", 5006 },
            { "SP5600WAD+SP5B10", 5005 },
            { "SP5500TPD+SP5B10", 5001 },
            { "SP5600TPD+SP5B10", 5002 },
            { "SP5660TPD+SP5B10", 5003 },
            { "SP5700TPD+SP5B10", 5004 },
            { "SP5600TPDRTY1+SP5B10", 5009 },
            { "SP5400WPDTY1+SP5B10", 5010 },
            { "SP5700WCD+SP5B10", 5011 },
            { "SP5800WCD+SP5B10", 5012 },
            { "UKNWDISP+SP5B10", 5998 },

            { "SP5400WAD+SP5B40", 6007 },
            { "SP5500WAD+SP5B40", 6006 },
            { "SP5600WAD+SP5B40", 6005 },
            { "SP5500TPD+SP5B40", 6001 },
            { "SP5600TPD+SP5B40", 6002 },
            { "SP5660TPD+SP5B40", 6003 },
            { "SP5700TPD+SP5B40", 6004 },
            { "SP5600TPDRTY1+SP5B40", 6009 },
            { "SP5400WPDTY1+SP5B40", 6010 },
            { "SP5700WCD+SP5B40", 6011 },
            { "SP5800WCD+SP5B40", 6012 },
            { "UKNWDISP+SP5B40", 6998 },

            { "HMIGTO1300", 1008 },
            { "HMIGTO1310", 1007 },
            { "HMIGTO2300", 1006 },
            { "HMIGTO2310", 1005 },
            { "HMIGTO3510", 1004 },
            { "HMIGTO4310", 1003 },
            { "HMIGTO5310", 1002 },
            { "HMIGTO6310", 1001 },

            { "GP-4201TW", 2015 },
            { "GP-4203T", 2014 },
            { "GP-4301T", 2010 },
            { "GP-4303T", 2011 },
            { "GP-4401T", 2009 },
            { "GP-4501TA", 2004 },
            { "GP-4601TA", 2001 },
            { "GP-4503T", 2006 },
            { "GP-4603T", 2003 },
            { "GP-4301TW", 2012 },
            { "GP-4401WW", 2008 },
            { "GP-4501TW", 2007 },
            { "GP-4201T", 2013 },
            { "GP-4501TM", 2005 },
            { "GP-4601TM", 2002 },
            //--------------------------------------
            { "HMISTO705", 9001 },
            { "HMISTO715", 9002 },
            { "HMISTO735", 9003 },
            { "GP-4114T", 10001 },
            { "GP-4115T", 10002 },
            { "GP-4116T", 10003 },
            { "GENERAL_PC_ZALLANEX", 13000 },
            { "GENERAL_PC_PELTETRO", 14000 },
            //--------------------------------------
            { "HMIST6200",  20001 },
            { "HMIST6400",  20002 },
            { "HMIST6500",  20003 },
            { "HMIST6600",  20004 },
            { "HMIST6700",  20005 },
            { "ST-6200WAD", 21001 },
            { "ST-6400WAD", 21002 },
            { "ST-6500WAD", 21003 },
            { "ST-6600WAD", 21004 },
            { "ST-6700WAD", 21005 },
            //--------------------------------------
            { "HMISTM6BOX",  22001 },
            { "HMISTM6200",  22002 },
            { "HMISTM6400",  22003 },
            { "STM-6B00D",   23001 },
            { "STM-6200WAD", 23002 },
            { "STM-6400WAD", 23003 },
            //--------------------------------------
            { "SP5500TPD+SP5B412", 25001 },
            { "SP5600TPD+SP5B412", 25002 },
            { "SP5660TPD+SP5B412", 25003 },
            { "SP5700TPD+SP5B412", 25004 },
            { "SP5600WAD+SP5B412", 25005 },
            { "SP5500WAD+SP5B412", 25006 },
            { "SP5400WAD+SP5B412", 25007 },
            { "SP5700WCD+SP5B412", 25011 },
            { "SP5800WCD+SP5B412", 25012 },
            //--------------------------------------
            { "HMIDT542+HMIG5U22", 24001 },
            { "HMIDT642+HMIG5U22", 24002 },
            { "HMIDT643+HMIG5U22", 24003 },
            { "HMIDT732+HMIG5U22", 24004 },
            { "HMIDT651+HMIG5U22", 24005 },
            { "HMIDT551+HMIG5U22", 24006 },
            { "HMIDT351+HMIG5U22", 24007 },
            { "HMIZMDAEX+HMIG5U22", 24008 },
            { "HMIDT752+HMIG5U22", 24009 },
            { "HMIDT952+HMIG5U22", 24010 },
            //--------------------------------------
            { "SP5490WAD**+SP5B90**", 18001 },
            { "SP5690WAD**+SP5B90**", 18002 },
            { "SP5790WAD**+SP5B90**", 18003 },
            { "HMIDT35X**+HMIG3X**", 19001 },
            { "HMIDT65X**+HMIG3X**", 19002 },
            { "HMIDT75X**+HMIG3X**", 19003 },
        };

        /// <summary>
        /// Default OS value
        /// </summary>
        private const UInt32 UnknownModel = 0;

        /// <summary>
        /// Stores the brand name
        /// </summary>
        public static string BrandName { get; set; }

        //----------------
        /// <summary>
        /// Stores the default memory block sizes per os types
        /// </summary>
        private static readonly Dictionary<TargetOS, UInt32> TargetMemoryBlockSizes = new Dictionary<TargetOS, uint>
        {
            { TargetOS.KANPAI, 1024 },
            { TargetOS.ZENZAI, 1024 },
            { TargetOS.NPUPPY, 1024 },
            { TargetOS.WIN, 4096 },
            //---------------- 
            { TargetOS.AURORA, 4096 },
            { TargetOS.AURORA22, 4096 },
        };

        /// <summary>
        /// Stores association between TargetModels and their TargetOS type
        /// </summary>
        private static readonly Dictionary<UInt32, TargetOS> TargetModelOs = new Dictionary<uint, TargetOS>
        {
            //ZENZAI
            { 5998, TargetOS.ZENZAI },
            { 6998, TargetOS.WIN },
            { 7998, TargetOS.ZENZAI },
            { 8998, TargetOS.WIN },
            //---------------
            //default
            { 3000, TargetOS.WIN },
            { 4000, TargetOS.WIN },
            //---------------
            //ZENZAI
            { 7007, TargetOS.ZENZAI },
            { 7006, TargetOS.ZENZAI },
            { 7001, TargetOS.ZENZAI },
            { 7003, TargetOS.ZENZAI },
            { 7002, TargetOS.ZENZAI },
            { 7005, TargetOS.ZENZAI },
            { 7004, TargetOS.ZENZAI },
            { 7009, TargetOS.ZENZAI },
            { 7010, TargetOS.ZENZAI },

            //win
            { 8007, TargetOS.WIN },
            { 8006, TargetOS.WIN },
            { 8001, TargetOS.WIN },
            { 8003, TargetOS.WIN },
            { 8002, TargetOS.WIN },
            { 8005, TargetOS.WIN },
            { 8004, TargetOS.WIN },
            { 8009, TargetOS.WIN },
            { 8010, TargetOS.WIN },
            //------------------

            { 5007, TargetOS.ZENZAI },
            { 5006, TargetOS.ZENZAI },
            { 5005, TargetOS.ZENZAI },
            { 5001, TargetOS.ZENZAI },
            { 5002, TargetOS.ZENZAI },
            { 5003, TargetOS.ZENZAI },
            { 5004, TargetOS.ZENZAI },
            { 5009, TargetOS.ZENZAI },
            { 5010, TargetOS.ZENZAI },
            { 5011, TargetOS.ZENZAI },
            { 5012, TargetOS.ZENZAI },

            //win
            { 6007, TargetOS.WIN },
            { 6006, TargetOS.WIN },
            { 6005, TargetOS.WIN },
            { 6001, TargetOS.WIN },
            { 6002, TargetOS.WIN },
            { 6003, TargetOS.WIN },
            { 6004, TargetOS.WIN },
            { 6009, TargetOS.WIN },
            { 6010, TargetOS.WIN },
            { 6011, TargetOS.WIN },
            { 6012, TargetOS.WIN },
            //------

            //KANPAI
            { 1001, TargetOS.KANPAI },
            { 1002, TargetOS.KANPAI },
            { 1003, TargetOS.KANPAI },
            { 1004, TargetOS.KANPAI },
            { 1005, TargetOS.KANPAI },
            { 1006, TargetOS.KANPAI },
            { 1007, TargetOS.KANPAI },
            { 1008, TargetOS.KANPAI },
            //--------------------------

            //KANPAI
            { 2001, TargetOS.KANPAI },
            { 2002, TargetOS.KANPAI },
            { 2003, TargetOS.KANPAI },
            { 2004, TargetOS.KANPAI },
            { 2005, TargetOS.KANPAI },
            { 2006, TargetOS.KANPAI },
            { 2007, TargetOS.KANPAI },
            { 2008, TargetOS.KANPAI },
            { 2009, TargetOS.KANPAI },
            { 2010, TargetOS.KANPAI },
            { 2011, TargetOS.KANPAI },
            { 2012, TargetOS.KANPAI },
            { 2013, TargetOS.KANPAI },
            { 2014, TargetOS.KANPAI },
            { 2015, TargetOS.KANPAI },

            //NPUPPY
            { 9001, TargetOS.NPUPPY },
            { 9002, TargetOS.NPUPPY },
            { 9003, TargetOS.NPUPPY },

            { 10001, TargetOS.NPUPPY },
            { 10002, TargetOS.NPUPPY },
            { 10003, TargetOS.NPUPPY },

            { 11001, TargetOS.WIN },
            { 11002, TargetOS.WIN },
            { 11003, TargetOS.WIN },
            { 11004, TargetOS.WIN },
            { 11005, TargetOS.WIN },
            { 11006, TargetOS.WIN },
            { 11007, TargetOS.WIN },
            { 11008, TargetOS.WIN },
            { 11009, TargetOS.WIN },
            { 11010, TargetOS.WIN },
            { 11998, TargetOS.WIN },

            { 12001, TargetOS.WIN },
            { 12002, TargetOS.WIN },
            { 12003, TargetOS.WIN },
            { 12004, TargetOS.WIN },
            { 12005, TargetOS.WIN },
            { 12006, TargetOS.WIN },
            { 12007, TargetOS.WIN },
            { 12008, TargetOS.WIN },
            { 12009, TargetOS.WIN },
            { 12010, TargetOS.WIN },
            { 12011, TargetOS.WIN },
            { 12012, TargetOS.WIN },
            { 12998, TargetOS.WIN },

            //PC
            { 13000, TargetOS.WIN },
            { 14000, TargetOS.WIN },

            //LT4000
            { 20001, TargetOS.AURORA },
            { 20002, TargetOS.AURORA },
            { 20003, TargetOS.AURORA },
            { 20004, TargetOS.AURORA },
            { 20005, TargetOS.AURORA },

            { 21001, TargetOS.AURORA },
            { 21002, TargetOS.AURORA },
            { 21003, TargetOS.AURORA },
            { 21004, TargetOS.AURORA },
            { 21005, TargetOS.AURORA },

            { 22001, TargetOS.AURORA22 },
            { 22002, TargetOS.AURORA22 },
            { 22003, TargetOS.AURORA22 },

            { 23001, TargetOS.AURORA22 },
            { 23002, TargetOS.AURORA22 },
            { 23003, TargetOS.AURORA22 },

            { 25001, TargetOS.WIN },
            { 25002, TargetOS.WIN },
            { 25003, TargetOS.WIN },
            { 25004, TargetOS.WIN },
            { 25005, TargetOS.WIN },
            { 25006, TargetOS.WIN },
            { 25007, TargetOS.WIN },
            { 25011, TargetOS.WIN },
            { 25012, TargetOS.WIN },

            { 24001, TargetOS.WIN },
            { 24002, TargetOS.WIN },
            { 24003, TargetOS.WIN },
            { 24004, TargetOS.WIN },
            { 24005, TargetOS.WIN },
            { 24006, TargetOS.WIN },
            { 24007, TargetOS.WIN },
            { 24008, TargetOS.WIN },
            { 24009, TargetOS.WIN },
            { 24010, TargetOS.WIN },

            { 18000, TargetOS.ZENZAI },
            { 18001, TargetOS.ZENZAI },
            { 18002, TargetOS.ZENZAI },
            { 18003, TargetOS.ZENZAI },
            { 19000, TargetOS.ZENZAI },
            { 19001, TargetOS.ZENZAI },
            { 19002, TargetOS.ZENZAI },
            { 19003, TargetOS.ZENZAI },
            //----------------
        };


        /// <summary>
        /// Checks the existence of a ScreenPC ethernet capability on a machineID
        /// </summary>
        /// <param name="machineID">UInt64 Value of a HMI machine ID </param>
        /// <returns>True if ScreenPC ethernet capability is present</returns>
        public static bool CheckBoxIDFromHWInfo(UInt64 machineID)
        {
            bool res = false;

            // Check the low byte of box id
            // If the box id is 0x0A80 or 0x0A00 return TRUE
            UInt64 lowByte = (machineID & 0xFF);
            // Only the two low bytes are tested; bits 16 and up are ignored. For example,
            // 0x8200A80 has low byte 0x80 and second byte 0x0A, so it returns true. The value
            // 0xA02 fails because its low byte 0x02 is neither 0x80 nor 0x00.
            if (lowByte == 0x80 || lowByte == 0x00)
            {
                // The second byte must be 0x0A in addition to the low-byte test. Only the 7xxx and
                // 5xxx board ids in TargetBaseBoardId pass both tests. The 18xxx and 19xxx ids
                // fail on their low byte 0x02 or 0x82, and the others fail on their second byte
                // (0x06, 0x0B, 0x0C or 0x0E).
                res = ((machineID & 0xFF00) >> 8) == 0x0A;
            }

            return res;
        }

        /// <summary>
        /// Checks the existance of a BaseBoardID
        /// </summary>
        /// <param name="baseBoardID">Interface to an intance of UInt64</param>
        /// <returns>True if a supported BaseBoardID has been found</returns>
        public static bool ExistBaseBoardID(UInt64 baseBoardID)
        {
            // This scans every value in the table, so the time grows with the number of entries.
            // The result is only true for exact matches against the listed board ids.
            return TargetBaseBoardId.ContainsValue(baseBoardID);
        }

        /// <summary>
        /// Checks the existence of a target model given its name
        /// </summary>
        /// <param name="targetName">Checks the existence of a TargetID whte a target name is given</param>
        /// <returns>True if a supported value found in Dictionary</returns>
        public static bool ExistTargetModelID(string targetName)
        {
            UInt32 targetID = GetTargetModel(targetName);
            // An unknown name resolves to 3000 or 4000, which are not keys here, so the result is
            // false rather than an exception. Names that exist in TargetModels but have no board
            // id also return false, for example every 8xxx, 11xxx, 12xxx, 24xxx and 25xxx model
            // and the two GENERAL_PC entries.
            return TargetBaseBoardId.ContainsKey(targetID);
        }

        /// <summary>
        /// Gets the target BaseBoardId given a target model id
        /// </summary>
        /// <param name="targetModel">Interface to an instance of UInt32</param>
        /// <returns>an instance of UInt64</returns>
        public static UInt64 GetTargetBaseBoardID(UInt32 targetModel)
        {
            UInt64 baseBoardID = 0;
            if (TargetBaseBoardId.ContainsKey(targetModel))
            {
                // The lookup is guarded, so models with no board id return 0 instead of throwing.
                // Callers therefore cannot tell "no board id" apart from a real id of 0; no entry
                // in the table currently has the value 0.
                baseBoardID = TargetBaseBoardId[targetModel];
            }

            return baseBoardID;
        }

        /// <summary>
        /// Gets the target base board id value given a target name spec
        /// </summary>
        /// <param name="targetName">String name of a target</param>
        /// <returns></returns>
        public static UInt64 GetTargetBaseBoardID(string targetName)
        {
            UInt64 baseBoardID = 0;
            // An unknown name becomes 3000 or 4000, neither of which has a board id, so it yields
            // 0. This depends on BrandName being set, as GetTargetModel does.
            UInt32 targetID = GetTargetModel(targetName);
            if (TargetBaseBoardId.ContainsKey(targetID))
            {
                baseBoardID = TargetBaseBoardId[targetID];
            }

            return baseBoardID;
        }

        /// <summary>
        /// Get the target memory block size
        /// </summary>
        /// <param name="targetModel">Target model number</param>
        /// <returns>Target Memory Block Size. If incorrect model number is specified, it will return the default target Block Size.</returns>
        public static UInt32 GetTargetMemoryBlockSize(UInt32 targetModel)
        {
            // WIN's size (4096) is the fallback for models not listed in TargetModelOs. The WIN
            // entry must stay in TargetMemoryBlockSizes, otherwise this line throws for every
            // call.
            var blockSize = TargetMemoryBlockSizes[TargetOS.WIN];
            if (TargetModelOs.ContainsKey(targetModel))
            {
                // Every OS value used in TargetModelOs has an entry in TargetMemoryBlockSizes;
                // models 1001 to 1008 and 2001 to 2015 map to KANPAI and get 1024. An OS value
                // missing from that table (LT4000, KABUTO) would throw KeyNotFoundException here.
                // Models missing from TargetModelOs never get here and keep the WIN size of 4096.
                blockSize = TargetMemoryBlockSizes[TargetModelOs[targetModel]];
            }
            return blockSize;
        }

        /// <summary>
        /// Maps a target model number with its visible target name
        /// </summary>
        /// <param name="targetName">Target name</param>
        /// <returns>Target Model</returns>
        public static UInt32 GetTargetModel(string targetName)
        {
            // Zero is the not-found marker and equals UnknownModel. Because of that, the "not
            // found" case and an entry mapped to 0 are handled the same way.
            UInt32 targetModelNumber = 0;
            // An unknown name leaves the number at 0 (UnknownModel), which triggers the IPC
            // fallback below. A null name throws ArgumentNullException here because Dictionary
            // does not accept null keys. Lookup is ordinal and case-sensitive, so "gp-4201t" does
            // not match "GP-4201T".
            if (TargetModels.ContainsKey(targetName))
            {
                targetModelNumber = TargetModels[targetName];
            }
            if (targetModelNumber == UnknownModel)
            {
                // Runs for every name not in TargetModels, including names whose table value is 0.
                // BrandName must be set before this point or ToUpper throws. The left side is
                // upper-cased with the invariant culture but compared with the current culture, so
                // ImagineBrandName only matches if it is already upper case. A match gives 4000
                // (IpcZallanex), anything else gives 3000 (IpcPeltetro). Both numbers are keys in
                // TargetModelOs (WIN) but not in TargetBaseBoardId.
                if (String.Compare(BrandName.ToUpper(CultureInfo.InvariantCulture), ProjectConfiguration.ImagineBrandName, StringComparison.CurrentCulture) == 0)
                {
                    targetModelNumber = (uint)IPCSeries.IpcZallanex;
                }
                else
                {
                    targetModelNumber = (uint)IPCSeries.IpcPeltetro;
                }
            }

            return targetModelNumber;
        }

        /// <summary>
        /// Returns the OS type of a specific model
        /// </summary>
        /// <param name="targetModel"></param>
        /// <returns></returns>
        public static TargetOS GetTargetOs(UInt32 targetModel)
        {
            // WIN is returned for any model not in TargetModelOs, including 0. Models 18000 and
            // 19000 are listed here but nothing in TargetModels produces them, so they are only
            // reached when passed in directly.
            TargetOS os = TargetOS.WIN;
            if (TargetModelOs.ContainsKey(targetModel))
            {
                os = TargetModelOs[targetModel];
            }
            return os;
        }
    }
}
