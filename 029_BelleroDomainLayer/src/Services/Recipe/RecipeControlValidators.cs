/*
 * Maps recipe-control property names to static validators that check an entered value and return
 * lists of ErrorIdentifier. The static constructor fills one shared dictionary; callers fetch a
 * validator by property name through GetValidationFunction and call it with the raw value and a
 * parameter dictionary that may hold a "RecipeControl" or "TargetService" entry. The ID validators
 * check the range 1 to 65535 and then ask the resolved IRecipeService whether the family, group or
 * recipe exists. The storage validators compare a selected index with the target device's SD card,
 * USB port and series, and the folder validator checks emptiness, UTF-8 length and characters.
 * Every validator that finds nothing to warn about returns ErrorLevels.None entries instead of an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Recipe;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.Recipe;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Services.Recipe
{
    /// <summary>
    /// RecipeControlValidatorsクラス
    /// </summary>
    public class RecipeControlValidators
    {
        /// <summary>
        /// Shared table from property name to validator, keyed with the default case-sensitive
        /// string comparison, so "familyid" does not match "FamilyID". It is written only by
        /// SetValidationFunctions and is read by both accessors at the end of the class.
        /// </summary>
        private static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> validationFunctions;

        /// <summary>
        /// A static constructor runs once, before the first access to any static member, so the
        /// table is filled before GetValidationFunction or GetAllValidationFunctions can read it.
        /// </summary>
        static RecipeControlValidators()
        {
            // メソッドの登録
            SetValidationFunctions();
        }

        /// <summary>
        /// 検証メソッドを登録します
        /// </summary>
        private static void SetValidationFunctions()
        {
            // Dictionary.Add throws on a duplicate key, so registering the same name twice would
            // make the type initializer fail on first use of the class.
            validationFunctions = new Dictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>>();

            validationFunctions.Add("FamilyID", ValidateFamily);
            validationFunctions.Add("GroupID", ValidateGroup);
            validationFunctions.Add("RecipeID", ValidateRecipe);
            validationFunctions.Add("ExportImportFolderName", ValidateFolderName);
            validationFunctions.Add("DataLocation", ValidateDataLocation);
            // The export/import location key is served by ValidateDataStorage, which reads the
            // index with a different meaning from ValidateDataLocation.
            validationFunctions.Add("ExportImportDataLocation", ValidateDataStorage);
        }

        /// <summary>
        /// DataLocation検証処理
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <returns></returns>
        private static IEnumerable<ErrorIdentifier> ValidateDataLocation(object arg1, IReadOnlyDictionary<string, object> arg2)
        {
            // On a device that supports the chosen storage, the list stays empty and is given a
            // None entry below.
            var errorList = new List<ErrorIdentifier>();
            ITargetService target = null;

            // The check runs only when a TargetService entry is found and it exposes device info;
            // otherwise no warning is possible.
            if (arg2.TryGetValue("TargetService", out target)
                && target.Target != null
                && target.Target.TargetDeviceInfo != null)
            {
                // A count above zero means the device has that storage, so SDCard 0 with
                // UsbPortCount 1 gives hasSdcard false and hasUsbport true.
                var hasSdcard = target.Target.TargetDeviceInfo.SDCard > 0;
                var hasUsbport = target.Target.TargetDeviceInfo.UsbPortCount > 0;

                int index = -1;
                // The device check runs only when ConvertValue succeeds, so text that does not
                // convert produces no warning.
                if (ValidationHelper.ConvertValue(Convert.ToString(arg1, CultureInfo.InvariantCulture), out index))
                {
                    // Index 1 needs an SD card and index 2 needs a USB port; any other index, such
                    // as 0, is never flagged. For example, index 2 on a device with UsbPortCount 0
                    // gives a Warning.
                    if ((index == 2 && !hasUsbport) || (index == 1 && !hasSdcard))
                    {
                        errorList.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_INVALID_STORAGE", string.Empty));
                    }
                }
            }

            if (!errorList.Any())
            {
                // A single None entry under the same code is returned when the device supports the
                // choice or the inputs were missing.
                errorList.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_INVALID_STORAGE", null));
            }

            return errorList;
        }

        /// <summary>
        /// ExportImportDataLocation検証処理
        /// </summary>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <returns></returns>
        private static IEnumerable<ErrorIdentifier> ValidateDataStorage(object arg1, IReadOnlyDictionary<string, object> arg2)
        {
            var errorList = new List<ErrorIdentifier>();
            ITargetService target = null;
            int index = -1;

            if (arg2.TryGetValue("TargetService", out target)
                && target.Target != null
                && target.Target.TargetDeviceInfo != null)
            {
                // Same presence test as in ValidateDataLocation, plus a third storage kind that
                // depends on the device series.
                var hasSdcard = target.Target.TargetDeviceInfo.SDCard > 0;
                var hasUsbport = target.Target.TargetDeviceInfo.UsbPortCount > 0;
                // The series names are compared exactly, so any other spelling or casing counts as
                // having no internal backup.
                var hasInternalbackup =
                    target.Target.TargetDeviceInfo.SeriesName == "HMIST6" ||
                    target.Target.TargetDeviceInfo.SeriesName == "ST6000";

                if (ValidationHelper.ConvertValue(Convert.ToString(arg1, CultureInfo.InvariantCulture), out index))
                {
                    // Here index 0 needs an SD card, 1 a USB port and 2 the internal backup. For
                    // example, index 0 with SDCard 0 gives a Warning, while index 3 never does.
                    if ((index == 2 && !hasInternalbackup) || (index == 1 && !hasUsbport) || (index == 0 && !hasSdcard))
                    {
                        errorList.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_INVALID_STORAGE", string.Empty));
                    }
                }
            }

            if (!errorList.Any())
            {
                errorList.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_INVALID_STORAGE", null));
            }

            return errorList;
        }

        /// <summary>
        /// Json形式でシリアライズされたオブジェクトのValue値を取得します。
        /// </summary>
        /// <param name="value">
        /// パラメータ
        /// </param>
        /// <returns>
        /// パラメータの値
        /// </returns>
        public static string GetPropertyObjectValue(object value)
        {
            // A value wrapped in an IValueContainer is unwrapped to its Data before conversion;
            // any other value is converted as is.
            if (value is IValueContainer valueContainer)
            {
                return Convert.ToString(valueContainer.Data, CultureInfo.InvariantCulture);
            }

            // Convert.ToString returns an empty string for null, so a null value reaches the
            // validators as "", which int.TryParse rejects and the folder check treats as empty.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// 設定レシピファミリーIDの値を検証します
        /// </summary>
        /// <param name="value">
        /// 検証対象の値
        /// </param>
        /// <param name="parameter">
        /// パラメータ
        /// </param>
        /// <returns>
        /// 検証結果
        /// </returns>
        private static IEnumerable<ErrorIdentifier> ValidateFamily(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errorList = new List<ErrorIdentifier>();
            IRecipeControl recipeControl;
            // Text such as "abc" or "" fails int.TryParse below, so all checks are skipped and the
            // method returns only None entries.
            string valueText = GetPropertyObjectValue(value);
            int targetValue;
            if (parameter.TryGetValue("RecipeControl", out recipeControl)
                && recipeControl != null
                && int.TryParse(valueText, out targetValue))
            {
                // The recipe service is resolved on each call; when it resolves to null the
                // existence check is skipped and only the range check applies.
                var recipeService = DomainServiceLocator.Default.Resolve<IRecipeService>();

                // (1 ～ 65535)内
                if (ValidationHelper.ValidateRange(targetValue, 1, 65535, "FamilyID", errorList))
                {
                    // BI側・PC側でFamilyIdが変わっている場合はエラーを出力
                    if (recipeService != null && recipeService.RecipeFamilies?.Count() > 0 && recipeService.FindRecipeFamilyByID(targetValue) == null)
                    {
                        // The warning needs a loaded family list with at least one entry and no
                        // family with this ID. A null or empty list makes the comparison false, so
                        // no warning is raised.
                        errorList.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_VALIDATE_UNAVAILABLE_RECIPEFAMILYID", "FamilyID"));
                    }
                }
            }

            if (!errorList.Any())
            {
                // With no warnings, one None entry is returned for each code this validator
                // reports on: the unavailable-ID code and "ERROR_MESSAGE_RANGE".
                errorList.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_VALIDATE_UNAVAILABLE_RECIPEFAMILYID", string.Empty));
                errorList.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_RANGE", string.Empty));
            }

            return errorList;

        }

        /// <summary>
        /// フォルダ名の値を検証します
        /// </summary>
        /// <param name="value">
        /// 検証対象の値
        /// </param>
        /// <param name="arg2">
        /// パラメータ
        /// </param>
        /// <returns>
        /// 検証結果
        /// </returns>
        private static IEnumerable<ErrorIdentifier> ValidateFolderName(object value, IReadOnlyDictionary<string, object> arg2)
        {
            var errorList = new List<ErrorIdentifier>();
            // IndexOfAny treats this string as a set of single characters, so any one of them
            // anywhere in the name matches. For example, "backup.01" is flagged because of the
            // '.'.
            string invalidKeywords = "[\\:*?<>|!@#%^().]+&]\"";

            string folderName = GetPropertyObjectValue(value);

            // 値が空なのかチェック
            if (!string.IsNullOrEmpty(folderName))
            {
                // 文字数オーバーのチェック (エキスポートファイル名の最大文字数は 200)
                if (Encoding.UTF8.GetByteCount(folderName) > 200)
                {
                    errorList.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_STRINGLENGTHOVER"));
                }

                // 無効文字列を含むかチェック
                if (folderName.IndexOfAny(invalidKeywords.ToCharArray()) >= 0)
                {
                    errorList.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_INVALIDCHARACTERS"));
                }

            }
            else
            {
                // A null or empty name yields only this warning; the length and character checks
                // are not reached.
                errorList.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_VALIDATE_FOLDERNAME_EMPTY"));
            }

            if (!errorList.Any())
            {
                // A valid name gets a None entry for each of the three codes this validator can
                // raise.
                errorList.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_VALIDATE_FOLDERNAME_EMPTY", string.Empty));
                errorList.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_STRINGLENGTHOVER", string.Empty));
                errorList.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_INVALIDCHARACTERS", string.Empty));
            }

            return errorList;
        }

        /// <summary>
        /// 設定レシピグループの値を検証します
        /// </summary>
        /// <param name="value">
        /// 検証対象の値
        /// </param>
        /// <param name="parameter">
        /// パラメータ
        /// </param>
        /// <returns>
        /// 検証結果
        /// </returns>
        private static IEnumerable<ErrorIdentifier> ValidateGroup(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errorList = new List<ErrorIdentifier>();
            IRecipeControl recipeControl;
            string valueText = GetPropertyObjectValue(value);
            int targetValue;
            if (parameter.TryGetValue("RecipeControl", out recipeControl)
                && recipeControl != null
                && int.TryParse(valueText, out targetValue))
            {
                var recipeService = DomainServiceLocator.Default.Resolve<IRecipeService>();
                // (1 ～ 65535)内
                if (ValidationHelper.ValidateRange(targetValue, 1, 65535, "GroupID", errorList))
                {
                    // The group is looked up within the family held by the control, so this step
                    // needs a non-null FamilyID property and a resolved service.
                    if (recipeControl.Properties["FamilyID"] != null && recipeService != null)
                    {
                        // BI側・PC側でGroupIdが変わっている場合はエラーを出力
                        if (recipeService.FindRecipeFamilyByID(recipeControl.FamilyID)?.Groups.Count() > 0 && recipeService.FindRecipeGroupByID(targetValue, recipeControl.FamilyID) == null)
                        {
                            errorList.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_VALIDATE_UNAVAILABLE_RECIPEGROUPID", "GroupID"));
                        }
                    }
                }
            }

            if (!errorList.Any())
            {
                errorList.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_VALIDATE_UNAVAILABLE_RECIPEGROUPID", string.Empty));
                errorList.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_RANGE", string.Empty));
            }

            return errorList;
        }

        /// <summary>
        /// 設定レシピIDの値を検証します
        /// </summary>
        /// <param name="value">
        /// 検証対象の値
        /// </param>
        /// <param name="parameter">
        /// パラメータ
        /// </param>
        /// <returns>
        /// 検証結果
        /// </returns>
        private static IEnumerable<ErrorIdentifier> ValidateRecipe(object value, IReadOnlyDictionary<string, object> parameter)
        {
            var errorList = new List<ErrorIdentifier>();
            IRecipeControl recipeControl;
            string valueText = GetPropertyObjectValue(value);
            int targetValue;
            if (parameter.TryGetValue("RecipeControl", out recipeControl)
                && recipeControl != null
                && int.TryParse(valueText, out targetValue))
            {
                var recipeService = DomainServiceLocator.Default.Resolve<IRecipeService>();
                // (1 ～ 65535)内
                if (ValidationHelper.ValidateRange(targetValue, 1, 65535, "RecipeID", errorList))
                {
                    // The recipe lookup is scoped by both FamilyID and GroupID, so it runs only
                    // when both properties are set on the control.
                    if (recipeControl.Properties["FamilyID"] != null && recipeControl.Properties["GroupID"] != null)
                    {
                        // BI側・PC側でRecipeIdが変わっている場合はエラーを出力
                        if (recipeService.FindRecipeGroupByID(recipeControl.GroupID, recipeControl.FamilyID)?.Recipes.Count() > 0 && recipeService?.FindRecipeByID(targetValue, recipeControl.FamilyID, recipeControl.GroupID) == null)
                        {
                            errorList.Add(new ErrorIdentifier(ErrorLevels.Warning, "ERROR_MESSAGE_VALIDATE_UNAVAILABLE_RECIPEID", "RecipeID"));
                        }
                    }
                }
            }

            if (!errorList.Any())
            {
                errorList.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_VALIDATE_UNAVAILABLE_RECIPEID", string.Empty));
                errorList.Add(new ErrorIdentifier(ErrorLevels.None, "ERROR_MESSAGE_RANGE", string.Empty));
            }

            return errorList;
        }

        /// <summary>
        /// Returns null when no validator is registered under the name, so callers must check
        /// before invoking.
        /// </summary>
        public static Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> GetValidationFunction(string propertyName)
        {
            Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>> function = null;
            validationFunctions.TryGetValue(propertyName, out function);
            return function;
        }

        /// <summary>
        /// Returns the shared dictionary itself, not a copy, so a caller inside the assembly that
        /// changes it also changes what GetValidationFunction returns.
        /// </summary>
        internal static IDictionary<string, Func<object, IReadOnlyDictionary<string, object>, IEnumerable<ErrorIdentifier>>> GetAllValidationFunctions()
        {
            return validationFunctions;
        }

    }
}
