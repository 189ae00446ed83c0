/*
 * Generic data-access contract for an entity T with a parameterless constructor. It covers sync
 * and async fetch by ID, fetch by ERP key or all rows, existence checks, save and remove. It also
 * has helpers that build SQL field lists, joins and conditions from property expressions, and that
 * list an entity type's persistable properties through reflection. Several members take an
 * optional Type, so one DAO can generate SQL for a type other than T.
 */
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace CRM.DAO.interfaces
{
    public interface IAbstractDAO<T> where T : new()
    {
        Expression<Func<T, object>>[] GetCamposConsulta(params Expression<Func<T, object>>[] includeProperties);
        Expression<Func<T, object>> GetCondicaoConsulta(Expression<Func<T, object>> expression);
        Task<List<PK>> GetCreateUpdateDate(string primaryKey);
        Task<string> GetFieldsConsulta(Expression<Func<T, object>>[] includeProperties = null, Type _type = null);
        string GetFieldsQueryConsulta(Expression<Func<T, object>> expression, ISQLQuery oSQL);
        /// <summary>
        /// Same as the overload above, with an entity ID added to the generated query text.
        /// </summary>
        string GetFieldsQueryConsulta(long ID, Expression<Func<T, object>> expression, ISQLQuery oSQL);
        T GetGeneric(long ID);
        Task<T> GetGenericAsync(long ID, Expression<Func<T, object>>[] CamposConsulta = null, Expression<Func<T, object>> CondicaoConsulta = null);
        Task<IEnumerable<T>> GetAllAsync();
        Task<T> GetPorChaveERPAsync(string chave);
        bool GetGenericExists(T entity);
        Task<bool> GetGenericExistsAsync(T entity);
        Task<string> GetJoinsConsulta(Expression<Func<T, object>>[] includeProperties = null, Type _type = null);
        IEnumerable<PropertyInfo> GetListPersistableTableProperties(Type type = null);
        /// <summary>
        /// CamposIgnoraveis names properties to leave out of the generated attribute list.
        /// </summary>
        string GetStringPersistableAttributes(string Alias = null, params string[] CamposIgnoraveis);
        string GetStringPersistableAttributes(Type type, string Alias = null, params string[] CamposIgnoraveis);
        bool Remove(long ID);
        void SaveChanges(T entity);
        Task SaveChangesAsync(T entity);
    }
}
