/*
 * Central factories for Json.NET settings, each call returning a new settings object. Both use
 * lowercase property names, omit nulls and default values, ignore reference loops, use local ISO
 * dates, indent output and write no type names. DatabaseConfig adds a read depth limit of 2 and
 * JsonDatabaseSerializer. DefaultConfigs uses JsonMutationConverter for sync entities.
 * MakeDefaultConfigs installs DefaultConfigs as JsonConvert's global default.
 */
using Newtonsoft.Json;
using CRMSync.Common.GraphQL;

namespace CRMSync.Common.Json
{
    public class JsonDefaults
    {
        static readonly Formatting DEFAULT_FORMATTING_TYPE = Formatting.Indented;
        static readonly DateFormatHandling DEFAULT_DATEFORMAT_HANDLING = DateFormatHandling.IsoDateFormat;
        static readonly DateTimeZoneHandling DEFAULT_TYPEZONE_HANDLING = DateTimeZoneHandling.Local;

        public static JsonSerializerSettings DatabaseConfig()
        {
            var settingsJson = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new LowercaseContractResolver(),
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Ignore,
                DateTimeZoneHandling = DEFAULT_TYPEZONE_HANDLING,
                DateFormatHandling = DEFAULT_DATEFORMAT_HANDLING,
                Formatting = DEFAULT_FORMATTING_TYPE,
                TypeNameHandling = TypeNameHandling.None,
                MaxDepth = 2,
                Converters =
                {
                    new JsonDatabaseSerializer()
                }
            };
            return settingsJson;
        }
        public static JsonSerializerSettings DefaultConfigs()
        {
            var settingsJson = new JsonSerializerSettings()
            {
                NullValueHandling = NullValueHandling.Ignore,
                ContractResolver = new LowercaseContractResolver(),
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                DefaultValueHandling = DefaultValueHandling.Ignore,
                DateTimeZoneHandling = DEFAULT_TYPEZONE_HANDLING,
                DateFormatHandling = DEFAULT_DATEFORMAT_HANDLING,
                Formatting = DEFAULT_FORMATTING_TYPE,
                TypeNameHandling = TypeNameHandling.None,
                Converters =
                {
                    new JsonMutationConverter()
                }
            };
            return settingsJson;
        }
        public static void MakeDefaultConfigs()
        {
            // A lambda, so each JsonConvert call without explicit settings gets a fresh settings
            // object. This changes behaviour process-wide.
            JsonConvert.DefaultSettings = () => DefaultConfigs();
        }
    }
}
