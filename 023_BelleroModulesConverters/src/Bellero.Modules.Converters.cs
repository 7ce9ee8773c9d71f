#region Global Usings

global using System;
global using Bellero.Core.Controls;
global using Bellero.Core.DependencyInjection;
global using Bellero.Modules.Converters.Views;
global using Bellero.UI.Shared.Common;
global using Domain.Core.ConverterManagement;
global using Domain.Core.ConverterManagement.ValueConverters;
global using Domain.Core.Expressions;
global using EventManager = Bellero.Shared.Services.EventManager;

#endregion
// Bellero.Modules.Converters.Global.cs
