/*
 * Reads, checks, saves and deletes credit-proposal step block records. Single records go through
 * the generic helpers of the base class, and two hand-written SQL queries filter records by
 * proposal. Both queries select the persistable columns under the alias BLO and map each row back
 * into the entity. The queries run on the transaction passed to the constructor, if one is given.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PropostaCreditoBloqueioEtapaDAO : AbstractDAO<PropostaCreditoBloqueioEtapa>
    {
        public PropostaCreditoBloqueioEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<PropostaCreditoBloqueioEtapa> GetAsync(long IDPropostaCreditoBloqueioEtapa)
        {
            return await this.GetGenericAsync(IDPropostaCreditoBloqueioEtapa);
        }

        /// <summary>
        /// Builds a stub entity that carries only the key, so the generic existence check can look
        /// the record up by ID.
        /// </summary>
        public async Task<bool> GetExists(long IDPropostaCreditoBloqueioEtapa)
        {
            PropostaCreditoBloqueioEtapa oPropostaCreditoBloqueioEtapa = new PropostaCreditoBloqueioEtapa()
            {
                IDPropostaCreditoBloqueioEtapa = IDPropostaCreditoBloqueioEtapa
            };

            return await GetGenericExistsAsync(oPropostaCreditoBloqueioEtapa);
        }

        public PropostaCreditoBloqueioEtapa Get(long IDPropostaCreditoBloqueioEtapa)
        {
            return GetGeneric(IDPropostaCreditoBloqueioEtapa);
        }

        public List<PropostaCreditoBloqueioEtapa> GetListPendentesByPropostaCredito(PropostaCreditoBloqueioEtapaSituacao PropostaCreditoBloqueioEtapaSituacao, long[] IDsPropostaCredito)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                // The proposal IDs are joined into the IN list as literal numbers, so {5, 9} gives
                // IN (5, 9). Only the situation is sent as a parameter.
                oSQL.SQL = $@"
SELECT " + GetStringPersistableAttributes("BLO") + $@"
  FROM PROPOSTACREDITOBLOQUEIOETAPA BLO
 WHERE BLO.SITUACAO = @SITUACAO
   AND BLO.IDPROPOSTACREDITO IN ({String.Join(", ", IDsPropostaCredito)})";

                // The enum is sent as its integer value.
                oSQL.ParamByName["SITUACAO"] = (int)PropostaCreditoBloqueioEtapaSituacao;

                return oSQL.Open<PropostaCreditoBloqueioEtapa>();
            }
        }

        public async Task<List<PropostaCreditoBloqueioEtapa>> GetListByPropostaCreditoBloqueioEtapaAsync(long IDPropostaCredito)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = $@"
SELECT " + GetStringPersistableAttributes("BLO") + $@"
  FROM PROPOSTACREDITOBLOQUEIOETAPA BLO
 WHERE BLO.IDPROPOSTACREDITO = @IDPROPOSTACREDITO";

                oSQL.ParamByName["IDPROPOSTACREDITO"] = IDPropostaCredito;

                return await oSQL.OpenAsync<PropostaCreditoBloqueioEtapa>(false);
            }
        }

        public async Task SalvarAsync(PropostaCreditoBloqueioEtapa PropostaCreditoBloqueioEtapa)
        {
            // Creation time and user are stamped only when the record does not yet exist, so
            // saving an existing record keeps its original values.
            if (!GetGenericExists(PropostaCreditoBloqueioEtapa))
            {
                PropostaCreditoBloqueioEtapa.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PropostaCreditoBloqueioEtapa.IDUsuario = Contexto.Instance.IDUsuario;
            }

            await SaveChangesAsync(PropostaCreditoBloqueioEtapa);
        }

        public void Excluir(long IDPropostaCreditoBloqueioEtapa)
        {
            Remove(IDPropostaCreditoBloqueioEtapa);
        }
    }
}
