using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{

    /// <summary>
    /// Classe do DAO referente a entidade: SolicitacaoNota
    /// </summary>
    public class SolicitacaoNotaDAO : AbstractDAO<Solicitacaonota>
    {

        /// <summary>
        /// construtor da classe
        /// </summary>
        /// <param name="TransactionDB">TransactionDB</param>
        /// <param name="Controller">controller de concorrencia</param>
        public SolicitacaoNotaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Busca o objeto de nota por ID
        /// </summary>
        /// <param name="IDSolicitacaoNota">IDSolicitacaoNota</param>
        /// <returns>Solicitacaonota</returns>
        public Solicitacaonota Get(long IDSolicitacaoNota)
        {
            // Lookup by primary key through the base class, which decides what comes back when no
            // row has this ID.
            return GetGeneric(IDSolicitacaoNota);
        }

        /// <summary>
        /// Busca o objeto de nota por ID - Async
        /// </summary>
        /// <param name="IDSolicitacaoNota">IDSolicitacaoNota</param>
        /// <returns>Solicitacaonota</returns>
        public async Task<Solicitacaonota> GetAsync(long IDSolicitacaoNota)
        {
            return await GetGenericAsync(IDSolicitacaoNota);
        }

        /// <summary>
        /// Busca os objetos de notas por solicitação
        /// </summary>
        /// <param name="IDSolicitacao">IDSolicitacao</param>
        /// <returns>List<Solicitacaonota></returns>
        public List<Solicitacaonota> GetListByIDSolicitacao(long IDSolicitacao)
        {
            // The query object is disposed when the block ends, so Open must have read every row
            // before the list is returned.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list comes from the entity's persistable attributes, so the select
                // always matches what Solicitacaonota maps.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM SOLICITACAONOTA
                                WHERE IDSOLICITACAO = @IDSOLICITACAO";
                oSQL.ParamByName["IDSOLICITACAO"] = IDSolicitacao;
                return oSQL.Open<Solicitacaonota>();
            }
        }

        /// <summary>
        /// Buscar Solicitação de nota por IDSolicitacao - ASYNC
        /// </summary>
        /// <param name="IDSolicitacao"></param>
        /// <returns>List<Solicitacaonota></returns>
        public async Task<List<Solicitacaonota>> GetListByIDSolicitacaoAsync(long IDSolicitacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same query as the synchronous version; change both together so they return the
                // same notes.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM SOLICITACAONOTA
                                WHERE IDSOLICITACAO = @IDSOLICITACAO";
                oSQL.ParamByName["IDSOLICITACAO"] = IDSolicitacao;
                // The await stays inside the using block so the query is not disposed before the
                // rows are read.
                return await oSQL.OpenAsync<Solicitacaonota>();
            }
        }

        /// <summary>
        /// Salva a entidade Solicitacaonota
        /// </summary>
        /// <param name="SolicitacaoNota"></param>
        public void Salvar(Solicitacaonota SolicitacaoNota)
        {
            // The base SaveChanges decides whether this becomes an insert or an update.
            SaveChanges(SolicitacaoNota);
        }

        /// <summary>
        /// Salva a entidade Solicitacaonota - ASYNC
        /// </summary>
        /// <param name="SolicitacaoNota"></param>
        public async Task SalvarAsync(Solicitacaonota SolicitacaoNota)
        {
            await SaveChangesAsync(SolicitacaoNota);
        }

        /// <summary>
        /// Remove a Solicitacaonota
        /// </summary>
        /// <param name="IDSolicitacaoNota">IDSolicitacaoNota</param>
        public void Remover(long IDSolicitacaoNota)
        {
            // Deletes by key only; the note does not need to be loaded first.
            Remove(IDSolicitacaoNota);
        }
    }
}
