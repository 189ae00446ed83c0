using Newtonsoft.Json;

namespace CRM_Mobile.Domain.utils
{
    /// <summary>
    /// Copies an object into another type with the same member names, through its JSON form
    /// (members the target lacks are dropped; a null object gives the type's default).
    /// </summary>
    public static class JsonSerializer
    {
        public static T Cast<T>(object objeto)
        {
            if (objeto == null)
                return default(T);
            var ajustes = new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore };
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(objeto, ajustes), ajustes);
        }
    }
}
