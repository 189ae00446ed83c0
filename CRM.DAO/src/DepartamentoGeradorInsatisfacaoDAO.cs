/*
 * Data access for DepartamentoGeradorInsatisfacao records: listing by dissatisfaction type,
 * fetching by id, checking for a duplicate description, saving and deleting. Every read goes
 * through PreparaSQLGet, whose optional arguments decide which filters are appended to a WHERE 1 =
 * 1 base; the sync and async pairs run identical SQL.
 */
namespace CRM.DAO.dao
{
    using CRM.DAO.interfaces;
    using CRM.Entidades.entidades;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    public class DepartamentoGeradorInsatisfacaoDAO : AbstractDAO<DepartamentoGeradorInsatisfacao>
    {
        #region ............. Construtor de Classes ...................

        public DepartamentoGeradorInsatisfacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) :
           base(TransactionDB, Controller)
        {
        }

        #endregion

        #region ............... Métodos ................

        /// <summary>
        /// Filters only by IDTIPOINSATISFACAO, so a type with no rows yields an empty list.
        /// </summary>
        public List<DepartamentoGeradorInsatisfacao> GetListDepartamentoGeradorInsatisfacao(long IdTipoInsatisfacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdTipoInsatisfacao);

                return oSQL.Open<DepartamentoGeradorInsatisfacao>();
            }
        }

        public async Task<List<DepartamentoGeradorInsatisfacao>> GetListDepartamentoGeradorInsatisfacaoAsync(long IdTipoInsatisfacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdTipoInsatisfacao);

                return await oSQL.OpenAsync<DepartamentoGeradorInsatisfacao>();
            }
        }

        /// <summary>
        /// Passes a null type so that only the id filter applies; FirstOrDefault returns null when
        /// nothing matches.
        /// </summary>
        public DepartamentoGeradorInsatisfacao GetDepartamentoGeradorInsatisfacaoPorId(long IdDepartamentoGeradorInsatisfacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, default(long?), IdDepartamentoGeradorInsatisfacao);

                return oSQL.Open<DepartamentoGeradorInsatisfacao>().FirstOrDefault();
            }
        }

        public async Task<DepartamentoGeradorInsatisfacao> GetDepartamentoGeradorInsatisfacaoPorIdAsync(long IdDepartamentoGeradorInsatisfacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, default(long?), IdDepartamentoGeradorInsatisfacao);

                return (await oSQL.OpenAsync<DepartamentoGeradorInsatisfacao>()).ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// IdDepartamento fills the id parameter, and because Descricao is present the filter
        /// becomes "id &lt;&gt;", which excludes that record from the check. Example: id 5 with
        /// "Vendas" returns true only if another row of the same type has that description,
        /// ignoring case.
        /// </summary>
        public bool PossuiDepartamentoGeradorInsatisfacaoDescricao(long IdTipoInsatisfacao, long IdDepartamento, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdTipoInsatisfacao, IdDepartamento, Descricao);

                return oSQL.Open<DepartamentoGeradorInsatisfacao>().Count() > 0;
            }
        }

        public void Salvar(DepartamentoGeradorInsatisfacao DepartamentoGeradorInsatisfacao)
        {
            SaveChanges(DepartamentoGeradorInsatisfacao);
        }

        public async Task SalvarAsync(DepartamentoGeradorInsatisfacao DepartamentoGeradorInsatisfacao)
        {
            await SaveChangesAsync(DepartamentoGeradorInsatisfacao);
        }

        public void Excluir(long IdDepartamentoGeradorInsatisfacao)
        {
            Remove(IdDepartamentoGeradorInsatisfacao);
        }

        /// <summary>
        /// Filters by which arguments are set. A type adds equality on the type. An id without a
        /// description matches that id. An id with a description excludes that id and matches the
        /// description. A description without an id adds no filter.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IdTipoInsatisfacao = null
                                 , long? IdDepartamentoGeradorInsatisfacao = null, string Descricao = null)
        {
            oSQL.SQL = @"SELECT IdDepartamentoGeradorInsatisfacao,
                                    IDTIPOINSATISFACAO,
                                    DESCRICAO,
                                    ATIVO
                            FROM DepartamentoGeradorInsatisfacao
                           WHERE 1 = 1 ";

            if (IdTipoInsatisfacao.HasValue)
            {
                oSQL.SQL += " AND IDTIPOINSATISFACAO = @IDTIPOINSATISFACAO ";
                oSQL.ParamByName["IDTIPOINSATISFACAO"] = IdTipoInsatisfacao;
            }

            if (IdDepartamentoGeradorInsatisfacao.HasValue && Descricao == null)
            {
                oSQL.SQL += " AND IDDepartamentoGeradorInsatisfacao = @IDDepartamentoGeradorInsatisfacao ";
                oSQL.ParamByName["IDDepartamentoGeradorInsatisfacao"] = IdDepartamentoGeradorInsatisfacao;
            }

            if (IdDepartamentoGeradorInsatisfacao.HasValue && Descricao != null)
            {
                // ILIKE with no wildcards added means the whole description must match apart from
                // letter case; any % or _ inside Descricao still act as wildcards.
                oSQL.SQL += " AND IDDepartamentoGeradorInsatisfacao <> @IDDepartamentoGeradorInsatisfacao AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDDepartamentoGeradorInsatisfacao"] = IdDepartamentoGeradorInsatisfacao;
            }
        }

        #endregion
    }
}
