/*
 * Builds a flat editor collection for one variable, holding a struct and its two members. It opens
 * the favourite helper through a Unity container whose only registration is app settings backed by
 * a per-instance temporary XML file. Favourites are marked on one helper; then a new helper runs
 * SetInitialFavorites on new editors, so anything marked must have passed through the settings
 * file. xUnit disposes the class after each test, which deletes that file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Bellero.Core.ApplicationServices;
using Bellero.Core.PropertyInspector;
using Bellero.Modules.PropertyInspector.Helpers;
using Domain.Core.Common;
using Domain.Core.PropertySystem;
using Unity;
using Xunit;

namespace Bellero.Tests.PropertyInspector
{
    /// <summary>
    /// The favourite properties of the property inspector (its FavoriteHelper, resolved as the inspector resolves it):
    /// a favourite the user marks is kept in the user settings and marked again when the inspector is opened anew.
    /// </summary>
    public class FavoritePropertiesTests : IDisposable
    {
        /// <summary>
        /// A new file name for each test instance, so favourites written by one test do not reach
        /// another.
        /// </summary>
        private readonly string _settingsFile = Path.Combine(Path.GetTempPath(), "pi-favorites-" + Guid.NewGuid() + ".xml");
        private readonly PropertyObject _variable = new PropertyObject { Type = ObjectType.Variable, UniqueId = Guid.NewGuid(), Name = "Speed" };

        public void Dispose() => File.Delete(_settingsFile);

        /// <summary>The inspector's editors of the variable: Name, Description and the struct Limits (High, Low).</summary>
        private FlatPropertyEditorItemCollection Editors()
        {
            var objects = new List<PropertyObject> { _variable };
            PropertyEditorItemContext Context(string fullName) => new PropertyEditorItemContext(fullName, fullName, "String", objects);
            var limits = new StructPropertyEditorItem(Context("Limits"));
            limits.Children.Add(new SingleValuePropertyEditorItem(Context("Limits.High")));
            limits.Children.Add(new SingleValuePropertyEditorItem(Context("Limits.Low")));
            var editors = new FlatPropertyEditorItemCollection
            {
                new SingleValuePropertyEditorItem(Context("Name")),
                new SingleValuePropertyEditorItem(Context("Description")),
                limits
            };
            // The struct's members are added again as entries of their own after the struct, so
            // Editor finds Limits.High and Limits.Low by full name as well as through Children.
            foreach (var member in limits.Children)
            {
                editors.Add(member);
            }

            return editors;
        }

        private FavoriteHelper OpenInspector()
        {
            var container = new UnityContainer();
            container.RegisterInstance<IAppSettings>(new AppSettings(_settingsFile));
            // Resolved rather than constructed, so Unity supplies the registered IAppSettings; a
            // new container on each call leaves the settings file as the only thing two helpers
            // share.
            return container.Resolve<FavoriteHelper>();
        }

        /// <summary>
        /// Throws with the full name instead of returning null, so a missing editor fails with its
        /// name in the message.
        /// </summary>
        private static PropertyEditorItem Editor(FlatPropertyEditorItemCollection editors, string fullName) =>
            editors.TryGetValue(fullName, out var editor) ? editor : throw new KeyNotFoundException(fullName);

        [Fact]
        public void AFavouriteMarkedByTheUserIsMarkedAgainWhenTheInspectorIsReopened()
        {
            var editors = Editors();
            OpenInspector().SetFavorite(new[] { _variable }, Editor(editors, "Description"), editors, true);

            // New editors, so any IsFavorite set on them can only come from what
            // SetInitialFavorites reads from the settings.
            var reopened = Editors();
            OpenInspector().SetInitialFavorites(new[] { _variable }, reopened);

            Assert.True(Editor(reopened, "Description").IsFavorite);
            Assert.False(Editor(reopened, "Name").IsFavorite);
            Assert.False(Editor(reopened, "Limits").IsFavorite);
        }

        [Fact]
        public void AStructWhoseMembersAreAllFavouritesIsKeptAsOneFavourite()
        {
            var editors = Editors();
            var inspector = OpenInspector();
            inspector.SetFavorite(new[] { _variable }, Editor(editors, "Limits.High"), editors, true);
            inspector.SetFavorite(new[] { _variable }, Editor(editors, "Limits.Low"), editors, true);

            // Once both members are favourites, the struct itself is marked, and the settings hold
            // only "Limits" for the variable type, not the member names.
            Assert.True(Editor(editors, "Limits").IsFavorite);
            Assert.Equal(new[] { "Limits" }, new AppSettings(_settingsFile).GetValue<FavoritePropertySetting>(FavoritePropertySetting.Key)
                .GetFavorites(TypeKey.Create(ObjectType.Variable, null)));

            // Unmarking one member undoes the struct favourite: after reopening, only Limits.High
            // is still marked.
            inspector.SetFavorite(new[] { _variable }, Editor(editors, "Limits.Low"), editors, false);

            var reopened = Editors();
            OpenInspector().SetInitialFavorites(new[] { _variable }, reopened);
            Assert.False(Editor(reopened, "Limits").IsFavorite);
            Assert.True(Editor(reopened, "Limits.High").IsFavorite);
            Assert.False(Editor(reopened, "Limits.Low").IsFavorite);
        }
    }
}
