namespace Domain.Core.LanguageManagement
{
    using System.Collections.Generic;
    using System.Linq;
    using Domain.Core.Common;
    using Domain.Core.PropertySystem;

    /// <summary>A font the panel can show a language table's texts in; a table's <c>FontType</c> is its id.</summary>
    public class FontInfo
    {
        public FontInfo(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public int Id { get; }

        public string Name { get; }
    }

    public interface IFontInfoProvider
    {
        IEnumerable<FontInfo> GetAvailableFonts();
    }

    /// <summary>The fonts of the <c>FontNameList</c> enum definition (the list the language table offers): each value's number and name.</summary>
    public class FontInfoProvider : IFontInfoProvider
    {
        private const string FontNameList = "FontNameList";

        private readonly IEnumDefinitionStore _enumDefinitionStore;

        public FontInfoProvider(IEnumDefinitionStore enumDefinitionStore)
        {
            _enumDefinitionStore = enumDefinitionStore;
        }

        public IEnumerable<FontInfo> GetAvailableFonts() =>
            _enumDefinitionStore.GetEnumDefinition(FontNameList)?.ValueDefinitions
                .Select(v => PrimitiveValueConverter.TryConvert(v.Value, out int id) ? new FontInfo(id, v.Name) : null)
                .Where(font => font != null).ToList()
            ?? new List<FontInfo>();
    }
}
