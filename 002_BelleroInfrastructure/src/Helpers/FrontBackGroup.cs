/*
 * Forwards z-order commands from the UI to whichever IFrontBack object was last set active, and
 * reports its Can flags as false while none is set. ObjectZOrder turns a command string into an
 * ObjectOrder value and picks the matching private forwarder; SetActive and CanExecuteChanged both
 * raise a change under the name FrontBack.
 */
using System;

using Bellero.Infrastructure.Defines;
using Bellero.Infrastructure.Interfaces;

using Microsoft.Practices.Prism.Mvvm;

namespace Bellero.Infrastructure.Helpers
{
    public class FrontBackGroup : BindableBase, IFrontBackGroup
    {
        private IFrontBack stack;

        /// <summary>
        /// Each flag is false with no active object, otherwise the active object's own flag.
        /// </summary>
        public bool CanObjectBack => stack != null && stack.CanObjectBack;
        public bool CanObjectFront => stack != null && stack.CanObjectFront;
        public bool CanObjectScreenBottom => stack != null && stack.CanObjectScreenBottom;
        public bool CanObjectScreenTop => stack != null && stack.CanObjectScreenTop;

        /// <summary>
        /// Notifies the system that the command state has changed.
        /// </summary>
        public void CanExecuteChanged()
        {
            OnPropertyChanged("FrontBack");
        }

        private void ObjectBack()
        {
            if (stack != null)
                stack.ObjectBack();
        }

        private void ObjectFront()
        {
            if (stack != null)
                stack.ObjectFront();
        }

        private void ObjectScreenBottom()
        {
            if (stack != null)
                stack.ObjectScreenBottom();
        }

        private void ObjectScreenTop()
        {
            if (stack != null)
                stack.ObjectScreenTop();
        }

        /// <summary>
        /// Executes the command passed from the UI (parameter).
        /// </summary>
        /// <param name="orderType"></param>
        public void ObjectZOrder(string orderType)
        {
            // A null, unknown or differently cased name does nothing; a numeric string parses but
            // reaches a case only if it equals a listed member.
            if (Enum.TryParse(orderType, out ObjectOrder result))
            {
                switch (result)
                {
                    // SendBack and BringFront go to the screen bottom and top methods; MoveForward
                    // and MoveBackward go to the front and back methods.
                    case ObjectOrder.SendBack:
                        ObjectScreenBottom();
                        break;
                    case ObjectOrder.BringFront:
                        ObjectScreenTop();
                        break;
                    case ObjectOrder.MoveForward:
                        ObjectFront();
                        break;
                    case ObjectOrder.MoveBackward:
                        ObjectBack();
                        break;
                }
            }
        }

        /// <summary>
        /// Set appropriate object whose front/back properties are to be updated.
        /// </summary>
        /// <param name="frontBack"></param>
        public void SetActive(IFrontBack frontBack)
        {
            // Passing null clears the active object, turning every Can flag false.
            stack = frontBack;
            OnPropertyChanged("FrontBack");
        }
    }
}
