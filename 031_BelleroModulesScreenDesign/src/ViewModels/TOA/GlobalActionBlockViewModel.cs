using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Bellero.DomainLayer.Helpers;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;
using Bellero.DomainLayer.Services.ScreenDesign;
using Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers;
using Bellero.DomainLayer.Interface.Models.ScreenDesign;
using Bellero.DomainLayer.Models.ScreenDesign;
using Bellero.ScriptServices.Services;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.CodeAnalysis; 

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    /// <summary>
    /// View Model of Global Action Block object
    /// </summary>
    public sealed class GlobalActionBlockViewModel : AbstractBlockViewModel
    {
        /// <summary>
        /// Metadata cache
        /// </summary>
        private static MetadataReference metadata;
        /// <summary>
        /// Current screen model
        /// </summary>
        private IScreenModel currentScreen;
        /// <summary>
        /// flag
        /// </summary>
        private bool isValid;
        /// <summary>
        /// Parser
        /// </summary>
        private GlobalActionParser parser;   
        /// <summary>
        /// String value of Script editor
        /// </summary> 
        private string strValue;
        /// <summary>
        /// Subject
        /// </summary>
        private Subject<string> subject;

        /// <summary>
        /// Constructor
        /// </summary>
        public GlobalActionBlockViewModel(AbstractToken token) : base(token)
        {
            // The metadata is cached in a static field, so it is fetched at most once for every
            // instance of this block.
            if (metadata == null)
                metadata = ScriptAccessService.Instance.GlobalActionsMetadata;

            // The field is set directly so that loading the script is not sent to the token or the
            // parser as an edit.
            strValue = this.Model.BTScript;
            OnPropertyChanged(() => Value);

            // Throttle waits until 500 ms pass with no new text, then fires once with the last
            // value. For example, edits at 0, 200 and 400 ms lead to one parse at about 900 ms.
            subject = new Subject<string>();
            subject.Throttle(TimeSpan.FromMilliseconds(500))
                   .Subscribe(s =>
                   {
                       // Parses strValue as it is when the timer fires, not the string s that was
                       // pushed. The parser is set only by CurrentScreen, so a pending parse needs
                       // that screen to be set first.
                       isValid = parser.ParseText(strValue);
                       this.OnPropertyChanged(() => IsValid);
                   });
        }

        /// <summary>
        /// Current screen model
        /// </summary>
        public IScreenModel CurrentScreen
        {
            get { return currentScreen; }
            set { SetProperty(ref currentScreen, value);
            // A new parser is built for every screen set here, and the script is checked at once
            // instead of after the pause.
            parser = new GlobalActionParser(this.Model.Service, CurrentScreen);
            // Parse at once so that IsValid is right as soon as a screen is attached.
            isValid = parser.ParseText(strValue);
            this.OnPropertyChanged(() => IsValid); }
        }

        /// <summary>
        /// It is becomes error if there is even one error of a script
        /// </summary>
        public override bool IsValid
        {
            get { return isValid; }
        }

        /// <summary>
        /// Script-editor improvement for the purpose of TwoWay binding
        /// </summary>
        public string Value
        {
            get
            {
                return strValue;
            }
            set
            {
                // Edits are ignored until a screen is set, which is also what keeps the throttled
                // parse from running with no parser.
                if (CurrentScreen == null)
                    return;

                // The token write and the delayed check happen only when the text really changed.
                if (SetProperty(ref strValue, value))
                {
                    this.Model.BTScript = strValue;
                    // Each new value restarts the 500 ms wait.
                    subject.OnNext(strValue);
                }
            }
        }
        /// <summary>
        /// Model
        /// </summary>
        private GlobalActionToken Model
        {
            get { return this.GetModel<GlobalActionToken>(); }
        }

        
    }
}
