using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;

namespace CRM.Regras.regras
{
    /// <summary>Records of any entity for a picker (combo), filtered as the picker asks.</summary>
    public class ComboBO
    {
        private readonly ITransactionDB TransactionDB;

        public ComboBO(ITransactionDB TransactionDB = null)
        {
            this.TransactionDB = TransactionDB;
        }

        /// <summary>
        /// The records of the entity's table: the one whose key is IDCombo when given; those whose
        /// description contains Filtro when typed; of the company IDEmpresa when the table has a
        /// company. Ordered by description.
        /// </summary>
        public async Task<List<T>> AutoCompleteAsync<T>(FiltroAutoComplete Filtro) where T : new()
        {
            var Tipo = typeof(T);
            var Tabela = Tipo.GetCustomAttribute<TableAttribute>()?.Name ?? Tipo.Name.ToUpperInvariant();
            var Colunas = Tipo.GetProperties()
                .Select(p => new { Propriedade = p, Coluna = p.GetCustomAttribute<ColumnAttribute>()?.Name })
                .Where(c => c.Coluna != null).ToList();
            var Chave = Colunas.FirstOrDefault(c => c.Propriedade.GetCustomAttribute<KeyAttribute>() != null)?.Coluna;
            bool TemDescricao = Colunas.Any(c => c.Coluna == "DESCRICAO");
            bool TemEmpresa = Colunas.Any(c => c.Coluna == "IDEMPRESA");

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = $"SELECT * FROM {Tabela} WHERE 1 = 1";
                if (Chave != null && long.TryParse(Filtro?.IDCombo, out long IDCombo))
                {
                    oSQL.SQL += $" AND {Chave} = @IDCOMBO";
                    oSQL.ParamByName["IDCOMBO"] = IDCombo;
                }
                if (TemDescricao && !string.IsNullOrWhiteSpace(Filtro?.Filtro))
                {
                    oSQL.SQL += " AND UPPER(DESCRICAO) LIKE @FILTRO";
                    oSQL.ParamByName["FILTRO"] = "%" + Filtro.Filtro.Trim().ToUpperInvariant() + "%";
                }
                if (TemEmpresa && long.TryParse(Filtro?.IDEmpresa, out long IDEmpresa))
                {
                    oSQL.SQL += " AND (IDEMPRESA = @IDEMPRESA OR IDEMPRESA IS NULL)";
                    oSQL.ParamByName["IDEMPRESA"] = IDEmpresa;
                }
                if (TemDescricao)
                    oSQL.SQL += " ORDER BY DESCRICAO";
                return await oSQL.OpenAsync<T>();
            }
        }

using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>The records a picker lists for any entity, through ComboDAO.</summary>
    public class ComboBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ComboBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>The records of T that the filter names (its id, a part of its description, its company).</summary>
        public Task<List<T>> AutoCompleteAsync<T>(FiltroAutoComplete Filtro) where T : new()
        {
            return new ComboDAO<T>(TransactionDB, Controller).AutoCompleteAsync(Filtro);
        }
    }
}
