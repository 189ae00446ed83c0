using System;
using System.Linq;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	/// <summary>
  /// Classe de acesso a dados para a entidade CampoDemonstrativoAutorizacaoFechamento.
	/// </summary>
	/// <remarks>
	/// Essa é uma classe de acesso à dados (Data Access Object) simples, com os métodos de
	/// persistência e consulta básicas de uma entidade. Aqui não há regras de negócio,
	/// apenas os métodos básicos de acesso à dados.
	/// </remarks>
	 public class CampoDemonstrativoAutorizacaoFechamentoDAO : AbstractDAO<CampoDemonstrativoAutorizacaoFechamento>
    {
        public CampoDemonstrativoAutorizacaoFechamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }
        /// <summary>
        /// A new record gets its id, creating user and creation time here. An existing one is saved
        /// with its id and creation data as they are.
        /// </summary>
        public async Task SalvarAsync(CampoDemonstrativoAutorizacaoFechamento CampoDemonstrativoAutorizacaoFechamento)
        {
            if (!await GetGenericExistsAsync(CampoDemonstrativoAutorizacaoFechamento))
            {
                // This must stay inside the not-exists branch. Running it on an update would give
                // the record a fresh id from the sequence, taken within the same transaction.
                CampoDemonstrativoAutorizacaoFechamento.IDCampoDemonstrativoAutorizacaoFechamento = Controller.GetNextID("IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO", "", null, TransactionDB);
                CampoDemonstrativoAutorizacaoFechamento.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                CampoDemonstrativoAutorizacaoFechamento.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            await SaveChangesAsync(CampoDemonstrativoAutorizacaoFechamento);
        }
         public async Task<CampoDemonstrativoAutorizacaoFechamento> GetByIDCampoDemonstrativoAsync(long IDCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                     $@"SELECT
                                {GetStringPersistableAttributes()}
                            FROM CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO
                            WHERE IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO";

                oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;

                // Returns null when nothing matches. If several authorizations share the same
                // field, the first row read is returned, and the query sets no order.
                var lista = await oSQL.OpenAsync<CampoDemonstrativoAutorizacaoFechamento>();

                if (lista == null || lista.Count == 0)
                {
                    return null;
                }
                return lista.First();
            }
        }
    }
}
