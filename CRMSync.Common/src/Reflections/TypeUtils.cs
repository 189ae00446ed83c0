using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CRMSync.Common.Reflections
{
    /// <summary>
    /// Type helpers used by the sync: cached property lists, closing generic types, creating
    /// instances and classifying property types.
    /// </summary>
    public static class TypeUtils
    {
        private static readonly ConcurrentDictionary<Type, PropertyInfo[]> properties = new ConcurrentDictionary<Type, PropertyInfo[]>();

        /// <summary>
        /// Public instance properties of the type, cached per type.
        /// </summary>
        public static PropertyInfo[] GetProperties(Type type)
        {
            return properties.GetOrAdd(type, t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance));
        }

        public static object CreateInstance(Type type, params object[] args)
        {
            return args == null || args.Length == 0 ? Activator.CreateInstance(type) : Activator.CreateInstance(type, args);
        }

        /// <summary>
        /// Closes a generic type definition over the given arguments, e.g. List&lt;&gt; over Cliente.
        /// </summary>
        public static Type CreateType(this Type genericType, params Type[] typeArguments)
        {
            return genericType.MakeGenericType(typeArguments);
        }

        /// <summary>
        /// Finds the entity type of an assembly (loaded by name) whose table name or class name is
        /// tableName, ignoring case; null when none matches.
        /// </summary>
        public static Type CreateType(string assemblyName, string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
                return null;

            Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName)
                ?? Assembly.Load(new AssemblyName(assemblyName));

            return assembly.GetTypes().FirstOrDefault(t => t.IsClass && !t.IsAbstract
                && (string.Equals(EntityUtils.GetTableName(t), tableName, StringComparison.InvariantCultureIgnoreCase)
                    || string.Equals(t.Name, tableName, StringComparison.InvariantCultureIgnoreCase)));
        }

        /// <summary>
        /// True when a value of type can be assigned to baseType (type is baseType or derives from it).
        /// </summary>
        public static bool IsAssignableFrom(Type type, Type baseType)
        {
            return baseType.IsAssignableFrom(type);
        }

        public static bool IsByteArray(Type type)
        {
            return type == typeof(byte[]);
        }

        public static bool IsDateTime(this Type type)
        {
            return type == typeof(DateTime) || type == typeof(DateTime?);
        }

        /// <summary>
        /// Collections: enumerable types other than string and byte[].
        /// </summary>
        public static bool IsEnumerableType(Type type)
        {
            return type != typeof(string) && !IsByteArray(type) && typeof(IEnumerable).IsAssignableFrom(type);
        }

        /// <summary>
        /// Types copied as they are: primitives, enums, structs (DateTime, Guid, decimal, nullables)
        /// and string.
        /// </summary>
        public static bool IsValueType(Type type)
        {
            return type == null || type.IsValueType || type.IsPrimitive || type.IsEnum || type == typeof(string);
        }

        public static IEnumerable<PropertyInfo> GetByteArrayFields(Type type)
        {
            return GetProperties(type).Where(p => IsByteArray(p.PropertyType) && p.CanWrite);
        }

        public static bool HasByteArrayFields(this Type type)
        {
            return GetByteArrayFields(type).Any();
        }
    }
}
