/*
 * Builds this master screen's child tree and properties from the script's "ChildrenDefinition" and
 * "PropertyDefinition" entries, and does nothing for an entry the script lacks.
 */
using System.Collections.Generic;

using System.Dynamic;

using Bellero.SharedInterfaces.Interfaces;

using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign;

namespace Bellero.DomainLayer.Models.ScreenDesign
{
    internal sealed partial class MasterScreen : Screen, IMasterScreen
    {
        public void CreateChildren()
        {
            if (Script.ContainsKey("ChildrenDefinition"))
            {
                dynamic list = Script.Invoke("ChildrenDefinition", null).ToList();
                // A null or empty result leaves the screen without children; otherwise only the
                // first entry is used, as the root container.
                if (list != null && list.Count > 0)
                {
                    var rootContainerDataFromScript = list[0].GetWrappedTable() as IDictionary<string, object>;
                    string rootContainerType = GetRootContainerType(rootContainerDataFromScript);
                    // The model type is read from the root's own script data, so the factory
                    // builds the matching container type.
                    IPropertyObject rootContainer = modelFactory.CreateModelFromData(rootContainerType, rootContainerDataFromScript);
                    rootContainer.Parent = this;
                    PropertyObjects.Add(rootContainer);
                    // These steps run only after the root is given its parent and added, so a pass
                    // starting from this screen can reach it.
                    SetSystemPropertiesForSelfAndDesendents(this);
                    SetRootContainer();
                    SetContainersThatAcceptChildren();
                    return;
                }
            }
        }

        public void CreateProperties()
        {
            if (Script.ContainsKey("PropertyDefinition"))
            {
                IList<IProperty> propByFile = propFactory.GetProperties(new ScriptAccessInformation(Script, "PropertyDefinition"));
                AddProperties(propByFile);
            }
        }
    }
}
