/*
 * Produces the runtime output for a project. Collect first deletes and rebuilds the boot-screen
 * data in a kernelfiles cache folder. It then passes the project to RuntimeDataCollector under
 * outputPath/application, and finally removes empty folders under outputPath/external. The boot
 * data settings come from the target: its series code picks the target type and resolution table,
 * its BootScreen and ProgressBar properties decide the logo and the progress bar, and the logo is
 * read as a PNG from the project cache.
 */
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Download;
using Bellero.DomainLayer.Services.Download.BootData;

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using Bellero.SharedInterfaces.Helper;
using Bellero.DomainLayer.Interface.Models.Device;
using Bellero.DomainLayer.Interface.Models.Resource;

namespace Bellero.DomainLayer.Services.Download
{
    /// <summary>
    /// ダウンロードサービス
    /// </summary>
    class DownloadService : IDownloadService
    {
        private IDomainLayer _domainLayer = null;

        public DownloadService(IDomainLayer domainLayer)
        {
            _domainLayer = domainLayer;
        }

        /// <summary>
        /// ランタイムイメージファイルを出力パスパスに生成
        /// </summary>
        /// <param name="outputPath">出力パス</param>
        public void Collect(string outputPath)
        {
            // Runs before RuntimeDataCollector.Collect, replacing whatever the kernelfiles folder
            // held.
            CreateBootScreen(_domainLayer);

            //暗号化・バイナリ化
            RuntimeDataCollector.Collect(Path.Combine(outputPath, "application"), _domainLayer
                , RuntimeDataCollector.CollectionMode.Transfer);

            //promptサービスは空のフォルダがあると起動しないため空のフォルダは削除
            DeleteEmptyDirectory(Path.Combine(outputPath, "external"));
        }

        /// <summary>スタートスクリーンのパスを取得</summary>
        private static string BootScreenPath(IDomainLayer domainLayer)
        {
            // scnledファイルから、スタートスクリーンの情報を取得する
            var startScreenFilePath =
                domainLayer.ProjectService.TargetService.Target.Properties
                .FirstOrDefault(p => p.Name == "StartScreenFilePath");

            // A target without this property gets no logo. The empty string sends CreateBootData
            // down its no-image path.
            if (startScreenFilePath is null)
            {
                return string.Empty;
            }

            var imageValue = startScreenFilePath.Value as IResourceValue;
            // Only image resources qualify; any other value also yields the empty string.
            if (imageValue is null || imageValue.Type != "Image")
            {
                return string.Empty;
            }

            // Cached resources are PNG files named by resource ID in the cache's Resource folder.
            return FormattableString.Invariant($"{domainLayer.ProjectService.ApplicationEnvService.CurrentProjectCachePath}/Resource/{imageValue.Source.ResourceID}.png");
        }

        /// <summary>プロジェクトのBOOTDATA作成設定に従って、スタートスクリーンデータの作成を行う</summary>
        private static void CreateBootData(IDomainLayer domainLayer)
        {
            var target = domainLayer.ProjectService.TargetService.Target;

            var ulResolution = Resolution(target);
            var targetType = TargetType(target);
            var outputDir = OutputPath();

            if (!UseBootScreen(target))
            {
                // Boot screen off: no image and progress bar 0. The two zeros after the image
                // argument are the same in all three calls.
                new BootData.CreateBootData().Create_BOOTDATA(targetType, ulResolution, null, 0, 0, 0, outputDir);
            }
            else
            {
                var ulProgressBar = ProgressBar(target);

                string bootScreenPath = BootScreenPath(domainLayer);
                // A configured image that is missing on disk falls back to no image, but the
                // progress-bar setting is kept.
                if (string.IsNullOrEmpty(bootScreenPath) || !File.Exists(bootScreenPath))
                {
                    new BootData.CreateBootData().Create_BOOTDATA(targetType, ulResolution, null, 0, 0, ulProgressBar, outputDir);
                }
                else
                {
                    //gifはpngに変換したファイルがキャッシュにあるため、pngのみ考慮すればよい
                    using (var fs = new FileStream(bootScreenPath, FileMode.Open, FileAccess.Read))
                    {
                        // This happens inside the using block because an image loaded with
                        // Image.FromStream needs its stream open while it is used. If the decoded
                        // image isn't a Bitmap, no boot data is created.
                        if (Image.FromStream(fs) is Bitmap bitmap)
                        {
                            new BootData.CreateBootData().Create_BOOTDATA(targetType, ulResolution, bitmap, 0, 0, ulProgressBar, outputDir);
                        }
                    }
                }
            }
        }

        /// <summary>プロジェクトの設定に従って、スタートスクリーンデータの作成を行う</summary>
        private static void CreateBootScreen(IDomainLayer domainLayer)
        {
            // Old output is removed first, so a skipped creation leaves no stale files behind.
            DeleteBootData();
            CreateBootData(domainLayer);
        }

        /// <summary>スタートスクリーンデータの削除</summary>
        private static void DeleteBootData()
        {
            var outputDir = OutputPath();
            if (Directory.Exists(outputDir))
            {
                Directory.Delete(outputDir, true);
            }
        }

        private static void DeleteEmptyDirectory(string dir)
        {
            if (Directory.Exists(dir))
            {
                // A tree with no files anywhere is removed whole.
                if (!Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).Any())
                {
                    DomainLayerUtilities.DeleteDirectory(dir);
                    return;
                }

                var di = new DirectoryInfo(dir);

                // Only immediate subdirectories are checked. An empty folder nested inside a
                // subdirectory that still holds files is kept.
                foreach (var subDir in di.EnumerateDirectories())
                {
                    var path = subDir.FullName;
                    if (Directory.Exists(path) && !Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).Any())
                    {
                        DomainLayerUtilities.DeleteDirectory(path);

                        subDir.Delete();
                    }
                }
            }
        }

        /// <summary>解像度のリスト</summary>
        private static IDictionary<string, uint> auroraResolutions = new Dictionary<string, uint>
        {
            {"480 x 272", 0x00},     //WQVGA
            {"800 x 480", 0x01},     //WVGA
            {"1024 x 600", 0x02},    //WSVGA
            {"1280 x 800", 0x03},    //WXGA
            {"1366 x 768", 0x04}     //FWXGA
        };

        /// <summary>解像度のリスト</summary>
        private static IDictionary<string, uint> zenzaiResolutions = new Dictionary<string, uint>
        {
            { "640 x 480", 0x01 },     //VGA
            { "800 x 600", 0x02 },     //SVGA
            { "800 x 480", 0x03 },     //WVGA
            { "1024 x 768", 0x04 },    //XGA
            { "1280 x 1024", 0x05 },   //SXGA
            { "1280 x 800", 0x06 },    //WXGA
            { "1366 x 768", 0x07 }     //WXGA2
        };

        /// <summary>解像度を取得</summary>
        private static IDictionary<string, uint> GetResolutions(ITarget target)
        {
            switch (target.TargetDeviceInfo.SeriesCode)
            {
                case "AU":
                    // These Aurora codes 0..4 index SPLASH_MAX_X and SPLASH_MAX_Y in
                    // CreateBootData_forAurora. For example, "1024 x 600" gives 2 and a 1024 by
                    // 600 limit.
                    return auroraResolutions;
                case "ZA":
                case "KA":
                case "NP":
                    return zenzaiResolutions;
                default:
                    // Every series other than AU uses the zenzai table.
                    return zenzaiResolutions;
            }
        }

        /// <summary>BOOTDATA出力パス</summary>
        private static string OutputPath()
        {
            // AppSettings returns null for a missing key, which the interpolation below renders as
            // an empty segment.
            string brandName = ConfigurationManager.AppSettings["BrandName"];
            string appName = ConfigurationManager.AppSettings["AppName"];
            string appVersion = ConfigurationManager.AppSettings["AppVersion"];

            /* キャッシュフォルダのパスを返します。 */
            return FormattableString.Invariant($"{ProjectCachePathHelper.GetProjectCacheRootPath()}/{brandName}/{appName} V{appVersion}/kernelfiles");
        }

        /// <summary>プログレスバー</summary>
        private static uint ProgressBar(ITarget target)
        {
            bool? progressBar = target.Properties["ProgressBar"] as bool?;
            if (progressBar is null)
            {
                // A null or non-bool value gives 0, the same result as an enabled bar.
                return 0;
            }
            if (!(bool)progressBar)
            {
                // 4 matches PROG_BAR_DIRECTION_NODISP in the builders, and the 0 below matches
                // PROG_BAR_DIRECTION_DOWN.
                return 4;       // 非表示
            }

            return 0;       // 下
        }

        /// <summary>解像度</summary>
        private static uint Resolution(ITarget target)
        {
            var resolution = target.TargetDeviceInfo.Resolution.DisplayValue;

            var resos = GetResolutions(target);

            if (resos.ContainsKey(resolution))
            {
                return resos[resolution];
            }
            else
            {
                // An unlisted resolution gives 0, which is WQVGA in the Aurora table and is not a
                // code in the zenzai table.
                return 0;
            }
        }

        /// <summary>ターゲットタイプ</summary>
        private static uint TargetType(ITarget target)
        {
            switch (target.TargetDeviceInfo.SeriesCode)
            {
                case "ZA":
                    return 1;       // Zenzai
                case "KA":
                    return 2;       // Kanpai
                case "NP":
                    return 3;       // Nippon
                case "AU":
                    return 4;       // Aurora
                default:
                    // Unknown series codes yield uint.MaxValue.
                    return uint.MaxValue;
            }
        }

        /// <summary>BOOTSCREENを作成するかどうか</summary>
        private static bool UseBootScreen(ITarget target)
        {
            bool? useScreen = target.Properties["BootScreen"] as bool?;
            // A null or non-bool value counts as off.
            return useScreen ?? false;
        }
    }
}
