using CRM.DAO.interfaces;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    using CRM.Entidades.entidades;
    using System.Collections.Generic;

    /// <summary>
    /// Classe de manipulação do banco de dados da tabela CampoDemonstrativoImagem
    /// </summary>
    public class CampoDemonstrativoImagemDAO : AbstractDAO<CampoDemonstrativoImagem>
    {
        /// <summary>
        /// Construtor padrão
        /// </summary>
        /// <param name='TransactionDB'>Instância de transação de banco de dados.</param>
        public CampoDemonstrativoImagemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoImagem.
        /// </summary>
        /// <param name="IDCampoDemonstrativoImagem">Código da CampoDemonstrativoImagem</param>
        /// <returns>CampoDemonstrativoImagem localizado.</returns>  
        public CampoDemonstrativoImagem Get(long IDCampoDemonstrativoImagem)
        {
            return GetGeneric(IDCampoDemonstrativoImagem);
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoImagem.
        /// </summary>
        /// <param name="IDCampoDemonstrativoImagem">Código da CampoDemonstrativoImagem</param>
        /// <returns>CampoDemonstrativoImagem localizado.</returns>  
        public async Task<CampoDemonstrativoImagem> GetAsync(long IDCampoDemonstrativoImagem)
        {
            return await GetGenericAsync(IDCampoDemonstrativoImagem, null, null);
        }

        /// <summary>
        /// Builds the shared SELECT for the list methods. "WHERE 1 = 1" lets each optional filter
        /// be appended with a leading AND without tracking whether it is the first condition. With
        /// IDCampoDemonstrativo null, every row in the table is selected.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDCampoDemonstrativo = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                           FROM CAMPODEMONSTRATIVOIMAGEM
                          WHERE 1 = 1";

            // The ID goes in as a parameter rather than as text, so the SQL string is the same for
            // every ID. No ORDER BY is added, so rows come back in whatever order the database
            // returns them.
            if (IDCampoDemonstrativo != null)
            {
                oSQL.SQL += " AND IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO ";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;
            }
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoImagem.
        /// </summary>
        /// <returns>CampoDemonstrativoImagem localizado.</returns>  
        public List<CampoDemonstrativoImagem> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<CampoDemonstrativoImagem>();
            }
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoImagem.
        /// </summary>
        /// <returns>CampoDemonstrativoImagem localizado.</returns>  
        public async Task<List<CampoDemonstrativoImagem>> GetListAsync()
        {
            // The await sits inside the using block, so the query is disposed only after OpenAsync
            // has finished reading.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<CampoDemonstrativoImagem>();
            }
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoImagem.
        /// </summary>
        /// <returns>CampoDemonstrativoImagem localizado.</returns>  
        public List<CampoDemonstrativoImagem> GetListPorCampoDemonstrativo(long IDCampoDemonstrativo)
        {
            List<CampoDemonstrativoImagem> listCampoDemonstrativoImagem;
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDCampoDemonstrativo);
                listCampoDemonstrativoImagem = oSQL.Open<CampoDemonstrativoImagem>();
            }

            return listCampoDemonstrativoImagem;
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoImagem.
        /// </summary>
        /// <returns>CampoDemonstrativoImagem localizado.</returns>  
        public async Task<List<CampoDemonstrativoImagem>> GetListPorCampoDemonstrativoAsync(long IDCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDCampoDemonstrativo);
                return await oSQL.OpenAsync<CampoDemonstrativoImagem>();
            }
        }

        /// <summary>
        /// Método para salvar CampoDemonstrativoImagem. <br/>
        /// Obs.: O CampoDemonstrativoImagem.CampoDemonstrativoImagem tem que conter valor!
        /// </summary>
        /// <param name="CampoDemonstrativoImagem">Entidade a ser persistida</param>
        public void Salvar(CampoDemonstrativoImagem CampoDemonstrativoImagem)
        {
            // The existence check decides between insert and update. On insert, any ID already set
            // on the entity is replaced by the next CAMPODEMONSTRATIVOIMAGEM sequence value, drawn
            // under the current transaction. The creator and creation time are stamped only then.
            // On update only the change time is set, and the creation fields are not touched here.
            if (GetGenericExists(CampoDemonstrativoImagem) == false)
            {
                CampoDemonstrativoImagem.IDCampoDemonstrativoImagem = Controller.GetNextID("CAMPODEMONSTRATIVOIMAGEM", "", null, TransactionDB);
                CampoDemonstrativoImagem.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                CampoDemonstrativoImagem.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            else
            {
                CampoDemonstrativoImagem.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
            }

            SaveChanges(CampoDemonstrativoImagem);
        }

        /// <summary>
        /// Método para salvar CampoDemonstrativoImagem. <br/>
        /// Obs.: O CampoDemonstrativoImagem.CampoDemonstrativoImagem tem que conter valor!
        /// </summary>
        /// <param name="CampoDemonstrativoImagem">Entidade a ser persistida</param>
        public async Task SalvarAsync(CampoDemonstrativoImagem CampoDemonstrativoImagem)
        {
            // Follows the same insert-or-update rule as Salvar. Only the existence check and the
            // save are awaited; the new ID is still drawn synchronously.
            if (await GetGenericExistsAsync(CampoDemonstrativoImagem) == false)
            {
                CampoDemonstrativoImagem.IDCampoDemonstrativoImagem = Controller.GetNextID("CAMPODEMONSTRATIVOIMAGEM", "", null, TransactionDB);
                CampoDemonstrativoImagem.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                CampoDemonstrativoImagem.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            else
            {
                CampoDemonstrativoImagem.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
            }

            await SaveChangesAsync(CampoDemonstrativoImagem);
        }

        /// <summary>
        /// Método para remover CampoDemonstrativoImagem.
        /// </summary>
        /// <param name="IDCampoDemonstrativoImagem">Busca da CampoDemonstrativoImagem por parâmetros.</param>  
        public void Remover(long IDCampoDemonstrativoImagem)
        {
            Remove(IDCampoDemonstrativoImagem);
        }
    }
}
