/*
 * Serves the producer-visit screens from the local database. It looks up the smallest visit id for
 * a partner, user, branch and day, builds one summary row per top-level producer for a harvest,
 * and works out a dairy herd's remaining dry-matter need for the current month.
 * findProdutoresDaSafra assembles one large SQL text, splices in the questionnaire-count join from
 * getSQLLeftJoinQuestionario and an optional region condition, and binds its values in placeholder
 * order. It then enriches each producer that has a herd inspection through
 * findQuantNecessariaRebanho and the pasture repository, and both read the year and month from the
 * same application clock. Helper repositories are reached through their shared instances, and the
 * current user and branch are read from the mobile context on each call, so no per-call state is
 * kept in fields.
 */
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
using static com.pelnedex.crm.utils.enuns.Attributes;
using com.pelnedex.crm.utils;
using System.Threading.Tasks;
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.produtor;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.atendimentoprodutor;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.filialregiao;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using OsmSharp;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.arquitetura.repository.produto;

namespace com.pelnedex.crm.arquitetura.repository.atendimentoprodutor
{
    /// <summary>
    /// Repository for producer visits: it finds visit ids, lists a harvest's producers with their
    /// aggregates, and computes the herd feed balance.
    /// </summary>
    public class AtendimentoProdutorRepository : Repository, IAtendimentoProdutorRepository
    {
        /// <summary>
        /// Holds the shared instance for the Instance getter. It stays null until the first read,
        /// and nothing in this class resets it.
        /// </summary>
        private static AtendimentoProdutorRepository _Instance;
        /// <summary>
        /// Callers that go through this getter share a single object for the whole process, the
        /// same pattern this class uses to reach its helper repositories.
        /// </summary>
        public static AtendimentoProdutorRepository Instance
        {
            get
            {
                // Created on first access and reused afterwards.
                if (_Instance == null)
                {
                    _Instance = new AtendimentoProdutorRepository();
                }
                // Every later read returns the same object, because the field is written only
                // while it is still null.
                return _Instance;
            }
        }

        /// <summary>
        /// These properties return the shared instance of each repository on every access; this
        /// class keeps no copy.
        /// </summary>
        private VistoriaRebanhoLeiteiroRepository vistoriaRebanhoLeiteiroDAO
        {
            get
            {
                // Supplies the animal-unit weight that findQuantNecessariaRebanho multiplies into
                // the maintenance term of each herd line.
                return VistoriaRebanhoLeiteiroRepository.Instance;
            }
        }

        /// <summary>
        /// Supplies the herd lines of an inspection and the inspection's milk production, both of
        /// which findQuantNecessariaRebanho reads.
        /// </summary>
        private RebanhoLeiteiroRepository rebanhoLeiteiroDAO
        {
            get
            {
                return RebanhoLeiteiroRepository.Instance;
            }
        }

        /// <summary>
        /// Its Select returns the consumption records that carry the maintenance and milk
        /// dry-matter factors used in the herd need.
        /// </summary>
        private ConsumoRebanhoLeiteiroRepository consumoRebanhoLeiteiroDAO
        {
            get
            {
                return ConsumoRebanhoLeiteiroRepository.Instance;
            }
        }

        /// <summary>
        /// Used by findProdutoresDaSafra to load each producer's monthly pasture production and
        /// area for the current year.
        /// </summary>
        private PastagemProdutoRepository pastagemProdutoDAO
        {
            get
            {
                return PastagemProdutoRepository.Instance;
            }
        }

        /// <summary>
        /// Loads the diets of an inspection for a given year, which findQuantNecessariaRebanho
        /// subtracts from the need and spreads over the months.
        /// </summary>
        private DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroDAO
        {
            get
            {
                return DietaRebanhoLeiteiroRepository.Instance;
            }
        }

        /// <summary>
        /// Partner ids the user reaches through four routes: a city region, a region-local link, a
        /// direct local link, and a branch. Only locals that are active (a null ATIVO counts as
        /// active) and not eliminated are included. A null end date counts as valid through today.
        /// UNION removes duplicate ids. The text binds three positional values, all filled with
        /// the user id; the region-local branch reuses the first one through ?1.
        /// </summary>
        private static string parceirosDoUsuario = @"SELECT P.IDPARCEIRO AS ID
                                                       FROM PARCEIRO P  
                                                      INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
                                                      INNER JOIN CIDADEREGIAO CR ON L.IDCIDADE = CR.IDCIDADE 
                                                                                AND CR.ENVIAPARCEIROS = 1
                                                                                AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                      INNER JOIN REGIAO R ON CR.IDREGIAO = R.IDREGIAO
                                                      INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                                                                 AND COALESCE(UR.DATAFIMVIGENCIA,CURRENT_DATE) >= CURRENT_DATE 
                                                                                 AND UR.IDUSUARIO = ?
                                                      WHERE COALESCE(L.ATIVO, 1) = 1 
                                                        AND L.ELIMINADO = 0
                                                     UNION  
                                                     SELECT P.IDPARCEIRO AS ID 
                                                       FROM PARCEIRO P  
                                                      INNER JOIN LOCAL L ON P.IDPARCEIRO = L.IDPARCEIRO
                                                      INNER JOIN REGIAOLOCAL RL ON L.IDLOCAL = RL.IDLOCAL
                                                      INNER JOIN REGIAO R ON RL.IDREGIAO = R.IDREGIAO
                                                      INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO 
                                                                                 AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE
                                                                                 AND UR.IDUSUARIO = ?1
                                                      WHERE COALESCE(L.ATIVO, 1) = 1 
                                                        AND L.ELIMINADO = 0
                                                     UNION  
                                                     SELECT LOCAL.IDPARCEIRO 
                                                       FROM USUARIOLOCAL UL   
			                                      INNER JOIN LOCAL ON LOCAL.IDLOCAL = UL.IDLOCAL
                                                      WHERE UL.IDUSUARIO = ?
								                        AND UL.DATAINICIOVIGENCIA <= CURRENT_DATE  
                                                        AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE) >= CURRENT_DATE  
                                                        AND COALESCE(LOCAL.ATIVO, 1) = 1 
                                                        AND LOCAL.ELIMINADO = 0
                                                     UNION  
                                                     SELECT LOCAL.IDPARCEIRO 
                                                       FROM USUARIOFILIAL UF   
                                                      INNER JOIN LOCAL ON LOCAL.IDFILIAL = UF.IDFILIAL
                                                      INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                      WHERE UF.ENVIAUSUARIOS = 1 
                                                        AND UF.DATAINICIOVIGENCIA <= CURRENT_DATE  
                                                        AND COALESCE(UF.DATAFIMVIGENCIA,CURRENT_DATE) >= CURRENT_DATE
                                                        AND U.IDUSUARIO = ?
                                                        AND COALESCE(LOCAL.ATIVO, 1) = 1 
                                                        AND LOCAL.ELIMINADO = 0";


        /// <summary>
        /// Returns a LEFT JOIN fragment that adds Q.QTDQUESTIONARIO, the number of open
        /// questionnaires per partner. It refers to PARCEIRO.IDPARCEIRO, so it must be placed where
        /// the outer PARCEIRO table is in scope. Slots {0}-{3} and {5}-{9} all receive the user id,
        /// inlined as a number rather than bound. {4} is the extra test for blocked properties.
        /// </summary>
        public string getSQLLeftJoinQuestionario(long idUsuario)
        {
            // string.Format is applied to this text, so any literal { or } added to the SQL has to
            // be doubled.
            return string.Format(@" LEFT JOIN (
                     SELECT COUNT(DISTINCT Q.IDQUESTIONARIO) AS QTDQUESTIONARIO, PARCEIRO.IDPARCEIRO
                     FROM QUESTIONARIO Q
                     INNER JOIN PARCEIRO
                     LEFT JOIN LOCAL LC ON COALESCE(Q.REQUERLOCAL, 0) = 1
                       AND LC.IDLOCAL IN (
                         SELECT LOC.IDLOCAL
                         FROM LOCAL LOC
                         LEFT JOIN REGIAOLOCAL RL ON RL.IDLOCAL = LOC.IDLOCAL
                           AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA
                           AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                         WHERE COALESCE(LOC.ATIVO, 1) = 1
                           AND LOC.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                           AND COALESCE(LOC.ATIVO, 1) = 1 AND LOC.ELIMINADO = 0
                           AND LOC.IDLOCAL IN (
                             SELECT DISTINCT L.IDLOCAL
                             FROM USUARIOLOCAL UL
                             INNER JOIN LOCAL L ON L.IDLOCAL = UL.IDLOCAL
                             INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                               AND (
                                 (
                                   U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO
                                     AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)
                                   )
                                 OR (
                                   U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR
                                     AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                   )
                                 )
                             WHERE CURRENT_DATE BETWEEN COALESCE(UL.DATAINICIOVIGENCIA, CURRENT_DATE)
                                 AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND U.IDUSUARIO = {0}
                             
                             UNION
                             
                             SELECT DISTINCT L.IDLOCAL
                             FROM CIDADEREGIAO CR
                             INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                             INNER JOIN REGIAO R ON CR.IDREGIAO = R.IDREGIAO
                             INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO
                               AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA
                                 AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                             INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                               AND (
                                 (
                                   U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO
                                     AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)
                                   )
                                 OR (
                                   U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR
                                     AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                   )
                                 )
                             WHERE CR.ENVIAPARCEIROS = 1
                               AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND U.IDUSUARIO = {1}
                             
                             UNION
                             
                             SELECT DISTINCT L.IDLOCAL
                             FROM REGIAOLOCAL RL
                             INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                             INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO
                             INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO
                               AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA
                                 AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                             INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                               AND (
                                 (
                                   U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO
                                     AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)
                                   )
                                 OR (
                                   U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR
                                     AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                   )
                                 )
                             WHERE CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA
                                 AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND U.IDUSUARIO = {2}
                             
                             UNION
                             
                             SELECT DISTINCT L.IDLOCAL
                             FROM USUARIOFILIAL UF
                             INNER JOIN LOCAL L ON L.IDFILIAL = UF.IDFILIAL
                             INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                               AND (
                                 (
                                   U.DATAINICIOVIGENCIATECNICO IS NOT NULL
                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO
                                     AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)
                                   )
                                 OR (
                                   U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR
                                     AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                   )
                                 )
                             WHERE UF.ENVIAUSUARIOS = 1
                               AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA
                                 AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                               AND U.IDUSUARIO = {3}
                             )
                         )    
                     
                     LEFT JOIN PROPRIEDADE PR ON COALESCE(Q.REQUERPROPRIEDADE, 0) = 1
                       AND PR.IDPROPRIEDADE IN (
                         SELECT DISTINCT PROPRIEDADE.IDPROPRIEDADE
                         FROM PARCEIRO P
                         INNER JOIN LOCAL ON (P.IDPARCEIRO = LOCAL.IDPARCEIRO)
                         INNER JOIN VINCULOIMOBILIARIO ON (LOCAL.IDLOCAL = VINCULOIMOBILIARIO.IDLOCAL)
                         INNER JOIN PROPRIEDADE ON (VINCULOIMOBILIARIO.IDPROPRIEDADE = PROPRIEDADE.IDPROPRIEDADE)
                         INNER JOIN UNIDADEDEMEDIDA UM ON (UM.IDUNIDADEDEMEDIDA = PROPRIEDADE.IDUNIDADEDEMEDIDA)
                         INNER JOIN CIDADE ON (CIDADE.IDCIDADE = PROPRIEDADE.IDCIDADE)
                         INNER JOIN UNIDADEFEDERATIVA UF ON (CIDADE.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA)
                         LEFT JOIN POSSE ON (
                             POSSE.IDPOSSE = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO
                             AND (
                               POSSE.DATAVENDA IS NULL
                               OR POSSE.DATAVENDA >= CURRENT_DATE
                               )
                             )
                         LEFT JOIN ARRENDAMENTO ON (
                             ARRENDAMENTO.IDARRENDAMENTO = VINCULOIMOBILIARIO.IDVINCULOIMOBILIARIO
                             AND (
                               ARRENDAMENTO.DATATERMINO IS NULL
                               OR ARRENDAMENTO.DATATERMINO >= CURRENT_DATE
                               )
                             )
                         WHERE COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0
                           AND (
                             POSSE.IDPOSSE IS NOT NULL
                             OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL
                             )
                           AND (
                             PROPRIEDADE.BLOQUEADO = 0
                             OR (
                               PROPRIEDADE.BLOQUEADO = 1

                              AND {4}


                               )
                             )
                           AND P.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                         )    
                     
                     WHERE CURRENT_DATE BETWEEN DATE (Q.DATAINICIOVIGENCIA)
                         AND DATE (COALESCE(Q.DATAFIMVIGENCIA, CURRENT_DATE))
                           --USUARIOS
                       AND (
                         --COM O USUARIO E PARCEIRO
                         EXISTS (
                           SELECT 1
                           FROM (
                             SELECT DISTINCT QP.IDQUESTIONARIO
                             FROM QUESTIONARIOPARCEIRO QP
                             INNER JOIN QUESTIONARIO QT ON QT.IDQUESTIONARIO = QP.IDQUESTIONARIO
                             INNER JOIN QUESTIONARIOUSUARIO QU ON QU.IDQUESTIONARIO = QT.IDQUESTIONARIO
                               AND QU.IDUSUARIO = {5}
                             WHERE QP.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                               AND DATE (QP.DATAINICIOVIGENCIA) <= CURRENT_DATE
                               AND (
                                 DATE (QP.DATAFIMVIGENCIA) >= CURRENT_DATE
                                 OR QP.DATAFIMVIGENCIA IS NULL
                                 )
                             ) AS QP
                           WHERE QP.IDQUESTIONARIO = Q.IDQUESTIONARIO
                           )
                         OR (
                           --COM USUARIO E SEM PARCEIROS
                           EXISTS (
                             SELECT 1
                             FROM (
                               SELECT DISTINCT IDQUESTIONARIO
                               FROM QUESTIONARIOUSUARIO QU
                               WHERE QU.IDUSUARIO = {6}
                                 AND DATE (QU.DATAINICIOVIGENCIA) <= CURRENT_DATE
                                 AND (
                                   DATE (QU.DATAFIMVIGENCIA) >= CURRENT_DATE
                                   OR QU.DATAFIMVIGENCIA IS NULL
                                   )
                               ) AS QU
                             WHERE QU.IDQUESTIONARIO = Q.IDQUESTIONARIO
                             )
                           AND
                           --SEM PARCEIROS
                           NOT EXISTS (
                             SELECT DISTINCT 1
                             FROM QUESTIONARIOPARCEIRO QP
                             WHERE QP.IDQUESTIONARIO = Q.IDQUESTIONARIO
                             )
                           )
                         OR
                         --SEM USUARIOS
                         NOT EXISTS (
                           SELECT DISTINCT 1
                           FROM QUESTIONARIOUSUARIO QU
                           WHERE QU.IDQUESTIONARIO = Q.IDQUESTIONARIO
                           )
                         )
                       --GERAL
                       AND NOT EXISTS (
                         SELECT DISTINCT 1
                         FROM QUESTIONARIOAPLICADO QA
                         INNER JOIN ATENDIMENTO AT ON AT.IDATENDIMENTO = QA.IDATENDIMENTO
                         LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = QA.IDVINCULOIMOBILIARIO
                         LEFT JOIN PROPRIEDADE PR2 ON PR2.IDPROPRIEDADE = VI.IDPROPRIEDADE
                         WHERE QA.IDQUESTIONARIO = Q.IDQUESTIONARIO
                           AND (
                             --POR PARCEIRO
                             COALESCE(Q.APLICARPORUSUARIO, 0) = 0
                             AND COALESCE(Q.REAPLICAR, 0) = 0
                             AND COALESCE(Q.REQUERLOCAL, 0) = 0
                             AND COALESCE(Q.REQUERPROPRIEDADE, 0) = 0
                             AND AT.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                             OR (
                               --APLICAR POR USUARIO
                               (
                                 (
                                   COALESCE(Q.APLICARPORUSUARIO, 0) = 0
                                   AND AT.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                   )
                                 OR (
                                   COALESCE(Q.APLICARPORUSUARIO, 0) = 0
                                   AND AT.IDUSUARIO <> {7}
                                   )
                                 OR (
                                   AT.IDUSUARIO = {8}
                                   AND AT.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                   )
                                 )
                               --REAPLICAR POR ATENDIMENTO
                               AND (
                                 (
                                   COALESCE(Q.REAPLICAR, 0) = 0
                                   AND AT.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                   )
                                 OR (
                                   --ATENDIMENTO
                                   AT.IDUSUARIO = {9}
                                   AND AT.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                   AND DATE (AT.DATAINICIO) = CURRENT_DATE
                                   )
                                 )
                               --POR PROPRIEDADE
                               AND (
                                 COALESCE(Q.REQUERPROPRIEDADE, 0) = 0
                                 OR (
                                   --PROPRIEDADE
                                   PR2.IDPROPRIEDADE = PR.IDPROPRIEDADE
                                   )
                                 )
                               --POR LOCAL
                               AND (
                                 COALESCE(Q.REQUERLOCAL, 0) = 0
                                 OR (
                                   --PROPRIEDADE
                                   QA.IDLOCAL = LC.IDLOCAL
                                   )
                                 )
                               )
                             )
                         )
                       AND (
                         COALESCE(Q.REQUERPROPRIEDADE, 0) = 0
                         OR PR.IDPROPRIEDADE IS NOT NULL
                         )
                       AND (
                         COALESCE(Q.REQUERLOCAL, 0) = 0
                         OR LC.IDLOCAL IS NOT NULL
                         )
                     GROUP BY PARCEIRO.IDPARCEIRO
                  ) Q ON Q.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                ", idUsuario, idUsuario, idUsuario, idUsuario, DCUtils.VersaoSync() == 1 ? @"EXISTS (SELECT DCDC.ID FROM DCDATACHANGED DCDC
                                     WHERE DCDC.TABLENAME = 'PROPRIEDADE' AND
                                     DCDC.ID = PROPRIEDADE.IDPROPRIEDADE AND
                                     DCDC.COMMAND =1)" : "PROPRIEDADE.SYNCED = 0", idUsuario, idUsuario, idUsuario, idUsuario, idUsuario);
        }

        /// <summary>
        /// Returns the smallest visit id for the partner, the current user and the current branch
        /// on the calendar day of data. DATE(?) drops the time of day. restricaoViagem is appended
        /// verbatim after the date filter, so it must be empty or begin with AND. Any exception
        /// yields null.
        /// </summary>
        public decimal? findIDAtendimento(string restricaoViagem, long idParceiro, DateTime data)
        {
            // Everything inside is covered by the catch below, including the reads of the user and
            // branch from the mobile context.
            try
            {
                // The values bind by position to the four ? marks in this order: partner, user,
                // branch, then the date. restricaoViagem cannot carry ? marks of its own, because
                // the array has no slot for them. MIN over no matching rows yields SQL NULL rather
                // than an error.
                return this.ExecuteScalar<long>(@"SELECT MIN(IDATENDIMENTO) AS IDATENDIMENTO 
                                                        FROM ATENDIMENTO 
                                                       WHERE IDPARCEIRO = ? 
                                                         AND IDUSUARIO = ?
                                                         AND IDFILIAL = ?
                                                         AND DATE(DATAINICIO) = DATE(?) " + restricaoViagem,
                                                         new object[] {
                                                         idParceiro,
                                                         MobileContext.Instance.getIdUsuario(),
                                                         MobileContext.Instance.getIdFilial(),
                                                         data },
                                                         "");
            }
            catch
            {
                // A restricaoViagem that is not valid SQL also ends here, because it breaks the
                // whole statement and not just its own condition.
                return null;
            }
        }

        /// <summary>
        /// The trip placeholder always stays in the query so that the argument array keeps a fixed
        /// shape. Without a trip the text reads "AND - 1 = ?" and -1 is bound, which is always
        /// true. The trip value is bound before the date because {1} comes before the date
        /// placeholder. idlocal is inlined as a literal, and restricaoViagem is appended verbatim,
        /// so it must be empty or begin with AND.
        /// </summary>
        public long? findIDAtendimento(string restricaoViagem, long idParceiro, DateTime data, long? idViagem, long? idlocal = null)
        {
            try
            {
                // Worked example: idlocal 5, idViagem 7 and an empty restricaoViagem give the text
                // AND IDLOCAL = 5, then AND IDVIAGEM = ?, then the date test. The values then bind
                // as partner, user, branch, 7 and data. With idViagem null, the fourth value is -1
                // and it is compared with the literal -1. A null idlocal leaves {0} empty, so no
                // local filter applies.
                return this.ExecuteScalar<long>(string.Format(@"SELECT MIN(IDATENDIMENTO) AS IDATENDIMENTO 
                                                         FROM ATENDIMENTO 
                                                        WHERE IDPARCEIRO = ? 
                                                          AND IDUSUARIO = ?
                                                          AND IDFILIAL = ?
                                                          {0}
                                                          {1}
                                                          AND DATE(DATAINICIO) = DATE(?) {2}", idlocal == null ? "" : "AND IDLOCAL = " + idlocal, idViagem != null ? " AND IDVIAGEM = ? " : " AND - 1 = ? ", restricaoViagem),
                                                         new object[] {
                                                         idParceiro,
                                                         MobileContext.Instance.getIdUsuario(),
                                                         MobileContext.Instance.getIdFilial(),
                                                         idViagem != null ? idViagem.Value : -1L,
                                                         data },
                                                         "");
            }
            catch
            {
                // As in the overload above, any exception returns null here, including one caused
                // by a malformed restricaoViagem or idlocal text.
                return null;
            }
        }

        /// <summary>
        /// idSafra of -1 means all harvests. idTipoParceiro of -1 leaves the partner-type joins as
        /// LEFT joins, and any other value makes them INNER joins.
        /// </summary>
        public async Task<List<Produtor>> findProdutoresDaSafra(long idSafra, long idParceiro, long idTipoParceiro)
        {
            // The TRR condition is placed inside the VI subquery and must refer to the alias
            // LOCAL. It is added only when the context holds TRR regions.
            var localCondicaoTRR = string.Empty;
            // When the context holds no TRR regions, localCondicaoTRR stays empty and the VI
            // subquery keeps every local that passes the access unions. When the condition is
            // present, it narrows which locals are summed into CULTIVAVEL. A producer whose locals
            // all fail it drops out through the VI inner join.
            if (MobileContext.Instance.getIdsRegiaoTRR().Count > 0)
            {
                // The leading AND joins the helper's condition to the IN list that closes just
                // before it in the VI subquery. LOCAL is passed because that is the alias of the
                // outer table at that point.
                localCondicaoTRR = " AND " + FilialRegiaoRepository.Instance.GetLocalCondicaoTRR("LOCAL");
            }

            // Lists producers for a harvest: one row per top-level partner (IDPARCEIROSUPERIOR
            // null) that owns at least one active, non-eliminated local with a current possession
            // or lease that the user reaches through a local, branch or unrestricted region link.
            // The VI inner join drops partners without such a local.
            string comando =
                $@"SELECT PARCEIRO.NOME AS PRODUTOR, 
                                       COALESCE(PARCEIRO.DATAVENCIMENTO, CURRENT_DATE) AS DATAVENCIMENTOPARCEIRO,
                                       SERV.SERVICOS AS SERVICOS, 
                                       PLANO.AREA_PLANO AS AREA_PLANO, 
                                       PLANTIO.AREA_PLANTIO AS AREA_PLANTIO, 
                                       COLHEITA.PRODUCAOTOTAL AS COLHEITA,
                                       VI.AREACULTIVAVEL AS CULTIVAVEL, 
                                       OCORRENCIA.OCORRENCIAS AS OCORRENCIAS, 
                                       CASE 
                                         WHEN V.PRODUT_VISTORIA IS NULL AND OI.PRODUT_OI IS NULL THEN 
                                           CASE 
                                             WHEN PLANTIO.PRODUT_PLANTIO IS NOT NULL THEN (PLANTIO.PRODUT_PLANTIO * COALESCE(PLANTIO.AREA_PLANTIO, PLANO.AREA_PLANO))         
                                             ELSE (PLANO.PRODUT_PLANO * COALESCE(PLANTIO.AREA_PLANTIO, PLANO.AREA_PLANO))         
                                           END
                                         ELSE CASE 
                                                WHEN OI.DATA_OCORRENCIA IS NULL OR V.DATA_VISTORIA > OI.DATA_OCORRENCIA THEN ROUND(V.PRODUT_VISTORIA * COALESCE(PLANTIO.AREA_PLANTIO, PLANO.AREA_PLANO), 0)
                                                ELSE ROUND(OI.PRODUT_OI * COALESCE(PLANTIO.AREA_PLANTIO, PLANO.AREA_PLANO), 0)
                                              END
                                       END AS PRODUTIV_ATUAL, 
                                       PARCEIRO.IDPARCEIRO AS IDPARCEIRO, 
                                       VISTORIA.VISTORIAS AS VISTORIAS, 
                                       PLANO.PRODUT_PLANO, 
                                       PLANO.PRODUT_PLANO * (PLANO.AREA_PLANO) AS PRODUCAO_PLANO,
                                       COALESCE(Q.QTDQUESTIONARIO, 0) AS QUESTIONARIOS, 

                                       REBANHO.NUMEROANIMAIS AS REBANHO, 
                                       REBANHO.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO,

                                       AT.DATAINICIO AS ULTIMOATENDIMENTO,
                                       AT.HORAINICIO AS HORAULTIMOATENDIMENTO,
                                       CASE WHEN AG.DATAHORAINICIO > CURRENT_DATE THEN AG.DATAHORAINICIO ELSE NULL END AS ULTIMAAGENDA
                                  FROM PARCEIRO 
                                 INNER JOIN (SELECT SUM(VI.AREACULTIVAVEL) AS AREACULTIVAVEL, 
                                                     CASE WHEN P.IDPARCEIROSUPERIOR IS NULL THEN P.IDPARCEIRO ELSE P.IDPARCEIROSUPERIOR END AS IDPARCEIRO 
                                               FROM LOCAL
                                              INNER JOIN PARCEIRO P ON P.IDPARCEIRO = LOCAL.IDPARCEIRO
                                              INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDLOCAL = LOCAL.IDLOCAL
                                               LEFT JOIN POSSE ON VI.IDVINCULOIMOBILIARIO = POSSE.IDPOSSE  
                                               LEFT JOIN ARRENDAMENTO ON VI.IDVINCULOIMOBILIARIO = ARRENDAMENTO.IDARRENDAMENTO 
                                              WHERE COALESCE(LOCAL.ATIVO, 1) = 1 AND LOCAL.ELIMINADO = 0
                                                AND ((POSSE.IDPOSSE IS NOT NULL AND (POSSE.DATAVENDA IS NULL OR DATE(POSSE.DATAVENDA) >= ?)) 
                                                    OR (ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL AND (ARRENDAMENTO.DATATERMINO IS NULL OR DATE(ARRENDAMENTO.DATATERMINO) >= ?)))
                                                AND LOCAL.IDLOCAL IN (SELECT LOCAL.IDLOCAL 
                                                                        FROM USUARIOLOCAL UL                                       
                                                                       INNER JOIN LOCAL ON (LOCAL.IDLOCAL = UL.IDLOCAL)                                        
                                                                       WHERE DATE(UL.DATAINICIOVIGENCIA) <= CURRENT_DATE                                        
                                                                         AND DATE(COALESCE(UL.DATAFIMVIGENCIA,CURRENT_DATE)) >= CURRENT_DATE
                                                                         AND UL.IDUSUARIO = ?       
                                                                      UNION 
                                                                      SELECT LOCAL.IDLOCAL 
                                                                        FROM USUARIOFILIAL UF                                       
                                                                       INNER JOIN LOCAL ON (LOCAL.IDFILIAL = UF.IDFILIAL)                                       
                                                                       INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = UF.IDUSUARIO)                                     
                                                                       WHERE DATE(UF.DATAINICIOVIGENCIA) <= CURRENT_DATE                                        
                                                                         AND DATE(COALESCE(UF.DATAFIMVIGENCIA,CURRENT_DATE)) >= CURRENT_DATE
                                                                         AND USUARIO.IDUSUARIO = ?  
	                                                                  UNION
                                                                      SELECT IDLOCAL 
                                                                        FROM LOCAL L
                                                                       INNER JOIN CIDADE C ON C.IDCIDADE = L.IDCIDADE
                                                                       INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = C.IDCIDADE
                                                                       INNER JOIN REGIAO R ON R.IDREGIAO = CR.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1
                                                                       INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                       WHERE UR.IDUSUARIO = ?
                                                                         AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                         AND DATE(UR.DATAINICIOVIGENCIA) <= CURRENT_DATE 
                                                                         AND DATE(COALESCE(UR.DATAFIMVIGENCIA,CURRENT_DATE)) >= CURRENT_DATE
                                                                      UNION
                                                                      SELECT LOCAL.IDLOCAL 
                                                                        FROM USUARIOREGIAO UR                                       
                                                                       INNER JOIN REGIAOLOCAL RL ON (UR.IDREGIAO = RL.IDREGIAO)
                                                                       INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO AND COALESCE(R.RESTRITO,0) <> 1                                       
                                                                       INNER JOIN USUARIO ON (USUARIO.IDUSUARIO = UR.IDUSUARIO)                                       
                                                                       INNER JOIN LOCAL ON (LOCAL.IDLOCAL = RL.IDLOCAL)                                     
                                                                       WHERE DATE(UR.DATAINICIOVIGENCIA) <= CURRENT_DATE                                        
                                                                         AND DATE(COALESCE(UR.DATAFIMVIGENCIA,CURRENT_DATE)) >= CURRENT_DATE
                                                                         AND USUARIO.IDUSUARIO = ?)
                                              {localCondicaoTRR}
                                              GROUP BY CASE WHEN P.IDPARCEIROSUPERIOR IS NULL THEN P.IDPARCEIRO ELSE P.IDPARCEIROSUPERIOR END) VI ON VI.IDPARCEIRO = PARCEIRO.IDPARCEIRO 
                                     LEFT JOIN (SELECT COUNT(SA.IDSERVICO) AS SERVICOS, 
                                                       A.IDPARCEIRO 
                                                  FROM SERVICOATENDIMENTO SA 
                                                 INNER JOIN ATENDIMENTO A ON SA.IDATENDIMENTO = A.IDATENDIMENTO 
                                                 WHERE (? = -1 OR SA.IDSAFRA = ?) AND A.IDUSUARIO = ? 
                                                 GROUP BY A.IDPARCEIRO) SERV ON SERV.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                     LEFT JOIN (SELECT SUM(PI.AREA) AS AREA_PLANO, 
                                                       A.IDPARCEIRO,
                                                       SUM(PI.PRODUTIVIDADEPREVISTA * PI.AREA) AS PRODUCAO_PLANO, 
                                                       (SUM(PI.PRODUTIVIDADEPREVISTA * PI.AREA) / SUM(PI.AREA * 1.0))  AS PRODUT_PLANO 
                                                  FROM PLANODEINSUMO PI 
                                                 INNER JOIN ATENDIMENTO A ON PI.IDATENDIMENTO = A.IDATENDIMENTO 
                                                 WHERE (? = -1 OR PI.IDSAFRA = ?) AND PI.AREA > 0 
                                                 GROUP BY A.IDPARCEIRO) PLANO ON PLANO.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                     LEFT JOIN (SELECT SUM(PC.AREA) AS AREA_PLANTIO, 
                                                       SUM(PC.PRODUTIVIDADEPREVISTA * PC.AREA) AS PRODUCAO_PLANTIO, 
                                                       (SUM(PC.PRODUTIVIDADEPREVISTA * PC.AREA) / SUM(PC.AREA * 1.0))  AS PRODUT_PLANTIO,
                                                       A.IDPARCEIRO 
                                                  FROM PLANTIOCOLHEITA PC 
                                                 INNER JOIN ATENDIMENTO A ON PC.IDATENDIMENTO = A.IDATENDIMENTO 
                                                 WHERE (? = -1 OR PC.IDSAFRA = ?) AND PC.TIPO = 1 
                                                 GROUP BY A.IDPARCEIRO) PLANTIO ON PLANTIO.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                     LEFT JOIN (SELECT SUM(COALESCE(PC.PRODUCAO,0)) AS PRODUCAOTOTAL,
							                                A.IDPARCEIRO AS IDPARCEIRO
                                                      FROM PLANTIOCOLHEITA PC
                                                     INNER JOIN ATENDIMENTO A ON PC.IDATENDIMENTO = A.IDATENDIMENTO
                                                     WHERE (@IDSAFRA = -1 OR PC.IDSAFRA = @IDSAFRA)
                                                     GROUP BY A.IDPARCEIRO) COLHEITA ON COLHEITA.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                     LEFT JOIN (SELECT COUNT(OI.IDOCORRENCIAIDENTIFICADA) AS OCORRENCIAS,
                                                       A.IDPARCEIRO 
                                                  FROM OCORRENCIAIDENTIFICADA OI 
                                                 INNER JOIN ATENDIMENTO A ON OI.IDATENDIMENTO = A.IDATENDIMENTO 
                                                 WHERE (? = -1 OR OI.IDSAFRA = ?) 
                                                 GROUP BY A.IDPARCEIRO) OCORRENCIA ON OCORRENCIA.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                     LEFT JOIN (SELECT COUNT(V.IDVISTORIA) AS VISTORIAS, 
                                                       A.IDPARCEIRO 
                                                  FROM VISTORIA V 
                                                 INNER JOIN ATENDIMENTO A ON V.IDATENDIMENTO = A.IDATENDIMENTO 
                                                 WHERE (? = -1 OR V.IDSAFRA = ?) 
                                                 GROUP BY A.IDPARCEIRO) VISTORIA ON VISTORIA.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                     LEFT JOIN (SELECT MAX(VISTORIA.DATACADASTRO) AS DATA_VISTORIA, 
                                                       ATENDIMENTO.IDPARCEIRO 
                                                  FROM VISTORIA  
                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = VISTORIA.IDATENDIMENTO 
                                                 WHERE (? = -1 OR VISTORIA.IDSAFRA = ?) 
                                                 GROUP BY ATENDIMENTO.IDPARCEIRO) VII ON VII.IDPARCEIRO = PARCEIRO.IDPARCEIRO 
                                     LEFT JOIN (SELECT PRODUTIVIDADEDOPRODUTOR AS PRODUT_VISTORIA, 
                                                       VISTORIA.DATACADASTRO AS DATA_VISTORIA, 
                                                       ATENDIMENTO.IDPARCEIRO 
                                                  FROM VISTORIA  
                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = VISTORIA.IDATENDIMENTO 
                                                 WHERE (? = -1 OR VISTORIA.IDSAFRA = ?)) V ON V.IDPARCEIRO = PARCEIRO.IDPARCEIRO 
                                                                                          AND V.DATA_VISTORIA = VII.DATA_VISTORIA 
                                     LEFT JOIN (SELECT MAX(OI.DATACADASTRO) AS DATA_OCORRENCIA, 
                                                       ATENDIMENTO.IDPARCEIRO  
                                                  FROM OCORRENCIAIDENTIFICADA OI 
                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = OI.IDATENDIMENTO 
                                                 WHERE (? = -1 OR OI.IDSAFRA = ?) 
                                                 GROUP BY ATENDIMENTO.IDPARCEIRO) OII ON OII.IDPARCEIRO = PARCEIRO.IDPARCEIRO  
                                     LEFT JOIN (SELECT PRODUTIVIDADEDOPRODUTOR AS PRODUT_OI, 
                                                       OI.DATACADASTRO AS DATA_OCORRENCIA, 
                                                       ATENDIMENTO.IDPARCEIRO 
                                                  FROM OCORRENCIAIDENTIFICADA OI 
                                                 INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = OI.IDATENDIMENTO 
                                                 WHERE (? = -1 OR OI.IDSAFRA = ?)) OI ON OI.IDPARCEIRO = PARCEIRO.IDPARCEIRO 
                                                                                     AND OII.DATA_OCORRENCIA = OI.DATA_OCORRENCIA    
                           
                                     LEFT JOIN (SELECT SUM(RL.NUMEROANIMAIS) AS NUMEROANIMAIS, 
                                                       A.IDPARCEIRO, 
                                                       MAX(VR.IDVISTORIAREBANHOLEITEIRO) AS IDVISTORIAREBANHOLEITEIRO 
                                                  FROM REBANHOLEITEIRO RL 
                                                 INNER JOIN VISTORIAREBANHOLEITEIRO VR ON VR.IDVISTORIAREBANHOLEITEIRO = RL.IDVISTORIAREBANHOLEITEIRO 
                                                 INNER JOIN ATENDIMENTO A ON VR.IDATENDIMENTO = A.IDATENDIMENTO 
                                                 --INNER JOIN (SELECT MAX(VRL.DATACADASTRO) AS DATACADASTRO, A.IDPARCEIRO 
                                                 --              FROM VISTORIAREBANHOLEITEIRO VRL  
                                                 --             INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = VRL.IDATENDIMENTO   
                                                 --             GROUP BY A.IDPARCEIRO) DATA_VISTORIA ON DATA_VISTORIA.IDPARCEIRO = A.IDPARCEIRO 
                                                                                             --     AND VR.DATACADASTRO = DATA_VISTORIA.DATACADASTRO       
                                                 WHERE 1 = 1 
                                                 GROUP BY A.IDPARCEIRO) REBANHO ON REBANHO.IDPARCEIRO = PARCEIRO.IDPARCEIRO       
                                  {getSQLLeftJoinQuestionario(MobileContext.Instance.getIdUsuario())} 
                                  LEFT JOIN ATENDIMENTO AT ON AT.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                  LEFT JOIN AGENDA AG ON AG.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                  LEFT JOIN (SELECT MAX(DATAINICIO) AS DATAINICIO, IDPARCEIRO FROM ATENDIMENTO GROUP BY IDPARCEIRO) MAXATEND ON MAXATEND.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                  LEFT JOIN (SELECT MAX(AG2.DATAHORAINICIO) AS DATAHORAINICIO, IDPARCEIRO FROM AGENDA AG2 WHERE AG2.DATAHORAINICIO >= CURRENT_DATE GROUP BY IDPARCEIRO) MAXAGEN ON MAXAGEN.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                  {(idTipoParceiro != -1 ? "INNER" : "LEFT")} JOIN PARCEIROTIPOPARCEIRO PT ON PT.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                  {(idTipoParceiro != -1 ? "INNER" : "LEFT")} JOIN TIPOPARCEIRO TP ON TP.IDTIPOPARCEIRO = PT.IDTIPOPARCEIRO
                                  WHERE COALESCE(PARCEIRO.ATIVO,1) = 1 
                                    AND (AT.IDATENDIMENTO IS NULL OR AT.DATAINICIO = MAXATEND.DATAINICIO)
                                     AND (AG.IDAGENDA IS NULL OR (MAXAGEN.DATAHORAINICIO) IS NULL OR AG.DATAHORAINICIO = (MAXAGEN.DATAHORAINICIO))
                                     AND PARCEIRO.IDPARCEIROSUPERIOR IS NULL  ";


            // PRODUTIV_ATUAL in the query prefers the newest measured productivity. It takes the
            // inspection value when there is no occurrence date or the inspection date is later,
            // and otherwise the occurrence value. Either one is multiplied by the planting area,
            // or by the plan area when there is no planting area, and rounded to whole units. With
            // neither measurement, it uses planting productivity, or else plan productivity,
            // unrounded. Example: plan area 10, no planting, inspection productivity 50 and no
            // occurrence give ROUND(50 * 10, 0) = 500.
            if (idParceiro != -1)
            {
                // This ? comes after every other placeholder in the text, so idParceiro is added
                // to the values last. With -1 the list is not narrowed to one partner.
                comando = comando + " AND PARCEIRO.IDPARCEIRO = ?";
            }

            // With -1 the PT and TP joins stay LEFT and no type condition is added, so partners
            // without any type still appear in the list.
            if (idTipoParceiro != -1)
            {
                // The type id is inlined as a number rather than bound, so it takes no slot in
                // args. A type link counts while today falls between its start and end dates, or
                // whenever its end date is null. Example: idTipoParceiro 3 keeps only partners
                // with a current link to type 3. A partner with two such links yields two rows
                // until the grouping below.
                comando = comando + string.Format(" AND ((CURRENT_DATE BETWEEN PT.DATAINICIOVIGENCIA AND PT.DATAFIMVIGENCIA) OR PT.DATAFIMVIGENCIA IS NULL) AND PT.IDTIPOPARCEIRO = {0} ", idTipoParceiro);
            }
            // Grouping by partner collapses the extra rows the joins can produce: several visits
            // on the latest start date, several agendas at the latest future time, several type
            // links, or ties on the latest inspection or occurrence date. SQLite fills the
            // ungrouped columns from one row of each group. When a partner has no agenda from
            // today on, MAXAGEN is null and every agenda row passes the filter, but all of those
            // agendas fall before today, so ULTIMAAGENDA comes out null.
            comando = comando + " GROUP BY PARCEIRO.IDPARCEIRO ";
            // Values must follow the placeholder order of the text above: two dates for the
            // possession and lease ends, four user ids for the four local-access unions, then
            // safra, safra and user for services, then safra for every remaining filter. SQLite
            // gives @IDSAFRA a single slot (the 14th) at its first occurrence, and its second
            // occurrence reuses it, so 26 values line up with the query, followed by the partner
            // id when one is given.
            List<Object> args = new List<object>();
            // The dates and user ids fill the VI subquery, which sums cultivable area per
            // top-level partner, so a local owned by a child partner counts toward its
            // IDPARCEIROSUPERIOR. The first date bounds the possession sale date and the second
            // the lease end date. Both tests use >=, so a sale or lease ending today still counts.
            args.Add(CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date);
            args.Add(CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date);
            // The four user ids go, in order, to the direct-local, branch, city-region and
            // region-local unions. Both region unions skip regions marked RESTRITO = 1.
            args.Add(MobileContext.Instance.getIdUsuario());
            args.Add(MobileContext.Instance.getIdUsuario());
            args.Add(MobileContext.Instance.getIdUsuario());
            args.Add(MobileContext.Instance.getIdUsuario());
            // This pair drives the services count. The first value is tested against -1 and the
            // second is matched to SA.IDSAFRA, so -1 counts services of every harvest.
            args.Add(idSafra);
            args.Add(idSafra);
            // Only the services count is limited to visits by the current user. The other
            // aggregates take visits by anyone.
            args.Add(MobileContext.Instance.getIdUsuario());
            // This is the PLANO pair. PRODUT_PLANO there is an area-weighted average, and * 1.0
            // forces a real division. Example: areas 10 and 30 at productivities 60 and 40 give
            // (600 + 1200) / 40 = 45. Rows whose area is zero or negative are left out.
            args.Add(idSafra);
            args.Add(idSafra);
            // This is the PLANTIO pair, limited to rows with PC.TIPO = 1. The COLHEITA total that
            // uses the next value has no TIPO filter and sums PRODUCAO, counting null as 0.
            args.Add(idSafra);
            args.Add(idSafra);
            // This single value fills the @IDSAFRA slot, which serves both occurrences of that
            // name in the COLHEITA subquery.
            args.Add(idSafra);
            // This is the OCORRENCIA pair, which counts identified occurrences per partner for the
            // harvest.
            args.Add(idSafra);
            args.Add(idSafra);
            // This is the VISTORIA pair, which counts inspections per partner for the harvest.
            args.Add(idSafra);
            args.Add(idSafra);
            // These are the VII and then V pairs. VII finds each partner's latest inspection date,
            // and V keeps the inspection rows on that date, both under the same harvest filter.
            args.Add(idSafra);
            args.Add(idSafra);
            args.Add(idSafra);
            args.Add(idSafra);
            // These are the OII and then OI pairs. They do the same for identified occurrences and
            // feed the occurrence side of PRODUTIV_ATUAL.
            args.Add(idSafra);
            args.Add(idSafra);
            args.Add(idSafra);
            args.Add(idSafra);
            // The partner id is added only when the text gained its final ? above, which keeps the
            // number of values equal to the number of placeholders.
            if (idParceiro != -1)
            {
                args.Add(idParceiro);
            }

            try
            {
                // The ordering text is passed separately from comando, after the GROUP BY already
                // appended to it. The await sits inside the try, so a failed query reaches the
                // empty-list catch below.
                List<Produtor> produtores = await this.SelectAsync<Produtor>(comando, args.ToArray(), " ORDER BY PARCEIRO.NOME ASC ");
                // Only producers with a dairy herd inspection get the feed and pasture figures;
                // the others keep the values the query returned.
                foreach (var produtor in produtores.AsEnumerable().Where(o => o.idVistoriaRebanhoLeiteiro != null))
                {
                    if (produtor.idVistoriaRebanhoLeiteiro != null)
                    {
                        try
                        {
                            // Task.Run moves the synchronous database calls off the caller's
                            // thread. A failure nulls only this producer's figure and does not
                            // stop the list.
                            produtor.rebanho_quantNecessaria = await Task.Run(() =>
                            {
                                // The Where filter guarantees a non-null id, which
                                // findQuantNecessariaRebanho needs because it reads .Value. This
                                // id is the highest herd inspection id across all of the partner's
                                // inspections, because the REBANHO subquery has no harvest filter.
                                return findQuantNecessariaRebanho(produtor.idVistoriaRebanhoLeiteiro);
                            });
                        }
                        catch (Exception)
                        {
                            // The pasture step below still runs for this producer after a failure
                            // here.
                            produtor.rebanho_quantNecessaria = null;
                        }

                        try
                        {
                            // One pasture query runs per producer, keyed by its partner id. It
                            // starts only after the herd step above has finished, because each
                            // step is awaited in turn.
                            var resultado = await Task.Run(() =>
                            {
                                // The year comes from the app clock, as does the month in the
                                // switch below.
                                return pastagemProdutoDAO.findPastagemProdutoMesSuperior(produtor.idparceiro, Contexto.Instance.DataHoraAtual.Year);
                            });

                            // With no pasture rows, pastagem and area_pastagem keep the values the
                            // query returned.
                            if (resultado != null && resultado.Count > 0)
                            {
                                // Both start as null, but every month case assigns both, so
                                // neither is null when they are copied below.
                                decimal? producao = null;
                                decimal? area_pastagem = null;

                                // Sums the current month's columns over all pasture rows, counting
                                // null as 0. Example: March values 100 and null give 100. Month is
                                // always 1 to 12, so the default branch is never used.
                                switch (Contexto.Instance.DataHoraAtual.Month)
                                {
                                    // Each case pairs the production and area columns of the same
                                    // month. For example, January reads producao_jan and area_jan.
                                    case 1:
                                        producao = resultado.Sum(x => x.producao_jan ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_jan ?? 0);
                                        break;
                                    case 2:
                                        producao = resultado.Sum(x => x.producao_fev ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_fev ?? 0);
                                        break;
                                    case 3:
                                        producao = resultado.Sum(x => x.producao_mar ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_mar ?? 0);
                                        break;
                                    case 4:
                                        producao = resultado.Sum(x => x.producao_abr ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_abr ?? 0);
                                        break;
                                    case 5:
                                        producao = resultado.Sum(x => x.producao_mai ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_mai ?? 0);
                                        break;
                                    case 6:
                                        producao = resultado.Sum(x => x.producao_jun ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_jun ?? 0);
                                        break;
                                    case 7:
                                        producao = resultado.Sum(x => x.producao_jul ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_jul ?? 0);
                                        break;
                                    case 8:
                                        producao = resultado.Sum(x => x.producao_ago ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_ago ?? 0);
                                        break;
                                    case 9:
                                        producao = resultado.Sum(x => x.producao_set ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_set ?? 0);
                                        break;
                                    case 10:
                                        producao = resultado.Sum(x => x.producao_out ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_out ?? 0);
                                        break;
                                    case 11:
                                        producao = resultado.Sum(x => x.producao_nov ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_nov ?? 0);
                                        break;
                                    case 12:
                                        producao = resultado.Sum(x => x.producao_dez ?? 0);
                                        area_pastagem = resultado.Sum(x => x.area_dez ?? 0);
                                        break;
                                    default:
                                        break;
                                }
                                // Sum with ?? 0 over a nonempty list never yields null, so a month
                                // whose values are all null stores 0 rather than null.
                                produtor.pastagem = producao;
                                produtor.area_pastagem = area_pastagem;
                            }
                        }
                        catch (Exception)
                        {
                            // Only the pasture fields are nulled here. rebanho_quantNecessaria
                            // keeps whatever the herd step produced.
                            produtor.pastagem = null;
                            produtor.area_pastagem = null;
                        }
                    }
                }

                // The loop edits the producers in place, so the list keeps the name order from the
                // query.
                return produtores;
            }
            catch (Exception)
            {
                // Any query failure returns an empty list, which callers cannot tell apart from
                // having no producers.
                return new List<Produtor>();
            }
        }

        /// <summary>
        /// Computes the dry-matter feed still needed in the current month for one herd inspection.
        /// The steps are: a maintenance term for each herd line, plus a milk term, scaled by 30 and
        /// by the base-consumption percentage, minus the diet supply. The id must not be null,
        /// because .Value is read throughout.
        /// </summary>
        private decimal findQuantNecessariaRebanho(long? idVistoriaRebanhoLeiteiro)
        {
            // This value is used only for the monthly diet supply. The need and the per-diet
            // deductions multiply by the literal 30 instead.
            int diasNoMes = 30;
            // Stays null when there is no consumption record. Every later branch keyed on it then
            // skips its factor.
            ConsumoRebanhoLeiteiro ConsumoRebanho = null;
            // Only the first consumption record is used. Without one, neither the unit weight nor
            // the milk production is read, and the need stays 0 before diets are applied.
            var registrosConsumo = consumoRebanhoLeiteiroDAO.Select();
            if (registrosConsumo != null && registrosConsumo.Count > 0)
            {
                ConsumoRebanho = registrosConsumo[0];
            }

            // Starts at 0 and then holds, in turn, the summed maintenance term, the monthly need,
            // the need after diet deductions, and finally the current month's remainder that is
            // returned.
            decimal quantNecessaria = 0;
            // The default of 100 gives a factor of 1 when there are no herd lines. Otherwise the
            // first line's ConsumoBase_Raca applies to the whole herd, and a null there gives a
            // factor of 0.
            decimal ConsumoBase_Raca = 100;

            // Read only when a consumption record exists, because the weight is multiplied only by
            // that record's maintenance factor. Otherwise it is 0 and no query is made.
            decimal PesoUnidadeAnimal =
                ConsumoRebanho != null ?
                (decimal)vistoriaRebanhoLeiteiroDAO.findPesoUnidadeAnimal(idVistoriaRebanhoLeiteiro.Value)
                : 0;

            var rebanhoLeiteiro = rebanhoLeiteiroDAO.SelectPorIDVistoriaRebanhoLeiteiro(idVistoriaRebanhoLeiteiro.Value, "");
            if (rebanhoLeiteiro != null && rebanhoLeiteiro.Count > 0)
            {
                ConsumoBase_Raca = rebanhoLeiteiro[0].ConsumoBase_Raca ?? 0;
                // Every herd line adds to the maintenance sum. The breed percentage was already
                // fixed from the first line before the loop starts.
                foreach (RebanhoLeiteiro rebanho in rebanhoLeiteiro)
                {
                    // The head count of this line, held as decimal so the products below stay in
                    // decimal arithmetic.
                    decimal NumeroAnimais = (decimal)rebanho.NumeroAnimais;
                    // A null share counts as 0, so such a line adds nothing to the need.
                    decimal PercentualConsumoUA = rebanho.percentualConsumoUA ?? 0;

                    // Animal units of this line. Example: 10 animals at a share of 1.5 give UA 15.
                    decimal UA = NumeroAnimais * PercentualConsumoUA;
                    if (ConsumoRebanho != null)
                    {
                        // Maintenance dry matter per animal unit, times the unit weight and the
                        // units. Example: factor 0.02, weight 450 and UA 15 add 0.02 * 450 * 15 =
                        // 135.
                        quantNecessaria = quantNecessaria + ConsumoRebanho.ManutencaoMateriaSeca * PesoUnidadeAnimal * UA;
                    }
                }
            }

            // The milk term needs the factor from the consumption record, so milk production is
            // queried only when a record exists.
            if (ConsumoRebanho != null)
            {
                // Continuing the example, a milk factor of 0.4 and production of 200 add 80, and
                // (135 + 80) * 30 gives a monthly need of 6450.
                var ProducaoLeite = rebanhoLeiteiroDAO.findProducaoLeiteRebanho(idVistoriaRebanhoLeiteiro.Value, "");
                // The milk term is added once for the whole inspection, not once per herd line.
                quantNecessaria = (quantNecessaria + ConsumoRebanho.ProdLeiteMateriaSeca * ProducaoLeite) * 30;
            }
            else
            {
                // This branch runs only without a consumption record, where nothing was added, so
                // the need is 0 here.
                quantNecessaria = quantNecessaria * 30;
            }

            // Rounded to 2 decimals before the diet supply is subtracted.
            quantNecessaria = Math.Round(quantNecessaria * (ConsumoBase_Raca / 100), 2);

            // One entry per month. valor holds the need, and valorAux first accumulates that
            // month's diet supply and then becomes the remainder. The switch below finds entries
            // by these labels, so they must stay exactly as written.
            List<Item> dieta = new List<Item> {
                new Item {descricao = "Jan", valor = quantNecessaria, valorAux = 0},
                new Item {descricao = "Fev", valor = quantNecessaria, valorAux = 0},
                new Item {descricao = "Mar", valor = quantNecessaria, valorAux = 0},
                new Item {descricao = "Abr", valor = quantNecessaria, valorAux = 0},
                new Item {descricao = "Mai", valor = quantNecessaria, valorAux = 0},
                new Item {descricao = "Jun", valor = quantNecessaria, valorAux = 0},
                new Item {descricao = "Jul", valor = quantNecessaria, valorAux = 0},
                new Item {descricao = "Ago", valor = quantNecessaria, valorAux = 0},
                new Item {descricao = "Set", valor = quantNecessaria, valorAux = 0},
                new Item {descricao = "Out", valor = quantNecessaria, valorAux = 0},
                new Item {descricao = "Nov", valor = quantNecessaria, valorAux = 0},
                new Item {descricao = "Dez", valor = quantNecessaria, valorAux = 0}
            };
            // Continuing the example, a first-line ConsumoBase_Raca of 80 turns 6450 into 6450 *
            // 0.8 = 5160.00 before any diet is read.
            var cmd = dietaRebanhoLeiteiroDAO;
            var idVistoria = idVistoriaRebanhoLeiteiro.Value;
            var ano = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Year;
            // Diets are loaded for the inspection id and the app clock's year. A null or empty
            // result takes the else branch below.
            var dietas = cmd.findDietaRebanhoLeiteiro(idVistoria, ano, "");

            if (dietas != null && dietas.Count > 0)
            {
                // Each diet does two things: it lowers the shared need by its own daily rates, and
                // it adds its per-month rates to each month's supply.
                foreach (var consumo in dietas)
                {
                    // Each diet lowers the single need shared by all months. A null rate or
                    // dry-matter value counts as 0. Example: ration 10 at dry matter 0.9 removes
                    // 10 * 0.9 * 30 = 270.
                    quantNecessaria = quantNecessaria - ((consumo.ConsumoRacao ?? 0) * (consumo.MateriaSeca_Racao ?? 0) * 30);
                    // Silage is deducted the same way as ration, using its own dry-matter value.
                    // Example: rate 5 at 0.3 removes 5 * 0.3 * 30 = 45.
                    quantNecessaria = quantNecessaria - ((consumo.ConsumoSilagem ?? 0) * (consumo.MateriaSeca_Silagem ?? 0) * 30);

                    // mes runs from 0 to 11, matching the order of dieta from Jan to Dez and the
                    // MES1 to MES12 columns.
                    for (int mes = 0; mes < 12; mes++)
                    {
                        // A new ConsumoMes is made on each pass, so a month never inherits the
                        // previous month's rates.
                        var consumoMes = new ConsumoMes();
                        // Maps the zero-based index to the one-based columns. For example, mes 2
                        // reads MES3, and the result lands in dieta[2], the Mar entry.
                        switch (mes)
                        {
                            case 0:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES1;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES1;
                                break;
                            case 1:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES2;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES2;
                                break;
                            case 2:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES3;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES3;
                                break;
                            case 3:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES4;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES4;
                                break;
                            case 4:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES5;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES5;
                                break;
                            case 5:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES6;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES6;
                                break;
                            case 6:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES7;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES7;
                                break;
                            case 7:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES8;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES8;
                                break;
                            case 8:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES9;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES9;
                                break;
                            case 9:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES10;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES10;
                                break;
                            case 10:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES11;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES11;
                                break;
                            case 11:
                                consumoMes.consumoRacao = consumo.ConsumoRacao_MES12;
                                consumoMes.consumoSilagem = consumo.ConsumoSilagem_MES12;
                                break;
                        }

                        // Example: ration 2 and silage 3 for a month add (2 + 3) * 30 = 150 to
                        // that month's supply. A null ration or silage value counts as 0.
                        dieta[mes].valorAux += ((consumoMes.consumoRacao ?? 0) + (consumoMes.consumoSilagem ?? 0)) * diasNoMes;
                    }
                }
                // Runs after all diets, so every month carries the fully reduced need, and the
                // remainder is that need minus the month's own supply. Example: need 3000 and
                // supply 150 give 2850.
                dieta.ForEach(x => x.valor = quantNecessaria);
                // Here valorAux turns from supply into remainder, and valor is not read again in
                // this method. The monthly supply is built from raw rates times the days, while
                // the deductions above are also weighted by dry matter.
                dieta.ForEach(x => x.valorAux = quantNecessaria - x.valorAux);
            }
            else
            {
                // Without diets, every month's remainder is the full need.
                dieta.ForEach(x => x.valorAux = quantNecessaria);
            }

            // The month comes from the same app clock as the diet year, so the chosen entry and
            // the loaded diets refer to the same period.
            var mesatual = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Month;

            // DateTime.Month is always 1 to 12, so the default branch is never reached. A null
            // remainder becomes 0.
            switch (mesatual)
            {
                // First throws when no entry has the label, which is why the labels above must
                // match these strings. Example: month 3 finds Mar, which is dieta[2].
                case 1:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Jan")).valorAux ?? 0;
                    break;
                case 2:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Fev")).valorAux ?? 0;
                    break;
                case 3:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Mar")).valorAux ?? 0;
                    break;
                case 4:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Abr")).valorAux ?? 0;
                    break;
                case 5:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Mai")).valorAux ?? 0;
                    break;
                case 6:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Jun")).valorAux ?? 0;
                    break;
                case 7:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Jul")).valorAux ?? 0;
                    break;
                case 8:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Ago")).valorAux ?? 0;
                    break;
                case 9:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Set")).valorAux ?? 0;
                    break;
                case 10:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Out")).valorAux ?? 0;
                    break;
                case 11:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Nov")).valorAux ?? 0;
                    break;
                case 12:
                    quantNecessaria = dieta.First(x => x.descricao.Equals("Dez")).valorAux ?? 0;
                    break;
                default:
                    break;
            }

            // Nothing clamps the result, so it is negative when the supply exceeds the need.
            return quantNecessaria;
        }

        /// <summary>
        /// Unlike findProdutoresDaSafra, no activity, access or harvest filter applies here, so any
        /// partner row with that id comes back, whether active or not.
        /// </summary>
        public Produtor GetProdutor(long? idParceiro)
        {
            // Loads only the id and name. The id is inlined into the SQL. FirstOrDefault returns
            // null when no row matches.
            return this.Select<Produtor>($" SELECT IDPARCEIRO, NOME FROM PARCEIRO WHERE IDPARCEIRO = {idParceiro} ").FirstOrDefault();
        }
    }
}
