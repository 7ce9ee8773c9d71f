using Bellero.PropertyInspector;
using Xunit;

namespace Bellero.Tests.PropertyInspector
{
    /// <summary>
    /// The favorite properties of the inspector: per object type, their count is read from the user
    /// settings (JSON) and no more than 20 may be marked.
    /// </summary>
    public class FavoritesStoreTests
    {
        [Fact]
        public void FavoriteCountsComeFromTheSettingsDefault()
        {
            var counts = FavoritesStore.Instance.GetFavoritesMaxCountList();

            Assert.Equal(3L, counts["Rectangle"]);
            Assert.Equal(6L, counts["SymPolygon"]);
            Assert.True(FavoritesStore.Instance.CanAddFavorites("Rectangle"));
            Assert.True(FavoritesStore.Instance.CanAddFavorites("NoSuchType"));
        }

        [Fact]
        public void NoMoreThanTwentyFavoritesPerType()
        {
            var counts = FavoritesStore.Instance.GetFavoritesMaxCountList();
            var before = counts["Line"];
            try
            {
                counts["Line"] = 19L;
                Assert.True(FavoritesStore.Instance.CanAddFavorites("Line"));
                counts["Line"] = "20";
                Assert.False(FavoritesStore.Instance.CanAddFavorites("Line"));
            }
            finally
            {
                counts["Line"] = before;
            }
        }
    }
}
