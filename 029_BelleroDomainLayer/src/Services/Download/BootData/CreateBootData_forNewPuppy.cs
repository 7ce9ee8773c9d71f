/*
 * Builds the NewPuppy boot data without a scenario and returns the result of OutputFile_create, or
 * null when an argument is rejected. Create_BOOTDATA_forNewPuppy copies its arguments into fields.
 * CheckParameter validates them and turns the splash into a 16 bpp bitmap in the chosen
 * orientation. After m_aBuff is cleared, Create_DATA fills the fixed regions and calls
 * Create_SplashData for the splash fields and pixels. All state passes through the fields, so
 * CheckParameter must run first: the width, height and bytes per pixel it sets drive the cropping
 * and row stride later. The resolution value is fixed at 0xFFFFFFFF.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Bellero.DomainLayer.Services.Download.BootData
{
    // ===========================================================
    // クラス ： CreateBootData_forNewPuppy
    // ===========================================================
    [Bellero.Utilities.CoverageExcludeAttribute]
    internal class CreateBootData_forNewPuppy : CreateCommonData
    {
        // 起動データのオフセット
        private const int DATA_OFFSET_BOOTORDER = 0x2444;                      // 起動順序リストデータオフセット
        /// <summary>
        /// 0x2040 + 4 = 0x2044, so this flag byte follows the 32-bit resolution value, and the
        /// progress-bar byte sits right after it at 0x2045.
        /// </summary>
        private const int DATA_OFFSET_PREVENT_BOOT = 0x2044;                   // 強制出力防止フラグオフセット
        private const int DATA_OFFSET_PROG_BAR_DIRECTION = 0x2045;             // プログレスバー方向オフセット
        /// <summary>
        /// 0x2046 + 1022 = 0x2444, so the reserved fill ends exactly where the boot order list
        /// begins.
        /// </summary>
        private const int DATA_OFFSET_RESERVED = 0x2046;                       // リザーブデータオフセット
        private const int DATA_OFFSET_RESOLUTION = 0x2040;                     // 表示解像度設定データオフセット
        /// <summary>
        /// The scenario fill starts here and covers 0x2000 bytes, so it ends at 0x2040, the
        /// resolution offset; 0x0044 lies 4 bytes into that fill.
        /// </summary>
        private const int DATA_OFFSET_SCENARIO_CRC32 = 0x0040;                 // シナリオ CRC32値データオフセット
        private const int DATA_OFFSET_SCENARIO_DATA = 0x0044;                  // シナリオデータオフセット
        private const int DATA_OFFSET_SPLASH_BG_COLOR = 0x2850;                // 背景色データオフセット
        private const int DATA_OFFSET_SPLASH_BPP = 0x284C;                     // スプラッシュ画像BPPデータオフセット
        /// <summary>
        /// 0x2850 + 4 = 0x2854, the first byte after the background colour value; the splash fields
        /// from 0x2844 are 4 bytes apart.
        /// </summary>
        private const int DATA_OFFSET_SPLASH_DATA = 0x2854;                    // スプラッシュ画像データオフセット
        private const int DATA_OFFSET_SPLASH_HEIGHT = 0x2848;                  // スプラッシュ画像高さデータオフセット
        /// <summary>
        /// 0x2444 + 1024 = 0x2844, so the splash width follows the boot order list directly.
        /// </summary>
        private const int DATA_OFFSET_SPLASH_WIDTH = 0x2844;                   // スプラッシュ画像幅データオフセット

        // 起動データのサイズ
        private const int DATA_SIZE_BOOTORDER = 1024;                          // 起動順序リストデータサイズ
        private const int DATA_SIZE_RESERVED = 1022;                           // リザーブデータサイズ
        private const int DATA_SIZE_SCENARIO = 0x2000;                         // シナリオデータサイズ

        // プログレスバー方向信号の値
        private const uint PROG_BAR_DIRECTION_DOWN = 0x00;                     // 下向き
        private const uint PROG_BAR_DIRECTION_LEFT = 0x01;                     // 左向き
        /// <summary>
        /// NODISP is the largest code, so the 0 to 4 range test in CheckParameter accepts exactly
        /// these five values.
        /// </summary>
        private const uint PROG_BAR_DIRECTION_NODISP = 0x04;                   // 非表示
        private const uint PROG_BAR_DIRECTION_RIGHT = 0x02;                    // 右向き
        private const uint PROG_BAR_DIRECTION_UP = 0x03;                       // 上向き

        // スプラッシュ画像 最大サイズ
        private int SPLASH_MAX_X = 480;
        /// <summary>
        /// Used only in Create_SplashData: after any rotation, a wider or taller image is
        /// centre-cropped to 480 x 272.
        /// </summary>
        private int SPLASH_MAX_Y = 272;

        // スプラッシュ画像のBPP
        private const int SPLASH_BPP_16 = 16;                                  // 16bppだったらこれ…

        // スプラッシュ画像の配列操作で　X Bit Per Pixelを起用するやつ
        private const int SPLASH_BPP_TIMES_16 = 2;                             // 16bppだったらこれ…

        // スプラッシュ画像回転時の向き
        private const uint SPLASH_DIRECTION_H = 0x00;                          // 横向き
        private const uint SPLASH_DIRECTION_V = 0x01;                          // 縦向き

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
        //  メンバ：Create_BOOTDATA_forNewPuppy
        //  概　要：シナリオを除く起動データを生成する
        //-----------------------------------------------------------
        public String Create_BOOTDATA_forNewPuppy(                             // シナリオを除く起動データを生成する
              Bitmap SplashData                                                // スプラッシュ画像(ない場合はnull)
            , uint ulSplashBGcolor                                             // スプラッシュ画像の背景色(スプラッシュ画像がない場合はこの引数は無視される)
            , uint ulSplashDirection                                           // スプラッシュ画像回転時の向き(スプラッシュ画像がない場合はこの引数は無視される)
            , uint ulProgressBarDirection                                      // プログレスバー方向指定
            , String strDirectoryPathforOutput                                 // 出力先フォルダの絶対パス(\なし)
            )
        {
            // 解像度の設定
            m_ulResolution = 0xFFFFFFFF;

            // 引数の記録
            m_SplashData = SplashData;                                         // スプラッシュ画像
            m_ulSplashBGcolor = ulSplashBGcolor;                               // スプラッシュ画像の背景色
            m_ulSplashDirection = ulSplashDirection;                           // スプラッシュ画像回転時の向き
            m_ulProgressBarDirection = ulProgressBarDirection;                 // プログレスバー方向指定
            // CheckParameter rejects a null folder path; nothing else about the path is checked.
            m_pucDirectoryPathforOutput = strDirectoryPathforOutput;           // 出力先フォルダの絶対パス(\なし)

            // 引数最終チェック
            if (CheckParameter() == false) return (null);

            // 起動データバッファの初期化
            m_aBuff.Clear();

            // データの作成
            Create_DATA();                                                     // 起動データを作成

            // ヘッダの作成
            MakeHeader(5, 10, 10, 0);

            // Reached only after CheckParameter has passed; OutputFile_create's result for the
            // folder and OutputFile becomes this method's return value, which the dispatcher
            // passes back unchanged.
            return (OutputFile_create(m_pucDirectoryPathforOutput, OutputFile));// 起動データをファイルに出力
        }

        //-----------------------------------------------------------
        //  メンバ：CheckParameter
        //  概　要：引数チェック
        //-----------------------------------------------------------
        private Boolean CheckParameter(                                        // チェック結果(生成可能な場合はtrue)
            )
        {
            // 引数：SplashData (スプラッシュ画像・Bitmap型)
            if (m_SplashData != null)
            {
                // ビットマップの幅と高さ
                m_lSplashWidth = m_SplashData.Width;                           // スプラッシュ画像の幅
                // These are read before any conversion or rotation and are read again after a 90
                // degree rotation below.
                m_lSplashHeight = m_SplashData.Height;                         // スプラッシュ画像の高さ

                // ビットマップのフォーマット
                if (m_SplashData.PixelFormat == PixelFormat.Format16bppRgb565
                    || m_SplashData.PixelFormat == PixelFormat.Format16bppRgb555)
                {
                    // 16bit per Pixel
                    m_lSplashBitPerPixel = SPLASH_BPP_16;                      // スプラッシュ画像のBitPerPixel
                    // Bytes per pixel, used for the 4-byte-aligned row stride;
                    // m_lSplashBitPerPixel keeps the bit count that goes into the BPP field.
                    m_lSplashBitPerPixel_times = SPLASH_BPP_TIMES_16;          // スプラッシュ画像の配列操作で　X Bit Per Pixelを起用するやつ m_lSplashWidthhは1ピクセル当たりのは1ピクセル当たりのbitを持っていない為
                    // Only the low 16 bits of the colour are kept, e.g. 0x00123456 becomes 0x3456;
                    // the value is masked, not converted between colour formats.
                    m_ulSplashBGcolor = (m_ulSplashBGcolor & 0x0000FFFF);
                }
                else
                {
                    // 16bit per Pixel (RGB565)(以外の場合はこのピクセルフォーマットに変換する)
                    m_SplashData = m_SplashData.Clone(new Rectangle(0, 0, m_SplashData.Width, m_SplashData.Height), PixelFormat.Format16bppRgb565);
                    // The Clone above turns any other format into RGB565, so from here
                    // m_SplashData is a new 16 bpp copy and both branches end with the same sizes
                    // and mask.
                    m_lSplashBitPerPixel = SPLASH_BPP_16;                      // スプラッシュ画像のBitPerPixel
                    m_lSplashBitPerPixel_times = SPLASH_BPP_TIMES_16;          // スプラッシュ画像の配列操作で　X Bit Per Pixelを起用するやつ m_lSplashWidthhは1ピクセル当たりのは1ピクセル当たりのbitを持っていない為
                    m_ulSplashBGcolor = (m_ulSplashBGcolor & 0x0000FFFF);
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
                    // RotateFlip changes the bitmap in place and swaps width and height, e.g. 272
                    // x 480 becomes 480 x 272 and then needs no crop. When the input was already
                    // 16 bpp, the caller's own Bitmap is the one rotated.
                    m_lSplashHeight = m_SplashData.Height;                     // スプラッシュ画像の高さ
                }
            }
            else
            {
                // Bitmapが渡されない場合 特定の値を今後の処理として入れる
                m_lSplashWidth = 0;                                            // スプラッシュ画像の幅
                // With no bitmap, zero width, height, BPP and colour are written as the splash
                // fields, and the splash direction is not validated.
                m_lSplashHeight = 0;                                           // スプラッシュ画像の高さ
                m_lSplashBitPerPixel = 0;                                      // スプラッシュ画像のBitPerPixel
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

            // Rows in the locked data are padded to 4 bytes: width 101 gives ((101 * 2 + 3) / 4) *
            // 4 = 204 bytes per row, of which 2 are padding.
            for (int line = 0; line < m_lSplashHeight; line++)                 // 高さの回数繰り返し
            {
                // Rows are read top to bottom; starting each row at line times stride skips the
                // padding bytes left at the end of the previous row.
                startPoint = line * spBitmapSize;                              // 行数×1行当たりのバイト数＝その行の先頭バイト
                // For an RGB555 source each pixel's two bytes are rewritten in place before being
                // appended. Blue stays in bits 0 to 4, green moves up one bit to 6 to 10 with bit
                // 5 cleared, and red moves up to 11 to 15. Example: white 0x7FFF (bytes 0xFF,
                // 0x7F) gives value11 = 0xC0 and value1 = 1, so the bytes become 0xDF and 0xFF,
                // that is 0xFFDF, with the lowest green bit 0.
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
                    // Each pixel is appended as two bytes, low byte first, in the order they sit
                    // in memory.
                    AddData_8(data[startPoint + 1]);                   // 第二バイトの値を編集し変更したものを格納
                    startPoint += 2;                                           // 最下位第二バイトのpixelまで終わったらスタートポイントを次のpixelに変更
                }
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
            Byte[] bootOrderData = {0x00};                               // データのbyte配列
            // The list holds a single entry, 0x00, written at 0x2444.
            for (int count = 0; count < bootOrderData.Length; count++)         // bootorder分
            {
                SetData_8((DATA_OFFSET_BOOTORDER + count), bootOrderData[count]);// byte単位でデータ取り出し
            }
            // The remaining 1023 bytes from 0x2445 are filled with 0xFF, so the list occupies the
            // full 1024 bytes.
            FillData_8((DATA_OFFSET_BOOTORDER + bootOrderData.Length), 0xFF, DATA_SIZE_BOOTORDER - bootOrderData.Length);// データが書き込まれていない場所は0xFFで埋める

            // スプラッシュ画像
            Create_SplashData();
        }

        //-----------------------------------------------------------
        //  メンバ：Create_SplashData
        //  概　要：スプラッシュデータを生成する
        //-----------------------------------------------------------
        private void Create_SplashData(                                        // なし
            )
        {
            // The offsets stay 0 when the image already fits, so the whole image is taken.
            Int32 nLeft = 0;
            Int32 nTop = 0;
            Int32 dataSize;                                                    // 切り出したデータのサイズ

            // スプラッシュ画像
            if (m_SplashData != null)
            {
                // SPLASH_MAX_X,SPLASH_MAX_Yより大きい場合、矩形部分の取り出し
                if (m_lSplashWidth > SPLASH_MAX_X)
                {
                    // データ左上座標
                    nLeft = (m_lSplashWidth - SPLASH_MAX_X) / 2;               // Bitmap画像幅が配置する画像幅より大きい場合、実記録データ開始位置調整
                    // Example: an 800 pixel wide image gives nLeft = (800 - 480) / 2 = 160,
                    // keeping columns 160 to 639.
                    m_lSplashWidth = SPLASH_MAX_X;                             // 実記録する画像幅
                }
                if (m_lSplashHeight > SPLASH_MAX_Y)
                {
                    // データ左上座標
                    nTop = (m_lSplashHeight - SPLASH_MAX_Y) / 2;               // Bitmap画像高さが配置する画像高さより大きい場合、実記録データ開始位置調整
                    // Example: a 480 pixel high image gives nTop = (480 - 272) / 2 = 104, keeping
                    // rows 104 to 375.
                    m_lSplashHeight = SPLASH_MAX_Y;                            // 実記録する画像高さ
                }

                // スプラッシュデータ登録用の画像切り取り
                SetData_32(DATA_OFFSET_SPLASH_WIDTH, (UInt32)m_lSplashWidth);  // スプラッシュ画像幅データ

                SetData_32(DATA_OFFSET_SPLASH_HEIGHT, (UInt32)m_lSplashHeight);// スプラッシュ画像高さデータ

                // This writes the bit count, 16 here, not the byte count used for the stride.
                SetData_32(DATA_OFFSET_SPLASH_BPP, (UInt32)m_lSplashBitPerPixel);// スプラッシュ画像BPPデータ

                // Already masked to 16 bits in CheckParameter.
                SetData_32(DATA_OFFSET_SPLASH_BG_COLOR, m_ulSplashBGcolor);    // スプラッシュ背景色データ


                // 画像切り取り
                Rectangle rectTest = new Rectangle(nLeft, nTop, m_lSplashWidth, m_lSplashHeight);// 切り出すべき領域：rectTest(画像切り取り始める左、画像切り取り始める上、画像切り取り幅、画像切り取り高さ)
                Rectangle rect = new Rectangle(0, 0, m_lSplashWidth, m_lSplashHeight);// 貼り付ける領域：rect(貼り付ける左、貼り付ける上、貼り付ける幅、貼り付ける高さ)
                // Clone copies only the crop rectangle and keeps the pixel format, so an RGB555
                // source stays RGB555 for the rewrite in Create_BitmapData16.
                Bitmap bmp = m_SplashData.Clone(rectTest, m_SplashData.PixelFormat);// Bitmap設定した領域の画像切り抜き
                // The lock covers the whole cropped copy, whose origin is (0, 0).
                BitmapData bmp_d = bmp.LockBits(rect, ImageLockMode.ReadOnly, bmp.PixelFormat);// Bitmapの内部データアクセス

                IntPtr ptr = bmp_d.Scan0;                                      // Bitmapデータ開始先

                // bmpデータ取得
                dataSize = ((m_lSplashWidth * m_lSplashBitPerPixel_times + 3) / 4) * 4 * m_lSplashHeight;// 切り出したデータのサイズ 4バイトアラインメントの調整
                // Example for a full 480 x 272 crop: ((480 * 2 + 3) / 4) * 4 = 960 bytes per row,
                // times 272 = 261120 bytes.
                byte[] bytes = new byte[dataSize];                             // Bitmapの内部データ格納用配列
                // Copies dataSize bytes from Scan0; the array keeps the padded row layout that
                // Create_BitmapData16 indexes with the same stride formula.
                Marshal.Copy(ptr, bytes, 0, dataSize);                         // Bitmapの内部データ配列にコピー
                // Unlocked before the pixels are processed; only the managed copy is read
                // afterwards.
                bmp.UnlockBits(bmp_d);                                         // Bitmapの内部データアクセス終了

                // スプラッシュデータ登録
                int format = m_lSplashBitPerPixel;                             // 閲覧しやすさのためローカル変数に変更        
                // With a bitmap present CheckParameter always sets 16, so this single case is the
                // path taken.
                switch (format)
                {
                    case SPLASH_BPP_16:                                        // 16bit per pixel
                        Create_BitmapData16(bytes);                               // 16bit per pixel用　起動データ作成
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
