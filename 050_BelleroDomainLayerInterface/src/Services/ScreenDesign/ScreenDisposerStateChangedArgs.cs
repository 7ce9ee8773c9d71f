/*
 * Event args with three public writable fields and no constructor, so values are set by assignment
 * after creation.
 */
using System;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;

namespace Bellero.DomainLayer.Interface.Services.ScreenDesign
{
    public class ScreenDisposerStateChangedArgs : EventArgs
    {
        #region Fields

        public int Id;

        public string Name;

        public ScreenDesignItemType Type;

        #endregion // Fields

    }
}
