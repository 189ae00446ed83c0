using System;
using System.Reflection;
using CRMSync.Common.Reflections;

namespace CRMSync.Common.Repository
{
    /// <summary>
    /// Copies the public read/write properties of an entity received from the server (shallow:
    /// collections and references are shared, not cloned).
    /// </summary>
    public class SyncMapper : ISyncMapper
    {
        public T Map<T>(object source)
        {
            if (source == null)
                return default;
            var destination = (T)TypeUtils.CreateInstance(source is T ? source.GetType() : typeof(T));
            Copy(source, destination);
            return destination;
        }

        public T Map<T>(T source, T destination)
        {
            Copy(source, destination);
            return destination;
        }

        private static void Copy(object source, object destination)
        {
            var destinationType = destination.GetType();
            foreach (PropertyInfo property in TypeUtils.GetProperties(source.GetType()))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;
                var target = destinationType.GetProperty(property.Name);
                if (target == null || !target.CanWrite || target.GetSetMethod() == null || !target.PropertyType.IsAssignableFrom(property.PropertyType))
                    continue;
                target.SetValue(destination, property.GetValue(source));
            }
        }
    }
}
