/*
 * Queries and removes the links between a partner and its guarantors (AVALISTA rows), for a search
 * selector, single-record reads and partner-wide lists. The selector and list methods build their
 * SQL text step by step. They start from a SELECT filtered by the partner and then append optional
 * clauses in order: name search, exclusion of IDs the caller already holds, active status and a
 * row limit. Single reads and removal delegate to the generic base-class operations keyed by
 * IDPARCEIROAVALISTA.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.entidades;
using CRM.Entidades.utils;
using CRM.DAO.interfaces;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de Acesso a Dados de Parceiro Avalista
    /// </summary>
    public class ParceiroAvalistaDAO : AbstractDAO<ParceiroAvalista>
    {
        /// <summary>
        /// Construtor da Classe
        /// </summary>
        /// <param name="TransactionDB">Controle de Transação MultiBanco</param>
        public ParceiroAvalistaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public List<ParceiroAvalista> BuscarAvalistaDoParceiroSeletor(long idparceiro, string q, int limite_resultados, List<long> IDsJaInseridos)
        {
            // The query object is created without passing this DAO's TransactionDB, unlike the one
            // in GetListByParceiroAsync.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
	                            FROM PARCEIROAVALISTA P 
	                            INNER JOIN AVALISTA A ON A.IDAVALISTA = P.IDAVALISTA
	                          WHERE P.IDPARCEIRO = {idparceiro} ";

                oSQL.SQL += @" AND UPPER(A.NOME) LIKE UPPER(@Q) ";
                // The search term is wrapped for a substring match and compared in upper case, so
                // q "sil" becomes "%sil%" and matches "SILVA". A null q concatenates as empty,
                // giving "%%", which matches every non-null name.
                oSQL.ParamByName["Q"] = "%" + q + "%";

                // IDsJaInseridos must not be null here, because .Count is read directly. An empty
                // list adds no clause, while [3, 7] appends NOT IN (3,7).
                if (IDsJaInseridos.Count > 0)
                    oSQL.SQL += @" AND P.IDPARCEIROAVALISTA NOT IN (" + string.Join(",", IDsJaInseridos) + ")";


                // LIMIT is appended last so it follows every WHERE clause; zero or a negative
                // value leaves the result unbounded.
                if (limite_resultados > 0)
                    oSQL.SQL += string.Format(" LIMIT {0}", limite_resultados);



                return oSQL.Open<ParceiroAvalista>();
            }
        }

        public ParceiroAvalista Get(long IDParceiroAvalista)
        {
            return GetGeneric(IDParceiroAvalista);
        }

        public async Task<ParceiroAvalista> GetAsync(long IDParceiroAvalista)
        {
            return await GetGenericAsync(IDParceiroAvalista);
        }

        /// <summary>
        /// Defaults to active guarantors only, whereas GetListByParceiroAsync defaults to all of
        /// them.
        /// </summary>
        public List<ParceiroAvalista> GetListByParceiro(long IDParceiro, List<long> IDsJaInseridos = null, bool apenasAtivos = true)
        {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {

                oSQL.SQL += string.Format(@" SELECT {0}
	                                FROM PARCEIROAVALISTA PA 
		                                LEFT JOIN AVALISTA A ON A.IDAVALISTA = PA.IDAVALISTA
	                                WHERE PA.IDPARCEIRO = {1} ", GetStringPersistableAttributes("PA"), IDParceiro);

                // AVALISTA is LEFT JOINed, but this filter on A.SITUACAO still drops links with no
                // matching guarantor, because comparing NULL with the status is not true.
                if (apenasAtivos)
                    oSQL.SQL += string.Format(" AND A.SITUACAO = {0}", Convert.ToInt32(Situacao.Ativo));

                if (IDsJaInseridos != null && IDsJaInseridos.Count > 0)
                    oSQL.SQL += @" AND IDPARCEIROAVALISTA NOT IN (" + string.Join(",", IDsJaInseridos) + ")";



                return oSQL.Open<ParceiroAvalista>();
            }
        }

        /// <summary>
        /// Maps only the link, partner and guarantor IDs, not the full column list. The CASE keeps
        /// every link that has a CHAVEERP. A link without one is kept only while no
        /// PVPEDIDOAVALISTA row references it.
        /// </summary>
        public async Task<List<ParceiroAvalista>> GetListByParceiroAsync(long IDParceiro, List<long> IDsJaInseridos = null, bool apenasAtivos = false)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL += string.Format(@" SELECT 
	                            PA.IDPARCEIROAVALISTA,
	                            PA.IDPARCEIRO ,
	                            A.IDAVALISTA
	                            FROM PARCEIROAVALISTA PA 
		                            INNER JOIN AVALISTA A ON A.IDAVALISTA = PA.IDAVALISTA
	                            WHERE PA.IDPARCEIRO = {0} 
                                    AND CASE WHEN PA.CHAVEERP IS NULL THEN
		                                (NOT EXISTS(SELECT IDPVPEDIDOAVALISTA FROM PVPEDIDOAVALISTA PVA WHERE PVA.IDPARCEIROAVALISTA = PA.IDPARCEIROAVALISTA))
                                    ELSE TRUE
		                            END ", IDParceiro);

                if (apenasAtivos)
                    oSQL.SQL += string.Format(" AND A.SITUACAO = {0}", Convert.ToInt32(Situacao.Ativo));

                if (IDsJaInseridos != null && IDsJaInseridos.Count > 0)
                    oSQL.SQL += @" AND IDPARCEIROAVALISTA NOT IN (" + string.Join(",", IDsJaInseridos) + ")";

                return await oSQL.OpenAsync<ParceiroAvalista>();
            }
        }

        /// <summary>
        /// Deletes the link through the base Remove, keyed by IDPARCEIROAVALISTA.
        /// </summary>
        public void Remover(long IDParceiroAvalista)
        {
            Remove(IDParceiroAvalista);
        }
    }


}
