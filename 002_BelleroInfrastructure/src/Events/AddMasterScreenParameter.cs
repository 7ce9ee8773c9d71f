/*
 * Plain settable property bag for adding a master screen. Nothing is validated, so unset members
 * stay null, false or zero, and ScreenId defaults to 0.
 */
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using System.Collections.Generic;

namespace Bellero.Infrastructure.Events
{
    public class AddMasterScreenParameter
    {
        public IDictionary<string, object> Data { get; set; }

        public bool ListUpdateOnly { get; set; }

        public IScreenFolderModel ParentFolder { get; set; }

        public string RootFolder { get; set; }

        public int ScreenId { get; set; }

        public string Type { get; set; }
    }
}
