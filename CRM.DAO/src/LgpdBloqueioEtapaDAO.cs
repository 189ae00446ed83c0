/*
 * Reads and saves LGPD block steps tied to SolicitacaoDireitoEsquecimento requests. Lookup by id
 * and deletion go to the generic AbstractDAO members. The list methods query LGPDBLOQUEIOETAPA
 * directly, one for a single request and one for a Situacao value across several requests. Saving
 * stamps creation data only on rows that GetGenericExists does not find.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class LgpdBloqueioEtapaDAO : AbstractDAO<LgpdBloqueioEtapa>
    {

        public LgpdBloqueioEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<LgpdBloqueioEtapa> GetAsync(long IDLgpdBloqueioEtapa)
        {
            return await GetGenericAsync(IDLgpdBloqueioEtapa);
        }

        public async Task<List<LgpdBloqueioEtapa>> GetListBySolicitacaoDireitoEsquecimentoAsync(long IDSolicitacaoDireitoEsquecimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"  SELECT
	                                {GetStringPersistableAttributes("BLO")}
                                FROM
	                                LGPDBLOQUEIOETAPA BLO
                                WHERE
	                                BLO.IDSOLICITACAODIREITOESQUECIMENTO = @IDSOLICITACAODIREITOESQUECIMENTO";

                oSQL.ParamByName["IDSOLICITACAODIREITOESQUECIMENTO"] = IDSolicitacaoDireitoEsquecimento;

                return await oSQL.OpenAsync<LgpdBloqueioEtapa>();
            }
        }

        /// <summary>
        /// The request ids are written into the IN list as text, joined with commas, so {4, 9}
        /// becomes IN (4, 9). Only SITUACAO is sent as a parameter, as the enum's integer value.
        /// </summary>
        public List<LgpdBloqueioEtapa> GetListPendentesBySolicitacaoDireitoEsquecimento(LgpdBloqueioEtapaSituacao Situacao, long[] IDsSolicitacaoDireitoEsquecimento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("BLO")}
                                FROM LGPDBLOQUEIOETAPA BLO
                                WHERE BLO.SITUACAO = @SITUACAO
                                 AND BLO.IDSOLICITACAODIREITOESQUECIMENTO IN ({string.Join(", ", IDsSolicitacaoDireitoEsquecimento)})";


                oSQL.ParamByName["SITUACAO"] = (int)Situacao;

                return oSQL.Open<LgpdBloqueioEtapa>();
            }
        }

        public async Task SalvarAsync(LgpdBloqueioEtapa LgpdBloqueioEtapa)
        {
            // Only a new row gets DataHora and IDUsuario from Contexto.Instance. Later saves leave
            // whatever values the entity already carries.
            if (!GetGenericExists(LgpdBloqueioEtapa))
            {
                LgpdBloqueioEtapa.DataHora = Contexto.Instance.DataHoraAtual;
                LgpdBloqueioEtapa.IDUsuario = Contexto.Instance.IDUsuario;
            }
            await SaveChangesAsync(LgpdBloqueioEtapa);
        }

        public void Excluir(long IDLgpdBloqueioEtapa)
        {
            Remove(IDLgpdBloqueioEtapa);
        }
    }
}
