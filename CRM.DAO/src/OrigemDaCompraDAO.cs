/*
 * Manages purchase-origin records in table ORIGEMDACOMPRA. All reads share PreparaSQLGet, which
 * can filter in two ways: by exact id, or by "same description under a different id". That second
 * filter serves as a duplicate-description check before saving. Saving and deleting go straight to
 * the base class, with no id assignment here.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class OrigemDaCompraDAO
        : AbstractDAO<OrigemDaCompra>
    {

        #region Construtores

        public OrigemDaCompraDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        #endregion

        #region Métodos Públicos

        public List<OrigemDaCompra> GetListOrigemDaCompra()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return oSQL.Open<OrigemDaCompra>();
            }
        }
        public async Task<List<OrigemDaCompra>> GetListOrigemDaCompraAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);

                return await oSQL.OpenAsync<OrigemDaCompra>();
            }
        }
        /// <summary>
        /// Returns the first row matching the id, or null when none exists.
        /// </summary>
        public OrigemDaCompra GetOrigemDaCompraPorId(long IdOrigemDaCompra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdOrigemDaCompra);

                return oSQL.Open<OrigemDaCompra>().FirstOrDefault();
            }
        }
        public async Task<OrigemDaCompra> GetOrigemDaCompraPorIdAsync(long IdOrigemDaCompra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdOrigemDaCompra);

                return (await oSQL.OpenAsync<OrigemDaCompra>()).ToList().FirstOrDefault();
            }
        }
        /// <summary>
        /// Returns true when some other record, meaning any id except IdOrigem, has a description
        /// that matches Descricao under ILIKE, so case is ignored. For example, IdOrigem 3 with
        /// "Feira" returns true if record 7 holds "FEIRA", and false if only record 3 does.
        /// </summary>
        public bool PossuiOrigemDaCompraDescricao(long IdOrigem, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdOrigem, Descricao);

                return oSQL.Open<OrigemDaCompra>().Count() > 0;
            }
        }

        /// <summary>
        /// Passes the entity straight to SaveChanges; any id must already be set by the caller or
        /// the base class.
        /// </summary>
        public void Salvar(OrigemDaCompra OrigemDaCompra)
        {

            SaveChanges(OrigemDaCompra);
        }
        public async Task SalvarAsync(OrigemDaCompra OrigemDaCompra)
        {
            await SaveChangesAsync(OrigemDaCompra);
        }

        public void Excluir(long IdOrigemDaCompra)
        {
            Remove(IdOrigemDaCompra);
        }

        /// <summary>
        /// Selects every column. Which clause is appended depends on which arguments are present:
        /// an id alone adds an equality test, and an id with a description adds an exclusion of
        /// that id plus a description match. With a null id, no clause is added at all.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IdOrigemDaCompra = null, string Descricao = null)
        {
            oSQL.SQL = "SELECT *" + @"
                            FROM ORIGEMDACOMPRA
                           WHERE 1 = 1 ";

            if (IdOrigemDaCompra != null && Descricao == null)
            {
                oSQL.SQL += " AND IDORIGEMDACOMPRA = @IDORIGEMDACOMPRA ";
                oSQL.ParamByName["IDORIGEMDACOMPRA"] = IdOrigemDaCompra;
            }
            if (IdOrigemDaCompra != null && Descricao != null)
            {
                oSQL.SQL += " AND IDORIGEMDACOMPRA <> @IDORIGEMDACOMPRA AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDORIGEMDACOMPRA"] = IdOrigemDaCompra;
            }
        }

        #endregion

    }
}
