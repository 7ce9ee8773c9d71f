using System;
using System.IO;
using Bellero.Core.ApplicationServices;
using Bellero.Modules.ScreenDesign.ViewModels;
using Domain.Core.Common;
using Xunit;

namespace Bellero.Tests.ScreenDesign
{
    /// <summary>
    /// The tool chest's favourites (FavoriteTypeSetting, as the tool chest reads it from the user settings): a tool the
    /// user marks is kept in the settings file and is a favourite again when the designer starts anew.
    /// </summary>
    public class FavoriteToolsTests : IDisposable
    {
        private readonly string _settingsFile = Path.Combine(Path.GetTempPath(), "favorite-tools-" + Guid.NewGuid() + ".xml");

        public void Dispose() => File.Delete(_settingsFile);

        [Fact]
        public void MarkedToolIsFavoriteAfterRestart()
        {
            var lamp = TypeKey.Create(ObjectType.GraphicObject, "Lamp");
            var ifBlock = TypeKey.Create(ObjectType.Block, "If");
            var settings = new AppSettings(_settingsFile).GetValue<FavoriteTypeSetting>(FavoriteTypeSetting.Key);
            settings.Add(lamp);
            settings.Add(lamp);
            settings.Add(ifBlock);

            var reopened = new AppSettings(_settingsFile).GetValue<FavoriteTypeSetting>(FavoriteTypeSetting.Key);

            Assert.True(reopened.HasFavorite(lamp));
            Assert.True(reopened.HasFavorite(ifBlock));
            Assert.False(reopened.HasFavorite(TypeKey.Create(ObjectType.GraphicObject, "Switch")));
            Assert.Equal(new[] { "Lamp" }, reopened.GraphicObjects);
        }

        /// <summary>
        /// A tool that the settings keep in the full type form ("GraphicObject.Lamp", which HasFavorite reads as well) is no
        /// favourite once the user removes it.
        /// </summary>
        [Fact]
        public void ToolKeptInTheFullTypeFormIsNoFavoriteOnceRemoved()
        {
            var lamp = TypeKey.Create(ObjectType.GraphicObject, "Lamp");
            var settings = new AppSettings(_settingsFile).GetValue<FavoriteTypeSetting>(FavoriteTypeSetting.Key);
            settings.GraphicObjects.Add("GraphicObject.Lamp");

            settings.Remove(lamp);

            Assert.False(settings.HasFavorite(lamp));
        }
    }
}
