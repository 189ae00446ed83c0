/*
 * Reads sales-funnel data from the local database: funnels, the stages of a funnel, and
 * closing-probability ranges, each query going through the inherited Select or SelectAsync helper.
 * Closing-probability rows are aliased onto stage column names, so one row type serves both stages
 * and probability ranges. Two selector queries limit the funnels a given user and branch may pick,
 * using business-area links, validity dates and mobile access profiles. One shared instance is
 * handed out through Instance, and the class keeps no other state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.contracts.funil;
using com.pelnedex.crm.domain.oportunidade;

namespace com.pelnedex.crm.arquitetura.repository.funil
{
    public class FunilRepository : Repository, IFunilRepository
    {
        /// <summary>
        /// Backing field for the shared instance, filled on first access to Instance.
        /// </summary>
        private static FunilRepository _Instance;
        public static FunilRepository Instance
        {
            get
            {
                // The first read creates the repository, and every later read returns that same
                // object.
                if (_Instance == null)
                {
                    _Instance = new FunilRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The LEFT JOIN keeps funnels that have no stages, and GROUP BY 1, 2 folds the joined rows
        /// back to one per funnel. For example, a funnel with three stages joins to three rows and
        /// comes out as one.
        /// </summary>
        public async Task<List<Oportunidade_Funil>> findFunisAsync()
        {
            List<Oportunidade_Funil> lista = await SelectAsync<Oportunidade_Funil>
                (@"SELECT A.IDOPORTUNIDADE_FUNIL, 
                                          A.NOME
                                     FROM OPORTUNIDADE_FUNIL A
                                     LEFT JOIN OPORTUNIDADE_FUNIL_ETAPA B USING(IDOPORTUNIDADE_FUNIL)
                                    GROUP BY 1, 2"
                );
            return lista;
        }

        /// <summary>
        /// Returns the stages of one funnel in ORDEM order, with IDFunil bound to the ?
        /// placeholder. This synchronous version does not select
        /// PERMITEALTERARSITUACAOPARAEXCLUIDA, so that property is not filled from this query.
        /// </summary>
        public List<Oportunidade_Funil_Etapa> findEtapa(long IDFunil)
        {
            List<Oportunidade_Funil_Etapa> lista = Select<Oportunidade_Funil_Etapa>
                (@"SELECT IDOPORTUNIDADE_FUNIL, 
                                          IDOPORTUNIDADE_FUNIL_ETAPA,
                                          NOME,
                                          ORDEM,
                                          CORFAROL
                                     FROM OPORTUNIDADE_FUNIL_ETAPA
                                    WHERE IDOPORTUNIDADE_FUNIL = ?
                                    ORDER BY ORDEM",
                    IDFunil
                );
            return lista;
        }

        /// <summary>
        /// First() throws InvalidOperationException when no stage has the given id. If the id
        /// matched several rows, ORDER BY would make the one with the lowest ORDEM the one
        /// returned.
        /// </summary>
        public Oportunidade_Funil_Etapa GetEtapa(long IDETAPA)
        {
            Oportunidade_Funil_Etapa lista = Select<Oportunidade_Funil_Etapa>
            (@"SELECT IDOPORTUNIDADE_FUNIL, 
                                          IDOPORTUNIDADE_FUNIL_ETAPA,
                                          NOME,
                                          ORDEM,
                                          CORFAROL
                                     FROM OPORTUNIDADE_FUNIL_ETAPA
                                    WHERE IDOPORTUNIDADE_FUNIL_ETAPA = ?
                                    ORDER BY ORDEM",
                    IDETAPA
            ).First();
            return lista;
        }

        /// <summary>
        /// Async counterpart of findEtapa that also reads PERMITEALTERARSITUACAOPARAEXCLUIDA for
        /// each stage.
        /// </summary>
        public async Task<List<Oportunidade_Funil_Etapa>> findEtapaAsync(long IDFunil)
        {
            List<Oportunidade_Funil_Etapa> lista = await SelectAsync<Oportunidade_Funil_Etapa>
                (@"SELECT IDOPORTUNIDADE_FUNIL, 
                                          IDOPORTUNIDADE_FUNIL_ETAPA,
                                          NOME,
                                          ORDEM,
                                          PERMITEALTERARSITUACAOPARAEXCLUIDA,
                                          CORFAROL
                                     FROM OPORTUNIDADE_FUNIL_ETAPA
                                    WHERE IDOPORTUNIDADE_FUNIL = ?
                                    ORDER BY ORDEM",
                    IDFunil
                );
            return lista;
        }

        /// <summary>
        /// Maps each closing-probability row onto the stage type. Its id becomes
        /// IDOPORTUNIDADE_FUNIL_ETAPA, DESCRICAO becomes NOME, and INICIO and TERMINO carry the
        /// bounds of the range. Rows come back in ORDEM order.
        /// </summary>
        public async Task<List<Oportunidade_Funil_Etapa>> GetProbabilidadesFechamentoAsync()
        {
            List<Oportunidade_Funil_Etapa> lista = await SelectAsync<Oportunidade_Funil_Etapa>
                (@"SELECT IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO AS IDOPORTUNIDADE_FUNIL_ETAPA, 
                                               DESCRICAO AS NOME,
                                               ORDEM AS ORDEM,
                                               INICIO AS INICIO,
                                               TERMINO AS TERMINO
                                          FROM OPORTUNIDADEPROBABILIDADEDEFECHAMENTO
                                         ORDER BY ORDEM",
                    null
                );
            return lista;
        }

        /// <summary>
        /// The LEFT JOIN keeps probability ranges that have no thermometer, which get a null
        /// IDOPORTUNIDADETERMOMETRO. A range linked to two thermometers appears twice.
        /// </summary>
        public async Task<List<Oportunidade_Funil_Etapa>> GetProbabilidadesFechamentoComTermometroAsync()
        {
            List<Oportunidade_Funil_Etapa> lista = await SelectAsync<Oportunidade_Funil_Etapa>
                (@"SELECT OPF.IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO AS IDOPORTUNIDADE_FUNIL_ETAPA,
	                                OPF.ORDEM AS ORDEM,
	                                OPF.DESCRICAO AS NOME,
	                                OPF.INICIO AS INICIO,
	                                OPF.TERMINO AS TERMINO,
                                    OT.IDOPORTUNIDADETERMOMETRO AS IDOPORTUNIDADETERMOMETRO
                               FROM OPORTUNIDADEPROBABILIDADEDEFECHAMENTO OPF
                               LEFT JOIN OPORTUNIDADETERMOMETRO OT ON OT.IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO = OPF.IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO
                              ORDER BY OPF.ORDEM",
                    null
                );
            return lista;
        }

        /// <summary>
        /// Synchronous form of GetProbabilidadesFechamentoAsync that selects the same columns in
        /// the same order.
        /// </summary>
        public List<Oportunidade_Funil_Etapa> GetProbabilidadesFechamento()
        {
            List<Oportunidade_Funil_Etapa> lista = Select<Oportunidade_Funil_Etapa>
                (@"SELECT IDOPORTUNIDADEPROBABILIDADEDEFECHAMENTO AS IDOPORTUNIDADE_FUNIL_ETAPA, 
                                               DESCRICAO AS NOME,
                                               ORDEM AS ORDEM,
                                               INICIO AS INICIO,
                                               TERMINO AS TERMINO
                                          FROM OPORTUNIDADEPROBABILIDADEDEFECHAMENTO
                                         ORDER BY ORDEM"
                );
            return lista;
        }

        /// <summary>
        /// Lists every funnel, active or not, that the user may see at the branch. The derived
        /// table takes two kinds of funnel: those linked to an active business area of the user
        /// through a link in force today, and those with no business-area link at all. A null
        /// FIMVIGENCIA counts as open-ended through COALESCE. The outer filter lets through funnels
        /// that have no mobile access profile. Any other funnel needs a profile held by the user at
        /// this branch, with both the funnel-profile link and the user-profile link in force today.
        /// </summary>
        public async Task<List<Oportunidade_Funil>> findFunisSeletorOportunidadeAsync(long IDUsuario, long IDFilial)
        {
            // IDUsuario fills both {0} and {1}, and IDFilial fills {2}. With user 7 and branch 3,
            // the area check uses 7 and the profile check uses 7 and 3. A funnel with no area link
            // and no profile row passes for any user.
            var queryFunis = string.Format(@"SELECT DISTINCT 
				    O_F.IDOPORTUNIDADE_FUNIL,
				    O_F.NOME,
				    O_F.ATIVO
		            FROM OPORTUNIDADE_FUNIL O_F
		                INNER JOIN (
					SELECT DISTINCT O_F.IDOPORTUNIDADE_FUNIL, O_F.NOME, O_F.ATIVO
					    FROM OPORTUNIDADE_FUNIL O_F
						INNER JOIN FUNILAREADENEGOCIO FA ON FA.IDOPORTUNIDADE_FUNIL = O_F.IDOPORTUNIDADE_FUNIL 
						INNER JOIN AREADENEGOCIO AN ON AN.IDAREADENEGOCIO = FA.IDAREADENEGOCIO 
						    INNER JOIN USUARIOAREADENEGOCIO UAN ON UAN.IDAREADENEGOCIO = AN.IDAREADENEGOCIO
					    WHERE CURRENT_DATE BETWEEN FA.INICIOVIGENCIA AND COALESCE(FA.FIMVIGENCIA, CURRENT_DATE)
						    AND UAN.IDUSUARIO = {0}
						    AND AN.ATIVO = 1
					    UNION
					    SELECT DISTINCT O_F.IDOPORTUNIDADE_FUNIL, O_F.NOME, O_F.ATIVO
						FROM OPORTUNIDADE_FUNIL O_F
					    WHERE O_F.IDOPORTUNIDADE_FUNIL NOT IN (SELECT IDOPORTUNIDADE_FUNIL FROM FUNILAREADENEGOCIO FA)
					    ORDER BY NOME
				    ) FA ON O_F.IDOPORTUNIDADE_FUNIL = FA.IDOPORTUNIDADE_FUNIL
		                LEFT JOIN FUNILPERFILACESSOMOVEL FPAW ON O_F.IDOPORTUNIDADE_FUNIL = FPAW.IDOPORTUNIDADE_FUNIL
                        LEFT JOIN PERFILUSUARIOFILIALWEB PUFW ON PUFW.IDPERFILACESSOWEB = FPAW.IDPERFILACESSOWEB AND CURRENT_DATE BETWEEN PUFW.DATAINICIOVIGENCIA AND COALESCE(PUFW.DATAFIMVIGENCIA, CURRENT_DATE) 
		            WHERE FPAW.IDFUNILPERFILACESSOMOVEL IS NULL OR (PUFW.IDUSUARIO  = {1} AND PUFW.IDFILIAL = {2} AND CURRENT_DATE BETWEEN FPAW.INICIOVIGENCIA AND COALESCE(FPAW.FIMVIGENCIA, CURRENT_DATE))
                    ORDER BY O_F.NOME
                    ", IDUsuario, IDUsuario, IDFilial);

            // The query is sent as already formatted text with no separate parameters. DISTINCT in
            // the outer select removes duplicates that come from matching several profile rows.
            return await SelectAsync<Oportunidade_Funil>(queryFunis);
        }

        /// <summary>
        /// Same filters as findFunisSeletorOportunidadeAsync, but both branches of the union also
        /// require O_F.ATIVO = 1, so only active funnels are returned. The derived table leaves out
        /// ATIVO, and the outer select still reads it from O_F.
        /// </summary>
        public async Task<List<Oportunidade_Funil>> findFunisAtivosSeletorOportunidadeAsync(long IDUsuario, long IDFilial)
        {
            var queryFunis = string.Format(@"SELECT DISTINCT 
				    O_F.IDOPORTUNIDADE_FUNIL,
				    O_F.NOME,
				    O_F.ATIVO
		            FROM OPORTUNIDADE_FUNIL O_F
		                INNER JOIN (
					SELECT DISTINCT O_F.IDOPORTUNIDADE_FUNIL, O_F.NOME
					    FROM OPORTUNIDADE_FUNIL O_F
					    INNER JOIN FUNILAREADENEGOCIO FA ON FA.IDOPORTUNIDADE_FUNIL = O_F.IDOPORTUNIDADE_FUNIL 
					    INNER JOIN AREADENEGOCIO AN ON AN.IDAREADENEGOCIO = FA.IDAREADENEGOCIO 
						    INNER JOIN USUARIOAREADENEGOCIO UAN ON UAN.IDAREADENEGOCIO = AN.IDAREADENEGOCIO
					    WHERE CURRENT_DATE BETWEEN FA.INICIOVIGENCIA AND COALESCE(FA.FIMVIGENCIA, CURRENT_DATE)
						    AND UAN.IDUSUARIO = {0}
						    AND AN.ATIVO = 1
					    AND O_F.ATIVO = 1

					    UNION

					    SELECT DISTINCT O_F.IDOPORTUNIDADE_FUNIL, O_F.NOME
					    FROM OPORTUNIDADE_FUNIL O_F
					    WHERE O_F.IDOPORTUNIDADE_FUNIL NOT IN (SELECT IDOPORTUNIDADE_FUNIL FROM FUNILAREADENEGOCIO FA)
					    AND O_F.ATIVO = 1
					    ORDER BY NOME
				    ) FA ON O_F.IDOPORTUNIDADE_FUNIL = FA.IDOPORTUNIDADE_FUNIL
		                LEFT JOIN FUNILPERFILACESSOMOVEL FPAW ON O_F.IDOPORTUNIDADE_FUNIL = FPAW.IDOPORTUNIDADE_FUNIL
                        LEFT JOIN PERFILUSUARIOFILIALWEB PUFW ON PUFW.IDPERFILACESSOWEB = FPAW.IDPERFILACESSOWEB AND CURRENT_DATE BETWEEN PUFW.DATAINICIOVIGENCIA AND COALESCE(PUFW.DATAFIMVIGENCIA, CURRENT_DATE) 
		            WHERE FPAW.IDFUNILPERFILACESSOMOVEL IS NULL OR (PUFW.IDUSUARIO  = {1} AND PUFW.IDFILIAL = {2} AND CURRENT_DATE BETWEEN FPAW.INICIOVIGENCIA AND COALESCE(FPAW.FIMVIGENCIA, CURRENT_DATE))
                    ORDER BY O_F.NOME
                    ", IDUsuario, IDUsuario, IDFilial);

            // Runs the formatted query. Results are ordered by funnel name through the outer ORDER
            // BY.
            return await SelectAsync<Oportunidade_Funil>(queryFunis);
        }
    }
}
