/*
 * Reads and writes MaquinaSuportaMonitor rows through the AbstractDAO base. Each query method
 * creates an ISQLQuery on the DAO's TransactionDB, has a private Prepara* helper fill in the SQL
 * text and parameters, and then opens the query inside a using block. The helpers all start from
 * "WHERE 1 = 1" and append an AND clause only when an ID is supplied. Saving, removing and the
 * plain ID lookup are handed to the base class.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class MaquinaSuportaMonitorDAO : AbstractDAO<MaquinaSuportaMonitor>
    {
        public MaquinaSuportaMonitorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        : base(TransactionDB, Controller) { }


        /// <summary>
        /// Selects the columns the base class lists as persistable. When the ID is null, no filter
        /// is added and the whole table matches.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDMaquinaSuportaMonitor = null)
        {
            oSQL.SQL = "SELECT " + GetStringPersistableAttributes() + @"
                            FROM MaquinaSuportaMonitor
                           WHERE 1 = 1 ";

            if (IDMaquinaSuportaMonitor != null)
            {
                oSQL.SQL += " AND IDMAQUINASUPORTAMONITOR = @IDMAQUINASUPORTAMONITOR";
                oSQL.ParamByName["IDMAQUINASUPORTAMONITOR"] = IDMaquinaSuportaMonitor;
            }
        }

        /// <summary>
        /// Inner-joins PRODUTO so each row also carries the monitor product's description as
        /// MONITOR. Rows whose IDPRODUTOMONITOR has no PRODUTO row are dropped.
        /// </summary>
        private void PreparaSQLGetGetMaquinaSuportaMonitorPorId(ISQLQuery oSQL, long? IDMaquinaSuportaMonitor = null)
        {
            oSQL.SQL = @"SELECT MSP.IDMAQUINASUPORTAMONITOR,
                                MSP.IDMAQUINA,
                                MSP.IDPRODUTOMONITOR,
                                MSP.ATIVO,
                                P.DESCRICAO AS MONITOR
                                FROM MAQUINASUPORTAMONITOR MSP
                                JOIN PRODUTO P ON P.IDPRODUTO = MSP.IDPRODUTOMONITOR
                              WHERE 1 = 1 ";

            if (IDMaquinaSuportaMonitor != null)
            {
                oSQL.SQL += " AND IDMaquinaSuportaMonitor = @IDMaquinaSuportaMonitor";
                oSQL.ParamByName["IDMaquinaSuportaMonitor"] = IDMaquinaSuportaMonitor;
            }
        }

        /// <summary>
        /// Same joined SELECT as the by-ID helper, but filtered on the machine, so it can match
        /// several rows.
        /// </summary>
        private void PreparaSQLGetGetMaquinaSuportaMonitorByIdMaquina(ISQLQuery oSQL, long? IDMaquina = null)
        {
            oSQL.SQL = @"SELECT MSP.IDMAQUINASUPORTAMONITOR,
                                MSP.IDMAQUINA,
                                MSP.IDPRODUTOMONITOR,
                                MSP.ATIVO,
                                P.DESCRICAO AS MONITOR
                                FROM MAQUINASUPORTAMONITOR MSP
                                JOIN PRODUTO P ON P.IDPRODUTO = MSP.IDPRODUTOMONITOR
                              WHERE 1 = 1 ";

            if (IDMaquina != null)
            {
                oSQL.SQL += " AND IDMAQUINA = @IDMAQUINA";
                oSQL.ParamByName["IDMaquina"] = IDMaquina;
            }
        }

        /// <summary>
        /// A call with no argument or with a long? lands here. A call with a plain long or int
        /// picks the Get(long) overload below, because that conversion is the better match. With a
        /// null ID it returns whichever row the query yields first.
        /// </summary>
        public MaquinaSuportaMonitor Get(long? IDMaquinaSuportaMonitor = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDMaquinaSuportaMonitor);
                return oSQL.OpenFirstOrDefault<MaquinaSuportaMonitor>();
            }
        }

        public MaquinaSuportaMonitor GetGetMaquinaSuportaMonitorPorId(long? IDMaquinaSuportaMonitor = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetGetMaquinaSuportaMonitorPorId(oSQL, IDMaquinaSuportaMonitor);
                return oSQL.OpenFirstOrDefault<MaquinaSuportaMonitor>();
            }
        }

        /// <summary>
        /// IDMaquina is not nullable here, so the machine filter is always applied. Every joined
        /// row for that machine is returned.
        /// </summary>
        public async Task<List<MaquinaSuportaMonitor>> GetGetMaquinaSuportaMonitorPorIdMaquinaAsync(long IDMaquina)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetGetMaquinaSuportaMonitorByIdMaquina(oSQL, IDMaquina);
                return await oSQL.OpenAsync<MaquinaSuportaMonitor>();
            }
        }

        /// <summary>
        /// Does not build SQL here; it goes through the base GetGeneric instead.
        /// </summary>
        public MaquinaSuportaMonitor Get(long IDMaquinaSuportaMonitor)
        {
            return GetGeneric(IDMaquinaSuportaMonitor);
        }

        /// <summary>
        /// Uses the same SELECT as Get(long?), always filtered because the ID here is not nullable.
        /// </summary>
        public async Task<MaquinaSuportaMonitor> GetAsync(long IDMaquinaSuportaMonitor)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDMaquinaSuportaMonitor);
                return await oSQL.OpenFirstOrDefaultAsync<MaquinaSuportaMonitor>();
            }
        }

        public async Task Salvar(MaquinaSuportaMonitor MaquinaSuportaMonitor)
        {
            await SaveChangesAsync(MaquinaSuportaMonitor);
        }

        public void Remover(long IDMaquinaSuportaMonitor)
        {
            Remove(IDMaquinaSuportaMonitor);
        }
    }
}
