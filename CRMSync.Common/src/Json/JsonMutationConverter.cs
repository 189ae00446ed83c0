using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CRM.Entidades.sincronizador;
using CRMSync.Common.Reflections;
using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;
using CRMSync.Common.Converters;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using CRMSync.Common.Utils;

namespace CRMSync.Common.Json
{
    /// <summary>
    /// Reads and writes sync entities as flat JSON objects with lowercase keys, covering only the
    /// properties ReflectionUtils.IsValidGraphQLProperty accepts. ReadJson creates the instance
    /// through TypeUtils and fills each accepted property found under its lowercase key. Enums go
    /// through EF Core's EnumToIntValueConverter, dates through DateUtils.Parse, and everything
    /// else through the serializer, which sends nested sync entities back into this converter.
    /// WriteJson builds a JObject and writes nulls explicitly. Enums pass through
    /// EnumToStringValueConverter, and other values go through the serializer. Byte arrays, SQLite
    /// entity types and null or empty enumerables are omitted.
    /// </summary>
    public class JsonMutationConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // SyncEntity and every derived type match, so serializers built from DefaultConfigs
            // route each sync entity, nested ones included, through this converter.
            return typeof(SyncEntity).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // if null is encountered then just return null
            if (reader.TokenType == JsonToken.Null)
                return null;

            // JToken.ReadFrom consumes the whole value, so any non-object token, such as an array,
            // is skipped and yields null.
            var jsonObject = JToken.ReadFrom(reader) as JObject;
            if (jsonObject == null) return null;

            object target = TypeUtils.CreateInstance(objectType);

            // iterate through properties of the target object
            foreach (var propertyInfo in TypeUtils.GetProperties(objectType))
            {
                try
                {
                    // check if jsonObject contains property (case insensitive)
                    if (ReflectionUtils.IsValidGraphQLProperty(propertyInfo))
                    {
                        var testPropertyName = propertyInfo.Name.ToLower();
                        // The lowercased name matches the keys WriteJson and
                        // LowercaseContractResolver produce.
                        var jToken = jsonObject.SelectToken(testPropertyName);
                        // Keys that are absent or explicitly null leave the property at the value
                        // TypeUtils.CreateInstance gave it.
                        if (((jToken != null) && (jToken.Type != JTokenType.Null)))
                        {
                            object oPropValue;
                            if (propertyInfo.PropertyType.IsEnum)
                            {
                                // A converter closed over the property's enum type is built by
                                // reflection for each enum property on every read. The token value
                                // is passed through its ConvertToProvider.
                                var converterMapping = new ConverterMappingHints(null, null, null, null, (p, t) => new TemporaryIntValueGenerator());
                                var converter = TypeUtils.CreateInstance(TypeUtils.CreateType(typeof(EnumToIntValueConverter<>), propertyInfo.PropertyType), converterMapping);
                                oPropValue = ((ValueConverter)converter).ConvertToProvider(jToken.Value<object>());
                            }
                            else if (TypeUtils.IsDateTime(propertyInfo.PropertyType))
                                oPropValue = DateUtils.Parse(jToken.Value<string>());
                            else
                                oPropValue = jToken.ToObject(propertyInfo.PropertyType, serializer);
                            propertyInfo.SetValue(target, oPropValue, null);

                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure on any property aborts the whole read, with the property name
                    // added to the message.
                    throw new Exception("Erro ao converter a propriedade:" + propertyInfo.Name + " " + e.Message, e);
                }
            }
            // return target
            return target;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            JObject jsonObject = new JObject();

            foreach (PropertyInfo propertyInfo in TypeUtils.GetProperties(value.GetType()))
            {
                var propVal = propertyInfo.GetValue(value, null);
                // Unwraps Nullable<T>, so a nullable enum property takes the enum branch below.
                var type = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
                if (ReflectionUtils.IsValidGraphQLProperty(propertyInfo)
                    && !skipWriteProperty(propertyInfo, propVal))
                {
                    // Writing JObject entries directly bypasses the settings' NullValueHandling. A
                    // null property is therefore sent as an explicit null rather than omitted.
                    if (ObjectUtils.IsNull(propVal))
                        jsonObject.Add(propertyInfo.Name.ToLower(), null);
                    else if (type.IsEnum)
                    {
                        var converterMapping = new ConverterMappingHints(null, null, null, null, (p, t) => new TemporaryIntValueGenerator());
                        // The enum value passes through
                        // EnumToStringValueConverter.ConvertFromProvider, and the result's
                        // ToString() becomes the JSON value.
                        var converter = TypeUtils.CreateInstance(TypeUtils.CreateType(typeof(EnumToStringValueConverter<>), type), converterMapping);
                        var propWriteVal = ((ValueConverter)converter).ConvertFromProvider(propVal);
                        jsonObject.Add(propertyInfo.Name.ToLower(), propWriteVal.ToString());
                    }
                    else
                        jsonObject.Add(propertyInfo.Name.ToLower(), JToken.FromObject(propVal ?? string.Empty, serializer));
                }
            }

            jsonObject.WriteTo(writer);
        }

        private static bool skipWriteProperty(PropertyInfo propInfo, object propVal)
        {
            // An enumerable property is omitted entirely when ObjectUtils.IsNullOrEmpty holds for
            // its value, rather than being written as null or an empty array.
            return TypeUtils.IsByteArray(propInfo.PropertyType)
                || EntityUtils.IsSQLiteEntity(propInfo.PropertyType)
                || (TypeUtils.IsEnumerableType(propInfo.PropertyType) && ObjectUtils.IsNullOrEmpty(propVal));
        }
    }
}
