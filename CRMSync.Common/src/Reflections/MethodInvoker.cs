using System;
using System.Linq;
using System.Reflection;

namespace CRMSync.Common.Reflections
{
    /// <summary>
    /// Calls a method by name on an object whose type is only known at run time, e.g. a
    /// repository resolved for a generic type closed over an entity type.
    /// </summary>
    public static class MethodInvoker
    {
        public static T Invoke<T>(this object instance, string methodName, params object[] args)
        {
            return (T)Invoke(instance, methodName, args);
        }

        /// <summary>
        /// Picks the public instance method with that name whose parameter count matches the
        /// arguments (optional parameters filled with their defaults) and whose parameter types
        /// accept them.
        /// </summary>
        public static object Invoke(this object instance, string methodName, params object[] args)
        {
            args = args ?? new object[0];
            var methods = instance.GetType()
                .GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == methodName && !m.IsGenericMethodDefinition);

            foreach (var method in methods)
            {
                var parameters = method.GetParameters();
                if (args.Length > parameters.Length)
                    continue;
                if (parameters.Skip(args.Length).Any(p => !p.IsOptional))
                    continue;

                bool accepts = true;
                for (int i = 0; i < args.Length; i++)
                {
                    var parameterType = parameters[i].ParameterType;
                    if (args[i] == null)
                    {
                        if (parameterType.IsValueType && Nullable.GetUnderlyingType(parameterType) == null)
                            accepts = false;
                    }
                    else if (!parameterType.IsInstanceOfType(args[i]))
                    {
                        accepts = false;
                    }
                }
                if (!accepts)
                    continue;

                var callArgs = args.Concat(parameters.Skip(args.Length).Select(p => p.DefaultValue)).ToArray();
                try
                {
                    return method.Invoke(instance, callArgs);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }

            throw new MissingMethodException(instance.GetType().FullName, methodName);
        }
    }
}
