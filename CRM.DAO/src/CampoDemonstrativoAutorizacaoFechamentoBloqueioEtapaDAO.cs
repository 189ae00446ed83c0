/*
 * Stores and reads the block steps attached to closing authorizations of demonstrative fields.
 * Reads by key and the existence check go to AbstractDAO's generic helpers, while the list and
 * approver queries use raw SQL created with the DAO's TransactionDB. Saving stamps the current
 * time and user only on rows that do not yet exist, then hands the entity to SaveChangesAsync.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Classe de acesso a dados para a entidade CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa.
    /// </summary>
    /// <remarks>
    /// Essa é uma classe de acesso à dados (Data Access Object) simples, com os métodos de
    /// persistência e consulta básicas de uma entidade. Aqui não há regras de negócio,
    /// apenas os métodos básicos de acesso à dados.
    /// </remarks>
    public class CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaDAO: AbstractDAO<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa>
    {
        public CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }
        /// <summary>
        /// Loads one step by key through the base class's generic async read.
        /// </summary>
        public async Task<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa> GetAsync(long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa)
        {
            return await GetGenericAsync(IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa);
        }

        /// <summary>
        /// Builds a throwaway entity with only the key set, so the base existence check looks at
        /// the key alone.
        /// </summary>
        public async Task<bool> GetExists(long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa)
        {
            return await GetGenericExistsAsync(new CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa { IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa = IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa });
        }

        /// <summary>
        /// Synchronous form of GetAsync.
        /// </summary>
        public CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa Get(long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa)
        {
            return GetGeneric(IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa);
        }

        /// <summary>
        /// Returns the steps in a given situation that belong to any of the given closing
        /// authorizations.
        /// </summary>
        public List<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa> GetListPendentesByCampoDemonstrativoAutorizacaoFechamento(CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaSituacao SituacaoCampoDemonstrativoAutorizacaoFechamento, long[] IDsCampoDemonstrativoAutorizacaoFechamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The IDs are joined straight into the IN list, so {3, 7} becomes IN (3, 7); the
                // array must hold at least one ID, because an empty one leaves IN () in the SQL.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("BLO")}
                                FROM CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA BLO
                                WHERE BLO.SITUACAO = @SITUACAO
                                 AND BLO.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO IN ({string.Join(", ", IDsCampoDemonstrativoAutorizacaoFechamento)})";

                // The situation enum is bound as its integer value, which is what the SITUACAO
                // column is compared with.
                oSQL.ParamByName["SITUACAO"] = (int)SituacaoCampoDemonstrativoAutorizacaoFechamento;


                return oSQL.Open<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa>();
            }
        }

        /// <summary>
        /// Returns every step of one closing authorization, whatever its situation.
        /// </summary>
        public async Task<List<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa>> GetListByCampoDemonstrativoAutorizacaoFechamentoAsync(long IDCampoDemonstrativoAutorizacaoFechamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("BLO")}
                                FROM CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA BLO
                               WHERE BLO.IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO = @IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO";

                oSQL.ParamByName["IDCampoDemonstrativoAutorizacaoFechamento"] = IDCampoDemonstrativoAutorizacaoFechamento;

                return await oSQL.OpenAsync<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa>();
            }
        }

        /// <summary>
        /// Existing rows keep their original DataHora and IDUsuario; only a row not yet stored gets
        /// the current time and logged-in user before saving.
        /// </summary>
        public async Task SalvarAsync(CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa)
        {
            // The existence check is synchronous even inside this async method, and it runs before
            // the stamps so they are not overwritten on update.
            if (!GetGenericExists(CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa))
            {
                CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa.DataHora = Contexto.Instance.DataHoraAtual;
                CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa.IDUsuario = Contexto.Instance.IDUsuario;
            }

            await SaveChangesAsync(CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa);
        }
        /// <summary>
        /// Deletes by key through the base Remove.
        /// </summary>
        public void Excluir(long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa)
        {
            Remove(IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa);
        }

        /// <summary>
        /// Returns the login and time of a user who recorded a step for the closing authorization,
        /// or the default value when no step exists.
        /// </summary>
        public CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa GetAprovador(long IDCampoDemonstrativoAutorizacaoFechamento)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // USING joins on the same-named ID columns. The login is aliased to
                // DESCRICAOAPROVADOR so it maps onto the entity, and only that and DATAHORA are
                // filled.
                oSQL.SQL = @"SELECT DISTINCT 
                              U.LOGIN as DESCRICAOAPROVADOR,
                              CDE.DATAHORA AS DATAHORA
                              FROM USUARIO U
                              JOIN CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA CDE USING(IDUSUARIO)
                              JOIN CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO CD USING(IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO)
                              WHERE IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO = @IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTO LIMIT 1";

                oSQL.ParamByName["IDCampoDemonstrativoAutorizacaoFechamento"] = IDCampoDemonstrativoAutorizacaoFechamento;

                return oSQL.OpenFirstOrDefault<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa>();
            }
        }
    }
}
