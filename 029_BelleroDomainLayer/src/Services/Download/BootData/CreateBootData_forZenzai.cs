/*
 * Builds the Zenzai boot data without a scenario and returns OutputFile_create's result, or null
 * when an argument is rejected. Fields carry state from CheckParameter to Create_DATA and
 * Create_SplashData, as in the NewPuppy builder. Here, though, the caller's resolution code 0 to 7
 * is written to the data and also selects the largest splash size from SPLASH_MAX_X and
 * SPLASH_MAX_Y. A 24 bpp or 16 bpp bitmap is kept and any other format is converted to 24 bpp. 24
 * bpp pixels are appended as four bytes each, and 16 bpp rows are appended bottom row first.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Bellero.DomainLayer.Services.Download.BootData
{
    // ===========================================================
    // クラス ： CreateBootData_forZenzai
    // ===========================================================
    [Bellero.Utilities.CoverageExcludeAttribute]
    internal class CreateBootData_forZenzai : CreateCommonData
    {
        // 起動データのオフセット
        private const int DATA_OFFSET_BOOTORDER             = 0x2444;                   // 起動順序リストデータオフセット
        /// <summary>
        /// The resolution value sits at 0x2040, this flag at 0x2044, the progress-bar byte at
        /// 0x2045 and the reserved bytes from 0x2046.
        /// </summary>
        private const int DATA_OFFSET_PREVENT_BOOT          = 0x2044;                   // 強制出力防止フラグオフセット
        private const int DATA_OFFSET_PROG_BAR_DIRECTION    = 0x2045;                   // プログレスバー方向オフセット
        /// <summary>
        /// 0x2046 + 1022 = 0x2444, where the boot order list starts.
        /// </summary>
        private const int DATA_OFFSET_RESERVED              = 0x2046;                   // リザーブデータオフセット
        private const int DATA_OFFSET_RESOLUTION            = 0x2040;                   // 表示解像度設定データオフセット
        /// <summary>
        /// The 0x2000-byte scenario fill from here ends at 0x2040, the resolution offset.
        /// </summary>
        private const int DATA_OFFSET_SCENARIO_CRC32        = 0x0040;                   // シナリオ CRC32値データオフセット
        private const int DATA_OFFSET_SCENARIO_DATA         = 0x0044;                   // シナリオデータオフセット
        private const int DATA_OFFSET_SPLASH_BG_COLOR       = 0x2850;                   // 背景色データオフセット
        private const int DATA_OFFSET_SPLASH_BPP            = 0x284C;                   // スプラッシュ画像BPPデータオフセット
        /// <summary>
        /// The first byte past the 4-byte background colour at 0x2850.
        /// </summary>
        private const int DATA_OFFSET_SPLASH_DATA           = 0x2854;                   // スプラッシュ画像データオフセット
        private const int DATA_OFFSET_SPLASH_HEIGHT         = 0x2848;                   // スプラッシュ画像高さデータオフセット
        /// <summary>
        /// 0x2444 + 1024 = 0x2844; width, height, BPP and colour follow one another in 4-byte
        /// steps.
        /// </summary>
        private const int DATA_OFFSET_SPLASH_WIDTH          = 0x2844;                   // スプラッシュ画像幅データオフセット

        // 起動データのサイズ
        private const int DATA_SIZE_BOOTORDER               = 1024;                     // 起動順序リストデータサイズ
        private const int DATA_SIZE_RESERVED                = 1022;                     // リザーブデータサイズ
        private const int DATA_SIZE_SCENARIO                = 0x2000;                   // シナリオデータサイズ

        // 表示解像度信号の値
        public const uint DISP_RESO_EEPROM                  = 0x00;                     // EEPROMの設定で起動する
        /// <summary>
        /// Each resolution code is also an index into SPLASH_MAX_X and SPLASH_MAX_Y.
        /// </summary>
        public const uint DISP_RESO_VGA                     = 0x01;                     // VGA
        public const uint DISP_RESO_SVGA                    = 0x02;                     // SVGA
        /// <summary>
        /// Code 0x03 selects entry 3 of both tables, an 800 x 480 limit.
        /// </summary>
        public const uint DISP_RESO_WVGA                    = 0x03;                     // WVGA
        public const uint DISP_RESO_XGA                     = 0x04;                     // XGA
        public const uint DISP_RESO_SXGA                    = 0x05;                     // SXGA
        public const uint DISP_RESO_WXGA                    = 0x06;                     // WXGA
        /// <summary>
        /// The highest accepted code; CheckParameter rejects anything above 7 before the tables are
        /// indexed with it.
        /// </summary>
        public const uint DISP_RESO_FWGA                    = 0x07;                     // FWGA
        /// <summary>
        /// Entry n pairs with entry n of SPLASH_MAX_Y: VGA 640 x 480, SVGA 800 x 600, XGA 1024 x
        /// 768, SXGA 1280 x 1024, WXGA 1280 x 800 and FWGA 1366 x 768, while code 0 gets 1366 x
        /// 1024, the largest width and height in the tables.
        /// </summary>
        private int[] SPLASH_MAX_X = {1366, 640, 800, 800, 1024, 1280, 1280, 1366 };          // スプラッシュ画像 最大サイズ

        /// <summary>
        /// Needs eight entries, because codes 0 to 7 index it directly.
        /// </summary>
        private int[] SPLASH_MAX_Y = { 1024, 480, 600, 480, 768, 1024, 800, 768 };           // スプラッシュ画像 最大サイズ

        // プログレスバー方向信号の値
        public const uint PROG_BAR_DIRECTION_DOWN           = 0x00;                     // 下向き
        public const uint PROG_BAR_DIRECTION_LEFT           = 0x01;                     // 左向き
        /// <summary>
        /// NODISP is the largest code, so CheckParameter's upper bound admits exactly codes 0 to 4.
        /// </summary>
        public const uint PROG_BAR_DIRECTION_NODISP         = 0x04;                     // 非表示
        public const uint PROG_BAR_DIRECTION_RIGHT          = 0x02;                     // 右向き
        public const uint PROG_BAR_DIRECTION_UP             = 0x03;                     // 上向き

        // スプラッシュ画像のBPP
        private const int SPLASH_BPP_16 = 16;                                  // 16bppだったらこれ…
        /// <summary>
        /// Written to the BPP field for 24 bpp images, although the output stores four bytes per
        /// pixel.
        /// </summary>
        private const int SPLASH_BPP_24 = 24;                                  // 24bppだったらこれ
        
        // スプラッシュ画像の配列操作で　X Bit Per Pixelを起用するやつ
        private const int SPLASH_BPP_TIMES_16 = 2;                             // 16bppだったらこれ…
        /// <summary>
        /// Bytes per source pixel, used for the padded row stride in Create_SplashData.
        /// </summary>
        private const int SPLASH_BPP_TIMES_24 = 3;                             // 24bppだったらこれ

        // スプラッシュ画像回転時の向き
        public const uint SPLASH_DIRECTION_H                = 0x00;                     // 横向き
        /// <summary>
        /// Only 0 and 1 pass CheckParameter; 1 rotates the image by 90 degrees.
        /// </summary>
        public const uint SPLASH_DIRECTION_V                = 0x01;                     // 縦向き

        // スプラッシュ画像 BPP
        private Int32 m_lSplashBitPerPixel;                                    // スプラッシュ画像のBitPerPixel

        // スプラッシュ画像の配列操作で　X Bit Per Pixelを起用するやつ
        private Int32 m_lSplashBitPerPixel_times;                              // スプラッシュ画像のBitPerPixel

        // スプラッシュ画像 高さ
        private Int32 m_lSplashHeight;                                         // スプラッシュ画像の高さ

        // スプラッシュ画像 幅
        private Int32 m_lSplashWidth;                                          // スプラッシュ画像の幅

        // 出力先フォルダの格納
        private string m_pucDirectoryPathforOutput;                            // 出力先フォルダの絶対パス(\なし)

        // スプラッシュ画像
        private Bitmap m_SplashData = null;                                    // スプラッシュ画像

        // プログレスバー方向指定
        private uint m_ulProgressBarDirection;                                 // プログレスバー方向指定

        // 解像度設定
        private uint m_ulResolution;                                           // 解像度設定値

        // スプラッシュ画像 背景色
        private uint m_ulSplashBGcolor;                                        // スプラッシュ画像の背景色

        // スプラッシュ画像 縦横フラグ
        private uint m_ulSplashDirection;                                      // スプラッシュ画像回転時の向き

        //-----------------------------------------------------------
        //  メンバ：Create_BOOTDATA_forZenzai
        //  概　要：シナリオを除く起動データを生成する
        //-----------------------------------------------------------
        public String Create_BOOTDATA_forZenzai(                             // シナリオを除く起動データを生成する
              uint ulResolution                                                // 表示解像度設定
            , Bitmap SplashData                                                // スプラッシュ画像(ない場合はnull)
            , uint ulSplashBGcolor                                             // スプラッシュ画像の背景色(スプラッシュ画像がない場合はこの引数は無視される)
            , uint ulSplashDirection                                           // スプラッシュ画像回転時の向き(スプラッシュ画像がない場合はこの引数は無視される)
            , uint ulProgressBarDirection                                      // プログレスバー方向指定
            , String strDirectoryPathforOutput                                 // 出力先フォルダの絶対パス(\なし)
            )
        {
            // 引数の記録
            m_ulResolution = ulResolution;                                     // 表示解像度設定
            m_SplashData = SplashData;                                         // スプラッシュ画像
            m_ulSplashBGcolor = ulSplashBGcolor;                               // スプラッシュ画像の背景色
            m_ulSplashDirection = ulSplashDirection;                           // スプラッシュ画像回転時の向き
            m_ulProgressBarDirection = ulProgressBarDirection;                 // プログレスバー方向指定
            // A null path is rejected; nothing else about the path is checked.
            m_pucDirectoryPathforOutput = strDirectoryPathforOutput;           // 出力先フォルダの絶対パス(\なし)

            // 引数最終チェック
            if (CheckParameter() == false) return (null);

            // 起動データバッファの初期化
            m_aBuff.Clear();

            // データの作成
            Create_DATA();                                                     // 起動データを作成

            // ヘッダの作成
            MakeHeader(5, 20, 10, 0);

            // Reached only after CheckParameter has passed; the output step's result is returned
            // unchanged.
            return (OutputFile_create(m_pucDirectoryPathforOutput, OutputFile));// 起動データをファイルに出力
        }

        //-----------------------------------------------------------
        //  メンバ：CheckParameter
        //  概　要：引数チェック
        //-----------------------------------------------------------
        private Boolean CheckParameter(                                        // チェック結果(生成可能な場合はtrue)
            )
        {
            // 引数：ulResolution(表示解像度)
            if (m_ulResolution < DISP_RESO_EEPROM
                || m_ulResolution > DISP_RESO_FWGA)
            {
                // 引数エラー
                return (false);
            }

            // 引数：SplashData (スプラッシュ画像・Bitmap型)
            if (m_SplashData != null)
            {
                // ビットマップの幅と高さ
                m_lSplashWidth = m_SplashData.Width;                           // スプラッシュ画像の幅
                // Read before any conversion; read again if the image is rotated.
                m_lSplashHeight = m_SplashData.Height;                         // スプラッシュ画像の高さ
                
                // ビットマップのフォーマット
                if (m_SplashData.PixelFormat == PixelFormat.Format24bppRgb)
                {
                    // 24bit per Pixel (ALPHAなし)
                    m_lSplashBitPerPixel = SPLASH_BPP_24;                      // スプラッシュ画像のBitPerPixel
                    m_lSplashBitPerPixel_times = SPLASH_BPP_TIMES_24;          // スプラッシュ画像の配列操作で　X Bit Per Pixelを起用するやつ
                    // Keeps the low 24 bits, e.g. 0xAA112233 becomes 0x00112233.
                    m_ulSplashBGcolor = (m_ulSplashBGcolor & 0x00FFFFFF);
                }
                else if(m_SplashData.PixelFormat == PixelFormat.Format16bppRgb565
                    || m_SplashData.PixelFormat == PixelFormat.Format16bppRgb555)
                {
                    // 16bit per Pixel
                    m_lSplashBitPerPixel = SPLASH_BPP_16;                      // スプラッシュ画像のBitPerPixel
                    // 16 bpp input, RGB555 or RGB565, is kept as it is; Create_BitmapData16
                    // rewrites RGB555 pixels when appending them.
                    m_lSplashBitPerPixel_times = SPLASH_BPP_TIMES_16;          // スプラッシュ画像の配列操作で　X Bit Per Pixelを起用するやつ m_lSplashWidthhは1ピクセル当たりのは1ピクセル当たりのbitを持っていない為
                    // Keeps only the low 16 bits, e.g. 0x00123456 becomes 0x3456.
                    m_ulSplashBGcolor = (m_ulSplashBGcolor & 0x0000FFFF);
                }
                else
                {
                    // 24bit per Pixel (ALPHAなし) (以外の場合はこのピクセルフォーマットに変換する)
                    m_SplashData = m_SplashData.Clone(new Rectangle(0, 0, m_SplashData.Width, m_SplashData.Height), PixelFormat.Format24bppRgb);
                    // The Clone above converts any other format into a new 24 bpp copy, which
                    // leaves the caller's bitmap unchanged.
                    m_lSplashBitPerPixel = SPLASH_BPP_24;                      // スプラッシュ画像のBitPerPixel
                    m_lSplashBitPerPixel_times = SPLASH_BPP_TIMES_24;          // スプラッシュ画像の配列操作で　X Bit Per Pixelを起用するやつ
                    m_ulSplashBGcolor = (m_ulSplashBGcolor & 0x00FFFFFF);
                }

                // スプラッシュ画像回転用引数のチェック
                if (m_ulSplashDirection < SPLASH_DIRECTION_H
                    || m_ulSplashDirection  > SPLASH_DIRECTION_V)
                {
                    // 引数エラー
                    return (false);
                }
                // 画像回転設定
                if (m_ulSplashDirection == SPLASH_DIRECTION_V)
                {
                    // フラグが縦の場合、90度回転
                    m_SplashData.RotateFlip(RotateFlipType.Rotate90FlipNone);

                    // 回転に伴いビットマップの幅と高さを取得しなおす
                    m_lSplashWidth = m_SplashData.Width;                       // スプラッシュ画像の幅
                    // RotateFlip acts in place and swaps width and height, e.g. 768 x 1366 becomes
                    // 1366 x 768; for 16 bpp and 24 bpp inputs that is the caller's own Bitmap.
                    m_lSplashHeight = m_SplashData.Height;                     // スプラッシュ画像の高さ
                }
            }
            else
            {
                // Bitmapが渡されない場合 特定の値を今後の処理として入れる
                m_lSplashWidth = 0;                                            // スプラッシュ画像の幅
                m_lSplashHeight = 0;                                           // スプラッシュ画像の高さ
                m_lSplashBitPerPixel = 0;                                      // スプラッシュ画像のBitPerPixel
                // With no bitmap these zeros become the splash fields, and the splash direction is
                // not validated.
                m_ulSplashBGcolor = 0;                                         // スプラッシュ画像の背景色
            }

            // 引数：ulProgressBarDirection (プログレスバー方向指定)
            if (m_ulProgressBarDirection < PROG_BAR_DIRECTION_DOWN
                || m_ulProgressBarDirection > PROG_BAR_DIRECTION_NODISP)
            {
                // 引数エラー
                return (false);
            }

            // 引数：pucDirectoryPathforOutput (出力先フォルダの絶対パス(\なし))
            if (m_pucDirectoryPathforOutput == null)
            {
                // 引数エラー
                return (false);
            }

            // 引数チェック OK
            return (true);
        }

        //-----------------------------------------------------------
        //  メンバ：Create_BitmapData16
        //  概　要：スプラッシュデータを生成する(16bppの場合)
        //-----------------------------------------------------------
        private void  Create_BitmapData16(                                     // なし
            byte[] data                                                        // 16bppd画像データの格納場所
        )
        {
            int startPoint = 0;                                                // Bitmap16bppデータの格納されているポイント
            int spBitmapSize = 0;                                              // 1行分のバイト数

            // bmp_データの展開
            spBitmapSize = ((m_lSplashWidth * m_lSplashBitPerPixel_times + 3) / 4) * 4;// 1行のバイト数 4バイトアラインメントに足りない分は切り上げ

            // The stride is width times 2 rounded up to a multiple of 4, e.g. width 101 gives 204
            // bytes, of which 2 are padding.
            for (int line = 0; line < m_lSplashHeight; line++)                 // 高さの回数繰り返し
            {
                startPoint = (m_lSplashHeight - line - 1) * spBitmapSize;       // 上下入れ子になっているのでデータのフォーマットを修正　最終行から先頭行に向かって読んでいく 高さ - 現在の行数 - 1 = 読み取る行
                // For an RGB555 source each pixel's two bytes are rewritten in place before being
                // appended. Blue stays in bits 0 to 4, green moves up one bit to 6 to 10 with bit
                // 5 cleared, and red moves up to 11 to 15. Example: 0x7FFF (bytes 0xFF, 0x7F)
                // gives value11 = 0xC0 and value1 = 1, producing 0xFFDF.
                for (int count = 0; count < m_lSplashWidth; count++)           // 幅の回数繰り返し
                {
                    // 1pixelごと処理 格納方式がちがうので1行まとめて抽出する方式から1ドットずつ取り出す方式に変更
                    if (m_SplashData.PixelFormat == PixelFormat.Format16bppRgb555)
                    {
                        // 1bitBGRを整形し16bitBGRに変更する為、変更対象をフォーマットの異なる値で取得
                        // フォーマット（上位）  bit  15      14 13 13 11 10 9   8         7      6  5   4  3  2  1  0
                        //                              1bit(0)    4bit(B)                3bit(0)   4bit(G)     4bit(R)
                        // フォーマット（下位）  bit   7         6  5  4  3  2  1  0      15     14 13 12 11 10 9  8
                        //                       1bit(0)                3bit(0)          1bit(b)      4bit(B)    3bit(g)

                        // フォーマット（下位）の3bit(0)を1bit(b)で３つ埋める
                        byte value11 = (byte)((data[startPoint] & 0x60) << 0x01);      // フォーマット（下位）最下位のバイトの 6,5に格納されている値を取り出しフォーマット（変更）15,14 13bitにする 

                        // フォーマット（変更）の15bit(0)を1bit(b)に変更
                        byte value1 = (byte)((data[startPoint] & 0x80) >> 0x07);       // フォーマット（下位）最下位のバイトの 7に格納されている値を取り出しフォーマット（変更）2bit目にする

                        // フォーマット（変更）の最下位バイトを書き込み
                        data[startPoint] = (byte)((data[startPoint] & 0x1F) + value11);// フォーマット（下位）最下位のバイトの 4,3,2,1,0に格納されている値とフォーマット（変更）11bitの値をたした値を最下位バイトに格納
                        // format（変更）の第二バイト
                        data[startPoint + 1] = (byte)(((data[startPoint + 1] & 0x7f) << 0x01) + value1);// フォーマット（下位）第二バイトの14,13,12,11,10,9,8に格納されている値をとりだしフォーマット（変更）の5,4,3,2,1,0とフォーマット（変更）2bitの値をたした値をフォーマット（変更）第二バイトに格納
                    }

                    // BPP16の場合の処理
                    AddData_8(data[startPoint + 0]);                   // 最下位バイトの値を編集し変更したものを格納
                    // Two bytes per pixel, low byte first, as they sit in memory.
                    AddData_8(data[startPoint + 1]);                   // 第二バイトの値を編集し変更したものを格納
                    startPoint += 2;                                           // 最下位第二バイトのpixelまで終わったらスタートポイントを次のpixelに変更
                }
            }
        }

        //-----------------------------------------------------------
        //  メンバ：Create_BitmapData24
        //  概　要：スプラッシュデータを生成する(24bppの場合)
        //-----------------------------------------------------------
        private void Create_BitmapData24(                                      // なし
            byte[] data                                                        // 24bppd画像データの格納場所
        )
        {
            // The read position is rounded up after each row instead of being computed from a
            // stride.
            int startPoint = 0;                                                // Bitmap24bppデータの格納されているポイント

            // Rows are read top to bottom in memory order, unlike the 16 bpp path, which starts
            // from the last row.
            for (int line = 0; line < m_lSplashHeight; line++)                 // 高さの回数繰り返し
            {
                for (int count = 0; count < m_lSplashWidth; count++)           // 幅の回数繰り返し
                {
                    // 1pixelごと処理 3バイトのpixelを4バイトに拡張して格納する

                    AddData_8(data[startPoint + 0]);                   // 1バイト目を格納
                    startPoint += 1;                                           // 位置を変更

                    AddData_8(data[startPoint + 0]);                   // 2バイト目を格納
                    startPoint += 1;                                           // 位置を変更

                    AddData_8(data[startPoint + 0]);                   // 3バイト目を格納
                    startPoint += 1;                                           // 位置を変更

                    // The fourth byte is always 0, so each 3-byte pixel becomes 4 bytes; for
                    // Format24bppRgb the three source bytes are blue, green and red in memory.
                    AddData_8(0);                                              // 4バイト目は0で格納
                }
                // This skips the row padding and relies on each row starting on a multiple of 4:
                // with width 5 a row holds 15 bytes and startPoint moves from 15 to 16, equal to
                // the stride ((5 * 3 + 3) / 4) * 4 = 16.
                for (; startPoint % 4 != 0; startPoint++) { }                  // 4バイトアラインメント対応
            }
        }

        //-----------------------------------------------------------
        //  メンバ：Create_DATA
        //  概　要：起動データの作成処理
        //-----------------------------------------------------------
        private void Create_DATA(                                              // なし
            )
        {
            // SDRAMシナリオエリア(NULLデータ)
            FillData_8((DATA_OFFSET_SCENARIO_CRC32), 0xFF, DATA_SIZE_SCENARIO); // DATA_OFFSET_SCENARIO_CRC32：CRC(空き),DATA_OFFSET_SCENARIO_DATA：シナリオデータオフセット,DATA_SIZE_SCENARIO：シナリオデータサイズ
        
            // 表示解像度設定
            SetData_32(DATA_OFFSET_RESOLUTION, m_ulResolution);

            // 強制出力防止フラグを無効
            SetData_8(DATA_OFFSET_PREVENT_BOOT, 0xff);

            // プログレスバー方向指定
            SetData_8(DATA_OFFSET_PROG_BAR_DIRECTION, (Byte)m_ulProgressBarDirection);

            // リザーブデータ
            FillData_8(DATA_OFFSET_RESERVED, 0xFF, DATA_SIZE_RESERVED);        // DATA_OFFSET_RESERVED：リザーブデータ・オフセット,DATA_SIZE_RESERVED：リザーブデータ・サイズ
            
            // 起動順序リスト
            Byte[] bootOrderData = { 0x00 };                                   // データのbyte配列
            // The list holds a single entry, 0x00, written at 0x2444.
            for (int count = 0; count < bootOrderData.Length; count++)         // bootorder分
            {
                SetData_8((DATA_OFFSET_BOOTORDER + count), bootOrderData[count]);// byte単位でデータ取り出し
            }
            // Fills the other 1023 bytes from 0x2445 with 0xFF, so the list takes the full 1024
            // bytes.
            FillData_8((DATA_OFFSET_BOOTORDER + bootOrderData.Length), 0xFF, DATA_SIZE_BOOTORDER - bootOrderData.Length);// データが書き込まれていない場所は0xFFで埋める

            // スプラッシュ画像
            Create_SplashData();
        }

        //-----------------------------------------------------------
        //  メンバ：Create_SplashData
        //  概　要：スプラッシュデータを生成する
        //-----------------------------------------------------------
        private  void  Create_SplashData(                                      // なし
            )
        {
            Int32 nLeft = 0;
            // The offsets remain 0 when the image fits the limit for the resolution.
            Int32 nTop = 0;
            Int32 dataSize;                                                    // 切り出したデータのサイズ

            // スプラッシュ画像
            if (m_SplashData != null)
            {
                // SPLASH_MAX_X,SPLASH_MAX_Yより大きい場合、矩形部分の取り出し
                if (m_lSplashWidth > SPLASH_MAX_X[(int)m_ulResolution])
                {
                    // データ左上座標
                    nLeft = (m_lSplashWidth - SPLASH_MAX_X[(int)m_ulResolution]) / 2;// Bitmap画像幅が配置する画像幅より大きい場合、実記録データ開始位置調整
                    // Example with code 1 (640 wide): a 1024 wide image gives nLeft = (1024 - 640)
                    // / 2 = 192.
                    m_lSplashWidth = SPLASH_MAX_X[(int)m_ulResolution];        // 実記録する画像幅
                }
                if (m_lSplashHeight > SPLASH_MAX_Y[(int)m_ulResolution])
                {
                    // データ左上座標
                    nTop = (m_lSplashHeight - SPLASH_MAX_Y[(int)m_ulResolution]) / 2;// Bitmap画像高さが配置する画像高さより大きい場合、実記録データ開始位置調整
                    // Example with code 1 (480 high): a 768 high image gives nTop = (768 - 480) /
                    // 2 = 144.
                    m_lSplashHeight = SPLASH_MAX_Y[(int)m_ulResolution];       // 実記録する画像高さ
                }

                // スプラッシュデータ登録用の画像切り取り
                SetData_32(DATA_OFFSET_SPLASH_WIDTH, (UInt32)m_lSplashWidth);  // スプラッシュ画像幅データ

                SetData_32(DATA_OFFSET_SPLASH_HEIGHT, (UInt32)m_lSplashHeight);// スプラッシュ画像高さデータ

                // Either 16 or 24 here, matching the case taken in the switch below.
                SetData_32(DATA_OFFSET_SPLASH_BPP, (UInt32)m_lSplashBitPerPixel);// スプラッシュ画像BPPデータ

                // Already masked to 16 or 24 bits in CheckParameter, depending on the BPP.
                SetData_32(DATA_OFFSET_SPLASH_BG_COLOR, m_ulSplashBGcolor);    // スプラッシュ背景色データ


                // 画像切り取り
                Rectangle rectTest = new Rectangle(nLeft, nTop, m_lSplashWidth, m_lSplashHeight);// 切り出すべき領域：rectTest(画像切り取り始める左、画像切り取り始める上、画像切り取り幅、画像切り取り高さ)
                Rectangle rect = new Rectangle(0, 0, m_lSplashWidth, m_lSplashHeight);// 貼り付ける領域：rect(貼り付ける左、貼り付ける上、貼り付ける幅、貼り付ける高さ)
                // Keeps the pixel format, so an RGB555 crop stays RGB555 and a 24 bpp crop stays
                // 24 bpp.
                Bitmap bmp = m_SplashData.Clone(rectTest, m_SplashData.PixelFormat);// Bitmap設定した領域の画像切り抜き
                BitmapData bmp_d = bmp.LockBits(rect, ImageLockMode.ReadOnly, bmp.PixelFormat);// Bitmapの内部データアクセス

                IntPtr ptr = bmp_d.Scan0;                                      // Bitmapデータ開始先

                // bmpデータ取得
                dataSize = ((m_lSplashWidth * m_lSplashBitPerPixel_times + 3) / 4) * 4 * m_lSplashHeight;// 切り出したデータのサイズ 4バイトアラインメントの調整
                // Example for 640 x 480 at 24 bpp: ((640 * 3 + 3) / 4) * 4 = 1920 bytes per row,
                // times 480 = 921600 bytes.
                byte[] bytes = new byte[dataSize];                             // Bitmapの内部データ格納用配列
                // Copies the padded rows as they lie from Scan0; both converters walk this array
                // with the same 4-byte row padding.
                Marshal.Copy(ptr, bytes, 0, dataSize);                         // Bitmapの内部データ配列にコピー
                bmp.UnlockBits(bmp_d);                                         // Bitmapの内部データアクセス終了

                // スプラッシュデータ登録
                int format = m_lSplashBitPerPixel;                             // 閲覧しやすさのためローカル変数に変更        
                // With a bitmap present, BPP is always 16 or 24 after CheckParameter, so exactly
                // one of the two cases runs.
                switch (format)
                {
                    case SPLASH_BPP_16:                                        // 16bit per pixel
                        Create_BitmapData16(bytes);                               // 16bit per pixel用　起動データ作成
                        break;
                    case SPLASH_BPP_24:                                        // 24bit per pixel
                        // The output takes 4 bytes per pixel, e.g. 640 x 480 appends 1228800
                        // bytes.
                        Create_BitmapData24(bytes);                               // 24bit per pixel用　起動データ作成
                        break;
                }
            }
            else
            {
                // スプラッシュデータ登録用の画像初期値設定
                SetData_32(DATA_OFFSET_SPLASH_WIDTH, (UInt32)m_lSplashWidth);  // スプラッシュ画像幅データ

                // Writes the zeros set by CheckParameter; no pixel bytes are appended.
                SetData_32(DATA_OFFSET_SPLASH_HEIGHT, (UInt32)m_lSplashHeight);// スプラッシュ画像高さデータ

                SetData_32(DATA_OFFSET_SPLASH_BPP, (UInt32)m_lSplashBitPerPixel);// スプラッシュ画像BPPデータ

                SetData_32(DATA_OFFSET_SPLASH_BG_COLOR, m_ulSplashBGcolor);    // スプラッシュ背景色データ
            }

            // 抜け
            return;
        }
    }
}
