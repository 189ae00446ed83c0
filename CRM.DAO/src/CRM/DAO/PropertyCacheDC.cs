/*
 * Caches reflection metadata about entity types and builds SQL fragments from include expressions.
 * Static dictionaries store property lists per entity type, filtered by mapping, foreign-key and
 * setter rules. Because the class is generic, each closed PropertyCacheDC<T> has its own set of
 * these dictionaries. Per instance, GetFieldsConsulta and GetJoinsConsulta turn lambdas such as x
 * => x.Cliente into dotted paths. They then walk the entity graph recursively, pushing and popping
 * property names on listPathType so that aliases like Pedido_X_Cliente match between the SELECT
 * column list and the LEFT JOIN lines. Top-level results are cached by root type and include
 * paths; GetJoinsConsulta resets the instance state and GetFieldsConsulta does not.
 */
using CRM.DAO.dao;
using CRM.DAO.log;
using CRM.Entidades.anotacoes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CRM.Entidades.entidades;
using CRM.Entidades.sincronizador;
using System.Threading.Tasks;
using System.Data;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades;

namespace CRM.DAO
{
    namespace utils
    {
        public class PropertyCacheDC<T>
        {
            /// <summary>
            /// Stack of type and property names from the root to the entity being visited. Joined
            /// with "." it is matched against include paths; joined with "_X_" it becomes the SQL
            /// alias.
            /// </summary>
            private List<string> listPathType = new List<string>();
            /// <summary>
            /// Include paths from GetFullPropertyName, e.g. "Pedido.Cliente.Endereco". A branch is
            /// visited only when some path starts with that branch's dotted path.
            /// </summary>
            private List<string> listFiltroExpression = new List<string>();
            /// <summary>
            /// Output lines of the current build, shared by the recursive calls: column expressions
            /// in GetFieldsConsulta, JOIN clauses in GetJoinsConsulta.
            /// </summary>
            private List<string> atributos = new List<string>();
            private string innerJoin = string.Empty;

            /// <summary>
            /// Memo caches keyed by entity type; entries are added on first request and never
            /// removed. The IEnumerable caches hold deferred LINQ queries, so their attribute
            /// filters run again on each enumeration.
            /// </summary>
            static Dictionary<Type, PropertyInfo[]> PropertiesDictionary = new Dictionary<Type, PropertyInfo[]>();
            static Dictionary<Type, PropertyInfo> PropertyKeyAttributeDictionary = new Dictionary<Type, PropertyInfo>();
            static Dictionary<Type, IEnumerable<PropertyInfo>> ListPersistableTableProperties = new Dictionary<Type, IEnumerable<PropertyInfo>>();
            static Dictionary<Type, IEnumerable<PropertyInfo>> ListPersistableTablePropertiesWithForeignKey = new Dictionary<Type, IEnumerable<PropertyInfo>>();
            static Dictionary<Type, IEnumerable<PropertyInfo>> ListPersistableTablePropertiesAllForeignKey = new Dictionary<Type, IEnumerable<PropertyInfo>>();
            static Dictionary<Type, IDictionary<String, PropertyInfo>> ListPersistableTablePropertiesAllColumnAttribute = new Dictionary<Type, IDictionary<String, PropertyInfo>>();
            /// <summary>
            /// Top-level results keyed by root type name plus the include paths, e.g.
            /// "Pedido_GetFieldsConsulta_Pedido.Cliente;".
            /// </summary>
            static Dictionary<String, List<String>> ListFieldsConsulta = new Dictionary<String, List<String>>();
            static Dictionary<String, List<String>> ListJoinsConsulta = new Dictionary<String, List<String>>();
            /// <summary>
            /// Starts empty and is filled by GetTypes on first use.
            /// </summary>
            static Type[] TypesArray = new Type[] { };

            /// <summary>
            /// Returns type.GetProperties(), which gives public properties, computed once per type.
            /// </summary>
            public static PropertyInfo[] GetProperties(Type type)
            {
                if (!PropertiesDictionary.TryGetValue(type, out PropertyInfo[] value))
                {
                    value = type.GetProperties();
                    PropertiesDictionary.Add(type, value);
                }
                return value;
            }
            /// <summary>
            /// Scalar columns: properties that are not [NotMapped] or are also [Mapped], carry none
            /// of Transiente, ForeignKey or SyncDependent, and have a non-private setter.
            /// </summary>
            public static IEnumerable<PropertyInfo> GetListPersistableTableProperties(Type type)
            {
                if (!ListPersistableTableProperties.TryGetValue(type, out IEnumerable<PropertyInfo> value))
                {
                    value = GetProperties(type).Where(x => (x.GetCustomAttribute<NotMappedAttribute>() == null || x.GetCustomAttribute<MappedAttribute>() != null) && (x.GetCustomAttribute<Transiente>() == null) && x.GetCustomAttribute<ForeignKeyAttribute>() == null && x.GetCustomAttribute<SyncDependentAttribute>() == null && x.SetMethod != null && !x.SetMethod.IsPrivate);
                    ListPersistableTableProperties.Add(type, value);
                }
                return value;
            }
            /// <summary>
            /// Like GetListPersistableTableProperties, but keeps [ForeignKey] navigation properties
            /// and admits List&lt;&gt; properties even when marked [NotMapped]; GerarFieldsAsync
            /// walks this set.
            /// </summary>
            public static IEnumerable<PropertyInfo> GetListPersistableTablePropertiesWithForeignKey(Type type)
            {
                if (!ListPersistableTablePropertiesWithForeignKey.TryGetValue(type, out IEnumerable<PropertyInfo> value))
                {
                    value = GetProperties(type).Where(x => (x.GetCustomAttribute<NotMappedAttribute>() == null || x.GetCustomAttribute<MappedAttribute>() != null || x.PropertyType.IsGenericType && x.PropertyType.GetGenericTypeDefinition() == typeof(List<>)) && (x.GetCustomAttribute<Transiente>() == null) && x.GetCustomAttribute<SyncDependentAttribute>() == null && x.SetMethod != null && !x.SetMethod.IsPrivate);
                    ListPersistableTablePropertiesWithForeignKey.Add(type, value);
                }
                return value;
            }
            /// <summary>
            /// Only navigation properties: those with [ForeignKey] or of type List&lt;&gt;, with a
            /// non-private setter. GerarJoinsAsync builds one JOIN per matching entry.
            /// </summary>
            public static IEnumerable<PropertyInfo> GetListPersistableTablePropertiesAllForeignKey(Type type = null)
            {
                if (!ListPersistableTablePropertiesAllForeignKey.TryGetValue(type, out IEnumerable<PropertyInfo> value))
                {
                    value = GetProperties(type).Where(x => (x.GetCustomAttribute<ForeignKeyAttribute>() != null || (x.PropertyType.IsGenericType && x.PropertyType.GetGenericTypeDefinition() == typeof(List<>))) && x.SetMethod != null && !x.SetMethod.IsPrivate);
                    ListPersistableTablePropertiesAllForeignKey.Add(type, value);
                }
                return value;
            }
            /// <summary>
            /// Maps each [Column] name, lower-cased, to its property. ToDictionary throws if two
            /// properties share a column name that differs only in case.
            /// </summary>
            public static IDictionary<String, PropertyInfo> GetListPersistableTablePropertiesAllColumnAttribute(Type type = null)
            {
                if (!ListPersistableTablePropertiesAllColumnAttribute.TryGetValue(type, out IDictionary<string, PropertyInfo> value))
                {
                    value = GetProperties(type).Where(s => s.GetCustomAttribute<ColumnAttribute>() != null).ToDictionary(s => s.GetCustomAttribute<ColumnAttribute>()?.Name.ToLower(), s => s);
                    ListPersistableTablePropertiesAllColumnAttribute.Add(type, value);
                }
                return value;
            }
            /// <summary>
            /// Returns the SELECT column list for the include paths, one "alias.COLUMN AS
            /// alias_X_COLUMN" per line, separated by commas. Callers pass _type null;
            /// GerarFieldsAsync calls it again with a nested entity type, which reuses the instance
            /// state and skips the cache.
            /// </summary>
            public async Task<String> GetFieldsConsulta(Expression<Func<T, object>>[] includeProperties = null, Type _type = null)
            {
                Type type = typeof(T);

                String chaveCache = null;
                if (includeProperties != null)
                {
                    chaveCache = type.Name + "_GetFieldsConsulta_" + string.Join("|", includeProperties.Select(s => GetFullPropertyName<T, Object>(s))) + ";";
                }
                if (_type == null)
                {
                    // The root name is pushed before the cache lookup, so it stays on listPathType
                    // even when the cached list is returned.
                    listPathType.Add(type.Name);

                    if (ListFieldsConsulta.TryGetValue(chaveCache, out List<string> value))
                    {
                        return string.Join("," + Environment.NewLine, value);
                    }
                }
                else if (listPathType.Count == 0)
                {
                    // A call with an explicit type and no path yet uses that type as the root of
                    // the path.
                    listPathType.Add(_type.Name);
                }
                Type typeLocal = _type ?? type;

                await GerarFieldsAsync(includeProperties, _type, chaveCache, typeLocal);
                return string.Join("," + Environment.NewLine, atributos);
            }

            /// <summary>
            /// Appends column expressions for typeLocal and, through recursive GetFieldsConsulta
            /// calls, for every navigation property lying on an include path.
            /// </summary>
            private async Task GerarFieldsAsync(Expression<Func<T, object>>[] includeProperties, Type _type, string chaveCache, Type typeLocal)
            {
                if (includeProperties != null)
                {
                    for (int i = 0; i < includeProperties.Length; i++)
                    {
                        string value = GetFullPropertyName<T, Object>(includeProperties[i]);
                        listFiltroExpression.Add(value);
                    }
                }

                // OrderByDescending on a bool puts properties without [ForeignKey] first, so a
                // type's own columns are added before those of its related entities.
                IEnumerable<PropertyInfo> listPropertiesType = GetListPersistableTablePropertiesWithForeignKey(typeLocal).OrderByDescending(s => s.GetCustomAttribute<ForeignKeyAttribute>() == null);
                string pathType = (string.Join(".", listPathType) ?? "");

                // Skips the whole type unless some include path equals or extends the current
                // path. For example, with include "Pedido.Cliente" the path "Pedido.Itens" is not
                // visited.
                if (listFiltroExpression.Where(s => s == pathType || s.StartsWith(pathType)).Count() > 0)
                {
                    foreach (var propCampo in listPropertiesType)
                    {
                        string pathTypeComCampo = pathType + "." + propCampo.Name;

                        // Navigation property: its name is pushed so the nested columns get the
                        // longer alias, the nested type is walked recursively, and the name is
                        // popped so siblings see the original path.
                        if (propCampo.GetCustomAttribute<ForeignKeyAttribute>() != null)
                        {
                            listPathType.Add(propCampo.Name);

                            await GetFieldsConsulta(null, propCampo.PropertyType);

                            listPathType.RemoveAt(listPathType.LastIndexOf(propCampo.Name));
                        }
                        else if (propCampo.PropertyType.IsGenericType && propCampo.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                        {
                            var propCampoName = propCampo.Name ?? "";

                            listPathType.Add(propCampoName);

                            // A List<> property is walked through its element type, e.g.
                            // List<ItemPedido> leads to ItemPedido.
                            Type type2 = propCampo.PropertyType.GetGenericArguments().Single();

                            await GetFieldsConsulta(null, type2);

                            listPathType.RemoveAt(listPathType.LastIndexOf(propCampoName));
                        }
                        else if (listFiltroExpression.Where(s => s == propCampo.ReflectedType.Name || s == propCampo.ReflectedType.Name + "." + s || s == pathType || s == pathTypeComCampo).Count() != 0)
                        {
                            // Scalar column, added when an include path names the declaring type,
                            // the current path or this exact field. Example with path
                            // Pedido.Cliente and column NOME: "Pedido_X_Cliente.NOME AS
                            // Pedido_X_Cliente_X_NOME".
                            String nomeColuna = propCampo.GetCustomAttribute<ColumnAttribute>()?.Name;
                            String afterDot = string.Join("_X_", listPathType) + "." + nomeColuna;
                            afterDot += " AS " + string.Join("_X_", listPathType) + "_X_" + nomeColuna;
                            atributos.Add(afterDot);
                        }
                    }
                    // Nested calls share atributos with the top-level call, so only the outermost
                    // call, which sees the complete list, stores it.
                    if (_type == null)
                    {
                        // A copy of atributos is cached, so a later GetJoinsConsulta on this
                        // instance, which clears the list, leaves the cache entry as it is. Add
                        // throws if the key is already present.
                        ListFieldsConsulta.Add(chaveCache, new List<string>(atributos));
                    }
                }
            }
            /// <summary>
            /// Returns the LEFT JOIN clauses needed by the include paths, one per line, with
            /// aliases matching those from GetFieldsConsulta for the same paths. Recursive calls
            /// from GerarJoinsAsync pass the navigation property's type.
            /// </summary>
            public async Task<String> GetJoinsConsulta(Expression<Func<T, object>>[] includeProperties = null, Type _type = null)
            {
                Type type = typeof(T);
                String chaveCache = null;
                if (includeProperties != null)
                {
                    chaveCache = type.Name + "_GetJoinsConsulta_" + string.Join("|", includeProperties.Select(s => GetFullPropertyName<T, Object>(s))) + ";";
                }

                // A cache hit returns before any instance state is touched.
                if (_type == null && ListJoinsConsulta.TryGetValue(chaveCache, out List<string> value))
                {
                    return string.Join(Environment.NewLine ?? "", value);
                }

                // A top-level call starts from empty state, discarding whatever GetFieldsConsulta
                // left in atributos, listPathType and listFiltroExpression.
                if (_type == null || listPathType.Count == 0)
                {
                    atributos.Clear();
                    innerJoin = string.Empty;
                    listPathType.Clear();
                    listFiltroExpression.Clear();
                }

                if (includeProperties != null)
                {
                    for (int i = 0; i < includeProperties.Count(); i++)
                    {
                        string value2 = GetFullPropertyName<T, Object>(includeProperties[i]);
                        listFiltroExpression.Add(value2);
                    }
                }

                if (_type == null)
                    listPathType.Add(type.Name);
                else if (listPathType.Count == 0)
                    listPathType.Add(_type.Name);

                Type typeLocal = _type ?? type;

                await GerarJoinsAsync(_type, chaveCache, typeLocal);
                return string.Join(Environment.NewLine ?? "", atributos);
            }

            /// <summary>
            /// For each navigation property whose path is a prefix of an include path, pushes its
            /// name, emits one JOIN line, recurses, and pops the name again.
            /// </summary>
            private async Task GerarJoinsAsync(Type _type, string chaveCache, Type typeLocal)
            {
                string pathType = string.Join(".", listPathType);
                if (listFiltroExpression.Where(s => s == pathType || s.StartsWith(pathType)).Count() > 0)
                {

                    IEnumerable<PropertyInfo> listPropertiesType = GetListPersistableTablePropertiesAllForeignKey(typeLocal);

                    foreach (var propCampo in listPropertiesType)
                    {
                        string pathTypeComCampo = pathType + "." + propCampo.Name;
                        // Unlike scalar fields, a relation is joined only if an include path
                        // continues through it.
                        if (listFiltroExpression.Where(s => s.StartsWith(pathTypeComCampo)).Count() != 0)
                        {
                            listPathType.Add(propCampo.Name);
                            string currentPathType = (string.Join("_X_", listPathType) ?? "");
                            // Alias of the parent: the path without this property's name. For
                            // example, it is Pedido when currentPathType is Pedido_X_Cliente.
                            string oldPathType = (string.Join("_X_", listPathType.Where(s => s != propCampo.Name)) ?? "");
                            if (propCampo.PropertyType.IsGenericType && propCampo.PropertyType.GetGenericTypeDefinition() == typeof(List<>))
                            {
                                Type type2 = propCampo.PropertyType.GetGenericArguments().Single();
                                // A collection join links child and parent on the parent's ID
                                // column. For Itens on Pedido: LEFT JOIN ItemPedido AS
                                // Pedido_X_Itens ON (Pedido_X_Itens.IDPedido = Pedido.IDPedido).
                                innerJoin = "LEFT JOIN " + type2.Name + " AS " + currentPathType + " ON (" + currentPathType + ".ID" + propCampo.ReflectedType.Name + " = " + oldPathType + ".ID" + propCampo.ReflectedType.Name + ") ";
                            }
                            else
                            {
                                // A reference join matches the related table's "ID" + type name
                                // column to the parent's [ForeignKey] name. For Cliente with
                                // [ForeignKey("IDCLIENTE")]: LEFT JOIN Cliente AS Pedido_X_Cliente
                                // ON (Pedido_X_Cliente.IDCliente = Pedido.IDCLIENTE).
                                innerJoin = "LEFT JOIN " + propCampo.PropertyType.Name + " AS " + currentPathType + " ON (" + currentPathType + ".ID" + propCampo.PropertyType.Name + " = " + oldPathType + "." + propCampo.GetCustomAttribute<ForeignKeyAttribute>().Name + ") ";
                            }

                            atributos.Add(innerJoin);

                            // Recurses with the property's own type; the non-empty path keeps the
                            // recursive call from resetting the shared state.
                            await GetJoinsConsulta(null, propCampo.PropertyType);


                            listPathType.RemoveAt(listPathType.LastIndexOf(propCampo.Name));
                        }
                    }
                    // Only the outermost call stores a copy of the finished join list.
                    if (_type == null)
                    {
                        ListJoinsConsulta.Add(chaveCache, new List<string>(atributos));
                    }
                }
            }

            /// <summary>
            /// Loads the entity assembly's types once; an empty array is treated as not loaded yet.
            /// </summary>
            public static Type[] GetTypes()
            {
                if (TypesArray.Count() == 0)
                {
                    TypesArray = Assembly.Load("CRM.Entidades").GetTypes();
                }
                return TypesArray;
            }
            /// <summary>
            /// Activator.CreateInstance needs a public parameterless constructor on the given type.
            /// </summary>
            public static object CreateInstance(Type type)
            {
                return Activator.CreateInstance(type);
            }
            /// <summary>
            /// Takes obj.ToString() as the full name of a type in the CRM.Entidades assembly and
            /// creates an instance of that type.
            /// </summary>
            public static object CreateInstance(object obj)
            {
                return CreateInstance(Assembly.Load("CRM.Entidades").GetType(obj.ToString()));
            }
            /// <summary>
            /// Finds the key property: the first with [Key], else one whose name equals "ID" + type
            /// name ignoring case, e.g. IdCliente for Cliente. Only found keys are cached, so a
            /// type with neither throws on every call.
            /// </summary>
            public static PropertyInfo GetPropertyID(Type type)
            {
                if (!PropertyKeyAttributeDictionary.TryGetValue(type, out PropertyInfo value))
                {
                    value = GetProperties(type).FirstOrDefault(x => x.GetCustomAttribute<KeyAttribute>() != null) ?? GetProperties(type).FirstOrDefault(x => x.Name.ToUpper() == ("ID" + type.Name.ToUpper()));
                    if (value == null)
                    {
                        throw new System.Exception("Tabela " + type.Name + " com o campo de ID fora do padrão");
                    }
                    PropertyKeyAttributeDictionary.Add(type, value);
                }
                return value;
            }
            /// <summary>
            /// True if any property of the type carries attribute T2, using the cached property
            /// array.
            /// </summary>
            public static bool HasCustomAttributeOnAnyProperty<T2>(Type type) where T2 : Attribute
            {
                return Enumerable.Any(PropertyCacheDC<T>.GetProperties(type), (PropertyInfo x) => x.GetCustomAttribute<T2>() != null);
            }
            /// <summary>
            /// Turns x =&gt; x.Cliente.Endereco on a Pedido into "Pedido.Cliente.Endereco". Member
            /// names are pushed from the innermost access outward, and the lambda type's name is
            /// pushed last so it comes first. A body that is not a member access, such as x =&gt;
            /// x, yields the parameter's type name.
            /// </summary>
            public static String GetFullPropertyName<T2, TProperty>(Expression<Func<T2, TProperty>> exp)
            {
                Stack<string> propertyNames = new Stack<string>();
                if (!TryFindMemberExpression(exp.Body, out var memberExp))
                {
                    if (exp.Parameters.Count() == 1)
                    {
                        return exp.Parameters[0].Type.Name ?? exp.Parameters[0].Name;
                    }
                    return string.Empty;
                }
                do
                {
                    propertyNames.Push(memberExp.Member.Name);
                }
                while (TryFindMemberExpression(memberExp.Expression, out memberExp));
                propertyNames.Push(typeof(T2).Name);
                return string.Join(".", propertyNames.ToArray());
            }
            /// <summary>
            /// Accepts a member access directly, or wrapped in one Convert as produced when a
            /// value-type property is boxed to object.
            /// </summary>
            private static bool TryFindMemberExpression(Expression exp, out MemberExpression memberExp)
            {
                memberExp = exp as MemberExpression;
                if (memberExp != null)
                {
                    return true;
                }
                if (IsConversion(exp) && exp is UnaryExpression)
                {
                    memberExp = (((UnaryExpression)exp).Operand as MemberExpression);
                    if (memberExp != null)
                    {
                        return true;
                    }
                }
                return false;
            }
            private static bool IsConversion(Expression exp)
            {
                if (exp.NodeType != ExpressionType.Convert)
                {
                    return exp.NodeType == ExpressionType.ConvertChecked;
                }
                return true;
            }
            /// <summary>
            /// Reads a dotted path such as "Cliente.Endereco" from o. A null or unreadable segment
            /// is replaced by a new instance of the property's type, found ignoring case, and
            /// assigned to o, so reading a path fills in missing objects along the way.
            /// </summary>
            public object GetPropertyValue(object o, string path)
            {
                string[] parts = path.Split(new char[] { '.' });
                string head = parts[0];
                object value = null;
                try
                {
                    // GetProperty is case-sensitive and returns null for an unknown name, so the
                    // resulting exception is caught here and handled below as a null value.
                    value = o.GetType().GetProperty(head).GetValue(o, null);
                }
                catch (Exception)
                {


                }

                if (value == null)
                {

                    PropertyInfo property = o.GetType().GetProperty(head, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);

                    object obj2 = PropertyCacheDC<T>.CreateInstance(property.PropertyType);

                    property.SetValue(o, obj2, null);

                    value = property.GetValue(o);
                }

                // Recurses on the remaining path, using this segment's value as the new root.
                if (parts.Length == 1 || value == null)
                    return value;
                else
                    return GetPropertyValue(value, path.Replace(head + ".", ""));
            }
        }
    }
}
