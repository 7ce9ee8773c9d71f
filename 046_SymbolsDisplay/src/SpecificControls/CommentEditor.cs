/*
 * Edits a MultiLanguageString. A list on the right holds its languages and the text box shows the
 * text of the selected one. UpdateUI is the shared rebuild path, called by the property setters,
 * edit cancellation and language removal; it refills the list, selects _InitialLanguage or the
 * first entry and refreshes the text. While it runs, _InternalLanguageChange makes the selection
 * handler ignore the list's own events. Typed text is written back through SetString under the
 * selected language's code, and the action button's context menu adds, copies or removes
 * languages.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace SymbolsDisplay.SpecificControls
{
  using JaldeMex.SymbolSharing;
  using JaldeMex;

  public partial class CommentEditor : UserControl
  {
    #region Members

    private MultiLanguageString _Comment;
    private String _InitialLanguage;
    private Boolean _InternalLanguageChange;
    /// <summary>
    /// Starts true, so the action button is hidden and the empty-comment placeholder entry is not
    /// added until ReadOnly is cleared.
    /// </summary>
    private Boolean _ReadOnly = true;

    #endregion

    #region Constructor

    public CommentEditor()
    {
      InitializeComponent();

      // The designer hides both; the splitter is kept in step with the panel here and in UpdateUI.
      splitter1.Visible = UIActionPanel.Visible;

      UICommentText.OnValueChanged += UICommentText_OnValueChanged;
      UICommentText.OnEditCancelled += UICommentText_OnEditCancelled;
      if (!DesignMode)
      {
        UIAction.Visible = !_ReadOnly;
      }
    }
    #endregion

    #region Properties

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public MultiLanguageString Comment
    {
      get { return _Comment; }
      set
      {
        // There is no equality check, so assigning the same object again still rebuilds the list
        // from its current languages.
        _Comment = value;
        UpdateUI();
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Boolean ReadOnly
    {
      get { return _ReadOnly; }
      set
      {
        if (_ReadOnly != value)
        {
          _ReadOnly = value;
          UIAction.Visible = !_ReadOnly;
          UICommentText.ReadOnly = _ReadOnly;
          // The rebuild is needed because an empty comment gets a placeholder language only while
          // editable.
          UpdateUI();
        }
      }
    }
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public String InitialLanguage
    {
      get { return _InitialLanguage; }
      set
      {
        if (_InitialLanguage != value)
        {
          _InitialLanguage = value;
          UpdateUI();
        }
      }
    }
    #endregion

    #region External methods

    public void UpdateValue()
    {
      UpdateUI();
      // A selection exists only when UpdateUI found a comment, since a null comment leaves the
      // list empty, so _Comment is non-null here.
      if (UILanguageList.SelectedItem != null)
      {
        LanguageListEntry selectedItem = UILanguageList.SelectedItem as LanguageListEntry;
        UICommentText.Text = _Comment.ToString(selectedItem.Culture);
      }
    }

    private void UpdateUI()
    {
      // Suppresses the selection handler while the list is rebuilt, so clearing and reselecting
      // does not overwrite _InitialLanguage; the text box is refreshed once at the end.
      _InternalLanguageChange = true;

      UILanguageList.Items.Clear();
      if (_Comment != null)
      {
        // A language the user selected survives rebuilds through _InitialLanguage; the comment's
        // default language is used only when none is set.
        if (String.IsNullOrEmpty(_InitialLanguage))
        {
          _InitialLanguage = _Comment.DefaultUsedLanguage;
        }

        Int32 count = 0;
        Int32 index = -1;
        // For example, languages en and de with _InitialLanguage de give index 1. With fr, no
        // entry matches, index stays -1 and the first entry is selected.
        foreach (String language in _Comment.Languages)
        {
          var item = new LanguageListEntry(language, false);
          UILanguageList.Items.Add(item);

          if (language == _InitialLanguage)
          {
            index = count;
          }
          count++;
        }

        // count covers only the comment's own languages, so this placeholder leaves it at 0; the
        // panel below is still shown because the control is editable.
        if (!_ReadOnly && (count == 0))
        {
          // If no languages, display the current language.
          var language = new LanguageListEntry(_InitialLanguage);
          UILanguageList.Items.Add(language);
        }


        UIActionPanel.Visible = (count > 0) || !_ReadOnly;
        splitter1.Visible = UIActionPanel.Visible;
        if (index == -1)
        {
          if (UILanguageList.Items.Count > 0)
          {
            UILanguageList.SelectedIndex = 0;
          }
        }
        else
        {
          UILanguageList.SelectedIndex = index;
        }
      }
      var shownItem = UILanguageList.SelectedItem as LanguageListEntry;
      UICommentText.Text = (_Comment != null && shownItem != null) ? _Comment.ToString(shownItem.Culture) : "";
      _InternalLanguageChange = false;
    }

    #endregion

    #region Control events handling

    private void UILanguageList_SelectedIndexChanged(Object sender, EventArgs e)
    {
      if (_InternalLanguageChange)
      {
        return;
      }

      var selectedItem = UILanguageList.SelectedItem as LanguageListEntry;

      if (selectedItem != null)
      {
        UICommentText.Text = _Comment.ToString(selectedItem.Culture);
        // Remembered so the next rebuild reselects this language.
        _InitialLanguage = selectedItem.SSBCode;
      }
      else
      {
        UICommentText.Text = "";
      }
    }

    private void UIAction_Click(Object sender, EventArgs e)
    {
      UILanguageContextMenuStrip.Show(UIAction, 0, 0);
    }

    private void UICommentText_OnEditCancelled(Object sender, EventArgs e)
    {
      // Reloads the text box from the stored comment, dropping the cancelled edit.
      UpdateUI();
    }

    private void UICommentText_OnValueChanged(Object sender, EventArgs e)
    {
      var selectedItem = UILanguageList.SelectedItem as LanguageListEntry;

      // UpdateUI selects an item whenever the list is non-empty.
      if (_Comment == null || selectedItem == null)
      {
        return;
      }
      _Comment.SetString(UICommentText.Text, selectedItem.SSBCode);
    }

    #endregion

    #region UILanguageContextMenuStrip

    private void addLanguageToolStripMenuItem_Click(Object sender, EventArgs e)
    {
      var newLanguagePopup = new AddNewLanguage();
      try
      {
        newLanguagePopup.InvalidateLanguageCodes(_Comment.Languages);
        // The existing languages are handed to the dialog first. On OK, the chosen language is
        // stored with the text "$".
        if (newLanguagePopup.ShowDialog(this) == DialogResult.OK)
        {
          _Comment.SetString("$", newLanguagePopup.SelectedLanguage);
        }
      }
      catch (Exception exception)
      {
        // Any exception in the dialog or the comment update is shown in a message box, and the
        // finally disposes the dialog in every case.
        MessageBox.Show(exception.Message);
      }
      finally
      {
        newLanguagePopup.Dispose();
      }
    }

    private void copyToNewLanguageToolStripMenuItem_Click(Object sender, EventArgs e)
    {
      var newLanguagePopup = new AddNewLanguage();
      try
      {
        newLanguagePopup.InvalidateLanguageCodes(_Comment.Languages);

        if (newLanguagePopup.ShowDialog(this) == DialogResult.OK)
        {
          var selectedItem = UILanguageList.SelectedItem as LanguageListEntry;
          // Takes the selected language's text and stores it under the language picked in the
          // dialog.
          var currentComment = _Comment.ToString(selectedItem.SSBCode, false);
          _Comment.SetString(currentComment, newLanguagePopup.SelectedLanguage);
        }
      }
      catch (Exception exception)
      {
        MessageBox.Show(exception.Message);
      }
      finally
      {
        newLanguagePopup.Dispose();
      }
    }

    private void removeCurrentLanguageToolStripMenuItem_Click(Object sender, EventArgs e)
    {
      var selectedItem = UILanguageList.SelectedItem as LanguageListEntry;
      // The list is rebuilt right after the removal.
      _Comment.RemoveLanguage(selectedItem.SSBCode);
      UpdateUI();
    }
    #endregion

    protected override void Dispose(Boolean disposing)
    {
      if (disposing && (components != null))
      {
        // components is created in InitializeComponent, so a normal Dispose reaches this branch
        // and detaches the text box handlers before disposal.
        UICommentText.OnValueChanged -= UICommentText_OnValueChanged;
        UICommentText.OnEditCancelled -= UICommentText_OnEditCancelled;
        components.Dispose();
      }
      base.Dispose(disposing);
    }
  }
}
