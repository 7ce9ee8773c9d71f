/*
 * Records one change to the language table (paste, cut or edit of regions, which are columns, or
 * of texts, which are rows) and replays it both ways through the service and view model held in
 * the args. Before removing anything, a cut or a paste snapshot saves the affected data to a
 * numbered temp file through UndoRedoHelper. The add methods later read that file back, so they
 * need SaveTempLocation to have run first; if no file exists, they do nothing. Region snapshots
 * map each region to a text id to cell text map, and text snapshots are lists of text objects.
 * Edits skip the file and apply the stored old or new value directly.
 */
using BRASANO.MiviTia.Interfaces.Internal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Helpers;
using Bellero.DomainLayer.Interface.Models.Language;
using Bellero.Modules.LanguageTable.ViewModels;
using Bellero.Infrastructure;
using System.Windows;
using System.Reflection;

namespace Bellero.Modules.LanguageTable.UndoRedo
{
    public class LanguageUndoableCommand : UndoableCommand
    {
        /// <summary>
        /// Static, so every command instance shares it. It is raised once per snapshot and used in
        /// the file name. It is lowered when a paste redo deletes its file.
        /// </summary>
        private static int _tempFileId = 0;
        /// <summary>
        /// Full path of the snapshot file. It stays unset until SaveTempLocation runs with a temp
        /// directory configured, and until then the add methods find no file and change nothing.
        /// </summary>
        private string _mFileName;
        private LanguageUndoableCommandArgs mArgs;
        #region Properties
        public LanguageUndoableCommandArgs LanguageUndoableCommandArgs => mArgs;
        #endregion // Properties
        public LanguageUndoableCommand(LanguageUndoableCommandArgs args)
        {
            mArgs = args;
            // A cut removes data on every redo, so its snapshot must be taken now, while the data
            // still exists. A paste takes its snapshot later, in Delete, just before the pasted
            // items are removed.
            if (mArgs.Action == UndoableAction.Cut)
            {
                SaveTempLocation();
            }
        }

        /// <summary>
        /// Gathers the regions or texts named by mArgs.Ids from the service and serializes them to
        /// a new temp file. Each call writes a new numbered file.
        /// </summary>
        private void SaveTempLocation()
        {
            _tempFileId++;

            Dictionary<ILanguageRegion, Dictionary<int, string>> languageRegionTextMaps = new Dictionary<ILanguageRegion, Dictionary<int, string>>();

            List<ILanguageText> languageTexts = new List<ILanguageText>();

            if (mArgs.IsRegion)
            {
                //retrieve the original region's information for undo region Cut/copy
                var listRegion = mArgs.Service.GetLanguageRegionsById(mArgs.Ids);

                var textList = mArgs.Service.GetLanguageTexts();
                var texts = textList?.ToList();

                // For each region, builds a map from text id to that region's cell text. For
                // example, region 5 with text 1 = "A" and text 2 = "B" gives {1: "A", 2: "B"}.
                // Texts with no cell for the region are left out.
                for (int i = 0; i < listRegion.Count; i++)
                {
                    var dic = new Dictionary<int, string>();
                    if (texts != null)
                    {
                        foreach (var text in texts)
                        {
                            //for each one language text
                            var sourText = (text.Texts.FirstOrDefault(x => x.RegionId == listRegion[i].ID));
                            if (sourText != null)
                                dic.Add(text.Id, sourText.Text);
                        }
                    }
                    languageRegionTextMaps.Add(listRegion[i], dic);
                }
            }
            else
            {
                //retrieve the original text's information for undo text Cut/Copy
                foreach (var text in mArgs.Service.GetLanguageTexts())
                {
                    // Ids that match no text are ignored, so the list may be shorter than Ids.
                    if (mArgs.Ids.Contains(text.Id))
                    {
                        languageTexts.Add(text);
                    }
                }
            }

            //Based on the copy or cut content to save into the relative file
            if (ProjectPaths.TempDirectoryName != null)
            {
                // With counter value 3, the file is "3Language.dat" in the temp directory.
                // FileMode.Create creates or truncates the file, and the stream is closed at once,
                // only to obtain the full path.
                using (FileStream FS = File.Open(ProjectPaths.TempDirectoryName + @"\" + _tempFileId + "Language.dat", FileMode.Create, FileAccess.ReadWrite))
                {
                    _mFileName = FS.Name;
                }

                if (mArgs.IsRegion)
                {
                    if (languageRegionTextMaps != null)
                    {
                        UndoRedoHelper.Serialize(languageRegionTextMaps, _mFileName);
                    }
                }
                else
                {
                    UndoRedoHelper.Serialize(languageTexts, _mFileName);
                }
            }
        }

        protected override void ConcreteRedo()
        {
            mArgs.LanguageViewModel.IsUndoRedo = true;

            // Lets the view model apply its pending text box lost-focus update before the model is
            // changed underneath it.
            if (mArgs.LanguageViewModel != null)
                mArgs.LanguageViewModel.UpdateTextBoxLostFocus();

            // Redo repeats the original action: a paste re-adds from the snapshot, a cut deletes
            // again, and an edit applies NewValue.
            switch (mArgs.Action)
            {
                case UndoableAction.Paste:
                    if (mArgs.IsRegion)
                    {
                        AddLanguages();
                    }
                    else
                    {
                        AddText();
                    }
                    break;
                case UndoableAction.Cut:
                    Delete();
                    break;
                case UndoableAction.Edit:
                    SetProperty(mArgs.NewValue);
                    break;
            }

            mArgs.LanguageViewModel.IsUndoRedo = false;
        }

        protected override void ConcreteUndo()
        {
            mArgs.LanguageViewModel.IsUndoRedo = true;

            if (mArgs.LanguageViewModel != null)
                mArgs.LanguageViewModel.UpdateTextBoxLostFocus();

            // Undo reverses the action: a paste is removed (after Delete snapshots it), a cut is
            // restored from its snapshot, and an edit applies OldValue.
            switch (mArgs.Action)
            {
                case UndoableAction.Paste:
                    Delete();
                    break;
                case UndoableAction.Cut:
                    if (mArgs.IsRegion)
                    {
                        AddLanguages();
                    }
                    else
                    {
                        AddText();
                    }
                    break;
                case UndoableAction.Edit:
                    SetProperty(mArgs.OldValue);
                    break;
            }

            mArgs.LanguageViewModel.IsUndoRedo = false;
        }

        /// <summary>
        /// To add language table column.
        /// </summary>
        private void AddLanguages()
        {
            // Re-adds each saved region, makes sure rows exist, and then writes the saved text
            // into each cell by matching text Id and region ID.
            if (File.Exists(_mFileName))
            {
                var languageRegionTextMaps = UndoRedoHelper.Deserialize(_mFileName) as Dictionary<ILanguageRegion, Dictionary<int, string>>;

                if (mArgs.IsRegion && languageRegionTextMaps != null)
                {
                    foreach (var region in languageRegionTextMaps)
                    {
                        mArgs.Service.AddLanguageRegion(region.Key);
                    }
                    // Runs before the cells are filled, so an empty table gets rows to hold the
                    // restored text.
                    UpdateLanguageText(languageRegionTextMaps);
                    foreach (var lang in languageRegionTextMaps)
                    {
                        // Texts are fetched again for each region, after all regions have been
                        // added, so the cells created for the new regions can be found.
                        var languageTexts = mArgs.Service.GetLanguageTexts().ToList();
                        foreach (KeyValuePair<int, string> texts in lang.Value)
                        {
                            foreach (var text in languageTexts)
                            {
                                if (text.Id == texts.Key)
                                {
                                    var sourText = (text.Texts.FirstOrDefault(x => x.RegionId == lang.Key.ID));
                                    if (sourText != null)
                                        sourText.Text = texts.Value;
                                }
                            }
                        }
                    }
                }
                //If paste is the original action, delete the file after redo
                if (mArgs.Action == UndoableAction.Paste)
                {
                    // Only a paste drops its file after a redo, because the next undo of the paste
                    // takes a fresh snapshot. A cut keeps its file so it can be undone again.
                    File.Delete(_mFileName);
                    _tempFileId--;
                }

                try
                {
                    // This is necessary to allow newly added languages to be displayed through Undo.
                    mArgs.LanguageViewModel.RefreshGrid();
                }
                catch (Exception ex)
                {
                    string mes = ex.Message;
                }
            }
        }

        /// <summary>
        /// To add language table row.
        /// </summary>
        private void AddText()
        {
            if (File.Exists(_mFileName))
            {
                var languageTexts = UndoRedoHelper.Deserialize(_mFileName) as List<ILanguageText>;

                if (!mArgs.IsRegion && languageTexts != null)
                {
                    foreach (var text in languageTexts)
                    {
                        // Re-creates the row with its saved Id. The returned id then locates the
                        // row in the view model's LanguageTexts.
                        var id = mArgs.Service.AddLanguageText(string.Empty, text.Id);
                        foreach (var table in mArgs.Service.GetLanguageRegions())
                        {
                            var sourText = (text.Texts.FirstOrDefault(x => x.RegionId == table.ID));
                            if (sourText != null)
                            {
                                var languageText = mArgs.LanguageViewModel.LanguageTexts.FirstOrDefault(x => x.Id == id);
                                if (languageText != null)
                                {
                                    var prop = languageText.GetType().GetProperty("Item");
                                    if (prop != null)
                                    {
                                        // Calls the indexer ("Item") with the region ID as its
                                        // index, which is the same as languageText[table.ID] =
                                        // text.
                                        prop.SetValue(languageText, sourText.Text, new object[] { table.ID });
                                    }

                                }
                            }
                        }
                    }
                }
                //If paste is the original action, delete the file after redo
                if (mArgs.Action == UndoableAction.Paste)
                {
                    File.Delete(_mFileName);
                    _tempFileId--;
                }
            }
        }

        /// <summary>
        /// To remove language table column or row.
        /// </summary>
        private void Delete()
        {
            // For a paste, the snapshot is taken here, right before removal, so a later redo can
            // re-add exactly what was removed.
            if (mArgs.Action == UndoableAction.Paste)
            {
                SaveTempLocation();
            }

            if (mArgs.IsRegion)
            {
                mArgs.Service.RemoveLanguageRegions(mArgs.Ids);
                try
                {
                    // This is necessary to allow newly added languages to be displayed through Undo.
                    mArgs.LanguageViewModel.RefreshGrid();
                }
                catch (Exception ex)
                {
                    string mes = ex.Message;
                }
            }
            else
            {
                // The service takes long ids, so each int id is widened.
                List<long> longIDs = new List<long>();

                foreach (int id in mArgs.Ids)
                {
                    long rowID = id;
                    longIDs.Add(rowID);
                }

                mArgs.Service.RemoveLanguageTexts(longIDs);
            }
        }

        /// <summary>
        /// Receives OldValue on undo and NewValue on redo. It handles three cases: a named string
        /// property on a region, the default region selection, or one text cell.
        /// </summary>
        private void SetProperty(object oldValue)
        {
            if (mArgs.IsRegion)
            {
                if (mArgs.RegionProperties)
                {
                    var regions = mArgs.Service.GetLanguageRegionsById(new List<int>() { mArgs.RegionID });
                    if (regions != null)
                    {
                        // Only the first returned region is changed, and the property is looked up
                        // by the name stored in the args.
                        var prop = regions[0].GetType().GetProperty(mArgs.PropertyName);
                        if (prop != null)
                        {
                            prop.SetValue(regions[0], oldValue as string);
                        }
                        mArgs.LanguageViewModel.RefreshGrid();
                    }
                }
                else
                {
                    mArgs.LanguageViewModel.SelectedDefaultRegion = oldValue as ILanguageRegion;
                }
            }
            else
            {
                var languageText = mArgs.Service.GetLanguageText(mArgs.TextID);
                if (languageText != null)
                {
                    var prop = languageText.GetType().GetProperty("Item");
                    // Sets the cell through the indexer with the region ID, then selects that cell
                    // in the view.
                    if (prop != null) prop.SetValue(languageText, oldValue as string, new object[] { mArgs.RegionID });
                    mArgs.LanguageViewModel.SelectLanguageTextAndRow(mArgs.TextID, mArgs.RegionID);
                }
            }
        }

        private void UpdateLanguageText(Dictionary<ILanguageRegion, Dictionary<int, string>> languageTextMaps)
        {
            // Acts only when the table has no texts and the map is not empty. It adds as many
            // blank rows as the first region has saved cells; for example, 3 saved cells give 3
            // rows added with id 0.
            if (mArgs.Service.GetLanguageTexts().Count() == 0 && languageTextMaps.Count > 0)
            {
                for (int i = 0; i < languageTextMaps.ElementAt(0).Value.Values.Count; i++)
                {
                    mArgs.Service.AddLanguageText(string.Empty, 0);
                }
            }
        }
    }
}
