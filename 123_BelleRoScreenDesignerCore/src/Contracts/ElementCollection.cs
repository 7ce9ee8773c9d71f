using System.Collections.ObjectModel;

namespace BelleRo.ScreenDesigner.Core.Contracts
{
    /// <summary>
    /// The children of a container in z-order, the first at the bottom.
    /// </summary>
    public class ElementCollection : ObservableCollection<IElement>
    {
        public ElementCollection(IContainerElement owner)
        {
            Owner = owner;
        }

        public IContainerElement Owner { get; }
    }
}
