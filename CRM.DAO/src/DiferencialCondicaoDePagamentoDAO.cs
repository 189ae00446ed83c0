/*
 * Reads and writes DiferencialCondicaoDePagamento rows through AbstractDAO. Every read runs the
 * same SELECT *, which PreparaSQLGet builds, and the arguments passed to it decide which filter is
 * added. The lookups come in sync and async pairs that build the same query. Saves and deletes go
 * straight to the base class's SaveChanges, SaveChangesAsync and Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace CRM.DAO.dao
{
    public class DiferencialCondicaoDePagamentoDAO : AbstractDAO<DiferencialCondicaoDePagamento>
    {
        public DiferencialCondicaoDePagamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { } 

        public List<DiferencialCondicaoDePagamento> GetListDiferencialCondicaoDePagamento()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB, true))
            {
                PreparaSQLGet(oSQL);
                // No ID is passed, so PreparaSQLGet adds no filter and every row in the table is
                // returned.
                return oSQL.Open<DiferencialCondicaoDePagamento>();
            }           
        }
        public async Task<List<DiferencialCondicaoDePagamento>> GetListDiferencialCondicaoDePagamentoAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL);
                return  await oSQL.OpenAsync<DiferencialCondicaoDePagamento>();
            }
        }
        public DiferencialCondicaoDePagamento GetDiferencialCondicaoDePagamentoPorId(Int64 IdDiferencialCondicaoDePagamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdDiferencialCondicaoDePagamento);
                // The ID filter matches at most one key, so FirstOrDefault gives that row or null
                // when the ID does not exist.
                return oSQL.Open<DiferencialCondicaoDePagamento>().FirstOrDefault();
            }
        }
        public async Task<DiferencialCondicaoDePagamento> GetDiferencialCondicaoDePagamentoPorIdAsync(Int64 IdDiferencialCondicaoDePagamento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdDiferencialCondicaoDePagamento);
                // The result is copied with ToList before FirstOrDefault, so this returns the same
                // row, or null, as the synchronous version.
                return  (await oSQL.OpenAsync<DiferencialCondicaoDePagamento>()).ToList().FirstOrDefault();
            }
        }

        /// <summary>
        /// Duplicate-description check: true when a row other than IdOrigem has a description
        /// matching Descricao, compared with ILIKE. For example, IdOrigem 5 and "30 dias" finds "30
        /// DIAS" on row 8 but ignores row 5 itself.
        /// </summary>
        public bool PossuiDiferencialCondicaoDePagamentoDescricao(Int64 IdOrigem, string Descricao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGet(oSQL, IdOrigem, Descricao);
                int num = oSQL.Open<DiferencialCondicaoDePagamento>().Count();
                return num > 0;
            }
        }

        public void Salvar(DiferencialCondicaoDePagamento DiferencialCondicaoDePagamento)
        {
            SaveChanges(DiferencialCondicaoDePagamento);
        }
        public async Task SalvarAsync(DiferencialCondicaoDePagamento DiferencialCondicaoDePagamento)
        {
            await SaveChangesAsync(DiferencialCondicaoDePagamento);
        }
        public void Excluir(Int64 IdDiferencialCondicaoDePagamento)
        {
            Remove(IdDiferencialCondicaoDePagamento);
        }

        /// <summary>
        /// The base text ends in WHERE 1 = 1 so each optional filter can be appended as " AND ...".
        /// A Descricao given without an ID adds no filter at all.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, Int64? IdDiferencialCondicaoDePagamento = null, String Descricao = null)
        {
            oSQL.SQL = $@"SELECT *
                            FROM DIFERENCIALCONDICAODEPAGAMENTO
                           WHERE 1 = 1 ";
            // An ID with no description is a plain primary-key lookup.
            if (IdDiferencialCondicaoDePagamento.HasValue && Descricao == null)
            {
                oSQL.SQL += " AND IDDIFERENCIALCONDICAODEPAGAMENTO = @IDDIFERENCIALCONDICAODEPAGAMENTO ";
                oSQL.ParamByName["IDDIFERENCIALCONDICAODEPAGAMENTO"] = IdDiferencialCondicaoDePagamento;
            }
            // An ID with a description excludes that ID and matches the description without regard
            // to case.
            if (IdDiferencialCondicaoDePagamento.HasValue && Descricao != null)
            {
                oSQL.SQL += " AND IDDIFERENCIALCONDICAODEPAGAMENTO <> @IDDIFERENCIALCONDICAODEPAGAMENTO AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDDIFERENCIALCONDICAODEPAGAMENTO"] = IdDiferencialCondicaoDePagamento;
            }
        }
    }
}
