/*
 * Reads the REGIAOFILIAL links between regions and branches. PreparaSQLGet writes the base SELECT
 * on a query object the caller creates, adds optional region and branch filters, and each list
 * method then opens it in a sync or async form. None of the list methods passes ApenasVigentes, so
 * all of them return only links whose DATATERMINO is null or not yet past.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;

namespace CRM.DAO.dao
{
    public class RegiaoFilialDAO : AbstractDAO<RegiaoFilial>
    {

        /// <summary>
        /// Construtor de inicialização do sistema.
        /// </summary>
        public RegiaoFilialDAO(ITransactionDB TransactionDB = null, CRM.DAO.DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        #region #Get sincronizado

        public RegiaoFilial Get(long IDRegiaoFilial)
        {
               
            return GetGeneric(IDRegiaoFilial);
        }

        #endregion

        #region #Get async

        /// <summary>
        /// Obtém o objeto pela chave primária.
        /// </summary>
        public async Task<RegiaoFilial> GetAsync(long IDRegiaoFilial)
        {
            return await GetGenericAsync(IDRegiaoFilial);
        }

        #endregion #Get async

        private void PreparaSQLGet(ISQLQuery oSQL, long? IDRegiao = null, long? IDFilial = null, bool ApenasVigentes = true)
        {
            /// Incluir o WHERE 1 = 1 para facilitar inclusão de parâmetros dinâmicos com query.SQL += @" AND CAMPO1 = @CAMPO1 ";
            oSQL.SQL = @"SELECT " + this.GetStringPersistableAttributes() + @"
                            FROM REGIAOFILIAL
                           WHERE 1 = 1 ";

            if (IDRegiao != null)
            {
                oSQL.SQL += " AND IDREGIAO = @IDREGIAO ";
                oSQL.ParamByName["IDREGIAO"] = IDRegiao;
            }

            if (IDFilial != null)
            {
                oSQL.SQL += " AND IDFILIAL = @IDFILIAL ";
                oSQL.ParamByName["IDFILIAL"] = IDFilial;
            }

            if (ApenasVigentes)
            {
                // A null DATATERMINO is treated as today, so a link with no end date always counts
                // as current.
                oSQL.SQL += " AND COALESCE(DATATERMINO, CURRENT_DATE) >= CURRENT_DATE ";
            }
        }

        public List<RegiaoFilial> GetList()
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            // With no arguments, only the validity filter applies, giving every current link.
            PreparaSQLGet(oSQL);
            /// Executa o SQL String build com os respectivos parâmetros e retorna uma coleção de objetos com o tipo especificado.
            return oSQL.Open<RegiaoFilial>();
        }

        public async Task<List<RegiaoFilial>> GetListAsync()
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            PreparaSQLGet(oSQL);
            return await oSQL.OpenAsync<RegiaoFilial>();
        }

        public List<RegiaoFilial> GetListPorFilial(long IDFilial)
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            // Named argument, so IDRegiao stays null and only the branch filter is added.
            PreparaSQLGet(oSQL, IDFilial: IDFilial);
            return oSQL.Open<RegiaoFilial>();
        }

        public async Task<List<RegiaoFilial>> GetListPorFilialAsync(long IDFilial)
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            PreparaSQLGet(oSQL, IDFilial: IDFilial);
            return await oSQL.OpenAsync<RegiaoFilial>();
        }

        public List<RegiaoFilial> GetListPorRegiao(long IDRegiao)
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            // Named argument, so IDFilial stays null and only the region filter is added.
            PreparaSQLGet(oSQL, IDRegiao: IDRegiao);
            return oSQL.Open<RegiaoFilial>();
        }

        public async Task<List<RegiaoFilial>> GetListPorRegiaoAsync(long IDRegiao)
        {
            using var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB);
            PreparaSQLGet(oSQL, IDRegiao: IDRegiao);
            return await oSQL.OpenAsync<RegiaoFilial>();
        }
    }
}
