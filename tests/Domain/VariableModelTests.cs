using System;
using System.Collections.Generic;
using Bellero.DomainLayer.EventHandlers;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.Validations;
using Bellero.DomainLayer.Models.Variable;
using Bellero.DomainLayer.Services;
using Bellero.ScriptServices.Interfaces;
using Bellero.ScriptServices.ScriptHost;
using Xunit;
using Answers = Bellero.Tests.ScreenDesignToa.GlobalActionParserTests.Answers;

namespace Bellero.Tests.DomainLayer
{
    /// <summary>
    /// The variable folders of the domain layer: their names as the global script's name rules judge them, and the
    /// collection that holds the variables of each folder by id.
    /// </summary>
    public class VariableModelTests
    {
        public VariableModelTests()
        {
            // The publisher the domain layer registers at its start.
            DomainServiceLocator.Default.RegisterInstance<IEventPublisher>(ServiceEventHandler.GetDefaultEventHandler());
        }

        /// <summary>The global script whose name rules refuse a name that starts with a digit.</summary>
        private static IScriptAccessService NameRules()
        {
            Func<string, IEnumerable<ErrorIdentifier>> validate = name => char.IsDigit(name[0])
                ? new[] { new ErrorIdentifier(ErrorLevels.Error, "NAME_STARTS_WITH_DIGIT") }
                : new[] { new ErrorIdentifier(ErrorLevels.NoError, string.Empty) };
            var global = ScriptService.CreateGlobal(ScriptLanguages.Lua).Execute(@"return {
  GetValidateNameFunctionOfDevice = function() return validate end,
}", new KeyValuePair<string, object>("validate", validate));
            return Answers.Create<IScriptAccessService>(new Dictionary<string, object> { ["GetGlobal"] = global });
        }

        [Fact]
        public void AFolderWhoseNameBreaksTheNameRulesIsNotValid()
        {
            var folder = new VariableFolder(NameRules(), ServiceEventHandler.GetDefaultEventHandler()) { ID = 3 };

            folder.SetNameWithValidation("1Line");

            Assert.False(folder.IsValidName);
        }

        [Fact]
        public void AVariableTakesItsNewIdInTheFolderThatHoldsIt()
        {
            var folders = new VariableFolderDataModelObservableCollection();
            // A duplicate's copy is held under its model id, which it leaves at 0.
            var variable = new ClonedDuplicateVariable("INT", VariableTypes.INT, null) { Name = "Speed" };
            folders.AddVariable(variable);

            folders.ChangeId(0, 9);

            Assert.Same(variable, folders.FindVariableById(9));
        }
    }
}
