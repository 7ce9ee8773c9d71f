using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.Logging;
using Bellero.SharedInterfaces;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;
using Bellero.Utilities.Interfaces;
using Bellero.DomainLayer.Interface;
using System.Collections;


namespace Bellero.DomainLayer.Models.ScreenDesign
{
    internal sealed partial class MasterScreen : Screen, IMasterScreen
    {
        #region Public Properties
        /// <summary>
        /// Provides the list of containers that can accept children
        /// from the PBF
        /// </summary>
        /// <returns>List of containers</returns>
        public IList<IPropertyObject> GetContainersThatAcceptChildren()
        {
            IList<IPropertyObject> containerList = new List<IPropertyObject>();

            // Without this function in the script the list stays empty, never null, so callers can
            // iterate without checks.
            if (Script.ContainsKey("GetContainersThatAcceptChildren"))
            {
                // get collection of 'container key' in a list from PBF 
                dynamic result = Script.Invoke("GetContainersThatAcceptChildren", new object[] { this });
                // A null script result is treated like an empty collection; ToList and ToValue are
                // resolved at run time, so a result lacking them throws RuntimeBinderException.
                var theList = result == null ? null : result.ToList();
                if (theList != null && theList.Count > 0)
                {
                    foreach (var item in theList)
                    {
                        // Entries that are not IPropertyObject are skipped rather than failing the
                        // whole call.
                        IPropertyObject container = item.ToValue() as IPropertyObject;
                        if (container != null)
                        {
                            containerList.Add(container);
                        }
                    }
                }
            }
            return containerList;
        }
        /// <summary>
        /// Provides the canvas path whose positioning needs to be changed
        /// while switching  header and footer
        /// </summary>
        /// <param name="propertyName">Property changed</param>
        /// <returns>List of property's index</returns>
        public IList<int> GetHeaderOrFooterCanvasPath(string propertyName)
        {
            IList<int> canvasPath = new List<int>();
            // Stays null for any property other than EnableHeader or EnableFooter, or when the
            // script lacks the matching function, so the method then returns an empty path.
            dynamic list = null;
            //if property is Enable Header
            //get header's canvas path
            if ("EnableHeader" == propertyName)
            {
                if (Script.ContainsKey("GetHeaderCanvasPath"))
                {
                    dynamic result = Script.Invoke("GetHeaderCanvasPath", new object[] { this });
                    list = result == null ? null : result.ToList();
                }
            }
                //else if property is Enable Footer
                //get footer's canvas path
            else if ("EnableFooter" == propertyName)
            {
                if (Script.ContainsKey("GetFooterCanvasPath"))
                {
                    dynamic result = Script.Invoke("GetFooterCanvasPath", new object[] { this });
                    list = result == null ? null : result.ToList();
                }
            }

            //iterate through each root element of dynamic list
            //typecast to integer and add to canvasPath
            if (list != null)
            {
                foreach (var item in list)
                {    
                        // The cast unboxes, so the script must yield an int here; any other
                        // numeric type throws InvalidCastException rather than converting.
                        int index = (int)item.ToValue();
                        // -1 entries are dropped, so a path from the script like [0, -1, 2] yields
                        // [0, 2].
                        if (index != -1)
                        {
                            canvasPath.Add(index);
                        }
                }
            }
            return canvasPath;
        }
        #endregion Public Properties
    }
}
