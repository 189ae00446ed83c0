using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace CRMSync.Common.Reflections
{
    public static class ReflectionUtils
    {
        /// <summary>
        /// Properties that travel in GraphQL queries and mutations: public, readable and writable,
        /// not [NotMapped] (client-only columns and computed values) and not [JsonIgnore].
        /// </summary>
        public static bool IsValidGraphQLProperty(PropertyInfo propertyInfo)
        {
            return propertyInfo.CanRead
                && propertyInfo.CanWrite
                && propertyInfo.GetSetMethod() != null
                && propertyInfo.GetIndexParameters().Length == 0
                && propertyInfo.GetCustomAttribute<NotMappedAttribute>() == null
                && propertyInfo.GetCustomAttribute<JsonIgnoreAttribute>() == null;
        }

        public static IEnumerable<PropertyInfo> GetPropertyWithAnnotation<TAttribute>(Type type) where TAttribute : Attribute
        {
            return TypeUtils.GetProperties(type).Where(p => p.GetCustomAttribute<TAttribute>() != null);
        }

        /// <summary>
        /// Element type of a collection type: T of IEnumerable&lt;T&gt;, or the array element type.
        /// </summary>
        public static Type GetCollectioElementType(Type collectionType)
        {
            if (collectionType.IsArray)
                return collectionType.GetElementType();

            if (collectionType.IsGenericType && collectionType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
                return collectionType.GetGenericArguments()[0];

            var enumerable = collectionType.GetInterfaces()
                .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0];
        }

        public static Assembly LoadAssembly(string assemblyName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName)
                ?? Assembly.Load(new AssemblyName(assemblyName));
        }

        public static string[] GetResourcesInAssembly(Assembly assembly)
        {
            return assembly.GetManifestResourceNames();
        }

        public static string GetEmbeddedResourceContent(Assembly assembly, string resourceName)
        {
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
