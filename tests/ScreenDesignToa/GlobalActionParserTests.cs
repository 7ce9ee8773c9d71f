/*
 * Tests GlobalActionParser against interface objects built by Answers, a DispatchProxy that
 * returns each member's result from a dictionary. Each test chains them together: a variable goes
 * into a variable service, and compiled VariableData<T> metadata goes into a script accessor. Both
 * go into a target service, which the parser takes together with a screen that has no objects. One
 * test checks that ParseText type-checks an assignment. The other checks how ToLua rewrites a
 * method called on a variable.
 */
namespace Bellero.Tests.ScreenDesignToa
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Reflection;
    using Bellero.DomainLayer.Interface;
    using Bellero.DomainLayer.Interface.Models.Variable;
    using Bellero.DomainLayer.Interface.Services;
    using Bellero.DomainLayer.Interface.Services.Variable;
    using Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers;
    using Bellero.ScriptServices.Interfaces;
    using Bellero.SharedInterfaces.Interfaces;
    using Microsoft.CodeAnalysis;
    using Microsoft.CodeAnalysis.CSharp;
    using Xunit;

    /// <summary>
    /// A global action block's script is checked by 029's GlobalActionParser: the project's variables are declared
    /// with the C# type of their kind, so a script that sets a BOOL variable to a bool is valid and one that sets it
    /// to a text is reported.
    /// </summary>
    public class GlobalActionParserTests
    {
        /// <summary>Answers the members the parser reads from the given values, by member name.</summary>
        public class Answers : DispatchProxy
        {
            /// <summary>
            /// Keyed by member name with any get_ prefix removed, so a property getter and a method
            /// of the same name would share one entry.
            /// </summary>
            public IDictionary<string, object> Values { get; set; }

            /// <summary>
            /// DispatchProxy.Create builds the object through a parameterless constructor, so the
            /// values can only be set afterwards, through the cast back to Answers.
            /// </summary>
            public static T Create<T>(IDictionary<string, object> values)
            {
                var proxy = DispatchProxy.Create<T, Answers>();
                ((Answers)(object)proxy).Values = values;
                return proxy;
            }

            /// <summary>
            /// Arguments are ignored, so a method such as FindByName gives the same value for every
            /// call. A member missing from the dictionary throws NotSupportedException carrying its
            /// name, which shows which member the code under test read.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                Values.TryGetValue(targetMethod.Name.Replace("get_", string.Empty), out var value)
                    ? value
                    : throw new NotSupportedException(targetMethod.Name);
        }

        /// <summary>The variable type the script services give the global actions (their value, limits and initial value).</summary>
        private static MetadataReference VariableDataMetadata()
        {
            // Compiles a small generic VariableData<T> with Value and InitialValue in memory,
            // against the core library alone, and hands it to the parser as the
            // GlobalActionsMetadata answer.
            var tree = CSharpSyntaxTree.ParseText("namespace Dummy { public class VariableData<T> { public T Value { get; set; } public T InitialValue { get; set; } } }");
            var compilation = CSharpCompilation.Create("Dummy", new[] { tree }, new[] { MetadataReference.CreateFromFile(typeof(object).Assembly.Location) },
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            using (var stream = new MemoryStream())
            {
                // Asserting success makes a compile error in the source fail here rather than
                // leave an unusable image in the stream.
                Assert.True(compilation.Emit(stream).Success);
                // The image is copied out as an array before the stream is disposed.
                return MetadataReference.CreateFromImage(stream.ToArray());
            }
        }

        [Fact]
        public void AScriptSettingABoolVariableIsValidAndOneSettingItToATextIsReported()
        {
            // A null parent and a disabled array make Flag a plain top-level BOOL variable.
            var flag = Answers.Create<IVariable>(new Dictionary<string, object>
            {
                ["Name"] = "Flag", ["VariableParent"] = null, ["ArrayEnabled"] = false, ["VariableType"] = VariableTypes.BOOL
            });
            var variables = Answers.Create<IVariableService>(new Dictionary<string, object> { ["Variables"] = new[] { flag } });
            var scripts = Answers.Create<IScriptAccessService>(new Dictionary<string, object> { ["GlobalActionsMetadata"] = VariableDataMetadata() });
            var target = Answers.Create<ITargetService>(new Dictionary<string, object> { ["VariableService"] = variables, ["ScriptAccessor"] = scripts });
            var screen = Answers.Create<IScreen>(new Dictionary<string, object>
            {
                ["PropertyObjects"] = new ObservableCollection<IPropertyObject>(), ["Type"] = "Screen"
            });

            var parser = new GlobalActionParser(target, screen);

            // With Flag declared with its BOOL kind's C# type, assigning true compiles, while a
            // string literal does not, and ParseText returns false.
            Assert.True(parser.ParseText("Flag.Value = true"));
            Assert.False(parser.ParseText("Flag.Value = \"on\""));
        }

        [Fact]
        public void AMethodCalledOnAVariableIsCalledOnThatVariableInLua()
        {
            var speed = Answers.Create<IVariable>(new Dictionary<string, object>
            {
                ["Name"] = "Speed", ["Id"] = 7, ["VariableParent"] = null, ["ArrayEnabled"] = false, ["VariableType"] = VariableTypes.DINT
            });
            // FindByName answers speed whatever name is asked for. Its Id of 7 is the number the
            // expected Lua addresses the variable by.
            var variables = Answers.Create<IVariableService>(new Dictionary<string, object> { ["Variables"] = new[] { speed }, ["FindByName"] = speed });
            var scripts = Answers.Create<IScriptAccessService>(new Dictionary<string, object> { ["GlobalActionsMetadata"] = VariableDataMetadata() });
            var target = Answers.Create<ITargetService>(new Dictionary<string, object> { ["VariableService"] = variables, ["ScriptAccessor"] = scripts });
            // Unlike in the first test, the screen also answers Name, since Answers throws for any
            // member it is not given.
            var screen = Answers.Create<IScreen>(new Dictionary<string, object>
            {
                ["PropertyObjects"] = new ObservableCollection<IPropertyObject>(), ["Type"] = "Screen", ["Name"] = "Screen1"
            });

            // The C# member call on Speed is expected as a Lua method call, with a colon, on the
            // variable looked up by its Id.
            Assert.Equal("Variable(7):Reset()", new GlobalActionParser(target, screen).ToLua("Speed.Reset()"));
        }
    }
}
