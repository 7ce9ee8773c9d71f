/*
 * Builds the Aurora boot data. The entry method stores its arguments in fields. CheckParameter
 * validates them and prepares the splash bitmap by fixing its pixel format, rotating it and
 * masking its colour. Create_DATA then fills a fixed-offset block, and Create_SplashData crops the
 * logo and appends its pixels. The block is contiguous: 8192 bytes of 0xFF from offset 64, the
 * resolution at 8256, two single bytes, 1022 reserved bytes, 1024 boot-order bytes from 9284, and
 * four 32-bit splash fields from 10308. All intermediate state lives in instance fields, so
 * CheckParameter must run before the Create_* methods.
 */
using Bellero.Utilities;

using System;
using System.Drawing;
using System.Drawing.Imaging;




namespace Bellero.DomainLayer.Services.Download.BootData
{
    /// <summary>
    ///   Aurora用クラス
    /// </summary>
    [CoverageExclude]
    class CreateBootData_forAurora : CreateCommonData
    {
#region PUBLIC_CONST_VALUE

        /// <summary>解像度</summary>
        public const uint DISP_RESO_FWXGA = 0x04;   // FWXGA
        /// <summary>
        /// Resolution codes run from 0 to 4. CheckParameter rejects anything above 4, and the code
        /// is used directly as an index into SPLASH_MAX_X and SPLASH_MAX_Y, so those arrays must
        /// stay in this order.
        /// </summary>
        public const uint DISP_RESO_WQVGA = 0x00;   // WQVGA
        public const uint DISP_RESO_WSVGA = 0x02;   // WSVGA
        public const uint DISP_RESO_WVGA = 0x01;   // WVGA
        public const uint DISP_RESO_WXGA = 0x03;   // WXGA
#endregion

#region PRIVATE_CONST_VALUE
        /// <summary>解像度ごとのスプラッシュロゴ最大サイズ</summary>
        private int[] SPLASH_MAX_X = new int[] { 480, 800, 1024, 1280, 1366 };
        /// <summary>
        /// Paired with SPLASH_MAX_X by resolution code. For example, code 1 gives an 800 by 480
        /// limit, which Create_SplashData uses for centre cropping.
        /// </summary>
        private int[] SPLASH_MAX_Y = new int[] { 272, 480, 600, 800, 768 };

        /// <summary>
        /// Begins right after the reserved block (8262 + 1022 = 9284). Its 1024 bytes end at 10307,
        /// just before the splash width at 10308.
        /// </summary>
        private const int DATA_OFFSET_BOOTORDER = 9284;    // 起動順管理情報

        /// <summary>
        /// Sits between the 32-bit resolution at 8256..8259 and the progress-bar byte at 8261.
        /// Create_DATA writes 0xFF here.
        /// </summary>
        private const int DATA_OFFSET_PREVENT_BOOT = 8260;    // 起動阻止フラグ

        /// <summary>DSC データ部サイズ先頭からのプログレスバー表示方向</summary>
        private const int DATA_OFFSET_PROG_BAR_DIRECTION = 8261;

        /// <summary>DSC データ部サイズ先頭からの予約</summary>
        private const int DATA_OFFSET_RESERVED = 8262;
        /// <summary>
        /// The 32-bit resolution code follows the 8192-byte fill that starts at 64 (64 + 8192 =
        /// 8256).
        /// </summary>
        private const int DATA_OFFSET_RESOLUTION = 8256;    // 解像度

        /// <summary>64 byte DSCデータ部の最初</summary>
        private const int DATA_OFFSET_SCENARIO_CRC32 = 64;
        private const int DATA_OFFSET_SCENARIO_DATA = 68;

        /// <summary>DSC データ部サイズ先頭からのログロゴ画像サイズオフセット</summary>
        private const int DATA_OFFSET_SPLASH_BG_COLOR = 10320;   // 背景色

        /// <summary>DSC データ部サイズ先頭からのログロゴ画像ビットサイズオフセット</summary>
        private const int DATA_OFFSET_SPLASH_BPP = 10316;   // 1ピクセルあたりのビット数

        /// <summary>DSC データ部サイズ先頭からのログロゴ画像データオフセット(ver1.7のみ)
        /// サイズ固定：784000byte
        /// ※DATA_OFFSET_SPLASH_DATA > DATA_OFFSET_SPLASH_WIDTH,DATA_OFFSET_SPLASH_HEIGHT,
        /// DATA_OFFSET_SPLASH_BPP,DATA_OFFSET_SPLASH_BG_COLOR</summary>
        private const int DATA_OFFSET_SPLASH_DATA = 10324;

        /// <summary>DSC データ部サイズ先頭からのログロゴ画像サイズオフセット</summary>
        private const int DATA_OFFSET_SPLASH_HEIGHT = 10312;    // 高さ

        /// <summary>DSC データ部サイズ先頭からのログロゴ画像サイズオフセット</summary>
        private const int DATA_OFFSET_SPLASH_WIDTH = 10308;    // 幅

        /// <summary>DSC データ部の起動順付けデータサイズ = 1024 </summary>
        private const int DATA_SIZE_BOOTORDER = 1024;

        /// <summary>DSC データ部サイズ(予約)1022byte</summary>
        private const int DATA_SIZE_RESERVED = 1022;

        /// <summary>DSC データ部固定長シナリオデータサイズ = 8k</summary>
        private const int DATA_SIZE_SCENARIO = 8192;

        /// <summary>プログレスバー方向：下端</summary>
        private const uint PROG_BAR_DIRECTION_DOWN = 0x00;

        /// <summary>プログレスバー方向：左端</summary>
        private const uint PROG_BAR_DIRECTION_LEFT = 0x01;

        /// <summary>プログレスバー非表示フラグ</summary>
        private const uint PROG_BAR_DIRECTION_NODISP = 0x04;

        /// <summary>プログレスバー方向：右端</summary>
        private const uint PROG_BAR_DIRECTION_RIGHT = 0x02;

        /// <summary>プログレスバー方向：上端</summary>
        private const uint PROG_BAR_DIRECTION_UP = 0x03;

        /// <summary>16ビット/ピクセル</summary>
        private const int SPLASH_BPP_16 = 16;    // 16bit/ピクセル

        /// <summary>24bpp</summary>
        private const int SPLASH_BPP_24 = 24;    // 24bit/ピクセル

        /// <summary>16bit/ピクセルだと1ピクセルは2byte</summary>
        private const int SPLASH_BPP_TIMES_16 = 2;

        /// <summary>24bit/ピクセルだと1ピクセルは3byte</summary>
        private const int SPLASH_BPP_TIMES_24 = 3;

        /// <summary>スプラッシュロゴの回転方向:水平</summary>
        private const uint SPLASH_DIRECTION_H = 0x00;

        /// <summary>スプラッシュロゴの回転方向:垂直</summary>
        private const uint SPLASH_DIRECTION_V = 0x01;
#endregion

#region PRIVATE_FIELD

        /// <summary>
        /// Set to 16 or 24 by CheckParameter when a logo is given, or 0 when there is none. It is
        /// written to the header, and Create_SplashData switches on it.
        /// </summary>
        private int m_lSplashBitPerPixel = 0;
        /// <summary>
        /// Bytes per pixel of the locked bitmap (2 or 3), used to compute the 4-byte-aligned row
        /// stride.
        /// </summary>
        private int m_lSplashBitPerPixel_times = 0;
        /// <summary>
        /// Height after the optional rotation, and later after cropping.
        /// </summary>
        private int m_lSplashHeight = 0;

        /// <summary>
        /// スプラッシュロゴのサイズ
        /// </summary>
        private int m_lSplashWidth = 0;
        /// <summary>
        /// Handed to OutputFile_create. Only null is rejected, so an empty string passes.
        /// </summary>
        private string m_pucDirectoryPathforOutput;

        /// <summary>
        /// スプラッシュロゴのイメージデータ
        /// </summary>
        private System.Drawing.Bitmap m_SplashData = null;
        /// <summary>
        /// Accepted range is 0 to 4, where 4 is the no-display value. It is stored as one byte at
        /// 8261.
        /// </summary>
        private uint m_ulProgressBarDirection = 0x00;    // プログレスバーの方向 0:下 1:左 2:右 3:上
        private uint m_ulResolution = 0;
        /// <summary>
        /// Masked to 24 or 16 bits to match the pixel format, or forced to 0 when there is no logo.
        /// </summary>
        private uint m_ulSplashBGcolor = 0x00;    // 背景色
        /// <summary>
        /// Only 0 and 1 pass CheckParameter. A value of 1 rotates the logo by 90 degrees before its
        /// size is read again.
        /// </summary>
        private uint m_ulSplashDirection = 0x00;    // スプラッシュロゴの回転方向 0:H 1:V
#endregion

#region PUBLIC_METHOD

        /// <summary>
        ///   データバージョン1.7
        ///   すべてのパラメータは必須
        /// </summary>
        /// <param name="ulResolution"> 解像度  固定長</param>
        /// <param name="SplashData"> スプラッシュロゴの画像データ  固定長</param>
        /// <param name="ulSplashBGcolor"> 背景色  固定長</param>
        /// <param name="ulSplashDirection"> 回転方向  固定長</param>
        /// <param name="ulProgressBarDirection"> プログレスバーの方向  固定長</param>
        /// <param name="strDirectoryPathforOutput"> 出力ディレクトリ</param>
        /// <returns>  出力結果。パラメータが不正な場合はnull</returns>
        /// <exception cref="Exception"> </exception>
        /// <remarks> 例外は補足しない </remarks>
        public string Create_BOOTDATA_forAurora(uint ulResolution, Bitmap SplashData, uint ulSplashBGcolor, uint ulSplashDirection, uint ulProgressBarDirection, string strDirectoryPathforOutput)
        {
            // The arguments are kept in fields because CheckParameter and the Create_* methods
            // read them from there rather than taking parameters.
            m_ulResolution = ulResolution;
            m_SplashData = SplashData;
            m_ulSplashBGcolor = ulSplashBGcolor;
            m_ulSplashDirection = ulSplashDirection;
            m_ulProgressBarDirection = ulProgressBarDirection;
            m_pucDirectoryPathforOutput = strDirectoryPathforOutput;

            // Validation runs before m_aBuff is cleared, so a rejected call returns null without
            // touching the buffer or reaching OutputFile_create.
            if (!CheckParameter())
            {
                // By this point CheckParameter may already have cloned or rotated the splash
                // bitmap.
                return null;
            }

            //-------------------------------------------------
            // BOOTDATA作成の各関数を呼ぶ前に，出力用の配列をクリア
            m_aBuff.Clear();

            //--------------------------------------------
            // DATA部分の作成
            Create_DATA();

            // 上記の内容について, header情報の作成とファイル出力
            // Data_Version =7, Protect_Neg_Flag=5,FlashType=30, PromotionAddress=10, DataAlign=0
            MakeHeader(5, 30, 10, 0);
            //-------------------------------------------------

            return OutputFile_create(m_pucDirectoryPathforOutput, OutputFile);
        }

        /// <summary> 反転、画面回転、ビット数を考慮してパラメータチェック。実際のサイズは別途セットしている</summary>
        private bool CheckParameter()
        {
            // 解像度の確認
            if (m_ulResolution < 0x00 || m_ulResolution > 0x04)
            {
                // A uint can't be negative, so only values above 4 are rejected. This also keeps
                // the SPLASH_MAX index in range.
                return false;
            }

            // スプラッシュロゴをセットしていない場合はパラメータ不要
            if (m_SplashData != null)
            {
                // 実際のイメージサイズをセット
                m_lSplashWidth = m_SplashData.Width;
                // This first read is provisional; the size is read again after a possible
                // rotation.
                m_lSplashHeight = m_SplashData.Height;

                // 1ピクセルあたりのビット数取得
                if (m_SplashData.PixelFormat == PixelFormat.Format24bppRgb)
                {
                    m_lSplashBitPerPixel = SPLASH_BPP_24;
                    m_lSplashBitPerPixel_times = SPLASH_BPP_TIMES_24;
                    // Keeps only the low 24 bits, so 0xAABBCCDD becomes 0x00BBCCDD.
                    m_ulSplashBGcolor = m_ulSplashBGcolor & 0xFFFFFF;
                }
                else if (m_SplashData.PixelFormat == PixelFormat.Format16bppRgb565 || m_SplashData.PixelFormat == PixelFormat.Format16bppRgb555)
                {
                    m_lSplashBitPerPixel = SPLASH_BPP_16;
                    m_lSplashBitPerPixel_times = SPLASH_BPP_TIMES_16;
                    // Keeps only the low 16 bits, so 0x12345678 becomes 0x00005678.
                    m_ulSplashBGcolor = m_ulSplashBGcolor & 0xFFFF;
                }
                else
                {
                    // それ以外のビット数のものを渡されたら強制的に24bitイメージに変更する
                    m_SplashData = m_SplashData.Clone(new System.Drawing.Rectangle(0, 0, m_SplashData.Width, m_SplashData.Height), System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    // Clone makes a new 24bpp bitmap, so from here m_SplashData no longer refers
                    // to the caller's object. In the two branches above it still does.
                    m_lSplashBitPerPixel = SPLASH_BPP_24;
                    m_lSplashBitPerPixel_times = SPLASH_BPP_TIMES_24;
                    m_ulSplashBGcolor = m_ulSplashBGcolor & 0xFFFFFF;
                }

                // 回転方向の確認と回転
                if (m_ulSplashDirection < 0x00 || m_ulSplashDirection > 0x01)
                {
                    // This return comes after any conversion, so a false result can follow a
                    // bitmap that was already replaced.
                    return false;
                }
                else if (m_ulSplashDirection == SPLASH_DIRECTION_V)
                {
                    // RotateFlip works in place, so when no clone was made this rotates the
                    // caller's bitmap. A 1000 by 500 image becomes 500 by 1000.
                    m_SplashData.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                }

                // イメージサイズの再セット
                m_lSplashWidth = m_SplashData.Width;
                // Read again because a rotation swaps the sides. Create_SplashData crops against
                // these values.
                m_lSplashHeight = m_SplashData.Height;
            }
            else
            {
                // With no logo, these zeros are what Create_SplashData writes into the four splash
                // fields.
                m_lSplashWidth = 0;
                m_lSplashHeight = 0;
                m_lSplashBitPerPixel = 0;
                m_ulSplashBGcolor = 0x00;
            }

            // プログレスバー方向の確認
            if (m_ulProgressBarDirection < 0x00 || m_ulProgressBarDirection > 0x04)
            {
                // A uint can't be negative, so only values above 4 fail.
                return false;
            }

            // 出力ディレクトリの確認
            if (m_pucDirectoryPathforOutput == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>16bppのイメージデータ作成  今後のエンディアン反転に備えてbyte単位</summary>
        /// <param name="data"> BOOTDATAに出力するイメージデータ</param>
        /// <returns>  戻り値なし</returns>
        /// <exception cref="Exception"> </exception>
        /// <remarks> 例外は補足しない </remarks>
        private void Create_BitmapData16(byte[] data)
        {
            // 16ビット用Addid
            int i = 0;

            // 回転を考慮した実際のイメージ横幅(バイト単位に補正される)
            int rowwidth = 0;
            // Rounds the row stride up to a multiple of 4 bytes. For example, 481 pixels * 2 = 962
            // bytes, and (962 + 3) / 4 * 4 = 964. The padding is skipped because i is recomputed
            // for every row.
            rowwidth = ((m_lSplashWidth * m_lSplashBitPerPixel_times) + 3) / 4 * 4;

            // 縦サイズ
            for (int j = 0; j < m_lSplashHeight; j++)
            {
                // 画像の行のテール固定ビットを目標にクリアするようにする
                i = (m_lSplashHeight - j - 1) * rowwidth;
                // When j is 0, i points at the last buffer row, so rows come out bottom-up. With
                // height 3, j = 0, 1, 2 reads rows 2, 1, 0.
                for (int k = 0; k < m_lSplashWidth; k++)
                {
                    // 55bit目の大文字I・0を再現する処置(アスキー領域が404C0の場合bit55を0にする)
                    if (m_SplashData.PixelFormat == PixelFormat.Format16bppRgb555)
                    {
                        // 1ビットをデータを退避して5bitを2bit上へ消す
                        byte rem1 = (byte)((data[i + 0] & 0x60) << 1);

                        // 最下位ビットをデータを退避して1bit下へ移送
                        byte rem2 = (byte)((data[i + 0] & 0x80) >> 7);

                        // 下位1ビット目に退避したデータを結合
                        data[i + 0] = (byte)((data[i + 0] & 0x1F) + rem1);
                        // Together these lines repack RGB555 into the RGB565 layout. Green moves
                        // up one bit with its new lowest bit left at 0, and red moves to bits 11
                        // to 15. For example, 0x7FFF (bytes FF 7F) becomes 0xFFDF (bytes DF FF).
                        // Bytes are then emitted low byte first, as they sit in the buffer.
                        data[i + 1] = (byte)(((data[i + 1] & 0x7F) << 1) + rem2);
                    }

                    // 16bit個別に操作する目的でそのままデータを入れるため
                    // AddData_16ではなくAddData_8を使用する
                    AddData_8(data[i + 0]);

                    // エンディアンを考慮しバイトを流し込む順番を入れ替える
                    AddData_8(data[i + 1]);

                    // addを回した後は2回インクリメントが入る
                    i = i + SPLASH_BPP_TIMES_16;
                }

                // 24bitの場合は4バイトの境界に補填が入る。16bitの場合は最初の
                // 算出で補正されるので処置しなくてよい
            }
        }

        /// <summary> 24bppのイメージデータ作成</summary>
        private void Create_BitmapData24(byte[] data)
        {
            // Unlike the 16bpp path, i runs through the buffer continuously, so rows come out top
            // to bottom.
            int i = 0;

            // 縦サイズ
            for (int j = 0; j < m_lSplashHeight; j++)
            {
                // 横サイズ
                for (int k = 0; k < m_lSplashWidth; k++)
                {
                    AddData_8(data[i++]);
                    AddData_8(data[i++]);
                    AddData_8(data[i++]);
                    // Each 3-byte pixel is written as 4 bytes with a trailing 0x00, so the output
                    // is width * height * 4 bytes.
                    AddData_8(0x00);
                }

                // 24bitの場合は4バイトの境界に補填が入る。
                for (; i % 4 != 0; i++)
                {
                    // Skips the row padding up to the next multiple of 4. With width 1366, a row
                    // ends at 3 * 1366 = 4098 and i moves on to 4100.
                    ;
                }
            }
        }

        /// <summary> Create_DataBuff を使用したDATA作成(ver1.7)
        /// 引数のデータを渡して、ファイル先頭からの相対位置でDataBuffに登録していく</summary>
        private void Create_DATA()
        {
            // 固定長部分の作成
            // 16進数からなるシナリオデータをASCIIにせず送信するため、ダミーで0xFF埋めデータを挿入
            // offf : 起動順 1024byte 0xFF埋めサイズは debugメニューに残置しそうな気配もあるが
            // case 2では 64byte
            FillData_8(DATA_OFFSET_SCENARIO_CRC32, 0xff, DATA_SIZE_SCENARIO);

            // バージョン	1byte	固定値 0x7
            // ハードキーとレジュームを決定する値
            // 0			ハードキー起動あり
            // 1			レジューム動作あり
            //
            // 2 - 1023	予約
            //
            // 1byte	固定値 0xFF
            //
            // 3信号プログレスバー表示設定
            // 信号1   信号2      信号3     表示位置
            // Low     Low        Low       無
            // High    Low        Low       上端
            // Low     High       Low       下端
            // High    High       Low       左端
            // Low     Low        High      右端
            // High    Low        High      無
            // Low     High       High      無
            // High    High       High      無
            SetData_32(DATA_OFFSET_RESOLUTION, m_ulResolution);

            // 1byte	固定値 0xFF
            SetData_8(DATA_OFFSET_PREVENT_BOOT, 0xFF);
            // The byte cast loses nothing, because CheckParameter limited the value to 0..4.
            SetData_8(DATA_OFFSET_PROG_BAR_DIRECTION, (byte)m_ulProgressBarDirection);
            // Fills reserved bytes 8262..9283 with 0xFF.
            FillData_8(DATA_OFFSET_RESERVED, 0xff, DATA_SIZE_RESERVED);

            // 起動順関連の情報作成
            // 内数としては必須項目は FIXED, ファイルリスト
            // 可変個 MAXITEM     ファイル名リピート

            // AdidとAdidapプログラムの為に、領域をバイト単位で入力する。
            // Adid            Adidapプログラム
            //  ASCII表示の為      byte配列

            byte[] postProcessRequire = new byte[1];

            // バイト単位で処理をする。AddDataのemptyBytesに渡すサイズはバイト指定
            for (int i = 0; i < postProcessRequire.Length; i++)
            {
                // Writes only one byte, 0x00, at 9284 (new byte[1] is zero-filled). The fill below
                // sets the other 1023 boot-order bytes up to 10307.
                SetData_8(DATA_OFFSET_BOOTORDER + i, postProcessRequire[i]);
            }

            // fill the rest with ffs
            FillData_8(DATA_OFFSET_BOOTORDER + postProcessRequire.Length, 0xff, DATA_SIZE_BOOTORDER - postProcessRequire.Length);

            // log are created in Create_SplashData (single header padded length)
            Create_SplashData();
        }

        /// <summary>スタートスクリーン（スプラッシュロゴ）のデータ作成</summary>
        private void Create_SplashData()
        {
            // Crop origin inside the possibly rotated bitmap. It stays 0 when the logo fits.
            int l_StartOffsetX = 0;
            int l_StartOffsetY = 0;
            if (m_SplashData != null)
            {
                // サイズ指定がはみ出していたら中央から切り抜いて書き込む
                if (m_lSplashWidth > SPLASH_MAX_X[(int)m_ulResolution ])
                {
                    // Centre crop. At resolution 1 (800 pixels wide), a 1000-pixel logo gives
                    // (1000 - 800) / 2 = 100 and keeps columns 100 to 899.
                    l_StartOffsetX = (m_lSplashWidth - SPLASH_MAX_X[(int)m_ulResolution ]) / 2;
                    m_lSplashWidth = SPLASH_MAX_X[(int)m_ulResolution ];
                }

                if (m_lSplashHeight > SPLASH_MAX_Y[(int)m_ulResolution ])
                {
                    // At resolution 1 (480 pixels high), a 500-pixel logo starts at row (500 -
                    // 480) / 2 = 10.
                    l_StartOffsetY = (m_lSplashHeight - SPLASH_MAX_Y[(int)m_ulResolution ]) / 2;
                    m_lSplashHeight = SPLASH_MAX_Y[(int)m_ulResolution ];
                }

                // スプラッシュロゴのパラメータをセット
                SetData_32(DATA_OFFSET_SPLASH_WIDTH, (uint)m_lSplashWidth);           // イメージサイズ 幅
                // These are the cropped values, so they agree with the pixel rows appended below.
                SetData_32(DATA_OFFSET_SPLASH_HEIGHT, (uint)m_lSplashHeight);         // イメージサイズ 高さ
                SetData_32(DATA_OFFSET_SPLASH_BPP, (uint)m_lSplashBitPerPixel);       // ピクセルあたりのビット数
                SetData_32(DATA_OFFSET_SPLASH_BG_COLOR, m_ulSplashBGcolor);           // 背景色

                // 画像サイズセット
                System.Drawing.Rectangle ImageSize_in = new System.Drawing.Rectangle(l_StartOffsetX, l_StartOffsetY, m_lSplashWidth, m_lSplashHeight);

                // 書き込みサイズセット
                System.Drawing.Rectangle ImageSize_out = new System.Drawing.Rectangle(0, 0, m_lSplashWidth, m_lSplashHeight);

                // イメージをクローン
                System.Drawing.Bitmap TempBitmap = m_SplashData.Clone(ImageSize_in, m_SplashData.PixelFormat);

                // ロック =========
                BitmapData bitdata = TempBitmap.LockBits(ImageSize_out, ImageLockMode.ReadOnly, TempBitmap.PixelFormat);

                // イメージデータ先頭アドレス
                System.IntPtr Splash_Top = bitdata.Scan0;

                // クローンしたビットマップからデータを取得
                int lLogoDataSize = 0;
                // Assumes each locked row is padded to 4 bytes, the same rounding
                // Create_BitmapData16 uses. For example, 800 pixels * 3 = 2400 bytes per row,
                // times 480 rows = 1152000 bytes.
                lLogoDataSize = (((m_lSplashWidth * m_lSplashBitPerPixel_times) + 3) / 4 * 4) * m_lSplashHeight;
                byte[] buffer = new byte[lLogoDataSize];

                // アンマネージからマネージへイメージデータコピー
                System.Runtime.InteropServices.Marshal.Copy(Splash_Top, buffer, 0, lLogoDataSize);
                // The pixels are already in buffer, so the bitmap is unlocked before they are
                // appended.
                TempBitmap.UnlockBits(bitdata);

                // Only 16 or 24 can arrive here, because CheckParameter converts every other
                // format to 24bpp.
                switch (m_lSplashBitPerPixel)
                {
                    case SPLASH_BPP_16:
                        {
                            Create_BitmapData16(buffer);
                        }

                        break;

                    case SPLASH_BPP_24:
                        {
                            Create_BitmapData24(buffer);
                        }

                        break;
                }
            }
            else
            {
                // With no logo, all four fields are still written, and they are all 0 after
                // CheckParameter's reset.
                SetData_32(DATA_OFFSET_SPLASH_WIDTH, (uint)m_lSplashWidth);           // イメージサイズ 幅

                SetData_32(DATA_OFFSET_SPLASH_HEIGHT, (uint)m_lSplashHeight);         // イメージサイズ 高さ

                SetData_32(DATA_OFFSET_SPLASH_BPP, (uint)m_lSplashBitPerPixel);       // ピクセルあたりのビット数

                SetData_32(DATA_OFFSET_SPLASH_BG_COLOR, m_ulSplashBGcolor);           // 背景色
            }
        }

#endregion PRIVATE_FUNCTION
    }
}
