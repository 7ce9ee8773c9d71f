namespace Bellero.Tests.TypeRegisters
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Xunit;

    /// <summary>
    /// The screen controllers show each view key of a module's type register through the view registered under that
    /// name; a key with no registration leaves the designer showing a plain object.
    /// </summary>
    public class ViewKeyTests
    {
        [Fact]
        public void EveryViewKeyOfTheShippedTypeRegistersNamesARegisteredView()
        {
            var registers = Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules"), "*TypeRegister.config", SearchOption.AllDirectories);
            Assert.NotEmpty(registers);

            var unregistered = registers.SelectMany(file =>
            {
                var container = XDocument.Load(file).Descendants("container").Single();
                var names = container.Elements("register").Select(r => (string)r.Attribute("name")).ToList();
                return container.Elements("viewCompositionKey").Select(k => (string)k.Attribute("viewKey"))
                    .Where(key => !names.Contains(key)).Select(key => Path.GetFileName(file) + ": " + key);
            });

            Assert.Empty(unregistered);
        }
    }
}
