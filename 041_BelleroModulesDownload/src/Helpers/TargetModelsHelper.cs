using Bellero.Modules.Download.Defines;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Bellero.Modules.Download.Helpers
{
    /// <summary>
    /// Static lookups from a target name to a model ID, and from a model ID to its operating
    /// system, base board ID and memory block size.
    /// </summary>
    public static class TargetModelsHelper
    {
        /// <summary>
        /// LT4000 has no entry in TargetMemoryBlockSizes. Any model mapped to it in TargetModelOS
        /// would make GetTargetMemoryBlockSize throw.
        /// </summary>
        public enum TargetOS
        {
            /// <summary>
            /// OS that's used by the ST and HW models
            /// </summary>
            KANPAI = 0,

            /// <summary>
            /// OS that's used by the ST and HW models
            /// </summary>
            ZENZAI,

            /// <summary>
            /// OS that's used by the ST
            /// </summary>
            NPUPPY,

            /// <summary>
            /// OS that's used mainly by the WIN LT1000 and LT3000 models
            /// </summary>
            WIN,

            /// <summary>
            /// OS that's used by the LT4000 models
            /// </summary>
            LT4000,

            /// <summary>
            /// OS that's used by the ST6200-6700 models
            /// </summary>
            AURORA
        }

        /// <summary>
        /// GetTargetModel treats a lookup result of 0 as "name not found" and replaces it with an
        /// IPC series ID.
        /// </summary>
        private const uint UNKNOWNMODEL = 0;

        /// <summary>
        /// Static, so one value is shared by every caller. It stays null until BrandName is set,
        /// and GetTargetModel needs it whenever a name is not found.
        /// </summary>
        private static string _brandName;

        /// <summary>
        /// Write-only. It must be assigned before GetTargetModel is called with a name that is not
        /// in TargetModels, or that call throws NullReferenceException.
        /// </summary>
        public static string BrandName
        {
            set { _brandName = value; }
        }

        #region HWUnit

        /// <summary>
        /// Looks only at the two lowest bytes of machineID, and all higher bits are ignored. For
        /// example 0x0A80 and 0x0A00 give true, while 0x0B80 and 0x0A81 give false.
        /// </summary>
        public static bool CheckBoxIDFromHWInfo(ulong machineID)
        {
            bool result = false;
            // The lowest byte must be 0x80 or 0x00 before the second byte is checked at all.
            ulong seriesCode = machineID & 0xFF;
            if (seriesCode == 0x80 || seriesCode == 0x0)
            {
                // Mask 0xFF00 and shift right by 8 to get the second byte, e.g. 0x0A80 gives 0x0A.
                result = ((machineID & 0xFF00) >> 8) == 0x0A;
            }
            return result;
        }

        #endregion HWUnit

        /// <summary>
        /// Only some model IDs have a base board ID. IDs of the 6xxx, 8xxx, 11xxx and 12xxx groups,
        /// 5009, 5010, and the IPC IDs 3000 and 4000 are missing, so the getters return 0 for them.
        /// </summary>
        private static readonly Dictionary<uint, ulong> TargetBaseBoardID = new Dictionary<uint, ulong>
        {
            { 7007, 136317568 },
            { 7006, 136055424 },
            { 7001, 134220416 },
            { 7003, 134744704 },
            { 7002, 134482560 },
            { 7009, 137104000 },
            { 7010, 137366144 },
            { 7005, 135793280 },
            { 7004, 135006848 },

            { 5007, 2099712 },
            { 5006, 1837568 },
            { 5005, 1575424 },
            { 5001, 2560 },
            { 5002, 264704 },
            { 5003, 526848 },
            { 5004, 788992 },
            { 5011, 2886144 },
            { 5012, 3148288 },

            { 1001, 805308032 },
            { 1002, 536872576 },
            { 1004, 1006634624 },
            { 1003, 402654848 },
            { 1005, 201328256 },
            { 1006, 1207961216 },
            { 1007, 1073743488 },
            { 1008, 1140852352 },

            { 2001, 805307904 },
            { 2002, 872416768 },
            { 2003, 939525632 },
            { 2004, 536872448 },
            { 2005, 603981312 },
            { 2006, 671090176 },
            { 2007, 738199040 },
            { 2008, 469763584 },
            { 2009, 402654720 },
            { 2010, 201328128 },
            { 2011, 268436992 },
            { 2012, 335545856 },
            { 2013, 1536 },
            { 2014, 67110400 },
            { 2015, 134219264 },

            { 9001, 67111808 },
            { 9002, 201329536 },
            { 9003, 2944 },

            { 10001, 2816 },
            { 10002, 67111680 },
            { 10003, 134220544 },

            { 20001, 67112064 },
            { 20002, 201329792 },
            { 20003, 335547520 },
            { 20004, 469765248 },
            { 20005, 603982976 },

            { 21001, 3072 },
            { 21002, 134220800 },
            { 21003, 268438528 },
            { 21004, 402656256 },
            { 21005, 536873984 }
        };

        /// <summary>
        /// A model whose OS is missing here has no size of its own. The getter indexes this table
        /// directly, so each OS used in TargetModelOS needs an entry.
        /// </summary>
        private static readonly Dictionary<TargetOS, uint> TargetMemoryBlockSizes = new Dictionary<TargetOS, uint>
        {
            { TargetOS.KANPAI, 1 * 1024 },
            { TargetOS.ZENZAI, 1 * 1024 },
            { TargetOS.NPUPPY, 1 * 1024 },
            { TargetOS.WIN, 4 * 1024 },
            { TargetOS.AURORA,4*1024 },
        };

        // Update  : Function "GetTargetModel" and "GetTargetOS"
        //           Add new models to Dictionary.

        private static readonly Dictionary<uint, TargetOS> TargetModelOS = new Dictionary<uint, TargetOS>
        {
            { 5998, TargetOS.ZENZAI },    // ST-6070IP+SPGRYUN
            { 6998, TargetOS.WIN },       // ST-6070BP+SPGRYUN
            { 7998, TargetOS.ZENZAI },    // ST-6070IP+SPGWHUN
            { 8998, TargetOS.WIN },       // ST-6070BP+SPGWHUN

            #region HW

            // Peltetro brand

            { 3000, TargetOS.WIN },     //IPC_PELTETRO
            
            // Zallanex Brand

            { 4000, TargetOS.WIN },     //GENERAL_PC_ZALLANEX

            // ZallanexHMI
            // GP-Pro EX

            // HW5 pure
            { 7007, TargetOS.ZENZAI },  // ST-6070IP+SPHW5
            { 7006, TargetOS.ZENZAI },  // ST-6057IP+SPHW5
            { 7001, TargetOS.ZENZAI },  // ST-4043IP+SPHW5
            { 7003, TargetOS.ZENZAI },  // ST-5070IP+SPHW5
            { 7002, TargetOS.ZENZAI },  // ST-7070IP+SPHW5
            { 7005, TargetOS.ZENZAI },  // ST-5057IP+SPHW5
            { 7004, TargetOS.ZENZAI },  // ST-5043IP+SPHW5

            //new
            { 7009, TargetOS.ZENZAI },  // ST-6070IP+SPHW5
            { 7010, TargetOS.ZENZAI },  // ST-6100IP+SPHW5

            // HW5 UL type
            // used for UL type
            { 8007, TargetOS.WIN },     // ST-6070IP+SPHW5U
            { 8006, TargetOS.WIN },     // ST-6057IP+SPHW5U
            { 8001, TargetOS.WIN },     // ST-4043IP+SPHW5U
            { 8003, TargetOS.WIN },     // ST-5070IP+SPHW5U
            { 8002, TargetOS.WIN },     // ST-7070IP+SPHW5U
            { 8005, TargetOS.WIN },     // ST-5057IP+SPHW5U
            { 8004, TargetOS.WIN },     // ST-5043IP+SPHW5U

            //new
            { 8009, TargetOS.WIN },     // ST-6070IP+SPHW5U
            { 8010, TargetOS.WIN },     // ST-6100IP+SPHW5U

            // WIN LT1000, LT2000
            // LT1000
            { 5007, TargetOS.ZENZAI },  // ST-6070WAD+SPA51
            { 5006, TargetOS.ZENZAI },  // ST-6057WAD+SPA51
            { 5005, TargetOS.ZENZAI },  // ST-5070WAD+SPA51
            { 5001, TargetOS.ZENZAI },  // ST-4043TPD+SPA51
            { 5002, TargetOS.ZENZAI },  // ST-7070TPD+SPA51
            { 5003, TargetOS.ZENZAI },  // ST-5057TPD+SPA51
            { 5004, TargetOS.ZENZAI },  // ST-5043TPD+SPA51
            // new
            { 5009, TargetOS.ZENZAI },  // ST-6070TPD+SPA51
            { 5010, TargetOS.ZENZAI },  // ST-5070TPD+SPA51
            { 5011, TargetOS.ZENZAI },  // ST-9070WCD+SPA51
            { 5012, TargetOS.ZENZAI },  // ST-12100WCD+SPA51

            // LT2000
            { 6007, TargetOS.WIN },     // ST-6070WAD+SPA52
            { 6006, TargetOS.WIN },     // ST-6057WAD+SPA52
            { 6005, TargetOS.WIN },     // ST-5070WAD+SPA52
            { 6001, TargetOS.WIN },     // ST-4043TPD+SPA52
            { 6002, TargetOS.WIN },     // ST-7070TPD+SPA52
            { 6003, TargetOS.WIN },     // ST-5057TPD+SPA52
            { 6004, TargetOS.WIN },     // ST-5043TPD+SPA52
            // new
            { 6009, TargetOS.WIN },     // ST-6070TPD+SPA52
            { 6010, TargetOS.WIN },     // ST-5070TPD+SPA52
            { 6011, TargetOS.WIN },     // ST-9070WCD+SPA52
            { 6012, TargetOS.WIN },     // ST-12100WCD+SPA52

            // HMIGTO
            { 1001, TargetOS.KANPAI },  // 6800iV
            { 1002, TargetOS.KANPAI },  // 5700iV
            { 1003, TargetOS.KANPAI },  // 4700iV
            { 1004, TargetOS.KANPAI },  // 3500iV
            { 1005, TargetOS.KANPAI },  // 2310iV
            { 1006, TargetOS.KANPAI },  // 1510iV
            { 1007, TargetOS.KANPAI },  // 1310iV
            { 1008, TargetOS.KANPAI },  // 1300iV

            // GP-Pro EX
            //         rs232c         rs422485      ethernet
            { 2001, TargetOS.KANPAI },  // 6600T-STN     6600T-MD  6600T-WX
            { 2002, TargetOS.KANPAI },  // 6700T-STN     6700T-MD  6700T-WX
            { 2003, TargetOS.KANPAI },  // 6900T-STN     6900T-MD  6900T-WX
            { 2004, TargetOS.KANPAI },  // 4500ITA-STN   4500T-MD  4500T-WX
            { 2005, TargetOS.KANPAI },  // 4700IT-STN    4700T-MD  4700T-WX
            { 2006, TargetOS.KANPAI },  // 4900USD1-STN  4900T-MD  4900T-WX
            { 2007, TargetOS.KANPAI },  // 4900T-STN     4900T-WX  4900T-WX
            { 2008, TargetOS.KANPAI },  // 4100T-STN     4100T-WX  4100T-WX
            { 2009, TargetOS.KANPAI },  // 4100T-STN     4100T-WX  4100T-WX
            { 2010, TargetOS.KANPAI },  // 4301T-STN     4301T-WX  4301T-WX
            { 2011, TargetOS.KANPAI },  // 4303T-STN     4303T-WX  4303T-WX
            { 2012, TargetOS.KANPAI },  // 4303T2-STN    4303T2-WX 4303T2-WX
            { 2013, TargetOS.KANPAI },  // 4203T-STN     4203T-WX  4203T-WX
            { 2014, TargetOS.KANPAI },  // 4203T2-STN    4203T2-WX 4203T2-WX
            { 2015, TargetOS.KANPAI },  // 4200T-STN     4200T-WX  4200T-WX

            // ST series model definition (identification).
            { 9001, TargetOS.NPUPPY },  // ST-7050WA
            { 9002, TargetOS.NPUPPY },  // ST-7150WA
            { 9003, TargetOS.NPUPPY },  // ST-7500WA

            // shared ST series
            // used for   Bellero,Modules.Download v1.03.000 or newer.
            { 10001, TargetOS.NPUPPY },  // ST-4100WA_35
            { 10002, TargetOS.NPUPPY },  // ST-4150WA_35
            { 10003, TargetOS.NPUPPY },  // ST-4200WA_35

            //new
            { 11001, TargetOS.WIN },  // ST-6070WAD+SPHW5U2
            { 11002, TargetOS.WIN },  // ST-6057WAD+SPHW5U2
            { 11003, TargetOS.WIN },  // ST-5070WAD+SPHW5U2
            { 11004, TargetOS.WIN },  // ST-4043TPD+SPHW5U2
            { 11005, TargetOS.WIN },  // ST-7070TPD+SPHW5U2
            { 11006, TargetOS.WIN },  // ST-5057TPD+SPHW5U2
            { 11007, TargetOS.WIN },  // ST-5043TPD+SPHW5U2
            { 11008, TargetOS.WIN },  // ST-5070IP+SPHW5U2
            { 11009, TargetOS.WIN },  // ST-9070WCD+SPHW5U2
            { 11010, TargetOS.WIN },  // ST-12100WCD+SPHW5U2
            { 11998, TargetOS.WIN },  // ST-6070WAD+SPHW5U2

            { 12001, TargetOS.WIN },  // SP-5500TPD+SPB41
            { 12002, TargetOS.WIN },  // SP-5600TPD+SPB41
            { 12003, TargetOS.WIN },  // SP-5660TPD+SPB41
            { 12004, TargetOS.WIN },  // SP-5700TPD+SPB41
            { 12005, TargetOS.WIN },  // SP-5600WAD+SPB41
            { 12006, TargetOS.WIN },  // SP-5500WAD+SPB41
            { 12007, TargetOS.WIN },  // SP-5400WAD+SPB41
            { 12008, TargetOS.WIN },  // ZGP-ADEXP1-TPD+SPB41
            { 12009, TargetOS.WIN },  // SP-5600TPD-RTY1+SPB41
            { 12010, TargetOS.WIN },  // SP-5400WPD-TY1+SPB41
            { 12011, TargetOS.WIN },  // SP-5700WCD+SPB41
            { 12012, TargetOS.WIN },  // SP-5800WCD+SPB41
            { 12998, TargetOS.WIN },  // SP-5600WAD+SPB41
            { 13000, TargetOS.WIN },  // GENERAL_PC_ZALLANEX
            { 14000, TargetOS.WIN },  // GENERAL_PC_PELTETRO

            #endregion HW

            #region ST6000

            // from products_def:    Kernel version 0x00010004.
            { 20001, TargetOS.AURORA },  // ST-6200
            { 20002, TargetOS.AURORA },  // ST-6400
            { 20003, TargetOS.AURORA },  // ST-6500
            { 20004, TargetOS.AURORA },  // ST-6600
            { 20005, TargetOS.AURORA },  // ST-6700

            { 21001, TargetOS.AURORA },  // ST-6200WAD
            { 21002, TargetOS.AURORA },  // ST-6400WAD
            { 21003, TargetOS.AURORA },  // ST-6500WAD
            { 21004, TargetOS.AURORA },  // ST-6600WAD
            { 21005, TargetOS.AURORA },  // ST-6700WAD

            #endregion ST6000
        };

        /// <summary>
        /// Keys use the default case-sensitive string comparer, so a name must match exactly,
        /// including case and hyphens. Each UKNWDISP entry maps to a x998 ID, which has an OS in
        /// TargetModelOS but no base board ID.
        /// </summary>
        private static readonly Dictionary<string, uint> TargetModels = new Dictionary<string, uint>
        {
            #region HW

            // HW5

            // pure model
            { "HMIDT351+HMIG3U", 7007 },    // ST-6070IP+SPHW5
            { "HMIDT542+HMIG3U", 7001 },    // ST-4043IP+SPHW5
            { "HMIDT551+HMIG3U", 7006 },    // ST-6057IP+SPHW5
            { "HMIDT642+HMIG3U", 7002 },    // ST-7070IP+SPHW5
            { "HMIDT643+HMIG3U", 7003 },    // ST-5070IP+SPHW5
            { "HMIDT651+HMIG3U", 7005 },    // ST-5057IP+SPHW5
            { "HMIDT732+HMIG3U", 7004 },    // ST-5043IP+SPHW5
            // new
            { "HMIDT752+HMIG3U", 7009 },    // ST-6070IP+SPHW5
            { "HMIDT952+HMIG3U", 7010 },    // ST-6100IP+SPHW5
            { "UKNWDISP+HMIG3U", 7998 },    // ST-6070IP+SPGWHUN

            // HW5 UL type
            // used for UL type
            { "HMIDT351+HMIG5U", 8007 },    // ST-6070IP+SPHW5U
            { "HMIDT542+HMIG5U", 8001 },    // ST-4043IP+SPHW5U
            { "HMIDT551+HMIG5U", 8006 },    // ST-6057IP+SPHW5U
            { "HMIDT642+HMIG5U", 8002 },    // ST-7070IP+SPHW5U 
            { "HMIDT643+HMIG5U", 8003 },    // ST-5070IP+SPHW5U 
            { "HMIDT651+HMIG5U", 8005 },    // ST-5057IP+SPHW5U
            { "HMIDT732+HMIG5U", 8004 },    // ST-5043IP+SPHW5U
            // new
            { "HMIDT752+HMIG5U", 8009 },    // ST-6070IP+SPHW5U
            { "HMIDT952+HMIG5U", 8010 },    // ST-6100IP+SPHW5U
            { "UKNWDISP+HMIG5U", 8998 },    // ST-6070IP+SPGWHUN

            // HW5 UL type with HMIG5U2
            // used for UL type
            { "HMIDT542+HMIG5U2", 11001 },    // ST-6070WAD+SPHW5U2
            { "HMIDT642+HMIG5U2", 11002 },    // ST-6057WAD+SPHW5U2
            { "HMIDT643+HMIG5U2", 11003 },    // ST-5070WAD+SPHW5U2
            { "HMIDT732+HMIG5U2", 11004 },    // ST-4043TPD+SPHW5U2
            { "HMIDT651+HMIG5U2", 11005 },    // ST-7070TPD+SPHW5U2
            { "HMIDT551+HMIG5U2", 11006 },    // ST-5057TPD+SPHW5U2
            { "HMIDT351+HMIG5U2", 11007 },    // ST-5043TPD+SPHW5U2
            { "HMIZMDAEX+HMIG5U2", 11008 },    // ST-5070IP+SPHW5U2
            // new
            { "HMIDT752+HMIG5U2", 11009 },    // ST-9070WCD+SPHW5U2
            { "HMIDT952+HMIG5U2", 11010 },    // ST-12100WCD+SPHW5U2
            { "UKNWDISP+HMIG5U2", 11998 },    // ST-6070WAD+SPHW5U2

            // WIN LT1000 / LT2000
            // LT1000
            { "SP5500TPD+SP5B41", 12001 },    // SP-5500TPD+SPB41
            { "SP5600TPD+SP5B41", 12002 },    // SP-5600TPD+SPB41
            { "SP5660TPD+SP5B41", 12003 },    // SP-5660TPD+SPB41
            { "SP5700TPD+SP5B41", 12004 },    // SP-5700TPD+SPB41
            { "SP5600WAD+SP5B41", 12005 },    // SP-5600WAD+SPB41
            { "SP5500WAD+SP5B41", 12006 },    // SP-5500WAD+SPB41
            { "SP5400WAD+SP5B41", 12007 },    // SP-5400WAD+SPB41
            { "ZGPADEXP1+SP5B41", 12008 },    // ZGP-ADEXP1-TPD+SPB41
            { "SP5600TPDRTY1+SP5B41", 12009 },    // SP-5600TPD-RTY1+SPB41
            { "SP5400WPDTY1+SP5B41", 12010 },    // SP-5400WPD-TY1+SPB41
            { "SP5700WCD+SP5B41", 12011 },    // SP-5700WCD+SPB41
            { "SP5800WCD+SP5B41", 12012 },    // SP-5800WCD+SPB41
            { "UKNWDISP+SP5B41", 12998 },    // SP-5600WAD+SPB41

            { "SP5400WAD+SP5B10", 5007 },   // ST-6070WAD+SPA51
            { "SP5500WAD+SP5B10", 5006 },   // ST-6057WAD+SPA51
            { "SP5600WAD+SP5B10", 5005 },   // ST-5070WAD+SPA51
            { "SP5500TPD+SP5B10", 5001 },   // ST-4043TPD+SPA51
            { "SP5600TPD+SP5B10", 5002 },   // ST-7070TPD+SPA51
            { "SP5660TPD+SP5B10", 5003 },   // ST-5057TPD+SPA51
            { "SP5700TPD+SP5B10", 5004 },   // ST-5043TPD+SPA51
            // new
            { "SP5600TPDRTY1+SP5B10", 5009 },   // ST-6070TPD+SPA51
            { "SP5400WPDTY1+SP5B10", 5010 },   // ST-5070TPD+SPA51
            { "SP5700WCD+SP5B10", 5011 },   // ST-9070WCD+SPA51
            { "SP5800WCD+SP5B10", 5012 },   // ST-12100WCD+SPA51
            { "UKNWDISP+SP5B10", 5998 },   // ST-6070WAD+SPGRYUN

            // LT2000
            { "SP5400WAD+SP5B40", 6007 },   // ST-6070WAD+SPA52
            { "SP5500WAD+SP5B40", 6006 },   // ST-6057WAD+SPA52
            { "SP5600WAD+SP5B40", 6005 },   // ST-5070WAD+SPA52
            { "SP5500TPD+SP5B40", 6001 },   // ST-4043TPD+SPA52
            { "SP5600TPD+SP5B40", 6002 },   // ST-7070TPD+SPA52
            { "SP5660TPD+SP5B40", 6003 },   // ST-5057TPD+SPA52
            { "SP5700TPD+SP5B40", 6004 },   // ST-5043TPD+SPA52
            // new
            { "SP5600TPDRTY1+SP5B40", 6009 },   // ST-6070TPD+SPA52
            { "SP5400WPDTY1+SP5B40", 6010 },   // ST-5070TPD+SPA52
            { "SP5700WCD+SP5B40", 6011 },   // ST-9070WCD+SPA52
            { "SP5800WCD+SP5B40", 6012 },   // ST-12100WCD+SPA52
            { "UKNWDISP+SP5B40", 6998 },   // ST-6070WAD+SPGWHUN

            // HMIGTO
            { "HMIGTO1300", 1008 },    // 6800iV
            { "HMIGTO1310", 1007 },    // 5700iV
            { "HMIGTO2300", 1006 },    // 4700iV
            { "HMIGTO2310", 1005 },    // 3500iV
            { "HMIGTO3510", 1004 },    // 2310iV
            { "HMIGTO4310", 1003 },    // 1510iV
            { "HMIGTO5310", 1002 },    // 1310iV
            { "HMIGTO6310", 1001 },    // 1300iV

            // GP-Pro EX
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

            // ST series model definition (identification).
            { "HMISTO705", 9001 },
            { "HMISTO715", 9002 },
            { "HMISTO735", 9003 },

            // MC FCs
            { "GP-4114T", 10001 },
            { "GP-4115T", 10002 },
            { "GP-4116T", 10003 },

            // PC FC
            { "GENERAL_PC_ZALLANEX", 13000 },
            { "GENERAL_PC_PELTETRO", 14000 },

            #endregion HW

            #region ST6000

            // from products_def:    Kernel version 0x00010004.

            { "HMIST6200", 20001 },  // ST-6200
            { "HMIST6400", 20002 },  // ST-6400
            { "HMIST6500", 20003 },  // ST-6500
            { "HMIST6600", 20004 },  // ST-6600
            { "HMIST6700", 20005 },  // ST-6700

            { "ST-6200WAD", 21001 },  // ST-6200WAD
            { "ST-6400WAD", 21002 },  // ST-6400WAD
            { "ST-6500WAD", 21003 },  // ST-6500WAD
            { "ST-6600WAD", 21004 },  // ST-6600WAD
            { "ST-6700WAD", 21005 },  // ST-6700WAD

            #endregion ST6000
        };

        /// <summary>
        /// These values are also keys in TargetModelOS, both mapped to WIN. So a fallback model
        /// gets the WIN OS and a 4096 block size.
        /// </summary>
        private enum IPCSeries
        {
            IPC_PELTETRO = 3000,
            IPC_ZALLANEX = 4000
        }

        /// <summary>
        /// Searches the values, not the keys, with a linear scan over the whole table.
        /// </summary>
        public static bool ExistBaseBoardID(ulong baseBoardID)
        {
            return TargetBaseBoardID.ContainsValue(baseBoardID);
        }

        /// <summary>
        /// Goes through GetTargetModel, so an unknown name becomes 3000 or 4000. Neither is a key
        /// here, so the result is false. It also throws when the name is unknown and BrandName was
        /// never set.
        /// </summary>
        public static bool ExistTargetModelID(string targetName)
        {
            uint id = GetTargetModel(targetName);
            return TargetBaseBoardID.ContainsKey(id);
        }

        /// <summary>
        /// Returns 0 when the model has no base board ID. 0 is not among the stored values.
        /// </summary>
        public static ulong GetTargetBaseBoardID(uint targetModel)
        {
            ulong value = 0;

            if (TargetBaseBoardID.ContainsKey(targetModel))
            {
                value = TargetBaseBoardID[targetModel];
            }
            return value;
        }

        /// <summary>
        /// An unknown name falls back to 3000 or 4000, which have no board ID, so the result is 0
        /// as well.
        /// </summary>
        public static ulong GetTargetBaseBoardID(string targetName)
        {
            ulong value = 0;

            uint id = GetTargetModel(targetName);

            if (TargetBaseBoardID.ContainsKey(id))
            {
                value = TargetBaseBoardID[id];
            }
            return value;
        }

        /// <summary>
        /// Models missing from TargetModelOS get the WIN size. For example 7007 maps to ZENZAI and
        /// gives 1024, while 9999 gives 4096.
        /// </summary>
        public static uint GetTargetMemoryBlockSize(uint targetModel)
        {
            uint blockSize = TargetMemoryBlockSizes[TargetOS.WIN];
            if (TargetModelOS.ContainsKey(targetModel))
            {
                blockSize = TargetMemoryBlockSizes[TargetModelOS[targetModel]];
            }
            return blockSize;
        }

        /// <summary>
        /// Returns the ID from TargetModels when the name is listed, and otherwise an IPC series ID
        /// chosen by brand. With BrandName set it never returns 0.
        /// </summary>
        public static uint GetTargetModel(string targetName)
        {
            uint model = 0;
            // A null targetName throws ArgumentNullException from ContainsKey.
            if (TargetModels.ContainsKey(targetName))
            {
                model = TargetModels[targetName];
            }
            //Search for unknown model from Target Display. Set the IPC series value for it
            //This is needed to fix the ST-UL type issue
            if (model == UNKNOWNMODEL)
            {
                // Only ImagineBrandName selects IPC_ZALLANEX (4000). Every other brand, including
                // an empty one, gets IPC_PELTETRO (3000).
                if (string.Compare(_brandName.ToUpper(CultureInfo.InvariantCulture), ProjectConfiguration.ImagineBrandName, StringComparison.CurrentCulture) == 0)
                {
                    model = (uint)(IPCSeries.IPC_ZALLANEX);
                }
                else
                {
                    model = (uint)(IPCSeries.IPC_PELTETRO);
                }
            }
            return model;
        }

        /// <summary>
        /// Any model missing from TargetModelOS, such as an unlisted ID, is treated as WIN.
        /// </summary>
        public static TargetOS GetTargetOS(uint targetModel)
        {
            // Cause: 7566 Download: transferring a GP-Pro EX project file to SP-5B41 or SP-5B10 using Welcome Pack download.
            // Solution: To have the ability to determine SP target model through old MARTI. Since SP build already handle this
            // there should be no any regression for other models.

            TargetOS os = TargetOS.WIN;
            if (TargetModelOS.ContainsKey(targetModel))
            {
                os = TargetModelOS[targetModel];
            }
            return os;
        }
    }
}
