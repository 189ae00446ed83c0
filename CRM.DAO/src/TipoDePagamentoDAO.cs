/*
 * Reads, saves and deletes payment types (TIPODEPAGAMENTO). A single PreparaSQLGet builder appends
 * filters to an always-true WHERE and serves the lists, the key lookup and the description check.
 * Writes go to the base class's SaveChanges and Remove. No business-group filter is applied.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class TipoDePagamentoDAO : AbstractDAO<TipoDePagamento>
    {
        public TipoDePagamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }

        public List<TipoDePagamento> GetListTipoDePagamento()
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB, true, false);

            PreparaSQLGet(oSQL);

            return oSQL.Open<TipoDePagamento>();
        }

        /// <summary>
        /// With apenasAtivos only ATIVO = 1 rows come back; the default false returns every row,
        /// inactive ones included.
        /// </summary>
        public async Task<List<TipoDePagamento>> GetListTipoDePagamentoAsync(bool apenasAtivos = false)
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);

            PreparaSQLGet(oSQL, apenasAtivos:apenasAtivos);

            return await oSQL.OpenAsync<TipoDePagamento>();
        }

        public TipoDePagamento GetTipoDePagamentoPorId(long IdTipoDePagamento)
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);
            PreparaSQLGet(oSQL, IdTipoDePagamento);
            return oSQL.Open<TipoDePagamento>().FirstOrDefault();
        }

        public async Task<TipoDePagamento> GetTipoDePagamentoPorIdAsync(long IdTipoDePagamento)
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);
            PreparaSQLGet(oSQL, IdTipoDePagamento);
            // ToList copies the async result before taking the first element; null means no
            // payment type has the key.
            return (await oSQL.OpenAsync<TipoDePagamento>()).ToList().FirstOrDefault();
        }

        /// <summary>
        /// Counts payment types other than IdTipoDePagamento whose description matches ignoring
        /// case; zero gives false. Checking ID 4 with "Pix" while ID 9 holds "PIX" returns true.
        /// </summary>
        public bool PossuiTipoDePagamentoDescricao(long IdTipoDePagamento, string Descricao)
        {
            using var oSQL = Util.SQLQueryNewInstance(this.TransactionDB);

            PreparaSQLGet(oSQL, IdTipoDePagamento, Descricao);

            return oSQL.Open<TipoDePagamento>().Count() > 0;
        }

        public void Salvar(TipoDePagamento TipoDePagamento)
        {
            this.SaveChanges(TipoDePagamento);
        }

        public async Task SalvarAsync(TipoDePagamento TipoDePagamento)
        {
            await this.SaveChangesAsync(TipoDePagamento);
        }

        /// <summary>
        /// Deletion by key goes through the base class's Remove; references from other tables are
        /// not checked here.
        /// </summary>
        public void Excluir(long IdTipoDePagamento)
        {
            this.Remove(IdTipoDePagamento);
        }

        /// <summary>
        /// The &lt;&gt; test excludes the record being edited, so it is never reported as its own
        /// duplicate. A description given without an ID adds no filter, and apenasAtivos leaves out
        /// rows whose ATIVO is NULL.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IdTipoDePagamento = null, string Descricao = null, bool apenasAtivos = false)
        {
            oSQL.SQL = $@"SELECT *
                            FROM TIPODEPAGAMENTO
                           WHERE 1 = 1 ";

            if (IdTipoDePagamento != null && Descricao == null)
            {
                oSQL.SQL += " AND IDTIPODEPAGAMENTO = @IDTIPODEPAGAMENTO ";
                oSQL.ParamByName["IDTIPODEPAGAMENTO"] = IdTipoDePagamento;
            }

            if (IdTipoDePagamento != null && Descricao != null)
            {
                oSQL.SQL += " AND IDTIPODEPAGAMENTO <> @IDTIPODEPAGAMENTO AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDTIPODEPAGAMENTO"] = IdTipoDePagamento;
            }

            if (apenasAtivos)
            {
                oSQL.SQL += " AND ATIVO = 1";
            }

        }

    }
    
}
