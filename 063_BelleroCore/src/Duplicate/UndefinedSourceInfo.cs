using Domain.Core.BindingSystem;

namespace Bellero.Core
{
    /// <summary>
    /// A binding of a copied object whose source is not defined yet, and its place in the row's list of them (the list
    /// only grows, so the index stays the place of the item it names).
    /// </summary>
    public class UndefinedSourceInfo
    {
        public UndefinedSourceInfo(BindingSource source, int index)
        {
            Source = source;
            Index = index;
        }

        public BindingSource Source { get; }

        public int Index { get; }
    }
}
