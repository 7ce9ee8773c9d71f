namespace Bellero.DomainLayer.Models.Variable
{
    #region

    using System;
    using System.Collections.Generic;

    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models;
    using Bellero.DomainLayer.Interface.Models.Validations;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.ScriptServices.Interfaces;

    #endregion

    /// <summary>
    /// Data holder for an array variable type: its dimensions, element type and name. Every setter
    /// goes through SetProperty, so the base class decides whether a change notification is raised.
    /// </summary>
    [Serializable]
    internal class VariableArrayType : DataModel, IVariableArrayType
    {
        #region Public Properties

        /// <summary>
        ///     Gets or sets the dimensions.
        /// </summary>
        /// <value>
        ///     The dimensions.
        /// </value>
        public IEnumerable<IDimension> Dimensions
        {
            get
            {
                // The sequence is returned as stored, so a caller that mutates the underlying
                // collection changes this type without a change notification.
                return this.dimensions;
            }

            set
            {
                this.SetProperty(ref this.dimensions, value);
            }
        }

        /// <summary>
        ///     Gets or sets the type of the element.
        /// </summary>
        /// <value>
        ///     The type of the element.
        /// </value>
        public VariableTypes ElementType
        {
            get
            {
                return this.elementType;
            }

            set
            {
                this.SetProperty(ref this.elementType, value);
            }
        }

        /// <summary>
        ///     Gets or sets the name.
        /// </summary>
        /// <value>
        ///     The name.
        /// </value>
        public override string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.SetProperty(ref this.name, value);
            }
        }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="VariableArrayType" /> class.
        /// </summary>
        /// <param name="publisher">
        ///     The publisher.
        /// </param>
        /// <param name="scriptService">
        ///     The script service.
        /// </param>
        // ReSharper disable once MemberTypeMembersFormatting
        public VariableArrayType(IScriptAccessService scriptService, IEventPublisher publisher)
            : base(scriptService, publisher)
        {
        }

        #endregion

        // ReSharper disable MemberTypeMembersFormatting

        #region Methods

        /// <summary>
        /// Creates the feedback item.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="errorIdentifier">The error identifier.</param>
        /// <returns></returns>
        /// <exception cref="System.NotSupportedException">Always thrown.</exception>
        protected override IFeedbackItem CreateFeedbackItem(string propertyName, ErrorIdentifier errorIdentifier)
        {
            // This type produces no validation feedback of its own, so any base-class path that
            // asks it for a feedback item fails here instead of returning an item.
            throw new NotSupportedException();
        }

        #endregion

        // ReSharper restore MemberTypeMembersFormatting

        #region Fields

        private IEnumerable<IDimension> dimensions;

        private VariableTypes elementType;

        private string name;

        #endregion
    }
}
