/*
 * Runs VariableTypeService over a VariableTypeDataModelObservableCollection that it reaches
 * through a connector's VariableTypeCollection. Each test registers the default publisher in
 * DomainServiceLocator before it builds folders and types, and a type with folder id 0 sits at the
 * root.
 */
using System.Collections.Generic;
using Bellero.DomainLayer.EventHandlers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.UserDefinedTypes;
using Bellero.DomainLayer.Interfaces.UserDefinedTypes;
using Bellero.DomainLayer.Models.UserDefinedType;
using Bellero.DomainLayer.Models.Variable;
using Bellero.DomainLayer.Services;
using Bellero.DomainLayer.Services.UserDefinedTypes;
using Bellero.Tests.ScreenDesignToa;
using Xunit;

namespace Bellero.Tests.DomainLayer
{
    /// <summary>
    /// The user-defined types of the project as the variable type service keeps them, at the root and in folders.
    /// </summary>
    public class VariableTypeServiceTests
    {
        /// <summary>A type as the collection keeps it: its name, id and folder.</summary>
        private static IVariableType Type(string name, int id, int folderId) => GlobalActionParserTests.Answers.Create<IVariableType>(new Dictionary<string, object>
        {
            ["Name"] = name, ["ModelId"] = id, ["FolderId"] = folderId, ["add_NameChanged"] = null, ["remove_NameChanged"] = null, ["Dispose"] = null
        });

        /// <summary>
        /// Removing a type by name and folder id takes it out of that folder and leaves the root
        /// untouched.
        /// </summary>
        [Fact]
        public void ATypeInsideAFolderIsRemovedFromThatFolder()
        {
            // The publisher the domain layer registers at its start.
            var publisher = ServiceEventHandler.GetDefaultEventHandler();
            DomainServiceLocator.Default.RegisterInstance<IEventPublisher>(publisher);
            var types = new VariableTypeDataModelObservableCollection();
            // "Pump" is placed at the root (folder 0) and "Drive" in folder 5, "Motors", which is
            // added before it.
            types.AddVariableType(Type("Pump", 1, 0));
            types.AddVariableTypeFolder(new VarTypeFolder(null, publisher) { ID = 5, Name = "Motors" });
            types.AddVariableType(Type("Drive", 2, 5));
            var connector = GlobalActionParserTests.Answers.Create<IVariableTypeDbConnector>(new Dictionary<string, object> { ["VariableTypeCollection"] = types });

            // Remove returns true for "Drive" in folder 5; the service's first constructor
            // argument and Remove's second argument are null.
            Assert.True(new VariableTypeService(null, connector).Remove("Drive", null, 5));

            // Folder 5 is left empty, and the root still holds its one type, "Pump".
            Assert.Empty(types.GetVariableTypesOfFolder(5));
            Assert.Single(types.GetVariableTypesOfFolder(0));
        }

        [Fact]
        public void AFolderInsideAnotherFolderGetsOneDotAfterItsFullName()
        {
            var publisher = ServiceEventHandler.GetDefaultEventHandler();
            DomainServiceLocator.Default.RegisterInstance<IEventPublisher>(publisher);
            var types = new VariableTypeDataModelObservableCollection();
            types.AddVariableTypeFolder(new VarTypeFolder(null, publisher) { ID = 5, Name = "Motors" });
            // Folder 6, "Pumps", has folder 5 as its parent.
            types.AddVariableTypeFolder(new VarTypeFolder(null, publisher) { ID = 6, Name = "Pumps", ParentId = 5 });
            var connector = GlobalActionParserTests.Answers.Create<IVariableTypeDbConnector>(new Dictionary<string, object> { ["VariableTypeCollection"] = types });

            // The full name of folder 6 lists its own name first and then its parent's, each
            // followed by a dot: "Pumps.Motors.".
            Assert.Equal("Pumps.Motors.", new VariableTypeService(null, connector).GetFullName(6, true));
        }
    }
}
