/*
 * Reads, saves and deletes order types (TIPODEORDEM). Every read goes through PreparaSQLGet, which
 * starts from an always-true WHERE and appends optional filters. That one builder serves the full
 * list, the active list, the key lookup and the duplicate-description check, and it applies no
 * business-group filter.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class TipoDeOrdemDAO : AbstractDAO<TipoDeOrdem>
    {
        public TipoDeOrdemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
            
        }

        public List<TipoDeOrdem> GetListTipoDeOrdem()
        {
            // Only this list passes the extra true, false arguments when opening its query; the
            // others use the one-argument form.
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB, true, false);
            
            PreparaSQLGet(oSQL);

            return oSQL.Open<TipoDeOrdem>();
        }

        public async Task<List<TipoDeOrdem>> GetListTipoDeOrdemAsync(bool apenasAtivos = false)
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);

            PreparaSQLGet(oSQL, apenasAtivos: apenasAtivos);

            return await oSQL.OpenAsync<TipoDeOrdem>();
        }

        public TipoDeOrdem GetTipoDeOrdemPorId(long IdTipoDeOrdem)
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);
            PreparaSQLGet(oSQL, IdTipoDeOrdem);
            // Taking FirstOrDefault of the opened list gives null when no row has the key.
            return oSQL.Open<TipoDeOrdem>().FirstOrDefault();
        }

        public async Task<TipoDeOrdem> GetTipoDeOrdemPorIdAsync(long IdTipoDeOrdem)
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB); 
            PreparaSQLGet(oSQL, IdTipoDeOrdem);
            return (await oSQL.OpenAsync<TipoDeOrdem>()).ToList().FirstOrDefault();
        }

        /// <summary>
        /// True when another order type has this description, ignoring case and with no wildcards
        /// added. Saving ID 5 as "Venda" while ID 2 holds "venda" returns true.
        /// </summary>
        public bool PossuiTipoDeOrdemDescricao(long IdTipoOrdem, string Descricao)
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);

            PreparaSQLGet(oSQL, IdTipoOrdem, Descricao);

            return oSQL.Open<TipoDeOrdem>().Count() > 0;
        }

        public void Salvar(TipoDeOrdem TipoDeOrdem)
        {
            this.SaveChanges(TipoDeOrdem);
        }

        public async Task SalvarAsync(TipoDeOrdem TipoDeOrdem)
        {
            await this.SaveChangesAsync(TipoDeOrdem);
        }

        public void Excluir(long IdTipoDeOrdem)
        {
            this.Remove(IdTipoDeOrdem);
        }

        /// <summary>
        /// The filter depends on both arguments: an ID alone selects that row, and an ID with a
        /// description excludes that row and matches the description. A description without an ID
        /// adds nothing, and "1 = 1" lets each filter begin with AND.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IdTipoDeOrdem = null, string Descricao = null, Boolean apenasAtivos = false)
        {
            oSQL.SQL = $@"SELECT *
                            FROM TIPODEORDEM
                           WHERE 1 = 1 ";

            if (IdTipoDeOrdem != null && Descricao == null)
            {
                oSQL.SQL += " AND IDTIPODEORDEM = @TIPODEORDEM ";
                oSQL.ParamByName["TIPODEORDEM"] = IdTipoDeOrdem;
            }

            if (IdTipoDeOrdem != null && Descricao != null)
            {
                oSQL.SQL += " AND IDTIPODEORDEM <> @TIPODEORDEM AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["TIPODEORDEM"] = IdTipoDeOrdem;
            }

            if (apenasAtivos)
            {
                oSQL.SQL += " AND ATIVO = 1";
            }

        }

    }
}
