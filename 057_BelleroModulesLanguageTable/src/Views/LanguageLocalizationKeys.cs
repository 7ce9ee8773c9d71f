/*
 * Resource keys for the language table's labels, menu actions, delete messages, column headers and
 * property inspector captions. Each property returns a fixed key string that the localization
 * layer resolves to display text, so a key here must match its resource entry exactly.
 */
namespace Bellero.Modules.LanguageTable.Views;

public static class LanguageLocalizationKeys
{
	// Root Explorer Icon Menu Labels
	public static string AddTable => "BTN_ADDTABLE_LABEL";
	public static string AddText => "BTN_ADDTEXT_LABEL";
	public static string Import => "BTN_IMPORT_LABEL";
	public static string Export => "BTN_EXPORT_LABEL";

	// Table Explorer Context menu actions
	public static string DeleteTable => "RDO_DELETE_TABLE_LABEL";

	public static string DeleteSelectedTable => "MSG_SELECT_REMOVECOLUMN_TITLE";

	// Text Explorer Context menu actions
	public static string LanguageText => "LANGUAGETEXT_TITLE";

	public static string DeleteTextExtendedMessage => "TBL_LANGUAGE_TEXT_DELETE_EXTENDED_MSG";

	public static string DeleteTextMessage => "TBL_LANGUAGE_TEXT_DELETE_MSG";

	public static string DeleteText => "RDO_DELETE_TEXT_LABEL";

	/// <summary>
	/// Caption key for the table chosen in the binding selector.
	/// </summary>
	public static string SelectLanguageTable => "TBL_BINDING_LANGUAGE_SELECTED_LANGUAGE";

	public static string Id => "DTG_COLUMNHEADER_TEXT_ID";

	public static string Text => "DTG_COLUMNHEADER_TEXT";

	public static string AddUpdateExpanderText => "EXPD_BINDING_LABEL_LANGUAGE_ADD";

	public static string TextId => "TBL_PROPERTYINSPECTOR_LABEL_TEXT_ID";

	public static string TextLabel => "TBL_PROPERTYINSPECTOR_LABEL_TEXT";

	public static string AddUpdateButtonText => "BTN_LABEL_ADD_UPDATE";
}
