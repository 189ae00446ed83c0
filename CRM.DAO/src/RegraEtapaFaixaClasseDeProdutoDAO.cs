/*
 * Loads and stores RegraEtapaFaixaClasseDeProduto rows, which callers can fetch by three different
 * keys: IDREGRAETAPA, IDREGRAETAPAFAIXACONDICAO and IDREGRAETAPAFAIXATIPOCONDICAO. Each key has a
 * blocking and an awaitable list method that build the same SELECT. Only the third pair shares its
 * SQL through a private preparer; the other two pairs repeat the text inline. Getting, saving and
 * deleting a single row are thin wrappers over the inherited generic helpers.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class RegraEtapaFaixaClasseDeProdutoDAO : AbstractDAO<RegraEtapaFaixaClasseDeProduto>
    {

        public RegraEtapaFaixaClasseDeProdutoDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null
        ) : base(TransactionDB, Controller) { }
        public RegraEtapaFaixaClasseDeProduto Get(long IDRegraEtapaFaixaClasseDeProduto)
        {
            return GetGeneric(IDRegraEtapaFaixaClasseDeProduto);
        }

        public void Salvar(RegraEtapaFaixaClasseDeProduto RegraEtapaFaixaClasseDeProduto)
        {
            SaveChanges(RegraEtapaFaixaClasseDeProduto);
        }

        public void Excluir(long IDRegraEtapaFaixaClasseDeProduto)
        {
            Remove(IDRegraEtapaFaixaClasseDeProduto);
        }


        /// <summary>
        /// The alias FX passed to GetStringPersistableAttributes must match the FROM alias. The
        /// parameter is set by name without the @ prefix that the SQL placeholder carries.
        /// </summary>
        public List<RegraEtapaFaixaClasseDeProduto> GetListRegraEtapaFaixaClasseDeProduto(long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("FX")}
                               FROM REGRAETAPAFAIXACLASSEDEPRODUTO FX
                               WHERE FX.IDREGRAETAPA = @IDREGRAETAPA";
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;

                return oSQL.Open<RegraEtapaFaixaClasseDeProduto>();
            }
        }


        /// <summary>
        /// This runs the same query as the blocking version. Because the await sits inside the
        /// using block, the query object is disposed only after OpenAsync finishes.
        /// </summary>
        public async Task<List<RegraEtapaFaixaClasseDeProduto>> GetListRegraEtapaFaixaClasseDeProdutoAsync(long IDRegraEtapa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("FX")}
                               FROM REGRAETAPAFAIXACLASSEDEPRODUTO FX
                               WHERE FX.IDREGRAETAPA = @IDREGRAETAPA";
                oSQL.ParamByName["IDREGRAETAPA"] = IDRegraEtapa;

                return await oSQL.OpenAsync<RegraEtapaFaixaClasseDeProduto>();
            }
        }


        /// <summary>
        /// This matches on IDREGRAETAPAFAIXACONDICAO rather than IDREGRAETAPA. Its SQL is repeated
        /// in the async variant below, so both must be edited together.
        /// </summary>
        public List<RegraEtapaFaixaClasseDeProduto> GetListRegraEtapaFaixaClasseDeProdutoPorCondicao(long IDRegraEtapaFaixaCondicao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("FX")}
                               FROM REGRAETAPAFAIXACLASSEDEPRODUTO FX
                               WHERE FX.IDREGRAETAPAFAIXACONDICAO = @IDREGRAETAPAFAIXACONDICAO";
                oSQL.ParamByName["IDREGRAETAPAFAIXACONDICAO"] = IDRegraEtapaFaixaCondicao;

                return oSQL.Open<RegraEtapaFaixaClasseDeProduto>();
            }
        }


        public async Task<List<RegraEtapaFaixaClasseDeProduto>> GetListRegraEtapaFaixaClasseDeProdutoPorCondicaoAsync(long IDRegraEtapaFaixaCondicao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("FX")}
                               FROM REGRAETAPAFAIXACLASSEDEPRODUTO FX
                               WHERE FX.IDREGRAETAPAFAIXACONDICAO = @IDREGRAETAPAFAIXACONDICAO";
                oSQL.ParamByName["IDREGRAETAPAFAIXACONDICAO"] = IDRegraEtapaFaixaCondicao;

                return await oSQL.OpenAsync<RegraEtapaFaixaClasseDeProduto>();
            }
        }



        /// <summary>
        /// The SQL and parameter come from the shared preparer, and the query this method owns is
        /// then run synchronously.
        /// </summary>
        public List<RegraEtapaFaixaClasseDeProduto> GetListRegraEtapaFaixaClasseDeProdutoByIDRegraEtapaFaixaTipoCondicao(long IDRegraEtapaFaixaTipoCondicao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListRegraEtapaFaixaClasseDeProdutoByIDRegraEtapaFaixaTipoCondicao(IDRegraEtapaFaixaTipoCondicao, oSQL);

                return oSQL.Open<RegraEtapaFaixaClasseDeProduto>();
            }
        }


        /// <summary>
        /// This shares the preparer with the blocking version, so both always send identical SQL.
        /// Disposal waits for OpenAsync to complete.
        /// </summary>
        public async Task<List<RegraEtapaFaixaClasseDeProduto>> GetListRegraEtapaFaixaClasseDeProdutoByIDRegraEtapaFaixaTipoCondicaoAsync(long IDRegraEtapaFaixaTipoCondicao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListRegraEtapaFaixaClasseDeProdutoByIDRegraEtapaFaixaTipoCondicao(IDRegraEtapaFaixaTipoCondicao, oSQL);

                return await oSQL.OpenAsync<RegraEtapaFaixaClasseDeProduto>();
            }
        }


        private void PreparaSQLGetListRegraEtapaFaixaClasseDeProdutoByIDRegraEtapaFaixaTipoCondicao(long IDRegraEtapaFaixaTipoCondicao, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {this.GetStringPersistableAttributes("FX")}
                               FROM REGRAETAPAFAIXACLASSEDEPRODUTO FX
                               WHERE FX.IDREGRAETAPAFAIXATIPOCONDICAO = @IDREGRAETAPAFAIXATIPOCONDICAO";
            oSQL.ParamByName["IDREGRAETAPAFAIXATIPOCONDICAO"] = IDRegraEtapaFaixaTipoCondicao;
        }

    }
}
