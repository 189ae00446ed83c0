/*
 * Unwraps managed values from Java objects, binds an activity's or adapter's view fields to layout
 * ids by reflection, and deep-copies objects through JSON. JavaObject<T> wraps a managed value in
 * a Java.Lang.Object, and Cast<T> takes it back out.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Java.Lang;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using View=Android.Views.View;

namespace com.pelnedex.crm.utils
{
    public static class ObjectTypeHelper
    {
        /// <summary>
        /// A public Instance property on the runtime type is used first. Without one, an exact
        /// JavaObject&lt;T&gt; yields its Value, and anything else yields null. A value that is not
        /// a T also yields null.
        /// </summary>
        public static T Cast<T>(this Java.Lang.Object obj) where T : class
        {
            if (obj == null)
                return default(T);

            var propertyInfo = obj.GetType().GetProperty("Instance");
            if (propertyInfo == null && obj.GetType() == typeof(JavaObject<T>))
            {
                return ((JavaObject<T>)obj).Value;
            }

            return propertyInfo == null
                    ? null
                    : propertyInfo.GetValue(obj, null) as T;
        }

        /// <summary>The text of the value, or an empty text for null.</summary>
        public static string ToString(object valor)
        {
            return valor?.ToString() ?? string.Empty;
        }

        /// <summary>The same for an item held as object: a Java wrapper is unwrapped, anything else is taken as it is.</summary>
        public static T Cast<T>(object obj) where T : class
        {
            return obj is Java.Lang.Object java ? Cast<T>(java) : obj as T;
        }

        //Utilizando reflection para conectar as views com o layout...
        public static void WireUpViews(this Activity activity)
        {
            // Collects the non-public instance fields of the runtime type whose type derives
            // strictly from View. Private fields declared on base classes are not returned by this
            // call. Each field name must equal an "id" resource name in the package, so a field
            // named nome is bound to the view with id nome.
            IEnumerable<FieldInfo> viewFields = activity.GetType()
                                                        .GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                                                        .Where(m => m.FieldType.IsSubclassOf(typeof(View)));

            if (!viewFields.Any())
                return;

            viewFields.ToList().ForEach(m =>
            {
                try
                {
                    var @int = activity.Resources.GetIdentifier(m.Name, "id", activity.PackageName);
                    m.SetValue(activity, activity.FindViewById(@int));
                }
                catch (System.Exception e)
                {
                    // Any failure ends the walk with a MissingFieldException that names the field.
                    // Fields bound before it keep their values.
                    throw new MissingFieldException("Falha ao conectar-se o campo " + m.Name + " para a View em seu layout com um identificador correspondente", e);
                }
            });
        }

        //Utilizando reflection para conectar as views com o layout...
        public static void WireUpViews(this ArrayAdapter adapter, View view)
        {
            // Does the same binding for an adapter's fields, resolving ids in the package of
            // view.Context and looking the views up under view.
            IEnumerable<FieldInfo> viewFields = adapter.GetType()
                                                        .GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                                                        .Where(m => m.FieldType.IsSubclassOf(typeof(View)));

            if (!viewFields.Any())
                return;

            viewFields.ToList().ForEach(m =>
            {
                try
                {
                    var @int = view.Resources.GetIdentifier(m.Name, "id", view.Context.PackageName);
                    m.SetValue(adapter, view.FindViewById(@int));
                }
                catch (System.Exception e)
                {
                    throw new MissingFieldException("Falha ao conectar-se o campo " + m.Name + " para a View em seu layout com um identificador correspondente", e);
                }
            });
        }

        /// <summary>
        /// Copies by serializing to JSON and back, so only what Json.NET serializes is copied.
        /// Preserved references keep objects that are shared in the source shared in the copy, and
        /// cycles are written as references.
        /// </summary>
        public static T DeepCopy<T>(T other)
        {
            var settings = new JsonSerializerSettings
            {
                PreserveReferencesHandling = PreserveReferencesHandling.Objects,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize
            };
            string json = JsonConvert.SerializeObject(other, settings);
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }

    /// <summary>
    /// Holds a managed value where a Java.Lang.Object is required. Cast&lt;T&gt; reads it back
    /// through Value.
    /// </summary>
    public class JavaObject<T> : Java.Lang.Object
    {
        public JavaObject(T obj)
        {
            Value = obj;
        }

        public T Value { get; private set; }
    }
}
