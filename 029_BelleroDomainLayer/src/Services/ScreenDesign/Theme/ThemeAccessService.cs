/*
 * Reads themes and theme scripts from the application's folders. GetThemes turns each folder under
 * the theme root into a Theme with a localized display name. Every theme receives the type list
 * read from the graphic objects' Base folder. Script tables are loaded through the script access
 * service passed to each call. Type tables get three global functions copied onto them as members,
 * and any table that fails to load raises InvalidDataException.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.Theme;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.Infrastructure.Constants;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.Interfaces.ScriptHost;
using Bellero.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using WPFLocalizeExtension.Extensions;

namespace Bellero.DomainLayer.Services.ScreenDesign.Theme
{
    internal sealed class ThemeAccessService : IThemeAccessService
    {
        /// <summary>
        /// LUA語言存取服務。
        /// </summary>
        private readonly IScriptAccessService _scriptAccessService;

        /// <summary>
        /// 環境服務。
        /// </summary>
        private readonly IApplicationEnvService _appEnvService;

        /// <summary>
        /// Both dependencies are required, and a null for either throws before any field is set.
        /// </summary>
        public ThemeAccessService(IScriptAccessService scriptAccessService, IApplicationEnvService applicationEnvironmentService)
        {
            if (scriptAccessService == null)
            {
                throw new ArgumentNullException("scriptAccessService");
            }

            if (applicationEnvironmentService == null)
            {
                throw new ArgumentNullException("appEnvService");
            }

            this._scriptAccessService = scriptAccessService;
            this._appEnvService = applicationEnvironmentService;
        }

        /// <summary>
        /// The parameterless form resolves both services from the domain service locator.
        /// </summary>
        public ThemeAccessService()
            : this(DomainServiceLocator.Default.Resolve<IScriptAccessService>(), DomainServiceLocator.Default.Resolve<IApplicationEnvService>())
        {
        }


        /// <summary>
        /// 取得目錄。
        /// </summary>
        /// <param name="root">根目錄。</param>
        /// <returns>目錄。</returns>
        public IEnumerable<string> GetDirectories(string root)
        {
            // Only top-level folder names are returned, because each full path is reduced to its
            // last segment.
            return FileHelper.GetEnumerateDirectories(root, "*", SearchOption.TopDirectoryOnly).Select(x => Path.GetFileName(x));
        }


        /// <summary>
        /// 獲得腳本物件。
        /// </summary>
        /// <param name="service">服務類型。</param>
        /// <param name="path">路徑。</param>
        /// <param name="typeName">類型名稱。</param>
        /// <param name="themeName">主題名稱。</param>
        /// <returns>類型的腳本物件。</returns>
        public IScriptTable GetScriptObject(IScriptAccessService service, string path, string typeName, string themeName)
        {
            // The table is read through the service passed in, not through the injected field. A
            // failed load becomes an exception whose message names both the type and the theme.
            var t = service.Get(path, false);
            if (t == null)
            {
                var message = new StringBuilder();
                message.Append("Type = ");
                message.Append(typeName);
                message.AppendFormat(CultureInfo.InvariantCulture, " in {0} theme loaded error.", themeName);
                throw new System.IO.InvalidDataException(message.ToString());
            }

            // The three globals are copied onto the table as members, so the type's script can
            // reach them through its own table.
            t.SetMemberValue("SetGlobalEffects", service.GetGlobal("SetGlobalEffects").ToValue());
            t.SetMemberValue("UnsupportedPaint", service.GetGlobal("UnsupportedPaint").ToValue());
            t.SetMemberValue("CheckAPIVersion", service.GetGlobal("CheckAPIVersion").ToValue());
            return t;
        }

        /// <summary>
        /// 獲得腳本結構
        /// </summary>
        /// <param name="service">腳本存取服務。</param>
        /// <param name="path">結構描述檔路徑。</param>
        /// <returns>腳本結構。</returns>
        public IScriptTable GetStructTable(IScriptAccessService service, string path)
        {
            var t = service.Get(path, true);
            if (t == null)
            {
                // Unlike GetScriptObject, a failure here throws without a message.
                throw new InvalidDataException();
            }

            return t;
        }

        public ObservableCollection<ITheme> GetThemes()
        {
            var themes = new ObservableCollection<ITheme>();
            // The type list is read once and shared by every theme. Each theme gets its own
            // collection built from it.
            var types = this.GetThemeTypes();
            foreach (var directory in FileHelper.GetEnumerateDirectories(this._appEnvService.ThemeRootPath, "*", SearchOption.TopDirectoryOnly))
            {
                // The folder name is the last segment of the path and serves both as the theme's
                // Name and as the suffix of its localization key.
                var folderName = directory.Split(Path.DirectorySeparatorChar).Last();
                var name = Infrastructure.Constants.Localization.ScreenDesignLocalizationAssembly + folderName;
                // When the key has no localized value, the raw folder name is shown instead.
                var localizedName = LocExtension.GetLocalizedValue<string>(name) ?? folderName;

                var theme = new Bellero.DomainLayer.Models.ScreenDesign.Theme()
                {
                    Name = folderName,
                    ThemeDisplayName = localizedName,
                    Types = types.ToObservableCollection()
                };
                themes.Add(theme);
            }

            return themes;
        }

        private IEnumerable<string> GetThemeTypes()
        {
            var types = new List<string>();
            // Each subfolder of Base under the graphic objects root counts as one type, named
            // after the folder.
            foreach (var directory in FileHelper.GetEnumerateDirectories(Path.Combine(this._appEnvService.GraphicObjectsRootPath, "Base"), "*", SearchOption.TopDirectoryOnly))
            {
                var dirStr = directory.Split(Path.DirectorySeparatorChar).Last();
                types.Add(dirStr);
            }

            return types;
        }
    }
}
