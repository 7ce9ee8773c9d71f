#region Global Usings

global using System;
global using Bellero.Core.Controls;
global using Bellero.Modules.Converters.Views;
global using Bellero.UI.Shared.Common;
global using Domain.Core.ConverterManagement;

#endregion
// Bellero.Modules.Converters.Global.cs
