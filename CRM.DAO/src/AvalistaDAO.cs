/*
 * Reads guarantor (Avalista) rows from AVALISTA, alone or through their partner links in
 * PARCEIROAVALISTA, by building SQL text and running it on an ISQLQuery that each method creates
 * from Contexto.Util with the DAO's TransactionDB and disposes before returning. Most lookups pair
 * a private builder with a synchronous Open and an asynchronous OpenAsync caller, so both forms
 * run identical SQL. Caller values (a name fragment, IDs, a status flag) are written straight into
 * the SQL text rather than bound as parameters.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Enumeradores = CRM.Entidades.Enumeradores;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvalistaDAO : AbstractDAO<Avalista>
    {   
        private int LIMIT;

        /// <summary>
        /// Transaction and controller go to the base DAO. LIMIT is only stored here.
        /// </summary>
        public AvalistaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LIMIT = 0) : base(TransactionDB, Controller)
        {
            this.LIMIT = LIMIT;
        }

        #region -> GetAllAtivos
        private void PreparaSQLGetTodosAtivos(ISQLQuery oSQL, String like, List<long> IDsJaInseridos = null)
        {
            // WHERE 1 = 1 lets each optional filter below be appended with a leading AND whether
            // or not an earlier one was added. The query has no condition on SITUACAO.
            oSQL.SQL =
                    @"SELECT IDAVALISTA, NOME, SITUACAO, TIPOPESSOA
                            FROM AVALISTA
                           WHERE 1 = 1 ";

            if (!String.IsNullOrEmpty(like))
            {
                // Single quotes are doubled so the fragment stays inside the SQL literal, and both
                // sides are upper-cased for a case-insensitive match; e.g. "d'a" becomes LIKE
                // UPPER('%d''a%').
                oSQL.SQL += @" AND UPPER(NOME) LIKE UPPER('%" + like.Replace("'", "''") + "%')";
            }

            // The clause is skipped for an empty list because NOT IN () is not valid SQL. IDs [3,
            // 7] give " AND IDAVALISTA NOT IN (3,7)".
            if (IDsJaInseridos != null && IDsJaInseridos.Count > 0)
            {
                oSQL.SQL += @" AND IDAVALISTA NOT IN (" + String.Join(",", IDsJaInseridos) + ")";
            }
        }


        public List<Avalista> GetAllAtivos(String like = "", List<long> IDsJaInseridos = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetTodosAtivos(oSQL, like, IDsJaInseridos);
                return oSQL.Open<Avalista>();
            }
        }

        /// <summary>
        /// The task is awaited inside the using block, so the query is disposed only after the
        /// read completes.
        /// </summary>
        public async Task<List<Avalista>> GetAllAtivosAsync(String like = "", List<long> IDsJaInseridos = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetTodosAtivos(oSQL, like, IDsJaInseridos);
                return await oSQL.OpenAsync<Avalista>();
            }
        }
        #endregion

        
        #region -> GetAvalistasAssociadosUmParceiro
        private void PreparaSQLGetAvalistasAssociadosUmParceiro(ISQLQuery oSQL, long IDParceiro, bool SomenteAtivos)
        {
            // Both link columns come before the Avalista columns under alias A, so each result
            // carries the IDPARCEIROAVALISTA of its link row.
            oSQL.SQL = $@"SELECT 
                                PA.IDPARCEIRO,
                                PA.IDPARCEIROAVALISTA,
                                {GetStringPersistableAttributes("A")}
                            FROM PARCEIROAVALISTA PA
                                INNER JOIN AVALISTA A ON A.IDAVALISTA = PA.IDAVALISTA
                            WHERE PA.IDPARCEIRO = {IDParceiro} ";

            if (SomenteAtivos)
            {
                // The enum value is cast to int and written into the SQL as a number.
                oSQL.SQL += $@" AND A.SITUACAO = { (int)Enumeradores.SituacaoGenerica.Ativo }";
            }
        }


        public List<Avalista> GetAvalistasAssociadosUmParceiro(long IDParceiro, bool SomenteAtivos = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetAvalistasAssociadosUmParceiro(oSQL, IDParceiro, SomenteAtivos);
                return oSQL.Open<Avalista>();
            }
        }

        public async Task<List<Avalista>> GetAvalistasAssociadosUmParceiroAsync(long IDParceiro, bool SomenteAtivos = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetAvalistasAssociadosUmParceiro(oSQL, IDParceiro, SomenteAtivos);
                return await oSQL.OpenAsync<Avalista>();
            }
        }

        /// <summary>
        /// Finds the guarantor behind one PARCEIROAVALISTA link row; OpenFirstOrDefault gives the
        /// first row, or the default when the link matches nothing.
        /// </summary>
        public Avalista GetAvalistaPorVinculaParceiro(long IDParceiroAvalista)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Appends to the SQL of a fresh query instance rather than assigning it.
                oSQL.SQL += $@"SELECT {GetStringPersistableAttributes("A")} 
                                    FROM AVALISTA A 
	                                    INNER JOIN PARCEIROAVALISTA PA ON PA.IDAVALISTA = A.IDAVALISTA 
	                                WHERE PA.IDPARCEIROAVALISTA = {IDParceiroAvalista}";

                return oSQL.OpenFirstOrDefault<Avalista>();
            }
        }
        #endregion


        #region -> GetListByListID
        public List<Avalista> GetListByListID(List<long> IDs)
        {
            // An empty list returns at once without a database call, since it would produce an
            // empty IN () clause.
            if (IDs != null && IDs.Count == 0)
                return new List<Avalista>();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // IDs [4, 9] produce "WHERE A.IDAVALISTA IN (4,9)"; duplicate IDs are passed
                // through and still match each row once.
                oSQL.SQL += "SELECT " + GetStringPersistableAttributes("A") + " \r\n" +
                                    @"FROM AVALISTA A 
	                                    WHERE A.IDAVALISTA IN (" + String.Join(",", IDs) + ")";

                return oSQL.Open<Avalista>();
            }
        }
        #endregion 

        #region -> GetAllByIDNotInParceiroAvalista
        public List<Avalista> GetAllByIDNotInParceiroAvalista(bool apenasAtivos = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                GetSQLGetAllByIDNotInParceiroAvalista(oSQL, apenasAtivos);
                return oSQL.Open<Avalista>();
            }
        }     

        public async Task<List<Avalista>> GetAllByIDNotInParceiroAvalistaAsync(bool apenasAtivos = true)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                GetSQLGetAllByIDNotInParceiroAvalista(oSQL, apenasAtivos);
                return await oSQL.OpenAsync<Avalista>();
            }
        }

        /// <summary>
        /// The subquery has no partner filter, so only guarantors linked to no partner at all are
        /// returned.
        /// </summary>
        private void GetSQLGetAllByIDNotInParceiroAvalista(ISQLQuery oSQL, bool apenasAtivos)
        {
            oSQL.SQL += "SELECT " + GetStringPersistableAttributes("A") + " \r\n" +
                                    @"FROM AVALISTA A 
	                            WHERE IDAVALISTA NOT IN (SELECT PA.IDAVALISTA FROM PARCEIROAVALISTA PA)";

            // The status filter is appended after the NOT IN condition, so both must hold.
            if (apenasAtivos)
            {
                oSQL.SQL += $@" AND A.SITUACAO = { (int)Enumeradores.SituacaoGenerica.Ativo }";
            }
        }

        #endregion


        /// <summary>
        /// Unlike the builder above, this excludes only guarantors already linked to the given
        /// partner, so ones linked to other partners still appear; the active-status filter is
        /// always applied, and there is no synchronous form.
        /// </summary>
        public async Task<List<Avalista>> GetAllWithNoBondOnParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL += $"SELECT {GetStringPersistableAttributes("A")} \r\n" +
                $@"FROM AVALISTA A 
	          WHERE IDAVALISTA NOT IN (SELECT PA.IDAVALISTA FROM PARCEIROAVALISTA PA WHERE PA.IDPARCEIRO = {IDParceiro})
                AND A.SITUACAO = { (int)Enumeradores.SituacaoGenerica.Ativo }";

                return await oSQL.OpenAsync<Avalista>();
            }
        }
    }
}
