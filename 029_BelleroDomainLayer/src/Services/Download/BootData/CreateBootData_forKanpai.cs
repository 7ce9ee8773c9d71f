/*
 * Builds the Kanpai boot data with the same fixed offsets as the Aurora builder, but it takes no
 * resolution. The resolution word is always 0xFFFFFFFF, and the logo limit is a fixed 800 by 600.
 * The entry method stores its arguments in fields. CheckParameter leaves every logo at 16bpp
 * (RGB555 and RGB565 kept, anything else converted to RGB565) and rotates it if asked. Create_DATA
 * then fills the fixed block, and Create_SplashData crops the logo and appends its rows top to
 * bottom. MakeHeader receives 10 as its second argument, where the Aurora builder passes 30.
 */
using Bellero.Utilities;

using System;
using System.Drawing;
using System.Drawing.Imaging;




namespace Bellero.DomainLayer.Services.Download.BootData
{
    /// <summary>
    ///   Kanpai用クラス
    /// </summary>
    [CoverageExclude]
    class CreateBootData_forKanpai : CreateCommonData
    {
        #region PRIVATE_CONST_VALUE

        /// <summary>スプラッシュロゴの最大サイズ</summary>
        private int SPLASH_MAX_X = 800;
        /// <summary>
        /// Limits for centre cropping in Create_SplashData. They are not const, but nothing in this
        /// class changes them.
        /// </summary>
        private int SPLASH_MAX_Y = 600;
        /// <summary>
        /// Starts right after the reserved block (8262 + 1022 = 9284). Its 1024 bytes run to 10307,
        /// just before the splash width at 10308.
        /// </summary>
        private const int DATA_OFFSET_BOOTORDER = 9284;    // 起動順管理情報

        /// <summary>
        /// A single byte between the resolution word at 8256..8259 and the progress-bar byte at
        /// 8261.
        /// </summary>
        private const int DATA_OFFSET_PREVENT_BOOT = 8260;    // 起動阻止フラグ

        /// <summary>DSC データ部サイズ先頭からのプログレスバー表示方向</summary>
        private const int DATA_OFFSET_PROG_BAR_DIRECTION = 8261;

        /// <summary>DSC データ部サイズ先頭からの予約</summary>
        private const int DATA_OFFSET_RESERVED = 8262;
        /// <summary>
        /// Receives 0xFFFFFFFF, because this builder sets the resolution to UInt32.MaxValue.
        /// </summary>
        private const int DATA_OFFSET_RESOLUTION = 8256;    // 解像度

        /// <summary>64 byte DSCデータ部の最初</summary>
        private const int DATA_OFFSET_SCENARIO_CRC32 = 64;
        private const int DATA_OFFSET_SCENARIO_DATA = 68;

        /// <summary>DSC データ部サイズ先頭からのログロゴ画像サイズオフセット</summary>
        private const int DATA_OFFSET_SPLASH_BG_COLOR = 10320;   // 背景色

        /// <summary>DSC データ部サイズ先頭からのログロゴ画像ビットサイズオフセット</summary>
        private const int DATA_OFFSET_SPLASH_BPP = 10316;   // 1ピクセルあたりのビット数

        /// <summary>
        /// DSC データ部サイズ先頭からのログロゴ画像データオフセット(ver1.7のみ)
        /// サイズ固定：784000byte
        /// ※ DATA_OFFSET_SPLASH_DATA > DATA_OFFSET_SPLASH_WIDTH,DATA_OFFSET_SPLASH_HEIGHT,DATA_OFFSET_SPLASH_BPP,DATA_OFFSET_SPLASH_BG_COLOR
        /// </summary>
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

        /// <summary>16bit/ピクセルだと1ピクセルは2byte</summary>
        private const int SPLASH_BPP_TIMES_16 = 2;

        /// <summary>スプラッシュロゴの回転方向:水平</summary>
        private const uint SPLASH_DIRECTION_H = 0x00;

        /// <summary>スプラッシュロゴの回転方向:垂直</summary>
        private const uint SPLASH_DIRECTION_V = 0x01;
        #endregion

        #region PRIVATE_FIELD

        /// <summary>1ピクセルあたりのビット数：開始ロゴは16bpp　ただし幅を2で割り切れるよう補正が必要</summary>
        private int m_lSplashBitPerPixel = 0;
        /// <summary>
        /// Always 2 when a logo is present, since every logo ends up at 16bpp.
        /// </summary>
        private int m_lSplashBitPerPixel_times = 0;
        /// <summary>
        /// Height after the optional rotation, then clipped to 600.
        /// </summary>
        private int m_lSplashHeight = 0;
        /// <summary>
        /// スプラッシュロゴのサイズ
        /// </summary>
        private int m_lSplashWidth = 0;
        /// <summary>
        /// CheckParameter rejects only null here.
        /// </summary>
        private string m_pucDirectoryPathforOutput;

        /// <summary>
        /// スプラッシュロゴのイメージデータ
        /// </summary>
        private System.Drawing.Bitmap m_SplashData = null;
        /// <summary>
        /// Accepted range is 0 to 4. It is stored as one byte at 8261.
        /// </summary>
        private uint m_ulProgressBarDirection = 0x00;    // プログレスバーの方向 0:下 1:左 2:右 3:上
        /// <summary>
        /// Fixed at UInt32.MaxValue by the entry method and never range-checked.
        /// </summary>
        private uint m_ulResolution = 0;
        /// <summary>
        /// Masked to 16 bits when a logo is present, or 0 otherwise.
        /// </summary>
        private uint m_ulSplashBGcolor = 0x00;    // 背景色
        /// <summary>
        /// Must be 0 or 1. A value of 1 rotates the logo by 90 degrees.
        /// </summary>
        private uint m_ulSplashDirection = 0x00;    // スプラッシュロゴの回転方向 0:H 1:V
        #endregion

        #region PUBLIC_METHOD

        /// <summary>
        ///   データバージョン1.7
        ///   すべてのパラメータは必須
        /// </summary>
        /// <param name="SplashData">
        ///   スプラッシュロゴの画像データ
        ///   固定長
        /// </param>
        /// <param name="ulSplashBGcolor">
        ///   背景色
        ///   固定長
        /// </param>
        /// <param name="ulSplashDirection">
        ///   回転方向
        ///   固定長
        /// </param>
        /// <param name="ulProgressBarDirection">
        ///   プログレスバーの方向
        ///   固定長
        /// </param>
        /// <param name="strDirectoryPathforOutput">
        ///   出力ディレクトリ
        /// </param>
        /// <returns>
        ///   出力結果。パラメータが不正な場合はnull
        /// </returns>
        /// <exception cref="Exception"></exception>
        /// <remarks>
        ///   例外は補足しない
        /// </remarks>
        public string Create_BOOTDATA_forKanpai(Bitmap SplashData,
            uint ulSplashBGcolor, uint ulSplashDirection, uint ulProgressBarDirection ,string strDirectoryPathforOutput
            ) 
        {
            // 解像度は使いません
            m_ulResolution = System.UInt32.MaxValue;

            // Stored in fields because CheckParameter and the Create_* methods read them from
            // there.
            m_SplashData = SplashData;
            m_ulSplashBGcolor = ulSplashBGcolor;
            m_ulSplashDirection = ulSplashDirection;
            m_ulProgressBarDirection = ulProgressBarDirection;
            m_pucDirectoryPathforOutput = strDirectoryPathforOutput;

            // パラメータチェック
            if (!this.CheckParameter())
            {
                // Returns before m_aBuff is cleared, so invalid input writes nothing. The bitmap
                // may already have been converted or rotated.
                return null;
            }

            //-------------------------------------------------
            // BOOTDATA作成の各関数を呼ぶ前に，出力用の配列をクリア
            this.m_aBuff.Clear();

            //--------------------------------------------
            // DATA部分の作成
            this.Create_DATA();

            // 上記の内容について, header情報の作成とファイル出力
            // Data_Version =7, Protect_Neg_Flag=5,FlashType=10, PromotionAddress=10, DataAlign=0
            this.MakeHeader(5, 10, 10, 0);
            //-------------------------------------------------

            return (this.OutputFile_create(m_pucDirectoryPathforOutput, OutputFile));
        }


        /// <summary> 反転、画面回転、ビット数を考慮してパラメータチェック。実際のサイズは別途セットしている</summary>
        private bool CheckParameter()
        { 
            // スプラッシュロゴをセットしていない場合はパラメータ不要
            if (m_SplashData != null)
            {
                // 実際のイメージサイズをセット
                m_lSplashWidth = m_SplashData.Width;                
                // Provisional size, read again after the optional rotation.
                m_lSplashHeight = m_SplashData.Height;

                // 1ピクセルあたりのビット数取得
                if (m_SplashData.PixelFormat == PixelFormat.Format16bppRgb565 || m_SplashData.PixelFormat == PixelFormat.Format16bppRgb555)
                {
                    m_lSplashBitPerPixel = SPLASH_BPP_16;
                    m_lSplashBitPerPixel_times = SPLASH_BPP_TIMES_16;
                    // Keeps only the low 16 bits, so 0x00FF00FF becomes 0x000000FF.
                    m_ulSplashBGcolor = m_ulSplashBGcolor & 0xFFFF;
                }
                else
                {
                    //16bpp以外は16bpp変換にかけてシリアライズデータ出力
                    m_SplashData = m_SplashData.Clone(new System.Drawing.Rectangle(0, 0, m_SplashData.Width, m_SplashData.Height), System.Drawing.Imaging.PixelFormat.Format16bppRgb565);
                    // Cloning into RGB565 creates a new bitmap. In the branch above, m_SplashData
                    // is still the caller's object, and the rotation below changes it in place.
                    m_lSplashBitPerPixel = SPLASH_BPP_16;
                    m_lSplashBitPerPixel_times = SPLASH_BPP_TIMES_16;
                    m_ulSplashBGcolor = m_ulSplashBGcolor & 0xFFFF;
                }

                // 回転方向の確認と回転
                if (m_ulSplashDirection<0x00 || m_ulSplashDirection > 0x01)
                {
                    // Only 0 and 1 are valid. This check runs after any conversion, so a failing
                    // call may already have replaced m_SplashData.
                    return false;
                }
                else if (m_ulSplashDirection == SPLASH_DIRECTION_V)
                {
                    m_SplashData.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                }

                // イメージサイズの再セット
                m_lSplashWidth = m_SplashData.Width;
                // Read again because a 90-degree rotation swaps the sides, for example 600 by 800
                // becomes 800 by 600.
                m_lSplashHeight = m_SplashData.Height;
            }
            else
            {
                // With no logo, these zeros become the four splash header fields.
                m_lSplashWidth = 0;
                m_lSplashHeight = 0;
                m_lSplashBitPerPixel = 0;
                m_ulSplashBGcolor = 0x00;
            }

            // プログレスバー方向の確認
            if (m_ulProgressBarDirection < 0x00 || m_ulProgressBarDirection > 0x04)
            {
                // A uint can't be negative, so only values above 4 are rejected.
                return false;
            }

            // 出力ディレクトリの確認
            if (m_pucDirectoryPathforOutput == null)
            {
                // An empty string is not rejected here; it goes on to OutputFile_create.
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
            // Rounds the stride up to 4 bytes: 801 pixels * 2 = 1602, and (1602 + 3) / 4 * 4 =
            // 1604. The padding is skipped because i restarts at every row.
            rowwidth = ((m_lSplashWidth * m_lSplashBitPerPixel_times) + 3) / 4 * 4;

            // 縦サイズ
            for (int j = 0; j < m_lSplashHeight; j++)
            {
                // 画像の行のテール固定ビットを目標にクリアするようにする
                i = j * rowwidth;
                // Rows are read top to bottom here (i = j * rowwidth), whereas the Aurora builder
                // reads them bottom-up.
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
                        // Repacks RGB555 into the RGB565 layout. Green moves up one bit with its
                        // lowest bit 0, and red moves to the top five bits. For example, 0x7FFF
                        // (bytes FF 7F) becomes 0xFFDF (bytes DF FF). The buffer was cloned with
                        // the same pixel format, so this test matches the bytes being read.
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

        /// <summary> Create_DataBuff を使用したDATA作成(ver1.7)
        /// 引数のデータを渡して、ファイル先頭からの相対位置でDataBuffに登録していく</summary>
        private void Create_DATA()
        {
            // 固定長部分の作成
            // 16進数からなるシナリオデータをASCIIにせず送信するため、ダミーで0xFF埋めデータを挿入
            // offf : 起動順 1024byte 0xFF埋めサイズは debugメニューに残置しそうな気配もあるが
            // case 2では 64byte
            this.FillData_8(DATA_OFFSET_SCENARIO_CRC32, 0xff, DATA_SIZE_SCENARIO);
            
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
            this.SetData_32(DATA_OFFSET_RESOLUTION, m_ulResolution);

            // 1byte	固定値 0xFF
            this.SetData_8(DATA_OFFSET_PREVENT_BOOT, 0xFF);
            // The byte cast loses nothing, because CheckParameter limits the value to 0..4.
            this.SetData_8(DATA_OFFSET_PROG_BAR_DIRECTION, (byte)m_ulProgressBarDirection);
            // Fills the 1022 reserved bytes at 8262..9283 with 0xFF.
            this.FillData_8(DATA_OFFSET_RESERVED, 0xff, DATA_SIZE_RESERVED);
            
            // 起動順関連の情報作成
            // 内数としては必須項目は FIXED, ファイルリスト
            // 可変個 MAXITEM     ファイル名リピート
            
            // AdidとAdidapプログラムの為に、領域をバイト単位で入力する。
            // Adid            Adidapプログラム
            //  ASCII表示の為      byte配列

            // スクリプトエンジンではなくダウンロードしたフォルダついて、
            // 上から順番に実行順で起動することに仕様が変わった。起動章の書き換えは存在しない。
            // 以下の部分では起動順ということなので0で全ての場合のA-course相当を有効化する
            byte[] postProcessRequire = {0x00};

            // バイト単位で処理をする。AddDataのemptyBytesに渡すサイズはバイト指定
            for (int i = 0; i < postProcessRequire.Length; i++)
            {
                // Writes the single 0x00 at 9284. The fill below sets the remaining 1023
                // boot-order bytes to 0xFF.
                this.SetData_8(DATA_OFFSET_BOOTORDER+i, postProcessRequire[i]);
            }

            // fill the rest with ffs
            this.FillData_8(DATA_OFFSET_BOOTORDER + postProcessRequire.Length, 0xff, DATA_SIZE_BOOTORDER - postProcessRequire.Length);
            // log are created in Create_SplashData (single header padded length)
            this.Create_SplashData();
        }

        /// <summary>
        /// スタートスクリーン（スプラッシュロゴ）のデータ作成
        /// </summary>
        private void Create_SplashData()
        {
            // Crop origin inside the bitmap. It stays 0 when the logo fits within 800 by 600.
            int l_StartOffsetX = 0;
            int l_StartOffsetY = 0;
            if (m_SplashData != null)
            {
                // サイズ指定がはみ出していたら中央から切り抜いて書き込む
                if (m_lSplashWidth > SPLASH_MAX_X)
                {
                    // Centre crop: a 1024-pixel-wide logo starts at column (1024 - 800) / 2 = 112.
                    l_StartOffsetX = (m_lSplashWidth - SPLASH_MAX_X) / 2;
                    m_lSplashWidth = SPLASH_MAX_X;
                }
                if (m_lSplashHeight > SPLASH_MAX_Y)
                {
                    // A 768-pixel-high logo starts at row (768 - 600) / 2 = 84.
                    l_StartOffsetY = (m_lSplashHeight - SPLASH_MAX_Y) / 2;
                    m_lSplashHeight = SPLASH_MAX_Y;
                }

                // スプラッシュロゴのパラメータをセット
                this.SetData_32(DATA_OFFSET_SPLASH_WIDTH, (uint)m_lSplashWidth);           // イメージサイズ 幅
                // These are the cropped values, so they agree with the rows appended by
                // Create_BitmapData16.
                this.SetData_32(DATA_OFFSET_SPLASH_HEIGHT, (uint)m_lSplashHeight);         // イメージサイズ 高さ
                this.SetData_32(DATA_OFFSET_SPLASH_BPP, (uint)m_lSplashBitPerPixel);       // ピクセルあたりのビット数
                this.SetData_32(DATA_OFFSET_SPLASH_BG_COLOR, m_ulSplashBGcolor);           // 背景色

                // 画像サイズセット
                System.Drawing.Rectangle ImageSize_in = new System.Drawing.Rectangle(l_StartOffsetX, l_StartOffsetY, m_lSplashWidth, m_lSplashHeight);

                // 書き込みサイズセット
                System.Drawing.Rectangle ImageSize_out = new System.Drawing.Rectangle(0, 0, m_lSplashWidth, m_lSplashHeight);

                // イメージをクローン
                System.Drawing.Bitmap TempBitmap = m_SplashData.Clone(ImageSize_in, m_SplashData.PixelFormat);

                // ロック =========
                BitmapData bitdata = TempBitmap.LockBits(ImageSize_out, ImageLockMode.ReadOnly, TempBitmap.PixelFormat);
                
                System.IntPtr Splash_Top = bitdata.Scan0; // イメージデータ先頭アドレス

                // クローンしたビットマップからデータを取得
                int lLogoDataSize = 0;
                // Uses 4-byte-aligned rows: 800 * 2 = 1600 bytes per row, times 600 rows gives
                // 960000 bytes.
                lLogoDataSize = (((m_lSplashWidth * m_lSplashBitPerPixel_times) + 3) / 4 * 4) * m_lSplashHeight;
                byte[] buffer = new byte[lLogoDataSize];

                // アンマネージからマネージへイメージデータコピー
                System.Runtime.InteropServices.Marshal.Copy(Splash_Top, buffer, 0, lLogoDataSize);
                // The copy is complete, so the bitmap is unlocked before the pixels are appended.
                TempBitmap.UnlockBits(bitdata);
                // ==============

                switch (m_lSplashBitPerPixel)
                {
                    // This is the only case, because CheckParameter leaves every logo at 16bpp.
                    case SPLASH_BPP_16:
                        {
                            this.Create_BitmapData16(buffer);
                        }
                        break;
                }
            }
            else
            {
                // With no logo, the four fields are still written, all 0 after CheckParameter's
                // reset.
                this.SetData_32(DATA_OFFSET_SPLASH_WIDTH, (uint)m_lSplashWidth);           // イメージサイズ 幅

                this.SetData_32(DATA_OFFSET_SPLASH_HEIGHT, (uint)m_lSplashHeight);         // イメージサイズ 高さ

                this.SetData_32(DATA_OFFSET_SPLASH_BPP, (uint)m_lSplashBitPerPixel);       // ピクセルあたりのビット数

                this.SetData_32(DATA_OFFSET_SPLASH_BG_COLOR, m_ulSplashBGcolor);           // 背景色
            }
        #endregion PRIVATE_FUNCTION
        }
    }
}
