/*
 * Provides data access for attendance service records, with base-class get, save and delete calls,
 * lookups by attendance or by a list of ids, and queries for services whose attendance has no
 * coded sales order. Each query opens and disposes its own ISQLQuery on the shared TransactionDB.
 * The column list comes from GetStringPersistableAttributes with the alias used in the query, so
 * the mapped fields match the entity.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ServicoAtendimentoDAO : AbstractDAO<Servicoatendimento>
    {
        public ServicoAtendimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {

        }

        public Servicoatendimento Get(long IDServicoAtendimento)
        {
            return GetGeneric(IDServicoAtendimento);
        }

        public async Task<Servicoatendimento> GetAsync(long IDServicoAtendimento)
        {
            return await GetGenericAsync(IDServicoAtendimento);
        }

        /// <summary>
        /// Loads all services of the attendance and keeps the first one, or the default value when
        /// there are none. The query has no ORDER BY, so when there are several services the row
        /// chosen is not fixed.
        /// </summary>
        public Servicoatendimento GetServicoAtendimentoPorIdAtendimento(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT {0} FROM ServicoAtendimento SA WHERE SA.IDATENDIMENTO = {1}", GetStringPersistableAttributes("SA"), IDAtendimento);
                return oSQL.Open<Servicoatendimento>().FirstOrDefault();
            }
        }

        /// <summary>
        /// A null list throws on Count. An empty list returns early, because an empty IN () would
        /// not be valid SQL.
        /// </summary>
        public List<Servicoatendimento> GetServicosPorIDS(List<long> iDS)
        {
            if (iDS.Count == 0)
                return new List<Servicoatendimento>();
            // The ids are joined into the IN list, so [5, 9] becomes "5, 9". The results are
            // sorted newest attendance first.
            var lIDS = String.Join(", ", iDS);
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("SA")} FROM SERVICOATENDIMENTO SA 
                INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = SA.IDATENDIMENTO
                WHERE SA.IDSERVICOATENDIMENTO IN ({lIDS})
                ORDER BY A.DATACADASTRO DESC;";
                return oSQL.Open<Servicoatendimento>();
            }
        }

        public void Salvar(Servicoatendimento ServicoAtendimento)
        {
            SaveChanges(ServicoAtendimento);
        }

        public async Task SalvarAsync(Servicoatendimento ServicoAtendimento)
        {
            await SaveChangesAsync(ServicoAtendimento);
        }

        public void Excluir(long IDServicoAtendimento)
        {
            Remove(IDServicoAtendimento);
        }

        public List<Servicoatendimento> GetServicosDoMesmoAtendimento(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = string.Format(@"SELECT {0} FROM SERVICOATENDIMENTO SA WHERE SA.IDATENDIMENTO = {1}", GetStringPersistableAttributes("SA"), IDAtendimento);
                return oSQL.Open<Servicoatendimento>();
            }
        }

                /// <summary>
                /// Fills only IDSERVICO, IDSERVICOATENDIMENTO and IDATENDIMENTO, so the other
                /// entity fields keep their default values.
                /// </summary>
                public List<Servicoatendimento> GetServicosPorAtendimento(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The LEFT JOIN on PVPEDIDO combined with CODIGO IS NULL keeps a service when no
                // order joins, or when a joined order has no code. Each such order adds another
                // copy of the row.
                oSQL.SQL = @"SELECT SERVICO.IDSERVICO, 
	                                SERVICOATENDIMENTO.IDSERVICOATENDIMENTO,
                                    ATENDIMENTO.IDATENDIMENTO
                            FROM SERVICO
                            INNER JOIN SERVICOATENDIMENTO USING(IDSERVICO)
                            INNER JOIN ATENDIMENTO USING(IDATENDIMENTO)
                            LEFT JOIN PVPEDIDO PV ON PV.IDATENDIMENTO = SERVICOATENDIMENTO.IDATENDIMENTO
                            WHERE ATENDIMENTO.IDATENDIMENTO = @IDATENDIMENTO
                            AND  PV.CODIGO IS NULL";
                oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;
                return oSQL.Open<Servicoatendimento>();
            }
        }

        /// <summary>
        /// Uses the same order filter as GetServicosPorAtendimento, but loads full entities and
        /// keeps only services with PARACOBRANCA = 1. The table name serves as the column prefix
        /// because the query declares no alias.
        /// </summary>
        public List<Servicoatendimento> GetServicosComCobrancaPorAtendimento(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("SERVICOATENDIMENTO") + @"
                            FROM SERVICO
                            INNER JOIN SERVICOATENDIMENTO USING(IDSERVICO)
                            INNER JOIN ATENDIMENTO USING(IDATENDIMENTO)
                            LEFT JOIN PVPEDIDO PV ON PV.IDATENDIMENTO = SERVICOATENDIMENTO.IDATENDIMENTO
                            WHERE ATENDIMENTO.IDATENDIMENTO = @IDATENDIMENTO
                            AND  PV.CODIGO IS NULL 
                            AND SERVICOATENDIMENTO.PARACOBRANCA = 1";
                oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;
                return oSQL.Open<Servicoatendimento>();
            }
        }

        /// <summary>
        /// Async counterpart of GetServicosComCobrancaPorAtendimento, with the same order filter.
        /// </summary>
        public async Task<List<Servicoatendimento>> GetServicosComCobrancaPorAtendimentoAsync(long IDAtendimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("SERVICOATENDIMENTO") + @"
                    FROM SERVICO
                    INNER JOIN SERVICOATENDIMENTO USING(IDSERVICO)
                    INNER JOIN ATENDIMENTO USING(IDATENDIMENTO)
                    LEFT JOIN PVPEDIDO PV ON PV.IDATENDIMENTO = SERVICOATENDIMENTO.IDATENDIMENTO
                    WHERE ATENDIMENTO.IDATENDIMENTO = @IDATENDIMENTO
                    AND  PV.CODIGO IS NULL
                    AND SERVICOATENDIMENTO.PARACOBRANCA = 1";
                oSQL.ParamByName["IDATENDIMENTO"] = IDAtendimento;
                return await oSQL.OpenAsync<Servicoatendimento>();
            }
        }
    }
}
