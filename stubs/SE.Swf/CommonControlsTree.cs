// Stand-in for the system environment's tree-list control library (namespace SE.Swf.CommonControls.Tree):
// the model a tree row is built from. Only the members the designer uses: a model holds its child items.
using System.Collections.ObjectModel;

namespace SE.Swf.CommonControls.Tree
{
    public interface ITreeModel
    {
        ObservableCollection<object> Children { get; }
    }
}
