// Stand-in for Neo.Lua (Neo.IronLua): the bridge between this API and the MoonSharp interpreter that
// runs the Lua code. Values cross the bridge as Neo.IronLua shows them: integral numbers as int, tables
// as LuaTable, Lua functions as typed delegates (one object parameter per declared Lua parameter,
// returning LuaResult).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using Closure = MoonSharp.Interpreter.Closure;

namespace Neo.IronLua
{
    internal static class LuaRuntime
    {
        /// <summary>One interpreter holds every table, so tables of all environments mix freely.</summary>
        internal static readonly Script Script;
        internal static readonly object SyncRoot = new object();

        private static readonly ConditionalWeakTable<Table, LuaTable> tables = new ConditionalWeakTable<Table, LuaTable>();
        private static readonly ConditionalWeakTable<Closure, Delegate> functions = new ConditionalWeakTable<Closure, Delegate>();

        static LuaRuntime()
        {
            UserData.RegistrationPolicy = InteropRegistrationPolicy.Automatic;
            Script = new Script(CoreModules.Preset_Complete);
        }

        internal static LuaTable Wrap(Table table)
        {
            lock (SyncRoot)
            {
                if (!tables.TryGetValue(table, out var wrapper))
                {
                    wrapper = new LuaTable(table);
                }
                return wrapper;
            }
        }

        internal static void Register(Table table, LuaTable wrapper)
        {
            tables.Add(table, wrapper);
        }

        /// <summary>Lua value to CLR value.</summary>
        internal static object ToClr(DynValue value)
        {
            if (value == null)
            {
                return null;
            }

            switch (value.Type)
            {
                case DataType.Boolean:
                    return value.Boolean;
                case DataType.Number:
                    return ToClrNumber(value.Number);
                case DataType.String:
                    return value.String;
                case DataType.Table:
                    return Wrap(value.Table);
                case DataType.Function:
                    return ToDelegate(value.Function);
                case DataType.ClrFunction:
                    return value.Callback.AdditionalData as Delegate ?? (object)value.Callback;
                case DataType.UserData:
                    return value.UserData.Object;
                case DataType.Tuple:
                    return value.Tuple.Length > 0 ? ToClr(value.Tuple[0]) : null;
                default:
                    return null;
            }
        }

        private static object ToClrNumber(double number)
        {
            // MoonSharp keeps every number as a double, so any whole value becomes int here, or
            // long past int's range, however Lua wrote it: 3.0 arrives as int 3, where Neo.Lua
            // keeps a float value as double. NaN fails the Floor test and stays double.
            if (Math.Floor(number) == number && !double.IsInfinity(number))
            {
                if (number >= int.MinValue && number <= int.MaxValue)
                {
                    return (int)number;
                }
                if (number >= long.MinValue && number <= long.MaxValue)
                {
                    return (long)number;
                }
            }
            return number;
        }

        /// <summary>CLR value to Lua value.</summary>
        internal static DynValue ToLua(object value)
        {
            switch (value)
            {
                case null:
                    return DynValue.Nil;
                case DynValue dyn:
                    return dyn;
                case bool b:
                    return DynValue.NewBoolean(b);
                case string s:
                    return DynValue.NewString(s);
                case char c:
                    return DynValue.NewString(c.ToString());
                case LuaTable t:
                    return DynValue.NewTable(t.Table);
                case LuaResult r:
                    return r.Count == 0 ? DynValue.Nil : DynValue.NewTuple(r.Values.Select(ToLua).ToArray());
                case Delegate d:
                    return ToCallback(d);
                case Enum e:
                    return DynValue.NewNumber(Convert.ToDouble(e, System.Globalization.CultureInfo.InvariantCulture));
                case IConvertible conv when IsNumber(value):
                    return DynValue.NewNumber(conv.ToDouble(System.Globalization.CultureInfo.InvariantCulture));
                default:
                    return UserData.Create(value) ?? DynValue.NewString(value.ToString());
            }
        }

        private static bool IsNumber(object value)
        {
            return value is int || value is long || value is double || value is float || value is decimal
                || value is short || value is byte || value is sbyte || value is ushort || value is uint || value is ulong;
        }

        internal static LuaResult ToResult(DynValue value)
        {
            if (value == null || value.Type == DataType.Void)
            {
                return LuaResult.Empty;
            }
            if (value.Type == DataType.Tuple)
            {
                return new LuaResult(value.Tuple.Select(ToClr).ToArray());
            }
            return new LuaResult(ToClr(value));
        }

        /// <summary>Calls a Lua function with CLR arguments.</summary>
        internal static LuaResult Call(DynValue function, object[] args)
        {
            // One lock covers every run of Lua code in every environment, so Lua calls from
            // different threads run one at a time in this stub, unlike Neo.Lua, whose compiled
            // code takes no such shared lock.
            lock (SyncRoot)
            {
                var luaArgs = (args ?? Array.Empty<object>()).Select(ToLua).ToArray();
                return ToResult(Script.Call(function, luaArgs));
            }
        }

        /// <summary>A CLR delegate seen from Lua: missing arguments become null, extra ones are dropped.</summary>
        private static DynValue ToCallback(Delegate d)
        {
            // The Invoke signature, not d.Method, which may show a closure object's hidden parameter.
            var parameters = d.GetType().GetMethod("Invoke").GetParameters();
            var callback = new CallbackFunction((ctx, callArgs) =>
            {
                var values = new object[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    var arg = i < callArgs.Count ? ToClr(callArgs[i]) : null;
                    values[i] = ChangeType(arg, parameters[i].ParameterType);
                }
                return ToLua(d.DynamicInvoke(values));
            }, d.Method.Name);
            callback.AdditionalData = d;
            return DynValue.NewCallback(callback);
        }

        private static object ChangeType(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
            }
            return value;
        }

        /// <summary>A Lua function seen from the CLR: one delegate per function, so it compares equal.</summary>
        private static Delegate ToDelegate(Closure closure)
        {
            lock (SyncRoot)
            {
                if (functions.TryGetValue(closure, out var d))
                {
                    return d;
                }

                GetParameters(closure, out int fixedCount, out bool varArgs);
                var caller = new ClosureCaller(DynValue.NewClosure(closure), fixedCount, varArgs);
                var parameters = Enumerable.Range(0, fixedCount)
                    .Select(i => Expression.Parameter(typeof(object), "p" + i))
                    .ToList();
                if (varArgs)
                {
                    parameters.Add(Expression.Parameter(typeof(object[]), "rest"));
                }

                var call = Expression.Call(
                    Expression.Constant(caller),
                    typeof(ClosureCaller).GetMethod(nameof(ClosureCaller.Invoke)),
                    Expression.NewArrayInit(typeof(object), parameters.Select(p => (Expression)Expression.Convert(p, typeof(object)))));
                var funcType = Expression.GetFuncType(parameters.Select(p => p.Type).Concat(new[] { typeof(LuaResult) }).ToArray());
                d = Expression.Lambda(funcType, call, parameters).Compile();
                functions.Add(closure, d);
                return d;
            }
        }

        private sealed class ClosureCaller
        {
            private readonly DynValue function;
            private readonly int fixedCount;
            private readonly bool varArgs;

            public ClosureCaller(DynValue function, int fixedCount, bool varArgs)
            {
                this.function = function;
                this.fixedCount = fixedCount;
                this.varArgs = varArgs;
            }

            public LuaResult Invoke(object[] args)
            {
                if (varArgs && args.Length == fixedCount + 1)
                {
                    var rest = args[fixedCount] as object[] ?? Array.Empty<object>();
                    args = args.Take(fixedCount).Concat(rest).ToArray();
                }
                return Call(function, args);
            }
        }

        private static FieldInfo mainProcessor;
        private static FieldInfo rootChunk;
        private static FieldInfo code;
        private static FieldInfo opCode;
        private static FieldInfo symbolList;

        /// <summary>
        /// Reads the declared parameters of a Lua function from the interpreter's compiled code;
        /// MoonSharp has no public call for it.
        /// </summary>
        private static void GetParameters(Closure closure, out int fixedCount, out bool varArgs)
        {
            fixedCount = 0;
            // If no BeginFn is found or the layout cannot be read, these defaults stand, and
            // ToDelegate makes a delegate that takes all arguments as one object[]. Neo.Lua
            // instead gives one object parameter per declared Lua parameter.
            varArgs = true;
            try
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
                mainProcessor = mainProcessor ?? typeof(Script).GetField("m_MainProcessor", flags);
                var processor = mainProcessor.GetValue(closure.OwnerScript);
                rootChunk = rootChunk ?? processor.GetType().GetField("m_RootChunk", flags);
                var byteCode = rootChunk.GetValue(processor);
                code = code ?? byteCode.GetType().GetField("Code", flags);
                var instructions = (System.Collections.IList)code.GetValue(byteCode);
                // The body opens with BEGINFN, followed by ARGS only when the function declares
                // parameters.
                for (int i = closure.EntryPointByteCodeLocation; i < instructions.Count - 1 && i < closure.EntryPointByteCodeLocation + 4; i++)
                {
                    opCode = opCode ?? instructions[i].GetType().GetField("OpCode", flags);
                    if (opCode.GetValue(instructions[i]).ToString() != "BeginFn")
                    {
                        continue;
                    }
                    var args = instructions[i + 1];
                    varArgs = false;
                    if (opCode.GetValue(args).ToString() == "Args")
                    {
                        symbolList = symbolList ?? args.GetType().GetField("SymbolList", flags);
                        var symbols = (SymbolRef[])symbolList.GetValue(args);
                        varArgs = symbols.Length > 0 && symbols[symbols.Length - 1].Name == "...";
                        fixedCount = varArgs ? symbols.Length - 1 : symbols.Length;
                    }
                    return;
                }
            }
            catch (Exception)
            {
                // Unknown layout: the function then takes its arguments as one array.
            }
        }
    }
}
