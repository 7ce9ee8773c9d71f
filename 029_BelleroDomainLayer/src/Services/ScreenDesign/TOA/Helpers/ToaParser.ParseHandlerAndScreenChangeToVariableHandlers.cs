/*
 * Turns a dictionary that describes a screen action into a TokenNode tree by passing it along a
 * chain of handlers. Each handler reads the string under "Type". The handler that recognises the
 * value sets token.Token to a matching token object and stops. Every other handler hands the same
 * node and data to Next. Some handlers also add child nodes and send nested dictionaries back
 * through parser.Parse, so parsing recurses into sub-expressions. The variable handler also picks
 * its token class from "TargetType", and falls back to a generic variable token.
 */
using Bellero.DomainLayer.Interface;
using System;
using System.Collections.Generic;
using Bellero.DomainLayer.Interface.Models;
using Bellero.DomainLayer.Interface.Models.ScreenDesign.TOA;
using Bellero.DomainLayer.Interface.Services;
using Bellero.DomainLayer.Interface.Services.ScreenDesign.TOA;
using Bellero.DomainLayer.Models.ScreenDesign.TOA.Tokens;

namespace Bellero.DomainLayer.Services.ScreenDesign.TOA.Helpers
{
    public static partial class ToaParser
    {
        /// <summary>
        /// Contract for one link in the handler chain: Parse either handles the data or forwards
        /// it, and SetNext attaches the handler that follows this one.
        /// </summary>
        interface IParseHandler
        {
            void Parse(TokenNode token, IDictionary<string, object> data);
            IParseHandler SetNext(IParseHandler handler);
        }

        private partial class OperatorHanlder : AbstractParseHandler
        {
            /// <summary>
            /// Builds the token from the creatorTable entry keyed by type, then always adds one
            /// empty child. Only when "Destination" holds a nested dictionary is that first child
            /// filled through ParseInternal; otherwise the child stays empty.
            /// </summary>
            private void ParseInternalActionOfBool(TokenNode token, IDictionary<string, object> data , string type)
            {
                token.Token = creatorTable[type](token, data);
                token.AddChild(new TokenNode());
                if (data.TryGetValue("Destination", out var destination))
                {
                    if (destination is IDictionary<string, object> dic)
                    {
                        ParseInternal(token.Children[0].ToTokenNode(),dic);
                    }
                }
            }
            /// <summary>
            /// The type argument is not used here; the named constant token is built from the node
            /// and data alone.
            /// </summary>
            private void ParseNamedConstantToken(TokenNode token, IDictionary<string, object> data, string type)
            {
                token.Token = new NamedConstantToken(token, data);
            }
        }

        /// <summary>
        /// Handles "ScreenChange" actions, which carry one sub-expression taken from "Source".
        /// </summary>
        private class ScreenChangeOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                // When "Type" is absent, the chain ends here: no token is set and Next is not
                // called. Each handler below behaves the same way.
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "ScreenChange")
                    {
                        token.Token = new ScreenChangeOperatorToken(token, data);
                        // The child is added even when "Source" is missing, so a screen change
                        // token always has exactly one child, either empty or parsed.
                        TokenNode child = new TokenNode();
                        token.AddChild(child);

                        if (data.TryGetValue("Source", out IDictionary<string, object> source))
                        {
                            // The source goes through the whole parser rather than only this
                            // chain, so any kind of expression can sit under it.
                            parser.Parse(child, source);
                        }
                        return;
                    }

                    Next?.Parse(token, data);
                }
            }
        }

        /// <summary>
        /// Leaf handler: a recipe operation gets its token and no child nodes.
        /// </summary>
        private class RecipeOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "RecipeOperation")
                    {
                        token.Token = new RecipeOperatorToken(token, data);
                        return;
                    }

                    Next?.Parse(token, data);
                }
            }
        }

        private class RuntimeApplicationOperationHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "RuntimeApplication")
                    {
                        token.Token = new RuntimeApplicationOperatorToken(token, data);
                        return;
                    }

                    Next?.Parse(token, data);
                }
            }
        }

        /// <summary>
        /// This handler and the slide frame, trend graph and web browser handlers also pass
        /// rootObject to their tokens. The recipe, runtime application, security and LED handlers
        /// do not.
        /// </summary>
        private class PictureDisplayChangeOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "PictureDisplayChange")
                    {
                        token.Token = new PictureDisplayChangeOperatorToken(token, data, rootObject);
                        return;
                    }

                    Next?.Parse(token, data);
                }
            }
        }

        private class SlideFrameChangeOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "SlideFrameChange")
                    {
                        token.Token = new SlideFrameChangeOperatorToken(token, data, rootObject);
                        return;
                    }

                    Next?.Parse(token, data);
                }
            }
        }

        private class TrendGraphOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "TrendGraph")
                    {
                        token.Token = new TrendGraphOperatorToken(token, data, rootObject);
                        return;
                    }

                    Next?.Parse(token, data);
                }
            }
        }

        private class WebBrowserOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "WebBrowser")
                    {
                        token.Token = new WebBrowserOperatorToken(token, data, rootObject);
                        return;
                    }

                    Next?.Parse(token, data);
                }
            }
        }


        private class SecurityOperationHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "Security")
                    {
                        token.Token = new SecurityOperatorToken(token, data);
                        return;
                    }

                    Next?.Parse(token, data);
                }
            }
        }

        private class PhysicalLedOperatorHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "PhysicalLEDOperator")
                    {
                        token.Token = new PhysicalLEDOperatorToken(token, data);
                        return;
                    }

                    Next?.Parse(token, data);
                }
            }
        }

        /// <summary>
        /// Handles "SelfDownload", whose token needs four sub-expressions held as child nodes.
        /// </summary>
        private class SelfDownloadHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("Type", out string type))
                {
                    if (type == "SelfDownload")
                    {
                        token.Token = new SelfDownloadToken(token, data);
                        // Children are created in a fixed order, so index 0 is Address, 1
                        // Directory, 2 Username and 3 Password.
                        CreateChildToken("Address", token, data);
                        CreateChildToken("Directory", token, data);
                        CreateChildToken("Username", token, data);
                        CreateChildToken("Password", token, data);
                        return;
                    }

                    Next?.Parse(token, data);
                }
            }

            /// <summary>
            /// Always appends a child, even when the key is missing or its value is not a
            /// dictionary, so child positions never shift. For example, with only "Password"
            /// present, children 0 to 2 stay empty and child 3 holds the parsed password.
            /// </summary>
            private void CreateChildToken(string key, TokenNode parentNode, IDictionary<string, object> data)
            {
                TokenNode child = new TokenNode();
                parentNode.AddChild(child);
                if (data.TryGetValue(key, out IDictionary<string, object> source))
                {
                    parser.Parse(child, source);
                }
            }
        }
            /// <summary>
            /// Handles "Dynamic" values, choosing the variable token class from the data's
            /// "TargetType".
            /// </summary>
            private class VariableHandler : AbstractParseHandler
        {
            public override void Parse(TokenNode token, IDictionary<string, object> data)
            {
                // "Type" is read as a plain object here. A non-string value is forwarded to Next
                // instead of ending the chain.
                if (data.TryGetValue("Type", out var typeValue))
                {
                    if (typeValue is string type)
                    {
                        if (type == "Dynamic")
                        {
                            // The accessor is passed into Create because Create is static and
                            // hands it on to every token it builds.
                            token.Token = Create(accessor, token, data);
                            return;
                        }
                    }

                    Next?.Parse(token, data);
                }
            }

            /// <summary>
            /// Maps the "TargetType" string to a token class. A missing, non-string or unrecognised
            /// target type yields the generic VariableVariableToken.
            /// </summary>
            private static IToken Create(ITargetService acc_service, TokenNode token, IDictionary<string, object> data)
            {
                if (data.TryGetValue("TargetType", out var targetTypeValue))
                {
                    
                    if (targetTypeValue is string target_type)
                    {
                        // Eight target types map directly to their own token class. Only
                        // "Variable" needs a further check before a class is chosen.
                        switch (target_type)
                        {
                            case "ScreenObject":
                                return new ScreenObjectVariableToken(acc_service,token, data, rootObject);
                            case "TargetConfigurations":
                                return new TargetConfigurationsVariableToken(acc_service,token, data, rootObject);
                            case "AlarmGroup":
                                return new AlarmGroupVariableToken(acc_service,token, data, rootObject);
                            case "Alarm":
                                return new AlarmVariableToken(acc_service,token, data, rootObject);
                            case "DataLogging":
                                return new DataLoggingVariableToken(acc_service,token, data, rootObject);
                            case "Recipe":
                                return new RecipeVariableToken(acc_service,token, data, rootObject);
                            case "RecipeControl":
                                return new RecipeControlVariableToken(acc_service,token, data, rootObject);
                            case "OperationLog":
                                return new OperationLogVariableToken(acc_service, token, data, rootObject);
                            case "Variable":
                                // targetTypeValue is reused to hold the selected object name. When
                                // "SelectedObjectName" is absent, the case breaks to the generic
                                // token.
                                if (data.TryGetValue("SelectedObjectName", out targetTypeValue))
                                {
                                    if (CreateVariableToken(acc_service, token, data,targetTypeValue, out IToken variableToken))
                                    {
                                        return variableToken;
                                    }
                                }
                                // Reached when the selected object is not an alarm group message
                                // target; control then falls to the generic variable token below.
                                break;
                        }
                    }
                }

                // Default result, also used by "Variable" targets that do not resolve to an alarm
                // group.
                return new VariableVariableToken(acc_service, token, data, rootObject);
            }

            /// <summary>
            /// Decides whether a "Variable" target actually points at an alarm group. It builds an
            /// "object.property" path and asks ObjectTypeHelper whether that path resolves to an
            /// alarm group message alarm. It returns true with an AlarmGroupVariableToken when the
            /// path resolves, and false otherwise.
            /// </summary>
            private static bool CreateVariableToken(ITargetService accService, TokenNode token, IDictionary<string, object> data, object ret, out IToken variableToken)
            {
                // A null selected object name becomes an empty string, so the path below still
                // starts from a defined value.
                var selectedObjectProperty = (ret == null ? null : ret.ToString()) ?? string.Empty;
                
                // The ret parameter is reused for the "Property" lookup. A missing or null
                // property skips the alarm group check and returns false.
                if (data.TryGetValue("Property", out ret) && ret != null)
                {
                    // For example, a selected object "Group1" with property "Message" gives the
                    // path "Group1.Message".
                    selectedObjectProperty += "." + ret.ToString();
                    // The two out results of the helper are discarded; only its boolean answer
                    // decides the token class.
                    if (ObjectTypeHelper.GetAlarmGroupMessageAlarmTargetAndProperty(selectedObjectProperty,accService,out _, out _))
                    {
                        variableToken = new AlarmGroupVariableToken(accService,token, data, rootObject);
                        return true;
                    }
                }

                // On the false path variableToken is null, and the caller falls through to the generic
                // variable token.
                variableToken = null;
                return false;
            }
        }
    }
}
