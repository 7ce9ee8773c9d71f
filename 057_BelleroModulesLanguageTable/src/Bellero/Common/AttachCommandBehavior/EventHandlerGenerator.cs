/*
 * Builds a handler at run time whose signature matches an event's delegate type, so that a method
 * on an invoker object can be attached to an event whose argument types are known only through
 * reflection. CommandBehaviorBinding.BindEvent uses it to hook its own Execute method.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using Bellero.Utilities;

namespace Bellero.Common.AttachCommandBehavior
{
    /// <summary>
    /// Generates an IL method handler for an event
    /// </summary>
    [CoverageExcludeAttribute]

    public static class EventHandlerGenerator
    {
        public static Delegate CreateDelegate(Type eventHandlerType, MethodInfo methodToInvoke, object methodInvoker)
        {
            var invokeInfo = eventHandlerType.GetMethod("Invoke");

            var parameters = invokeInfo.GetParameters();

            // The invoker's type comes first and the event's parameter types follow; for
            // EventHandler(object, EventArgs) this gives [invoker type, object, EventArgs].
            var dynamicParameterTypes = new Type[parameters.Length + 1];
            dynamicParameterTypes[0] = methodInvoker.GetType();
            for (var i = 0; i < parameters.Length; i++)
                dynamicParameterTypes[i + 1] = parameters[i].ParameterType;

            var handler = new DynamicMethod(string.Empty, null, dynamicParameterTypes, typeof(EventHandlerGenerator));
            var il = handler.GetILGenerator();

            var locals = il.DeclareLocal(typeof(object[]));

            il.Emit(OpCodes.Ldc_I4, parameters.Length + 1);
            il.Emit(OpCodes.Newarr, typeof(object));

            il.Emit(OpCodes.Stloc, locals);

            // Argument i is stored in slot i, and slot 0 stays null because argument 0 is the
            // invoker.
            for (var i = 1; i < parameters.Length + 1; i++)
            {
                il.Emit(OpCodes.Ldloc, locals);
                il.Emit(OpCodes.Ldc_I4, i);
                il.Emit(OpCodes.Ldarg, i);
                il.Emit(OpCodes.Stelem_Ref);
            }

            il.Emit(OpCodes.Ldloc, locals);
            il.Emit(OpCodes.Ldarg_0);
            il.EmitCall(OpCodes.Call, methodToInvoke, null);
            il.Emit(OpCodes.Pop);

            il.Emit(OpCodes.Ret);

            // Closing the delegate over methodInvoker supplies argument 0, so the returned
            // delegate takes only the event's own parameters.
            return handler.CreateDelegate(eventHandlerType, methodInvoker);
        }
    }
}
