using System;
using System.Collections.Generic;
using System.Globalization;

namespace Bellero.DomainLayer.Services.ScreenDesign
{
    /// <summary>
    /// This class reads the meta data information, which is provided in script file - "object attribute information"
    /// </summary>
    internal class DesignTimePropertyMetadata
    {
        /// <summary>
        /// Constructor
        /// Read the respective meta data information
        /// </summary>
        /// <param name="luaObect">Script table which needs to be checked</param>
        public DesignTimePropertyMetadata(IDictionary<string, object> luaObect)
        {
            object isBindingSourceValue;
            object isBindingTargetValue;
            object hiddenValue;
            object isOperationTarget;
            // Every flag defaults to false when its key is absent from the table.
            this.IsOperationTarget = this.IsBindingTarget = this.IsBindingSource = this.Hidden = false;
            if (luaObect.TryGetValue("IsBindingSource", out isBindingSourceValue))
            {
                // Convert.ToBoolean accepts bool values, numbers (nonzero counts as true) and the
                // strings "True" or "False". Any other string throws a FormatException.
                this.IsBindingSource = Convert.ToBoolean(isBindingSourceValue, CultureInfo.InvariantCulture);
            }

            if (luaObect.TryGetValue("IsBindingTarget", out isBindingTargetValue))
            {
                this.IsBindingTarget = Convert.ToBoolean(isBindingTargetValue, CultureInfo.InvariantCulture);
            }

            if (luaObect.TryGetValue("Hidden", out hiddenValue))
            {
                this.Hidden = Convert.ToBoolean(hiddenValue, CultureInfo.InvariantCulture);
            }

            if (luaObect.TryGetValue("IsOperationTarget", out isOperationTarget))
            {
                this.IsOperationTarget = Convert.ToBoolean(isOperationTarget, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets a value indicating whether is hidden
        /// Hidden, true - property will not be visible in output else true
        /// </summary>
        public bool Hidden { get; set; }

        /// <summary>
        /// Gets a value indicating whether is binding Source
        /// BindingSource, true - property coud be used as a destination (source instance)
        /// When propery has source information only then only source is shown in Property tab
        /// </summary>
        public bool IsBindingSource { get; set; }

        /// <summary>
        /// Gets a value indicating whether is binding target
        /// BindingTarget, true - Property could be used a target (property instance)
        /// When propery has target information, it is rendered as <see cref="Combox"></see> in Property tab
        /// </summary>
        public bool IsBindingTarget { get; set; }

        /// <summary>
        /// Gets a value indicating whether is operation target
        /// IsOperationTarget - property will be marked as target and its node will be available under 'Operations' in mapping tool.
        /// Which will allows user to select any content's for operation
        /// </summary>
        public bool IsOperationTarget { get; set; }
    }
}
