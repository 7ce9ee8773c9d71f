/*
 * Declares the callback used to pass a newly added LinkEditorControler to listeners.
 */
namespace TortaTor
{
    public delegate void EditorAddedEventHandler(LinkEditorControler TheEditor);
}
