/*
 * Project identity and timestamps: a Guid, name, creation and modification times in local and UTC,
 * and created and modified versions. InitializeData loads from a dictionary and Save returns one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bellero.DomainLayer.Interface.Models
{
    public interface IProjectModel : INotifyPropertyChanged
    {
        #region Properties
        IDateAndTime CreatedDateTime { get; }

        Guid Guid { get; }

        IDateAndTime ModifiedDateTime { get; }

        string Name { get; set; }

        Version VersionCreated { get; set; }

        Version VersionModified { get; set; }
        #endregion

        #region Public Functions
        void InitializeData(IDictionary<string, object> data);

        IDictionary<string, object> Save();
        #endregion
    }
}
