/*
 * Represents one selectable recipe row with change notification on selection, and a static counter
 * caps how many rows can be selected at once.
 */
using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Modules.Recipes.ViewModels
{
   public class RecipePopupInfo : BindableBase
    {

        #region Fields

        private bool _isSelected;
        private string _recipeName;
        /// <summary>
        /// Shared by every instance and counts rows currently selected;
        /// SelectRecipesDialogViewModel resets it to 0 before building its list.
        /// </summary>
        public static int count;

        #endregion Fields

        #region Properties

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected != value)
                {
                    if (value)
                    {
                        // Selection is refused once 30 rows are selected: the field stays false
                        // and no change is raised. Deselecting always succeeds and decrements the
                        // count.
                        if (count < 30)
                        {
                            _isSelected = value;
                            count++;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        _isSelected = value; 
                        count--;
                    }
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// The setter raises no change notification.
        /// </summary>
        public string RecipeName
        {
            get { return _recipeName; }
            set
            {
                _recipeName = value;
            }
        }

        #endregion Properties
    }
}
