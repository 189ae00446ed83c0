/*
 * Looks up the active ICMS rate row for an ordered pair of federative units, origin and
 * destination. Both public methods fill the query through the private prepare method, so the
 * blocking and async paths send the same SQL and parameters. Each returns the first row, or the
 * default when no active row exists for the pair.
 */
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class IcmsPorEstadoDAO : AbstractDAO<IcmsPorEstado>
    {
        public IcmsPorEstadoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        { 
        }
        /// <summary>
        /// Direction matters: origin and destination go to separate parameters, so swapping the two
        /// IDs reads a different row.
        /// </summary>
        public IcmsPorEstado GetICMSPorEstadoAtivoByOrigemDestino(long IDUnidadeFederativaOrigem, long IDUnidadeFederativaDestino)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGetICMSPorEstadoAtivoByOrigemDestino(IDUnidadeFederativaOrigem, IDUnidadeFederativaDestino, oSQL);

                return oSQL.OpenFirstOrDefault<IcmsPorEstado>();
            }
        }

        public async Task<IcmsPorEstado> GetICMSPorEstadoAtivoByOrigemDestinoAsync(long IDUnidadeFederativaOrigem, long IDUnidadeFederativaDestino)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                this.PreparaSQLGetICMSPorEstadoAtivoByOrigemDestino(IDUnidadeFederativaOrigem, IDUnidadeFederativaDestino, oSQL);

                return await oSQL.OpenFirstOrDefaultAsync<IcmsPorEstado>();
            }
        }

        /// <summary>
        /// Only rows with ATIVO = 1 count. There is no ORDER BY, so if several active rows share
        /// the pair, OpenFirstOrDefault keeps whichever the database returns first.
        /// </summary>
        private void PreparaSQLGetICMSPorEstadoAtivoByOrigemDestino(long IDUnidadeFederativaOrigem, long IDUnidadeFederativaDestino, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT
                                IC.IDICMSPORESTADO
                                , IC.IDUNIDADEFEDERATIVAORIGEM
                                , IC.IDUNIDADEFEDERATIVADESTINO
                                , IC.ICMS
                                , IC.ATIVO
                            FROM
                                ICMSPORESTADO IC
                            WHERE
                                IC.ATIVO = 1
                                AND IC.IDUNIDADEFEDERATIVAORIGEM = @IDUFORIGEM
                                AND IC.IDUNIDADEFEDERATIVADESTINO = @IDUFDESTINO";
            oSQL.ParamByName["IDUFORIGEM"] = IDUnidadeFederativaOrigem;
            oSQL.ParamByName["IDUFDESTINO"] = IDUnidadeFederativaDestino;
        }
    }
}
