/*
 * Static helpers that turn a parsed script invocation node into data for configuration output.
 * Each helper reads the invocation's arguments from the node's second child, taking them by
 * position. They return one of three results: an integer enum code, a source dictionary built from
 * an "Object" path list and a "Method" dictionary, or a key from registering an expression string
 * with the node's expression service. Missing arguments are replaced by defaults (0, empty
 * strings, null or false), so a half-configured node still yields a full result.
 */
using Bellero.DomainLayer.Helpers.ScreenDesign;
using Bellero.DomainLayer.Interface;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.Expression;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.CodeGenerator;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bellero.DomainLayer.Models.ScreenDesign.Expressions.Expressions
{
    partial class InvocationExpressionNode : IntermediateNode
    {
        #region helper methods
        //Returns an int corresponding to current storage selected by user
        private static int GetFileManagmentStorage(ScriptNode node, int elementPosition)
        // Using the ScripNode and position value of the element in TOA script node
        {

            // Stays 0 when the argument is missing or its text does not parse as a storage type.
            int fileStorage = 0;

            // The argument list is the node's second child, so both it and the requested position
            // must exist before indexing.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > elementPosition)    //To check if element position is outof index
            {
                var filemanagementstroage = node.Children[1].Children[elementPosition];
                // Enum.TryParse matches the argument's text against the FileManagementStorageTypes
                // names. A null argument gives a null string, which fails the parse and keeps the
                // default.
                if (Enum.TryParse(filemanagementstroage?.ToString(), out FileManagementStorageTypes enumOut))
                {
                    // Parsing the enum's own name back yields the same value, so the result is
                    // simply the integer value of the parsed member.
                    fileStorage = (int)(Enum.Parse(enumOut.GetType(), enumOut.ToString()));
                }

            }


            return fileStorage;
        }

        /// <summary>
        /// Works like the storage lookup, but always reads the first argument and parses it as a
        /// FileManagementOperations member, returning its integer value or 0.
        /// </summary>
        private static int GetFileoperationString(ScriptNode node)
        {

            int fileOperation = 0;

            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                // Unlike the storage lookup, this reads ToString() without a null-conditional, so
                // the first argument must be a non-null child.
                if (Enum.TryParse(node.Children[1].Children[0].ToString(), out FileManagementOperations enmOut))
                {
                    fileOperation = (int)(Enum.Parse(enmOut.GetType(), enmOut.ToString()));
                }
            }

            return fileOperation;

        }



        /// <summary>
        /// To display a ConstantValue even if it is not been modified by user
        /// If the condition is met we return the constant value in the form of a dictionary.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static IDictionary<string, object> GetFloatSourceDictionary(ScriptNode node)
        {
            // Without at least one argument the caller gets an empty dictionary rather than a
            // ConstantValue entry.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                // A null first argument is treated as the text "0.0" before conversion.
                var floatString = node.Children[1].Children[0]?.ToString() ?? "0.0";

                return new Dictionary<string, object>() { { "ConstantValue", floatString.GetNumericObjectFromFloatString() } };
            }
            return new Dictionary<string, object>();
        }


        /// <summary>
        /// For InitializeVariableOperator to guaranty retention of Key and value pairs
        ///  that configured in the child dialog and save it in configuration.xml file
        /// </summary>
        /// <param name="node"></param>
        /// <returns>SourceDictionary</returns>
        private static IDictionary<string, object> GetInitializeVariableOperatorDownloadSourceDictionary(ScriptNode node)
        {
            // A new dictionary is built on every call, so callers can add to or change the result
            // without affecting other nodes.
            return new Dictionary<string, object>()
            {
                {
                    "Object",
                    new List<object>()
                    {
                        "Scripts",
                        "InitializeVariable"

                    }
                },
                {
                    "Method",
                    new Dictionary<string, object>()
                    {
                        { "Name", "SetInitialValues" },
                    }
                }
            };
        }

        private static IDictionary<string, object> GetInternalStorageDownloadSourceDictionary(ScriptNode node)
        {
            // Same shape as the upload dictionary; only the method name differs ("Download" here,
            // "Upload" there).
            return new Dictionary<string, object>()
            {
                {
                    "Object",
                    new List<object>()
                    {
                        "Scripts",
                        "LocalStorage"

                    }
                },
                {
                    "Method",
                    new Dictionary<string, object>()
                    {
                        { "Name", "Download" },
                    }
                },

            };
        }


        private static IDictionary<string, object> GetInternalStorageUploadSourceDictionary(ScriptNode node)
        {
            // Mirrors the download dictionary with the method name "Upload".
            return new Dictionary<string, object>()
            {
                {
                    "Object",
                    new List<object>()
                    {
                        "Scripts",
                        "LocalStorage"

                    }
                },
                {
                    "Method",
                    new Dictionary<string, object>()
                    {
                        { "Name", "Upload" },
                    }
                },

            };
        }


        /// <summary>
        /// Builds a method entry whose keys are the member names listed in KEApiMembers for this
        /// function, filled from the arguments in order.
        /// </summary>
        private static IDictionary<string, object> GetKEApiOperationsDictionary(ScriptNode node)
        {


            // The first child holds the full function name, which is also the lookup key into
            // KEApiMembers.
            var methodName = node.Children?[0].ToString();
            var i = 0;

            // Replace removes every "KEApi." occurrence, so "KEApi.GetValue" becomes "GetValue".
            var method = new Dictionary<string, object>()
            {
                { "Name", methodName.Replace("KEApi.", "") }
            };

            // The member list fixes the order, and i pairs each member with the argument at the
            // same position.
            foreach (var apimember in KEApiMembers[methodName])
            {

                object keApiVariableData = null;

                // A member with no matching argument still gets a key, with a null value. For
                // example, members [A, B] with one argument give A resolved and B null.
                if (node.Children.Count > 1 && node.Children[1].Children.Count > i)
                {

                    keApiVariableData = TOAHelper.GetTargetData(node.Children[1].Children?[i].As<ScriptNode>()
                        ?.GetSourceDictionary());
                }
                // Dictionary.Add throws if a member name repeats, or if a member is itself named
                // "Name".
                method.Add(apimember, keApiVariableData);
                i++;

            }


            // All KEApi operations share the ["Scripts", "KEApi"] object path and differ only in
            // the method dictionary.
            return new Dictionary<string, object>()
            {
                {
                    "Object",
                    new List<object>()
                    {
                        "Scripts",
                        "KEApi"
                    }
                },
                {
                    "Method",method

                }
            };
        }

        /// <summary>
        /// For extracting key value pairs on FunctionTemplate child dialog to guaranty the retention of values,
        /// when updating configuration file
        /// </summary>
        /// <param name="node"></param>
        /// <returns>SourceDictionary</returns>
        private static IDictionary<string, object> GetKEApiTemplateFuncDictionary(ScriptNode node)
        {
            var method = new Dictionary<string, object>()
            {
                { "Name", "TemplateFunc" }
            };

            // The first argument becomes "Handle" and is left out entirely when there are no
            // arguments.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                object valueObject = TOAHelper.GetTargetData(node.Children[1].Children?[0].As<ScriptNode>()
                    ?.GetSourceDictionary());
                method.Add("Handle", valueObject);
            }
            // i starts at 1 so that Children[i] lines up with the elements produced by Skip(1).
            var i = 1;

            // Every argument after the first becomes a numbered ArgN entry, starting at Arg1.
            foreach (var astNode in node.Children.Count > 1 ? node.Children[1].Children.Skip(1) : Enumerable.Empty<TreeNodeBase<ScriptNode>>())
            {
                object valueObject1 = null;
                valueObject1 = TOAHelper.GetTargetData(node.Children[1].Children?[i].As<ScriptNode>()
                    ?.GetSourceDictionary());

                method.Add("Arg" + i, valueObject1);
                i++;
            }

            // After the loop i is one past the last ArgN, so Count is the number of ArgN entries.
            // For example, three arguments give Handle, Arg1, Arg2 and Count 2, while zero
            // arguments give Count 0.
            method.Add("Count", i - 1);


            return new Dictionary<string, object>()
            {
                {
                    "Object",
                    new List<object>()
                    {
                        "Scripts",
                        "KEApi"
                    }
                },
                {
                    "Method",method
                }
            };
        }

        private static IDictionary<string, object> GetKEObjectOperationsDictionary(ScriptNode node, string method)
        {
            // Falls back to an empty container name when there is no argument, so the "Container"
            // path always has two elements.
            var containerName = string.Empty;

            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                // The container name is the text of the first child of the first argument.
                containerName = node.Children[1].Children[0].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty;
            }

            return new Dictionary<string, object>()
            {
                {
                    "Object",
                    new List<object>()
                    {
                        "Container",
                        containerName
                    }
                },
                {
                    "Method",
                    new Dictionary<string, object>()
                    {
                        { "Name", method },
                    }
                },

            };
        }

        private static string GetKeyWhenRightNodeAvailable(ScriptNode node, IDictionary<string, object> left, IDictionary<string, object> right, string func)
        {
            // Formats the two operands as func(x, y) through TOAHelper and registers the result.
            // The returned key is null when the node is not an InvocationExpressionNode or has no
            // expression service.
            var arguments = TOAHelper.GetExpressionData(left, right, (x, y) => $"{func}({x}, {y})");

            return (node as InvocationExpressionNode)?.expressionService?.RegisterExpression(arguments);
        }

        private static string GetKeyWhenRightNodeUnavailable(ScriptNode node, IDictionary<string, object> left,  string func)
        {
            // For single-operand functions, the operand is passed in the right-hand slot with null
            // on the left, and only y appears in the formatted func(y).
            var arguments = TOAHelper.GetExpressionData(null, left, (x, y) => $"{func}({y})", true);
            
            return (node as InvocationExpressionNode)?.expressionService?.RegisterExpression(arguments);
        }

        private static IDictionary<string, object> GetLanguageChangeOperatorDownloadSourceDictionary(ScriptNode node)
        {
            object valueObject = null;
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 0)
            {
                // The language value comes from the first child of the first argument and stays
                // null when no argument exists.
                valueObject = TOAHelper.GetTargetData(node.Children[1].Children[0].As<ScriptNode>()?.Children[0].As<ScriptNode>()
                    ?.GetSourceDictionary());
            }
            // Writes the value to the LanguageID property through the Preferences "setValue"
            // method.
            return new Dictionary<string, object>()
            {
                {
                    "Object",
                    new List<object>()
                    {
                        "TargetConfigurations",
                        "Preferences"

                    }
                },
                {
                    "Method",
                    new Dictionary<string, object>()
                    {
                        { "Name", "setValue" },
                        { "Property",  new List<object>()
                            {
                                "LanguageID"
                            }
                        },
                        { "Value", valueObject }
                    }
                }
            };
        }

        private static IDictionary<string, object> GetLaunchApplicationOperatorDownloadSourceDictionary(ScriptNode node)
        {
            var programNameList = string.Empty;
            var programParameterList = string.Empty;
            var preventMultipleInstance = false;
            var windowTitle = string.Empty;
            var findWhole = false;

            bool expanded = false;
            bool alwaysOnTop = false;
            object x = null;
            object y = null;
            object height = null;
            object width = null;
            // GetTopValue supplies the starting position, size, expanded and always-on-top values.
            // These are used unchanged when the node has fewer than eleven arguments.
            alwaysOnTop = GetTopValue(out expanded, out height, out width, out x, out y);

            // The arguments are read at fixed positions 0 to 10: executable path, parameters,
            // prevent-multiple flag, window title, find-whole flag, always-on-top, expanded, x, y,
            // width and height.
            if (node.Children.Count > 1 && node.Children[1].Children.Count > 10)
            {
                programNameList = TOAHelper.ReturnFromParserString(node.Children[1].Children[0].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty);
                programParameterList = TOAHelper.ReturnFromParserString(node.Children[1].Children[1].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty);
                // bool.TryParse sets its out value to false on failure, so argument text that is
                // not a boolean reads as false.
                bool.TryParse(node.Children[1].Children[2].ToString(), out preventMultipleInstance);
                // The window title and find-whole flag are only read when multiple instances are
                // prevented; otherwise they keep their empty or false defaults.
                if (preventMultipleInstance)
                {
                    windowTitle = TOAHelper.ReturnFromParserString(node.Children[1].Children[3].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.ToString() ?? string.Empty);
                    bool.TryParse(node.Children[1].Children[4].ToString(), out findWhole);
                }
                // Once the argument list is long enough, these parses replace the GetTopValue
                // values. Unparsable text therefore turns always-on-top and expanded off rather
                // than keeping the defaults.
                bool.TryParse(node.Children[1].Children[5].ToString(), out alwaysOnTop);
                bool.TryParse(node.Children[1].Children[6].ToString(), out expanded);
                // Position and size are only resolved when expanded is true; otherwise the
                // GetTopValue values remain and are not written out.
                if (expanded)
                {
                    x = TOAHelper.GetTargetData(node.Children[1].Children[7].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
                    y = TOAHelper.GetTargetData(node.Children[1].Children[8].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
                    width = TOAHelper.GetTargetData(node.Children[1].Children[9].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
                    height = TOAHelper.GetTargetData(node.Children[1].Children[10].As<ScriptNode>()?.Children[0].As<ScriptNode>()?.GetSourceDictionary());
                }
            }
            var returnList = new Dictionary<string, object>()
            {
                {
                    "Object",
                    new List<object>()
                    {
                        "Scripts",
                        "LaunchApplication"
                    }
                },
                {
                    "Method",
                    new Dictionary<string, object>()
                    {
                        { "Name", "Start" },
                        { "ExePath", programNameList },
                        { "Parameter", programParameterList },
                        { "PreventMultipleInstance", preventMultipleInstance },
                    }
                }
            };

            // The method dictionary is fetched back so that optional keys can be added only when
            // their flags are set.
            if (returnList["Method"] is Dictionary<string, object> method)
            {
                if (preventMultipleInstance)
                {
                    method.Add("WindowTitle", windowTitle);
                    method.Add("FindWholeWindowTitlesOnly", findWhole);
                }
                // Keys are written exactly as spelled here, including the trailing space, so
                // anything reading them must match character for character.
                method.Add("LocationOnDesktop ", expanded);
                method.Add("AlwaysOnTop ", alwaysOnTop);
                // X, Y, Width and Height are present only when LocationOnDesktop is true, matching
                // the values resolved earlier.
                if (expanded)
                {
                    method.Add("X", x);
                    method.Add("Y", y);
                    method.Add("Width", width);
                    method.Add("Height", height);
                }
            }
            return returnList;
        }
        #endregion
    }
}
