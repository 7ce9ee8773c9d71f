/*
 * Checks and translates a global action, a C# snippet, by wrapping it in generated source. The
 * snippet goes into a static method after declarations for top-level variables and screen objects,
 * and nested Data classes for the object types follow the method. ParseText compiles that text
 * with Roslyn and reports whether it builds. ToLua parses the same text and has GlobalActionWalker
 * rewrite the first call in the method as Lua.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;
using Microsoft.CodeAnalysis.Emit;

using Bellero.DomainLayer.Helpers.Extensions;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Services;
using Bellero.SharedInterfaces.Extensions;
using Bellero.SharedInterfaces.Interfaces;
using Bellero.Utilities;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
	public class GlobalActionParser
	{
		/// <summary>
		/// The three prototypes enclose the snippet: this one opens the method, Prototype2 ends the
		/// snippet with ';' and closes the method, and Prototype3 closes the class and namespace
		/// after the generated Data classes.
		/// </summary>
		const string Prototype =
@"using Dummy;

namespace DummyUser
{
	public static class GlobalActionUser
	{
		public static void CallMethod()
		{
			";

		const string Prototype2 =
@";
		}
";

		const string Prototype3 =
@"
	}
}";

		/// <summary>
		/// Set by the first constructor from its service; later instances keep that reference
		/// whatever service they are given.
		/// </summary>
		static MetadataReference metadata;

		/// <summary>
		/// Gives the C# type name used as the VariableData type argument; variable types not listed
		/// here get no initializer text.
		/// </summary>
		static IDictionary<VariableTypes, string> typeToStringTable;

		static GlobalActionParser()
		{
			typeToStringTable = new Dictionary<VariableTypes, string>();

			typeToStringTable[VariableTypes.BOOL] = "bool";
			typeToStringTable[VariableTypes.DATE] = "long";
			typeToStringTable[VariableTypes.DATE_AND_TIME] = "int";
			typeToStringTable[VariableTypes.LREAL] = "double";
			typeToStringTable[VariableTypes.DINT] = "int";
			typeToStringTable[VariableTypes.REAL] = "float";
			typeToStringTable[VariableTypes.INT] = "short";
			typeToStringTable[VariableTypes.STRING] = "string";
			typeToStringTable[VariableTypes.WORD] = "ushort";
			typeToStringTable[VariableTypes.String] = "object";
		}

		ITargetService service;
		IScreen screen;

		public GlobalActionParser(ITargetService service, IScreen screen)
		{
			if (GlobalActionParser.metadata == null)
			{
				GlobalActionParser.metadata = service.ScriptAccessor.GlobalActionsMetadata;
			}

			this.service = service;
			this.screen = screen;
		}

		/// <summary>
		/// Builds one line per screen object, such as "var Lamp1 = new LampData();", so the snippet
		/// can refer to objects by name; the Data class comes from CreateScreenClass.
		/// </summary>
		string DeclaredObjects
		{
			get
			{
				var sb = new System.Text.StringBuilder();

				// PropertyObjects must hold at least one item, since First() throws on an empty
				// sequence; that object and any screen are left out.
				screen.DescendantsAndSelf().Where(x => !(x is IScreen) && x != this.screen.PropertyObjects.First()).ForEach(x =>
				{
					sb.Append("\t\t\tvar ");
					sb.Append(x.Name);
					sb.Append(" = new ");
					sb.Append(new string(x.Type.Where<char>(c => IsValidChar(c)).ToArray()));
					sb.Append("Data");
					sb.Append("();\n");
				});

				sb.Append("\n");

				return sb.ToString();
			}
		}

		/// <summary>
		/// Builds one declaration per variable with no parent, e.g. a DINT named Speed gives "var
		/// Speed = new VariableData&lt;int&gt;();".
		/// </summary>
		string DeclaredVars
		{
			get
			{
				var sb = new System.Text.StringBuilder();

				service.VariableService.Variables.Where(x => string.IsNullOrEmpty(x.VariableParent)).ForEach(x =>
				{
					sb.Append("\t\t\tvar ");
					sb.Append(x.Name);

					if (x.ArrayEnabled)
					{
						Func<string, string> lambda = (s) => string.Format(System.Globalization.CultureInfo.InvariantCulture, " = new System.Collections.Generic.List<VariableData<{0}>>();\n", s);

						// For an array, the element type, not the variable's own type, picks the
						// list's type argument.
						var childType = service.VariableService.GetArrayChildType(x.Id);

						if (typeToStringTable.ContainsKey(childType))
						{
							sb.Append(lambda(typeToStringTable[childType]));
						}
					}
					else
					{
						Func<string, string> lambda = (s) => string.Format(System.Globalization.CultureInfo.InvariantCulture, " = new VariableData<{0}>();\n", s);

						if (typeToStringTable.ContainsKey(x.VariableType))
						{
							sb.Append(lambda(typeToStringTable[x.VariableType]));
						}
					}
				});

				sb.Append("\n");

				return sb.ToString();
			}
		}

		public bool ParseText(string text)
		{
			// True only when the wrapped snippet compiles against the known declarations without
			// errors.
			return Parse(CSharpSyntaxTree.ParseText(Prototype + this.DeclaredVars + this.DeclaredObjects + text + Prototype2 + CreateScreenClass(this.screen) + Prototype3));
		}

		public string ToLua(string text)
		{
			var tree = CSharpSyntaxTree.ParseText(Prototype + this.DeclaredVars + this.DeclaredObjects + text + Prototype2 + CreateScreenClass(this.screen) + Prototype3);
			var classDecl = tree.GetRoot().DescendantNodes().OfType<ClassDeclarationSyntax>().First();
			// CallMethod is the first method in the tree, because the generated Data classes
			// declare only properties and nested classes.
			var methodDecl = tree.GetRoot().DescendantNodes().OfType<MethodDeclarationSyntax>().First();
			// DescendantNodes is pre-order, so the outermost first call is taken; only this one
			// call is translated.
			var invocation = methodDecl.DescendantNodes().OfType<InvocationExpressionSyntax>().FirstOrDefault();

			if (invocation != null)
			{
				var tokens = invocation.DescendantTokens();
				var walker = new GlobalActionWalker(service, screen);

				walker.Visit(invocation);

				// Strips carriage returns and line feeds at both ends, which come from the
				// snippet's surrounding trivia.
				return (walker.Lualized.Trim("\r\n".ToCharArray()));
			}

			return string.Empty;
		}

		/// <summary>
		/// Turns properties into auto-properties: Int, Brush and Color become int, Bool bool,
		/// String and VariableString string; other types add only indentation and a newline.
		/// </summary>
		private static string CreateProperties(IEnumerable<IProperty> props)
		{
			var sb = new System.Text.StringBuilder();

			foreach (var prop in props)
			{
				sb.Append("\t\t");
				switch (prop.Type)
				{
					case "Int":
					case "Brush":
					case "Color":
						sb.Append("public int ");
						sb.Append(prop.Name);
						sb.Append("{ get; set; }");
						break;
					case "Bool":
						sb.Append("public bool ");
						sb.Append(prop.Name);
						sb.Append("{ get; set; }");
						break;
					case "String":
					case "VariableString":
						sb.Append("public string ");
						sb.Append(prop.Name);
						sb.Append("{ get; set; }");
						break;
					// A struct becomes a nested class named after the property plus "Data", built
					// by recursing into its children, followed by a property of that class.
					case "Struct":
						sb.Append("public class ");
						sb.Append(prop.Name);
						sb.Append("Data");
						sb.Append("{\n\t\t");
						var propCollVal = prop.Value as IPropertyCollectionValue;
						var children = propCollVal?.Children;
						if (children != null)
						{
							sb.Append(CreateProperties(children));
						}
						sb.Append("\t}\n");

						sb.Append("public ");
						sb.Append(prop.Name);
						sb.Append("Data");
						sb.Append(" ");
						sb.Append(prop.Name);
						sb.Append("{ get; set; }");
						break;
				}
				sb.Append("\n");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Emits one Data class per distinct object type, using the last object of that type so its
		/// property list is taken as representative.
		/// </summary>
		static string CreateScreenClass(IScreen scrn)
		{
			var sb = new System.Text.StringBuilder();

			foreach (var item in scrn.DescendantsAndSelf().Select(x => x.Type).Distinct())
			{
				var c = scrn.DescendantsAndSelf().Reverse().FirstOrDefault(x => x.Type == item);
				// If the object chosen for a type is a screen or the first property object, that
				// type gets no class.
				if ((c != null) && !(c is IScreen) && c != scrn.PropertyObjects.First())
				{
					sb.Append("\tpublic class ");
					sb.Append(new string(c.Type.Where<char>(ch => IsValidChar(ch)).ToArray()));
					sb.Append("Data");
					sb.Append("\n\t{\n");
					sb.Append(CreateProperties(c.Properties));
					sb.Append("\t}\n");
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Type names lose '-', '/', '*' and '@', so "Push-Button" becomes "PushButton" and its
		/// class "PushButtonData".
		/// </summary>
		static bool IsValidChar(char c)
		{
			return !"-/*@".Any(ch => ch == c);
		}

		/// <summary>
		/// Emits into a memory stream only to learn whether compilation succeeds; the bytes are
		/// discarded. References are limited to the core library and the static metadata.
		/// </summary>
		static bool Parse(SyntaxTree tree)
		{
			string name = System.IO.Path.GetRandomFileName();
			MetadataReference[] refs = new MetadataReference[]
			{
				MetadataReference.CreateFromFile(typeof(object).Assembly.Location),
				metadata,
			};

			CSharpCompilation compilation = CSharpCompilation.Create(name,
															   syntaxTrees: new SyntaxTree[] { tree },
															   references: refs,
															   options: new CSharpCompilationOptions(
																   OutputKind.DynamicallyLinkedLibrary));

			using (var ms = new System.IO.MemoryStream())
			{
				EmitResult result = compilation.Emit(ms);

				if (!result.Success)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Visits every token of a call in source order and collects Lua fragments, rewriting
		/// variables and screen objects on the way.
		/// </summary>
		class GlobalActionWalker : SyntaxWalker
		{
			/// <summary>
			/// Fragments in output order; ParseDot may overwrite the last one after it was added.
			/// </summary>
			List<string> lualized;
			ITargetService resAccessService;
			IScreen screen;

			public GlobalActionWalker(ITargetService service, IScreen screen) : base(SyntaxWalkerDepth.Token)
			{
				this.lualized = new List<string>();
				this.resAccessService = service;
				this.screen = screen;
			}

			public string Lualized
			{
				get
				{
					var sb = new System.Text.StringBuilder();
					
					foreach (var item in this.lualized.Where(s => !string.IsNullOrEmpty(s)))
					{
						sb.Append(item);
					}

					return (sb.ToString());
				}
			}

			protected override void VisitToken(SyntaxToken token)
			{
				if (token.Kind() == Microsoft.CodeAnalysis.CSharp.SyntaxKind.DotToken)
				{
					this.ParseDot(token);
				}
				else if (token.Kind() == Microsoft.CodeAnalysis.CSharp.SyntaxKind.IdentifierToken)
				{
					this.ParseObject(token);
				}
				else
				{
					// ToFullString keeps surrounding whitespace and comments, so untouched tokens
					// keep their spacing.
					this.lualized.Add(token.ToFullString());
				}

				base.VisitToken(token);
			}

			void ParseDot(SyntaxToken token)
			{
				if (token.Parent == null || token.Parent.Parent == null)
				{
					return;
				}

				if (token.Parent.Kind() == Microsoft.CodeAnalysis.CSharp.SyntaxKind.SimpleMemberAccessExpression)
				{
					// A dot before a call becomes ':' so that obj.Method() turns into Lua
					// method-call syntax, obj:Method(); the receiver is rewritten as before any dot.
					var dot = token.Parent.Parent.Kind() == Microsoft.CodeAnalysis.CSharp.SyntaxKind.InvocationExpression ? ":" : token.ToFullString();

					// The receiver was already added raw by ParseObject, so it is replaced in
					// place; e.g. Motor.Start() with Motor as variable 7 becomes
					// "Variable(7):Start()".
					var prev = token.GetPreviousToken();
					var variable = this.resAccessService.VariableService.FindByName(prev.Text);

					var name = this.screen.DescendantsAndSelf().FirstOrDefault(x => (x.Name == prev.Text));

					if ((variable == null) && (name == null))
					{
						this.lualized.Add(dot);
						return;
					}

					// A variable name wins over a screen object with the same name.
					if (variable != null)
					{
						var larg = "Variable(" + variable.Id.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
						this.lualized[this.lualized.Count - 1] = larg;
						this.lualized.Add(dot);
						return;
					}

					if (name != null)
					{
						var larg = "names." + this.lualized.Last();
						this.lualized[this.lualized.Count - 1] = larg;
						this.lualized.Add(dot);
						return;
					}
				}
			}

			void ParseObject(SyntaxToken token)
			{
				if (token.Parent == null || token.Parent.Parent == null)
				{
					this.lualized.Add(token.ToFullString());
					return;
				}

				// Both receiver and member name of a member access are kept raw here; the receiver
				// is rewritten when its following dot is visited.
				if (token.Parent.Parent.Kind() == Microsoft.CodeAnalysis.CSharp.SyntaxKind.SimpleMemberAccessExpression)
				{
					this.lualized.Add(token.ToFullString());
					return;
				}


				// A stand-alone identifier, such as an argument, is rewritten directly: Set(Speed)
				// with Speed as variable 3 gives "Set(Variable(3))". Rewritten forms carry no
				// trivia.
				var variable = this.resAccessService.VariableService.FindByName(token.Text);

				var name = this.screen.DescendantsAndSelf().FirstOrDefault(x => (x.Name == token.Text));

				if((variable == null) && (name == null))
				{
					this.lualized.Add(token.ToFullString());
					return;
				}

				if (variable != null)
				{
					var larg = "Variable(" + variable.Id.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")";
					this.lualized.Add(larg);
					return;
				}

				if (name != null)
				{
					var larg = "names." + name.Name;
					this.lualized.Add(larg);
					return;
				}
			}
		}
	}
}
