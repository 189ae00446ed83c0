using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    using System.Collections.Generic;

    /// <summary>
    /// Classe de manipulação do banco de dados da tabela CampoDemonstrativoPonto
    /// </summary>
    public class CampoDemonstrativoPontoDAO : AbstractDAO<CampoDemonstrativoPonto>
    {
        /// <summary>
        /// Construtor padrão
        /// </summary>
        /// <param name='TransactionDB'>Instância de transação de banco de dados.</param>
        public CampoDemonstrativoPontoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoPonto.
        /// </summary>
        /// <param name="IDCampoDemonstrativoCroqui">Código da CampoDemonstrativoPonto</param>
        /// <returns>CampoDemonstrativoPonto localizado.</returns>  
        public CampoDemonstrativoPonto Get(long IDCampoDemonstrativoCroqui)
        {
            return GetGeneric(IDCampoDemonstrativoCroqui);
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoPonto.
        /// </summary>
        /// <param name="IDCampoDemonstrativoCroqui">Código da CampoDemonstrativoPonto</param>
        /// <returns>CampoDemonstrativoPonto localizado.</returns>  
        public async Task<CampoDemonstrativoPonto> GetAsync(long IDCampoDemonstrativoCroqui)
        {
            return await GetGenericAsync(IDCampoDemonstrativoCroqui, null, null);
        }

        /// <summary>
        /// Shared SELECT for the list methods. "WHERE 1 = 1" lets the optional filter be appended
        /// with AND. ORDER BY is appended last so it always follows every filter; a condition added
        /// after it would break the SQL. Rows are ordered by IDCAMPODEMONSTRATIVOPONTO ascending,
        /// not by ORDEM. The Croqui methods below use ORDEM descending instead.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDCampoDemonstrativo = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                           FROM CAMPODEMONSTRATIVOPONTO
                          WHERE 1 = 1 ";

            if (IDCampoDemonstrativo != null)
            {
                oSQL.SQL += " AND IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO ";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;
            }

            oSQL.SQL += " ORDER BY IDCAMPODEMONSTRATIVOPONTO";
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoPonto.
        /// </summary>
        /// <returns>CampoDemonstrativoPonto localizado.</returns>  
        public List<CampoDemonstrativoPonto> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<CampoDemonstrativoPonto>();
            }
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoPonto.
        /// </summary>
        /// <returns>CampoDemonstrativoPonto localizado.</returns>  
        public async Task<List<CampoDemonstrativoPonto>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<CampoDemonstrativoPonto>();
            }
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoPonto.
        /// </summary>
        /// <returns>CampoDemonstrativoPonto localizado.</returns>  
        public List<CampoDemonstrativoPonto> GetListPorCampoDemonstrativo(long IDCampoDemonstrativo)
        {
            List<CampoDemonstrativoPonto> listCampoDemonstrativoPonto;
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDCampoDemonstrativo);
                listCampoDemonstrativoPonto = oSQL.Open<CampoDemonstrativoPonto>();
            }

            return listCampoDemonstrativoPonto;
        }

        /// <summary>
        /// Método para consultar CampoDemonstrativoPonto.
        /// </summary>
        /// <returns>CampoDemonstrativoPonto localizado.</returns>  
        public async Task<List<CampoDemonstrativoPonto>> GetListPorCampoDemonstrativoAsync(long IDCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDCampoDemonstrativo);
                return await oSQL.OpenAsync<CampoDemonstrativoPonto>();
            }
        }

        /// <summary>
        /// Método para salvar CampoDemonstrativoPonto. <br/>
        /// Obs.: O CampoDemonstrativoPonto.CampoDemonstrativoPonto tem que conter valor!
        /// </summary>
        /// <param name="CampoDemonstrativoPonto">Entidade a ser persistida</param>
        public void Salvar(CampoDemonstrativoPonto CampoDemonstrativoPonto)
        {
            // Insert-or-update as in the other DAOs. A new point gets its ID from the
            // CAMPODEMONSTRATIVOPONTO sequence under the current transaction, replacing any ID
            // already set, plus the creator and creation time. An existing point only gets
            // DataHoraAlteracao. ORDEM is not set here, so it is saved as the caller supplied it.
            if (GetGenericExists(CampoDemonstrativoPonto) == false)
            {
                CampoDemonstrativoPonto.IDCampoDemonstrativoPonto = Controller.GetNextID("CAMPODEMONSTRATIVOPONTO", "", null, TransactionDB);
                CampoDemonstrativoPonto.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                CampoDemonstrativoPonto.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            else
            {
                CampoDemonstrativoPonto.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
            }

            SaveChanges(CampoDemonstrativoPonto);
        }

        /// <summary>
        /// Método para salvar CampoDemonstrativoPonto. <br/>
        /// Obs.: O CampoDemonstrativoPonto.CampoDemonstrativoPonto tem que conter valor!
        /// </summary>
        /// <param name="CampoDemonstrativoPonto">Entidade a ser persistida</param>
        public async Task SalvarAsync(CampoDemonstrativoPonto CampoDemonstrativoPonto)
        {
            // Follows the same rule as Salvar; GetNextID is still called synchronously.
            if (await GetGenericExistsAsync(CampoDemonstrativoPonto) == false)
            {
                CampoDemonstrativoPonto.IDCampoDemonstrativoPonto = Controller.GetNextID("CAMPODEMONSTRATIVOPONTO", "", null, TransactionDB);
                CampoDemonstrativoPonto.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                CampoDemonstrativoPonto.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            else
            {
                CampoDemonstrativoPonto.DataHoraAlteracao = Contexto.Instance.DataHoraAtual;
            }

            await SaveChangesAsync(CampoDemonstrativoPonto);
        }

        /// <summary>
        /// Método para remover CampoDemonstrativoPonto.
        /// </summary>
        /// <param name="IDCampoDemonstrativoCroqui">Busca da CampoDemonstrativoPonto por parâmetros.</param>  
        public void Remover(long IDCampoDemonstrativoCroqui)
        {
            Remove(IDCampoDemonstrativoCroqui);
        }

        /// <summary>
        /// Método para consultar os códigos de CampoDemonstrativoPonto de um CampoDemonstrativo
        /// </summary>
        /// <param name="IDCampoDemonstrativo">Código do CampoDemonstrativo</param>
        /// <returns>Lista de CampoDemonstrativoPonto com o código preenchido</returns>
        public List<CampoDemonstrativoPonto> RemoverPorCampoDemonstrativo(long IDCampoDemonstrativo)
        {
            // This method runs only a SELECT and deletes nothing. It selects just
            // IDCAMPODEMONSTRATIVOPONTO for the given demonstration, so no other column is read
            // into the returned points. An empty list means the demonstration has no points.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = " SELECT IDCAMPODEMONSTRATIVOPONTO FROM CAMPODEMONSTRATIVOPONTO WHERE IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;

                return oSQL.Open<CampoDemonstrativoPonto>();
            }
        }

        /// <summary>
        /// Método para consultar Croqui por IDCampoDemonstrativo
        /// </summary>
        /// <returns>Retorna a localização do Croqui</returns>
        public async Task<List<CampoDemonstrativoPonto>> GetCroquPorCampoDemonstrativoAsync(long IDCampoDemonstrativo)
        {
            List<CampoDemonstrativoPonto> listCampoDemonstrativoPonto;
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Points come back by ORDEM, highest first, so the point with the largest ORDEM
                // leads the list. Example: ORDEM values 1, 2, 3 are returned as 3, 2, 1.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM CAMPODEMONSTRATIVOPONTO
                              WHERE IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO
                             ORDER BY ORDEM DESC";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;

                listCampoDemonstrativoPonto = await oSQL.OpenAsync<CampoDemonstrativoPonto>();
            }

            return listCampoDemonstrativoPonto;
        }

        /// <summary>
        /// Método para consultar Croqui por IDCampoDemonstrativo
        /// </summary>
        /// <returns>Retorna a localização do Croqui</returns>
        public List<CampoDemonstrativoPonto> GetCroquPorCampoDemonstrativo(long IDCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same query and order as GetCroquPorCampoDemonstrativoAsync; keep both in step.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                               FROM CAMPODEMONSTRATIVOPONTO
                              WHERE IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO
                             ORDER BY ORDEM DESC";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;

                return oSQL.Open<CampoDemonstrativoPonto>();
            }
        }

        /// <summary>
        /// Método para obter o último valor de ORDEM no banco de dados
        /// </summary>
        /// <returns>Retorna o campo da ordem mais alta</returns>
        public long GetCroquiCampoDemonstrativoOrdem(long IDCampoDemonstrativo)
        {
            CampoDemonstrativoPonto campoDemonstrativoPonto;
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // MAX always yields exactly one row, even when the demonstration has no points; in
                // that case ORDEM in that row is NULL. Example: points with ORDEM 1, 4 and 2 give
                // 4.
                oSQL.SQL = @"SELECT MAX(ORDEM) AS ORDEM 
                               FROM CAMPODEMONSTRATIVOPONTO
                              WHERE IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVO"] = IDCampoDemonstrativo;

                campoDemonstrativoPonto = oSQL.OpenFirstOrDefault<CampoDemonstrativoPonto>();
            }

            // The result is the current highest ORDEM; no next value is computed here.
            return campoDemonstrativoPonto.Ordem;
        }
    }
}
