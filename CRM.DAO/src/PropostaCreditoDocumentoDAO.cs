/*
 * Reads and writes PropostaCreditoDocumento rows in the PROPOSTACREDITODOCUMENTO table, running
 * parameterized SQL on query objects created from Contexto.Util with this instance's
 * TransactionDB. Get, save and delete by ID hand off to inherited base-class methods. The sync and
 * async list lookups share one preparation helper, so both select the same columns and filter on
 * the same proposal ID. Each query object is disposed by a using block after its results are read.
 */
using CRM.DAO.interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PropostaCreditoDocumentoDAO : AbstractDAO<PropostaCreditoDocumento>
    {
        public PropostaCreditoDocumentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Prepares the query but does not open it: it selects every persistable column under the
        /// DOC alias for one proposal ID, and the caller runs and disposes the query.
        /// </summary>
        void PreparaSQLGetListPropostaCreditoDocumento(long IDPropostaCredito, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("DOC")}
                               FROM PROPOSTACREDITODOCUMENTO DOC
                               WHERE DOC.IDPROPOSTACREDITO = @IDPROPOSTACREDITO";

            oSQL.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;
        }

        public PropostaCreditoDocumento Get(long IDPropostaCreditoDocumento) => GetGeneric(IDPropostaCreditoDocumento);

        public List<PropostaCreditoDocumento> GetListPropostaCreditoDocumentos(long IDPropostaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPropostaCreditoDocumento(IDPropostaCredito, oSQL);

                return oSQL.Open<PropostaCreditoDocumento>();
            }
        }

        public async Task<List<PropostaCreditoDocumento>> GetListPropostaCreditoDocumentosAsync(long IDPropostaCredito)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPropostaCreditoDocumento(IDPropostaCredito, oSQL);

                // Awaiting inside the using keeps the query object alive until its rows are read,
                // because returning the task unawaited would dispose the query before it finishes.
                return await oSQL.OpenAsync<PropostaCreditoDocumento>();
            }
        }

        public void Salvar(PropostaCreditoDocumento PropostaCreditoDocumento) => SaveChanges(PropostaCreditoDocumento);

        public void Excluir(long IDPropostaCreditoDocumento) => Remove(IDPropostaCreditoDocumento);

        public PropostaCreditoDocumento GetDocumentoPorID(long IDPropostaCreditoDocumento)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only DOCUMENTO and NOMEARQUIVO are selected, so the returned object's other
                // properties are not loaded by this query.
                oSQL.SQL = @"SELECT DOCUMENTO,
                                     NOMEARQUIVO
                                FROM PROPOSTACREDITODOCUMENTO
                              WHERE IDPROPOSTACREDITODOCUMENTO = @IDPROPOSTACREDITODOCUMENTO";

                oSQL.ParamByName["IDPROPOSTACREDITODOCUMENTO"] = IDPropostaCreditoDocumento;

                return oSQL.OpenFirstOrDefault<PropostaCreditoDocumento>();
            }
        }
    }
}
