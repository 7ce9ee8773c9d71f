using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.SharedInterfaces.Interfaces;

namespace Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens
{
    /// <summary>
    /// A base class which represents gesture trigger token
    /// </summary>
    public abstract class GestureTriggerTokenBase : AbstractTriggerToken
    {
        /// <summary>
        /// Maps the stored "EventType" text to a gesture and back. Saving looks up the first key
        /// for the selected value, so each gesture must appear only once here or it would save
        /// under an arbitrary name.
        /// </summary>
        private static readonly IDictionary<string, GestureTypes> _gestureTypeMap =
            new Dictionary<string, GestureTypes>
            {
                {"Click", GestureTypes.Click},
                {"Press", GestureTypes.Press},
                {"Release", GestureTypes.Release},
                {"Hold", GestureTypes.Hold},
                {"DoubleClick", GestureTypes.DoubleClick},
                {"RightClick", GestureTypes.RightClick},
                {"RightPress", GestureTypes.RightPress},
                {"RightRelease", GestureTypes.RightRelease},
                {"RightHold", GestureTypes.RightHold},
                {"RightDoubleClick", GestureTypes.RightDoubleClick},
                {"MouseEnter", GestureTypes.MouseEnter},
                {"MouseLeave", GestureTypes.MouseLeave},
            };

        private int delayTime;

        private bool enableDelay;

        private GestureTypes gestureType;

        private int holdTime;

        #region . constructors .

        /// <summary>
        /// Initializes a new instance of the <see cref="GestureTriggerTokenBase"/> class.
        /// </summary>
        /// <param name="parentNode">
        /// A parent node
        /// </param>
        /// <param name="data">
        /// A data as a key-value pair
        /// </param>
        public GestureTriggerTokenBase(TokenNode parentNode, IDictionary<string, object> data)
            : base(parentNode, data)
        {
            // Only a placeholder; every TryGetValue below overwrites it.
            object value = string.Empty;

            if (data.TryGetValue("EventType", out value))
            {
                // A present key with a null value is treated as an empty name, so GetGestureType
                // picks the subclass default instead of receiving null.
                var gestureName = value != null ? value.ToString() : null;
                if (gestureName == null)
                {
                    gestureName = string.Empty;
                }

                // GetGestureType is abstract and runs here, inside the base constructor, before
                // any subclass constructor body has run; overrides must not depend on subclass
                // fields.
                this.SelectedGesture = this.GetGestureType(gestureName);
            }

            if (data.TryGetValue("HoldTime", out value))
            {
                int parsedHoldTime = 0;
                // A missing or non-numeric HoldTime leaves it at 0 with no error.
                if (int.TryParse(value != null ? value.ToString() : null, out parsedHoldTime))
                {
                    this.HoldTime = parsedHoldTime;
                }
            }

            // Only a "DelayTime" key that parses switches the delay on. Saved data carries the key
            // only when the delay is enabled, so a load restores that state.
            if (data.TryGetValue("DelayTime", out value))
            {
                int tempDelayTime = 0;
                if (int.TryParse(value != null ? value.ToString() : null, out tempDelayTime))
                {
                    this.EnableDelay = true;
                    this.DelayTime = tempDelayTime;
                }
            }
            else
            {
                // With no key at all the delay stays off but starts at 10, so turning it on later
                // passes the minimum of 1. An unparsable value leaves it at 0 instead.
                this.DelayTime = 10;
            }
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets the gesture type map.
        /// </summary>
        protected IDictionary<string, GestureTypes> GestureTypeMap { get; } = _gestureTypeMap;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the delay time.
        /// </summary>
        public int DelayTime
        {
            get
            {
                return this.delayTime;
            }

            set
            {
                this.SetProperty(ref this.delayTime, value, "DelayTime");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether enable delay.
        /// </summary>
        public bool EnableDelay
        {
            get
            {
                return this.enableDelay;
            }

            set
            {
                this.SetProperty(ref this.enableDelay, value, "EnableDelay");
            }
        }

        /// <summary>
        /// Gets the gestures.
        /// </summary>
        public System.Collections.IEnumerable Gestures
        {
            get
            {
                return Enum.GetValues(typeof(GestureTypes));
            }
        }

        /// <summary>
        /// Gets or sets the hold time.
        /// </summary>
        public int HoldTime
        {
            get
            {
                return this.holdTime;
            }

            set
            {
                this.SetProperty(ref this.holdTime, value, "HoldTime");
            }
        }

        /// <summary>
        /// Gets a value whether validation check is required or not. True is required.
        /// </summary>
        public override bool IsLocalOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the name of the gesture token.
        /// </summary>
        public override string Name
        {
            get
            {
                return "Gesture";
            }
        }

        /// <summary>
        /// Gets or sets the selected gesture type.
        /// </summary>
        public GestureTypes SelectedGesture
        {
            get
            {
                return this.gestureType;
            }

            set
            {
                this.SetProperty(ref this.gestureType, value, "SelectedGesture");
            }
        }
        #endregion

        /// <summary>
        /// Create a default instance of GestureTriggerToken.
        /// </summary>
        /// <param name="parentNode">A parent node.</param>
        /// <param name="type">The type of GestureTriggerToken.</param>
        /// <returns>An instance of a default GestureTriggerToken.</returns>
        public static GestureTriggerTokenBase CreateDefault(TokenNode parentNode, TokenTypes type)
        {
            // Builds the same key-value shape the constructor reads, so a default token goes
            // through the normal load path.
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { "Event", "Gesture" },
                { "Source", string.Empty },
            };

            switch (type)
            {
                case TokenTypes.RightGestureTrigger:
                    data.Add("EventType", "RightClick");
                    // Right and left defaults both get a 1000 hold time; the hover default gets
                    // none, so its HoldTime stays 0.
                    data.Add("HoldTime", 1000);
                    return new RightGestureTriggerToken(parentNode, data);
                case TokenTypes.HoverGestureTrigger:
                    data.Add("EventType", "MouseEnter");
                    return new HoverGestureTriggerToken(parentNode, data);
                default:
                    data.Add("EventType", "Click");
                    data.Add("HoldTime", 1000);
                    return new GestureTriggerToken(parentNode, data);
            }
        }
        /// <summary>
        /// Each subclass returns its own concrete type so that a clone keeps the gesture family of
        /// its source.
        /// </summary>
        protected abstract GestureTriggerTokenBase CreateCloneInstance();
        #region Protected Methods

        /// <summary>
        /// Get a gesture enum type using a gesture string.
        /// </summary>
        /// <param name="gestureName">
        /// A gesture string
        /// </param>
        /// <returns>
        /// The <see cref="GestureTypes"/> type.
        /// </returns>
        protected abstract GestureTypes GetGestureType(string gestureName);
        #endregion

        #region Protected Methods
        /// <summary>
        /// Clone the current token.
        /// </summary>
        /// <returns>
        /// Return new instance
        /// </returns>
        protected override IToken CloneInternal()
        {
            // Values are copied after construction, so a clone takes the source's current state
            // even where the rebuilt dictionary differs.
            var token = CreateCloneInstance();
            token.SelectedGesture = this.SelectedGesture;
            token.HoldTime = this.HoldTime;
            token.DelayTime = this.DelayTime;
            token.EnableDelay = this.EnableDelay;

            return token;
        }
        #endregion
    }
}
