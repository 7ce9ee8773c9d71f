/*
 * Adds a web browser operation choice to the screen-object selection action block and keeps the
 * object-name list in step with the token. Operations lists every WebBrowserOperationType value,
 * and SelectedOperation passes straight through to the token.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
    public class WebBrowserOperatorBlockViewModel : ScreenObjectSelectActionBlockViewModel
    {

        public WebBrowserOperatorBlockViewModel(AbstractToken token) : base(token)
        {
        }

        public IEnumerable Operations =>
            System.Enum.GetValues(typeof(WebBrowserOperationType));

        public WebBrowserOperationType SelectedOperation
        {
            get { return Model.SelectedOperation; }
            set { Model.SelectedOperation = value; }
        }

        private WebBrowserOperatorToken Model => GetModel<WebBrowserOperatorToken>();

        protected override void OnTokenPropertyChangedInternal(object sender,PropertyChangedEventArgs e)
        {
            // The literal must match the token's property name. Changes to any other property
            // raise nothing from this override.
            if (e.PropertyName == "SelectedObjectName")
            {
                OnPropertyChanged(() => ObjectNames);
            }
        }
    }
}
