/*
 * Code-behind for the hidden-updates tab that only loads its XAML content.
 */
using System.Windows.Controls;

namespace JaldeMex.SoftwareUpdate {
   public partial class TabHiddenUpdates : UserControl {
      public TabHiddenUpdates() {
         InitializeComponent();
      }
   }
}
