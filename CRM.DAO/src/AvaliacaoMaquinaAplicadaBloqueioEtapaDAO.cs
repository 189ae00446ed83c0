/*
 * Reads, saves and deletes blocking-step records of applied machine evaluations. Key lookups,
 * existence checks, saving and removal go to generic AbstractDAO helpers, while raw SQL serves the
 * filtered lists and the approver lookup. Saving stamps creation time and user from
 * Contexto.Instance only on records not yet stored.
 */
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvaliacaoMaquinaAplicadaBloqueioEtapaDAO : AbstractDAO<AvaliacaoMaquinaAplicadaBloqueioEtapa>
    {
        public AvaliacaoMaquinaAplicadaBloqueioEtapaDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public async Task<AvaliacaoMaquinaAplicadaBloqueioEtapa> GetAsync(long IDAvaliacaoMaquinaAplicadaBloqueioEtapa) 
            => await GetGenericAsync(IDAvaliacaoMaquinaAplicadaBloqueioEtapa);

        /// <summary>
        /// Builds an entity that carries only the key, so the generic existence check can match on
        /// it.
        /// </summary>
        public async Task<bool> GetExists(long IDAvaliacaoMaquinaAplicadaBloqueioEtapa) 
            => await GetGenericExistsAsync(new AvaliacaoMaquinaAplicadaBloqueioEtapa { IDAvaliacaoMaquinaAplicadaBloqueioEtapa = IDAvaliacaoMaquinaAplicadaBloqueioEtapa });

        public AvaliacaoMaquinaAplicadaBloqueioEtapa Get(long IDAvaliacaoMaquinaAplicadaBloqueioEtapa) 
            => GetGeneric(IDAvaliacaoMaquinaAplicadaBloqueioEtapa);

        /// <summary>
        /// Lists steps in the given situation for any of the given evaluation IDs. The situation is
        /// bound as its int value, but the IDs are written straight into the SQL text. For example,
        /// {3, 7} becomes IN (3, 7), and an empty array gives IN (). A null array makes string.Join
        /// throw ArgumentNullException before any query runs.
        /// </summary>
        public List<AvaliacaoMaquinaAplicadaBloqueioEtapa> GetListPendentesByAvaliacaoMaquinaAplicada(AvaliacaoMaquinaAplicadaBloqueioEtapaSituacao SituacaoAvaliacaoMaquinaAplicada, long[] IDsMaquinaAplicada)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @$"SELECT {GetStringPersistableAttributes("BLO")}
                                FROM AVALIACAOMAQUINAAPLICADABLOQUEIOETAPA BLO
                                WHERE BLO.SITUACAO = @SITUACAO
                                 AND BLO.IDAVALIACAOMAQUINAAPLICADA IN ({string.Join(", ", IDsMaquinaAplicada)})";

                oSQL.ParamByName["SITUACAO"] = (int)SituacaoAvaliacaoMaquinaAplicada;

                return oSQL.Open<AvaliacaoMaquinaAplicadaBloqueioEtapa>();
            }
        }

        public async Task<List<AvaliacaoMaquinaAplicadaBloqueioEtapa>> GetListByAvaliacaoMaquinaAplicadaAsync(long IDAvaliacaoMaquinaAplicada)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @$"SELECT {GetStringPersistableAttributes("BLO")}
                                FROM AVALIACAOMAQUINAAPLICADABLOQUEIOETAPA BLO
                               WHERE BLO.IDAVALIACAOMAQUINAAPLICADA = @IDAVALIACAOMAQUINAAPLICADA";

                oSQL.ParamByName["IDAvaliacaoMaquinaAplicada"] = IDAvaliacaoMaquinaAplicada;

                return await oSQL.OpenAsync<AvaliacaoMaquinaAplicadaBloqueioEtapa>(false);
            }
        }

        /// <summary>
        /// DataHora and IDUsuario are set only when GetGenericExists finds no stored record. On an
        /// update, whatever DataHora and IDUsuario the passed entity already holds are saved
        /// unchanged.
        /// </summary>
        public async Task SalvarAsync(AvaliacaoMaquinaAplicadaBloqueioEtapa AvaliacaoMaquinaAplicadaBloqueioEtapa)
        {
            if (!GetGenericExists(AvaliacaoMaquinaAplicadaBloqueioEtapa))
            {
                AvaliacaoMaquinaAplicadaBloqueioEtapa.DataHora = Contexto.Instance.DataHoraAtual;
                AvaliacaoMaquinaAplicadaBloqueioEtapa.IDUsuario = Contexto.Instance.IDUsuario;
            }

            await SaveChangesAsync(AvaliacaoMaquinaAplicadaBloqueioEtapa);
        }

        public void Excluir(long IDAvaliacaoMaquinaAplicadaBloqueioEtapa) 
            => Remove(IDAvaliacaoMaquinaAplicadaBloqueioEtapa);

        /// <summary>
        /// Returns the login of a user who recorded a step of the evaluation, placed in
        /// DESCRICAOAPROVADOR, together with that step's DATAHORA; no other properties are
        /// selected. The joins match on the shared IDUSUARIO and IDAVALIACAOMAQUINAAPLICADA
        /// columns. LIMIT 1 without ORDER BY leaves the choice among several steps to the database.
        /// </summary>
        public AvaliacaoMaquinaAplicadaBloqueioEtapa GetAprovador(long IDAvaliacaoMaquinaAplicada)
        {
            using (interfaces.ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @$"SELECT DISTINCT 
                              U.LOGIN as DESCRICAOAPROVADOR,
                              CDE.DATAHORA AS DATAHORA
                              FROM USUARIO U
                              JOIN AVALIACAOMAQUINAAPLICADABLOQUEIOETAPA CDE USING(IDUSUARIO)
                              JOIN AVALIACAOMAQUINAAPLICADA CD USING(IDAVALIACAOMAQUINAAPLICADA)
                              WHERE IDAVALIACAOMAQUINAAPLICADA = @IDAVALIACAOMAQUINAAPLICADA LIMIT 1";

                oSQL.ParamByName["IDAvaliacaoMaquinaAplicada"] = IDAvaliacaoMaquinaAplicada;

                return oSQL.OpenFirstOrDefault<AvaliacaoMaquinaAplicadaBloqueioEtapa>();
            }
        }
    }
}
