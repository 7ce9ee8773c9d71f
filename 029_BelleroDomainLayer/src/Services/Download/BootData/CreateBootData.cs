/*
 * Picks a per-target boot-data builder from the target type code and returns whatever that builder
 * returns. Each case creates a fresh builder and forwards the splash image, background colour,
 * splash direction, progress-bar direction and output folder. Only the Zenzai and Aurora calls
 * also forward the resolution. A type code that matches no case leaves the result null, which is
 * also what the Zenzai and NewPuppy builders return when their argument checks fail.
 */
using System;
using System.Drawing;

namespace Bellero.DomainLayer.Services.Download.BootData
{
    // ===========================================================
    // クラス ： CreateBootData
    // ===========================================================
    [Bellero.Utilities.CoverageExcludeAttribute]
    internal class CreateBootData
    {
        // ターゲットの種別
        public const uint TARGETTYPE_ZENZAI  = 1;   // Zenzai
        public const uint TARGETTYPE_KANPAI  = 2;   // Kanpai
        public const uint TARGETTYPE_NewPuppy = 3;  // NewPuppy
        /// <summary>
        /// These four codes are the only values Create_BOOTDATA dispatches on; any other value,
        /// including 0, yields null.
        /// </summary>
        public const uint TARGETTYPE_AURORA  = 4;   // Aurora
        
        //-----------------------------------------------------------
        //  メンバ：Create_BOOTDATA
        //  概　要：シナリオを除く起動データを生成する
        //-----------------------------------------------------------
        public String Create_BOOTDATA(                                         // シナリオを除く起動データを生成する
              UInt32 ulTargetType                                              // ターゲットの種別
            , UInt32 ulResolution                                              // 表示解像度設定
            , Bitmap SplashData                                                // スプラッシュ画像(ない場合はnull)
            , UInt32 ulSplashBGcolor                                           // スプラッシュ画像の背景色(スプラッシュ画像がない場合はこの引数は無視される)
            , UInt32 ulSplashDirection                                         // スプラッシュ画像回転時の向き(スプラッシュ画像がない場合はこの引数は無視される)
            , UInt32 ulProgressBarDirection                                    // プログレスバー方向指定
            , String pucDirectoryPathforOutput                                 // 出力先フォルダの絶対パス(\なし)
            )
        {
            // Stays null unless a case assigns it, so the default branch needs no code of its own.
            String pucTargetFileName = null;

            switch(ulTargetType)
            {
                // Zenzai 版起動データのファイルを作成
                case TARGETTYPE_ZENZAI:
                    {
                        // 指定クラスインスタンス化
                        CreateBootData_forZenzai Call_CreateBootData_forZenzai = new CreateBootData_forZenzai();
                        // ulResolution is not checked here; the Zenzai builder rejects values
                        // above 7 itself and then returns null.
                        pucTargetFileName = Call_CreateBootData_forZenzai.Create_BOOTDATA_forZenzai(ulResolution, SplashData, ulSplashBGcolor, ulSplashDirection, ulProgressBarDirection, pucDirectoryPathforOutput);
                        break;
                    }

                // Kanpai 版起動データのファイルを作成
                case TARGETTYPE_KANPAI:
                    {
                        CreateBootData_forKanpai Call_CreateBootData_forKanpai = new CreateBootData_forKanpai();
                        // The Kanpai builder takes no resolution, so ulResolution is dropped for
                        // this target.
                        pucTargetFileName = Call_CreateBootData_forKanpai.Create_BOOTDATA_forKanpai(SplashData, ulSplashBGcolor, ulSplashDirection, ulProgressBarDirection, pucDirectoryPathforOutput);
                        break;
                    }

                // NewPuppy 版起動データのファイルを作成
                case TARGETTYPE_NewPuppy:
                    {
                        CreateBootData_forNewPuppy Call_CreateBootData_forNewPuppy = new CreateBootData_forNewPuppy();
                        // NewPuppy also takes no resolution; that builder writes 0xFFFFFFFF into
                        // its resolution field instead.
                        pucTargetFileName = Call_CreateBootData_forNewPuppy.Create_BOOTDATA_forNewPuppy(SplashData, ulSplashBGcolor, ulSplashDirection, ulProgressBarDirection, pucDirectoryPathforOutput);
                        break;
                    }

                // Aurora 版起動データのファイルを作成
                case TARGETTYPE_AURORA:
                    {
                        CreateBootData_forAurora Call_CreateBootData_forAurora = new CreateBootData_forAurora();
                        // Aurora, like Zenzai, receives ulResolution as its first argument.
                        pucTargetFileName = Call_CreateBootData_forAurora.Create_BOOTDATA_forAurora(ulResolution, SplashData, ulSplashBGcolor, ulSplashDirection, ulProgressBarDirection, pucDirectoryPathforOutput);
                        break;
                    }

                // 未定義時はnullを返す
                default:
                    {
                        break;
                    }
            }
            // Either the chosen builder's result or null.
            return (pucTargetFileName);
        }
    }
}
