/*
 * Carries the AvalonDock LayoutDocument passed in at construction as read-only event data.
 */
using System; 
using Bellero.Core;
using Xceed.Wpf.AvalonDock.Layout;

namespace Bellero.Main.Events
{
    public class DocumentInsertedEventArgs : EventArgs
    {
        public DocumentInsertedEventArgs(LayoutDocument layoutDocument)
        {
            this.LayoutDocument = layoutDocument;
        }

        public LayoutDocument LayoutDocument { get; }
    }
}
