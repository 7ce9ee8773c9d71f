/*
 * Declares a multi-language manager that also serializes to dictionaries. It keeps a selected
 * region id, exposes indexed text and region info lists, imports, exports, opens and reloads data,
 * and binds texts to screen properties.
 */
using System;
using System.Collections.Generic;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Interface.Services.Multilanguage
{
    public interface IMultiLanguageManager : IDictionarySerializer
    {
        #region plain properties

        int SelectedRegionID { get; set; }

        #endregion plain properties

        #region functions

        void BindLanguageAsync(IEnumerable<IScreen> screens);

        void Export(int regionId, string destinationPath);

        List<Tuple<IProperty, IPropertyValue>> GetBindTargetObjects(IScreen screen, int regionId);

        int GetFontSize();

        int GetFontType();

        IEnumerable<IIndexedText> GetIndexedTextList();

        IEnumerable<IIndexedText> GetIndexedTextList(int regionId);

        int GetMaxIndex();

        IEnumerable<IRegionInfo> GetRegionInfoList();

        string GetText(int index);

        bool Import(string sourcePath);

        void InitializeData(IList<object> data);

        FileOpenStatus OpenFile();

        void Reload();

        /// <summary>
        /// Takes a targets list of the same shape that GetBindTargetObjects returns. preMaxIndex is
        /// a nullable int that defaults to null.
        /// </summary>
        void UpdateBindTargetObject(List<Tuple<IProperty, IPropertyValue>> targets, int regionId, int? preMaxIndex = null);
        #endregion functions
    }
}
