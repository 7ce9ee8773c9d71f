using System;
using Bellero.Core;

namespace Bellero.Modules.SystemArchitecture.ViewModels
{
	/// <summary>
	/// Base for every item placed on the diagram. Position, name and port type drive layout and
	/// line routing.
	/// </summary>
	public class SavItem : BindableBase
	{
		#region Fields 
		private String _displayName;
		private Double _xPosition;
		private Double _yPosition;
		#endregion

		#region Properties

		/// <summary>
		/// Type of control
		/// </summary>
		public DeviceType Type { get; set; }

		/// <summary>
		/// Display Name of control
		/// </summary>
		public String DisplayName
		{
			get { return _displayName; }
			set { SetProperty(ref _displayName, value, nameof(DisplayName)); }
		}

		/// <summary>
		/// X position of control
		/// </summary>
		public Double XPosition
		{
			get { return _xPosition; }
			set { SetProperty(ref _xPosition, value, nameof(XPosition)); }
		}

		/// <summary>
		/// Y position of control
		/// </summary>
		public Double YPosition
		{
			get { return _yPosition; }
			set { SetProperty(ref _yPosition, value, nameof(YPosition)); }
		}

		/// <summary>
		/// Id of control
		/// </summary>
		public Int64 Id { get; internal set; }

		/// <summary>
		/// Connection port type
		/// </summary>
		public ConnectionPortType PortType { get; set; }
		#endregion
	}
}
