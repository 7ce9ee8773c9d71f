/*
 * Backs a slide-frame change action. Besides the screen-object selection inherited from its base
 * class, it offers every SlideFrameOperations value and stores the chosen one on the token.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.Modules.ScreenDesign.ViewModels.TOA
{
	public class SlideFrameChangeOperatorBlockViewModel : ScreenObjectSelectActionBlockViewModel
	{
		public SlideFrameChangeOperatorBlockViewModel(AbstractToken token) : base(token)
		{
			// Empty
		}

		public IEnumerable Operations
		{
			get { return Enum.GetValues(typeof (SlideFrameOperations)); }
		}

		public SlideFrameOperations SelectedOperation
		{
			get { return Model.SelectedOperation; }
			set { Model.SelectedOperation = value; }
		}

		private SlideFrameChangeOperatorToken Model
		{
			get { return GetModel<SlideFrameChangeOperatorToken>(); }
		}

		protected override void OnTokenPropertyChangedInternal(object sender, PropertyChangedEventArgs e)
		{
			// When the token reports a new selected object name, ObjectNames is re-raised so the
			// view's object list follows. Other token property changes are ignored here.
			if (e.PropertyName == nameof(this.SelectedObjectName))
			{
				OnPropertyChanged(() => this.ObjectNames);
			}
		}
	}
}
