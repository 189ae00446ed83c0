using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// The records of any entity a picker lists: by its id, by a part of its description (case
    /// ignored) and, for an entity with a company (IDEMPRESA), of that company; by description.
    /// </summary>
    public class ComboDAO<T> : AbstractDAO<T> where T : new()
    {
        public ComboDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        private static bool TemColuna(string Coluna)
        {
            return typeof(T).GetProperties().Any(p => p.GetCustomAttribute<ColumnAttribute>()?.Name == Coluna && p.GetCustomAttribute<NotMappedAttribute>() == null);
        }

        public async Task<List<T>> AutoCompleteAsync(FiltroAutoComplete Filtro)
        {
            using (ISQLQuery oSQL = Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $"SELECT {GetStringPersistableAttributes()} FROM {GetEntityName()} WHERE 1 = 1 ";
                if (long.TryParse(Filtro?.IDCombo, out long ID))
                {
                    oSQL.SQL += $" AND {GetEntityIDName()} = @IDCOMBO ";
                    oSQL.ParamByName["IDCOMBO"] = ID;
                }
                bool TemDescricao = TemColuna("DESCRICAO");
                if (TemDescricao && !string.IsNullOrWhiteSpace(Filtro?.Filtro))
                {
                    oSQL.SQL += " AND UPPER(DESCRICAO) LIKE @FILTRO ";
                    oSQL.ParamByName["FILTRO"] = "%" + Filtro.Filtro.Trim().ToUpper() + "%";
                }
                if (TemColuna("IDEMPRESA") && long.TryParse(Filtro?.IDEmpresa, out long IDEmpresa))
                {
                    oSQL.SQL += " AND (IDEMPRESA = @IDEMPRESA OR IDEMPRESA IS NULL) ";
                    oSQL.ParamByName["IDEMPRESA"] = IDEmpresa;
                }
                if (TemDescricao)
                    oSQL.SQL += " ORDER BY DESCRICAO";
                return await oSQL.OpenAsync<T>();
            }
        }
    }
}
