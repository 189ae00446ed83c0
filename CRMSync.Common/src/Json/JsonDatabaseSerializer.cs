using System;
using System.Reflection;
using CRM.Entidades.sincronizador;
using CRMSync.Common.Reflections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CRMSync.Common.Json
{
    /// <summary>
    /// Writes a sync entity as it stands in its table: one key a column (column names), scalar
    /// values only, no navigations; reads the same shape back.
    /// </summary>
    public class JsonDatabaseSerializer : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(SyncEntity).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var jsonObject = new JObject();
            foreach (PropertyInfo property in TypeUtils.GetProperties(value.GetType()))
            {
                if (!IsColumn(property))
                    continue;
                var propertyValue = property.GetValue(value, null);
                jsonObject.Add(EntityUtils.GetColumnName(property), propertyValue == null ? JValue.CreateNull() : JToken.FromObject(propertyValue));
            }
            jsonObject.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            var jsonObject = JObject.Load(reader);
            var target = TypeUtils.CreateInstance(objectType);
            foreach (PropertyInfo property in TypeUtils.GetProperties(objectType))
            {
                if (!IsColumn(property))
                    continue;
                var token = jsonObject.GetValue(EntityUtils.GetColumnName(property), StringComparison.OrdinalIgnoreCase);
                if (token != null && token.Type != JTokenType.Null)
                    property.SetValue(target, token.ToObject(property.PropertyType));
            }
            return target;
        }

        private static bool IsColumn(PropertyInfo property)
        {
            return ReflectionUtils.IsValidGraphQLProperty(property)
                && (TypeUtils.IsValueType(property.PropertyType) || TypeUtils.IsByteArray(property.PropertyType));
        }
    }
}
