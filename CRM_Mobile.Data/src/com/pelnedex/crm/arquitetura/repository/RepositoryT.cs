using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository
{
    /// <summary>
    /// The IRepository members for an entity whose table follows the house convention: the table
    /// of the entity's sqlite-net mapping, keyed by ID + table name. A new record carries id -1 or
    /// 0 and gets the next id of the table from DralaTra; saving goes through Insert/Execute, so it
    /// is logged for the sync like every other write.
    /// </summary>
    public class Repository<T> : Repository, IRepository<T> where T : class, new()
    {
        private TableMapping Mapping
        {
            get { return connection.GetMapping<T>(); }
        }

        private string ChavePrimaria(TableMapping mapping)
        {
            return "ID" + mapping.TableName.ToUpper();
        }

        public bool Salvar(T entity)
        {
            TableMapping mapping = Mapping;
            string pk = ChavePrimaria(mapping);
            TableMapping.Column colunaPk = mapping.Columns.FirstOrDefault(c => c.Name.ToUpper() == pk);
            if (colunaPk == null)
                throw new InvalidOperationException("A tabela " + mapping.TableName + " não tem a coluna " + pk);

            var colunas = mapping.Columns.Where(c => c != colunaPk).ToList();
            object id = colunaPk.GetValue(entity);
            long valorId = id == null ? 0 : Convert.ToInt64(id);

            if (valorId <= 0)
            {
                valorId = DralaTra.getInstance().getNextID(mapping.TableName.ToUpper());
                colunaPk.SetValue(entity, Convert.ChangeType(valorId, Nullable.GetUnderlyingType(colunaPk.ColumnType) ?? colunaPk.ColumnType));

                var todas = new[] { colunaPk }.Concat(colunas).ToList();
                string sql = "INSERT INTO " + mapping.TableName + " (" + string.Join(", ", todas.Select(c => c.Name)) + ") VALUES ("
                           + string.Join(", ", todas.Select(c => "?")) + ")";
                return Insert(sql, todas.Select(c => c.GetValue(entity)).ToArray()) > 0;
            }

            string update = "UPDATE " + mapping.TableName + " SET " + string.Join(", ", colunas.Select(c => c.Name + " = ?")) + " WHERE " + pk + " = ?";
            return Execute(update, colunas.Select(c => c.GetValue(entity)).Concat(new object[] { valorId }).ToArray()) > 0;
        }

        public bool Excluir(long ID)
        {
            TableMapping mapping = Mapping;
            return Delete(mapping.TableName, ChavePrimaria(mapping), ID);
        }

        public List<T> Select()
        {
            return Select<T>("SELECT * FROM " + Mapping.TableName, new object[] { });
        }

        public T GetPorID(long ID)
        {
            TableMapping mapping = Mapping;
            return Select<T>("SELECT * FROM " + mapping.TableName + " WHERE " + ChavePrimaria(mapping) + " = ?", new object[] { ID })?.FirstOrDefault();
        }
    }
}
