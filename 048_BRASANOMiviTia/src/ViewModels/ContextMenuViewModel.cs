using System;
using System.Collections.Generic;
using System.Windows.Input;
using Bellero.SharedInterfaces.Interfaces;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Mvvm;

namespace BRASANO.MiviTia.ViewModels
{
    /// <summary>
    /// One item of the editor's context menu, made from a context model of the context menu service. The screen
    /// sets its header, visibility, replacing command name and parameters before the menu opens; choosing it
    /// calls <see cref="Callback"/> with { command name, replacing command name, parameters, display key }.
    /// </summary>
    public class ContextMenuViewModel : BindableBase
    {
        private readonly IContextModel model;
        private string header;
        private bool isVisible;
        private string replacedCommandName = string.Empty;

        public ContextMenuViewModel(IContextModel model)
        {
            this.model = model ?? throw new ArgumentNullException(nameof(model));
            this.header = model.CommandName;
            this.isVisible = model.IsVisible;
            this.Command = new DelegateCommand(this.Execute, () => this.IsEnabled);
        }

        public string CommandName => this.model.CommandName;

        public string DisplayKey => this.model.DisplayKey;

        public bool IsEnabled => this.model.IsEnabled;

        public string Header
        {
            get => this.header;
            set => this.SetProperty(ref this.header, value);
        }

        public bool IsVisible
        {
            get => this.isVisible;
            set => this.SetProperty(ref this.isVisible, value);
        }

        /// <summary>The command run in place of <see cref="CommandName"/>, or empty.</summary>
        public string ReplacedCommandName
        {
            get => this.replacedCommandName;
            set => this.SetProperty(ref this.replacedCommandName, value);
        }

        public IDictionary<string, object> Parameters { get; set; }

        public Action<object[]> Callback { get; set; }

        public ICommand Command { get; }

        private void Execute()
        {
            this.Callback?.Invoke(new object[] { this.CommandName, this.ReplacedCommandName, this.Parameters, this.DisplayKey });
        }
    }
}
