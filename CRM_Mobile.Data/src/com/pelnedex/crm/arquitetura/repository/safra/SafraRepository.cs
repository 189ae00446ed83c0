using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.safra;
using com.pelnedex.crm.domain.cultivar;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.domain.pacote;
using com.pelnedex.crm.domain.potencialniveltecnologico;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.tipoplantio;
using com.pelnedex.crm.domain.vinculoimobiliario;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.tipoparceiro;

namespace com.pelnedex.crm.arquitetura.repository.safra
{
    /// <summary>
    /// Seasons (SAFRA) of the company group with their crop's units, technology levels, packages
    /// (POTENCIALNIVELTECNOLOGICO of the branch), cultivars, planting types and the areas the
    /// partner's input plans take.
    /// </summary>
    public class SafraRepository : Repository<Safra>, ISafraRepository
    {
        private static SafraRepository _Instance;
        public static SafraRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new SafraRepository();
                }
                return _Instance;
            }
        }

        private const string SQL_SAFRA = @"SELECT S.IDSAFRA, S.CODIGO, S.DESCRICAO, S.DATAINICIO, S.DATAFIM, COALESCE(S.ATIVO, 0) AS ATIVO, S.IDCULTURA,
                                                  S.DATALIMITEINSUMOS, S.BLOQUEARINSUMOS,
                                                  C.DESCRICAO AS CULTURA_DESCRICAO,
                                                  C.IDUNIDADEMEDIDAESPACAMENTO, C.IDUNIDADEMEDIDAPRODUTIVIDADE,
                                                  C.IDUNIDADEMEDIDASEMEADURA, C.IDUNIDADEMEDIDASEMEADURAAREA,
                                                  UME.SIGLA AS SIGLAESPACAMENTO, UMP.SIGLA AS SIGLAPRODUTIVIDADE,
                                                  UMS.SIGLA AS SIGLASEMEADURA, UMSA.SIGLA AS SIGLASEMEADURAAREA
                                             FROM SAFRA S
                                             LEFT JOIN CULTURA C ON C.IDCULTURA = S.IDCULTURA
                                             LEFT JOIN UNIDADEDEMEDIDA UME ON UME.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDAESPACAMENTO
                                             LEFT JOIN UNIDADEDEMEDIDA UMP ON UMP.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDAPRODUTIVIDADE
                                             LEFT JOIN UNIDADEDEMEDIDA UMS ON UMS.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDASEMEADURA
                                             LEFT JOIN UNIDADEDEMEDIDA UMSA ON UMSA.IDUNIDADEDEMEDIDA = C.IDUNIDADEMEDIDASEMEADURAAREA ";

        private const string ORDEM_SAFRA = " ORDER BY S.DATAINICIO DESC, S.DESCRICAO";

        /// <summary>
        /// The group's active seasons. With a date, only those running on that date; vigentes keeps
        /// the ones running today; moduloPlanoSafra keeps the ones still open for input plans (no
        /// input deadline, or a deadline not yet passed).
        /// </summary>
        private string SqlSafrasDoGrupo(List<object> parametros, long idGrupo, DateTime? data, bool moduloPlanoSafra, bool vigentes)
        {
            string sql = SQL_SAFRA + " WHERE S.IDGRUPOEMPRESARIAL = ? AND COALESCE(S.ATIVO, 0) = 1 ";
            parametros.Add(idGrupo);
            if (data != null)
            {
                sql += " AND DATE(?) BETWEEN COALESCE(DATE(S.DATAINICIO), DATE(?)) AND COALESCE(DATE(S.DATAFIM), DATE(?)) ";
                string d = data.Value.ToString("yyyy-MM-dd");
                parametros.AddRange(new object[] { d, d, d });
            }
            if (vigentes)
            {
                sql += " AND CURRENT_DATE BETWEEN COALESCE(DATE(S.DATAINICIO), CURRENT_DATE) AND COALESCE(DATE(S.DATAFIM), CURRENT_DATE) ";
            }
            if (moduloPlanoSafra)
            {
                sql += " AND (S.DATALIMITEINSUMOS IS NULL OR DATE(S.DATALIMITEINSUMOS) >= CURRENT_DATE) ";
            }
            return sql + ORDEM_SAFRA;
        }

        public List<Safra> findSafrasDoGrupo(long idGrupo, DateTime? dataInicio, bool moduloPlanoSafra = false, bool vigentes = false)
        {
            var parametros = new List<object>();
            return Select<Safra>(SqlSafrasDoGrupo(parametros, idGrupo, dataInicio, moduloPlanoSafra, vigentes), parametros.ToArray()) ?? new List<Safra>();
        }

        public async Task<List<Safra>> findSafrasDoGrupoAsync(long idGrupo, DateTime? dataInicio, bool vigentes = true)
        {
            var parametros = new List<object>();
            return await SelectAsync<Safra>(SqlSafrasDoGrupo(parametros, idGrupo, dataInicio, false, vigentes), parametros.ToArray()) ?? new List<Safra>();
        }

        public async Task<List<Safra>> findSafrasDoGrupoAsync(long idGrupo)
        {
            var parametros = new List<object>();
            return await SelectAsync<Safra>(SqlSafrasDoGrupo(parametros, idGrupo, null, false, false), parametros.ToArray()) ?? new List<Safra>();
        }

        public List<Safra> findSafrasDoGrupo(long idGrupo)
        {
            return findSafrasDoGrupo(idGrupo, null);
        }

        /// <summary>
        /// The group's seasons, or only IDSafra when one is given (a value above 0); Ativas keeps
        /// the active seasons running today.
        /// </summary>
        public async Task<List<Safra>> findSafrasDoGrupoByIDSafraAsync(long IDGrupoEmpresarial, long? IDSafra = -1, bool Ativas = false)
        {
            var parametros = new List<object> { IDGrupoEmpresarial };
            string sql = SQL_SAFRA + " WHERE S.IDGRUPOEMPRESARIAL = ? ";
            if (IDSafra != null && IDSafra > 0)
            {
                sql += " AND S.IDSAFRA = ? ";
                parametros.Add(IDSafra.Value);
            }
            if (Ativas)
            {
                sql += " AND COALESCE(S.ATIVO, 0) = 1 AND CURRENT_DATE BETWEEN COALESCE(DATE(S.DATAINICIO), CURRENT_DATE) AND COALESCE(DATE(S.DATAFIM), CURRENT_DATE) ";
            }
            return await SelectAsync<Safra>(sql + ORDEM_SAFRA, parametros.ToArray()) ?? new List<Safra>();
        }

        /// <summary>
        /// The group's active seasons that no other crop follow-up of the partner uses yet, plus the
        /// season of the follow-up idAcompanhamentoSafra itself.
        /// </summary>
        public List<Safra> findSafrasDoAcompanhamento(long idGrupo, long idAcompanhamentoSafra)
        {
            string sql = SQL_SAFRA + @" WHERE S.IDGRUPOEMPRESARIAL = ? AND COALESCE(S.ATIVO, 0) = 1
                                          AND (S.IDSAFRA = (SELECT IDSAFRA FROM ACOMPANHAMENTOSAFRA WHERE IDACOMPANHAMENTOSAFRA = ?)
                                               OR S.IDSAFRA NOT IN (SELECT A.IDSAFRA FROM ACOMPANHAMENTOSAFRA A
                                                                     WHERE A.IDSAFRA IS NOT NULL
                                                                       AND A.IDPARCEIRO = (SELECT IDPARCEIRO FROM ACOMPANHAMENTOSAFRA WHERE IDACOMPANHAMENTOSAFRA = ?))) ";
            return Select<Safra>(sql + ORDEM_SAFRA, new object[] { idGrupo, idAcompanhamentoSafra, idAcompanhamentoSafra }) ?? new List<Safra>();
        }

        public Safra RetornaSafraPorId(long idSafra)
        {
            return Select<Safra>(SQL_SAFRA + " WHERE S.IDSAFRA = ?", new object[] { idSafra })?.FirstOrDefault();
        }

        /// <summary>
        /// The season with its input-plan settings (which plan fields may be edited, value locks,
        /// inclusion deadline), as the season row holds them.
        /// </summary>
        public Safra GetConfiguracaoPlanoSafraPorSafra(long idSafra)
        {
            return Select<Safra>(@"SELECT S.*, C.DESCRICAO AS CULTURA_DESCRICAO
                                     FROM SAFRA S
                                     LEFT JOIN CULTURA C ON C.IDCULTURA = S.IDCULTURA
                                    WHERE S.IDSAFRA = ?", new object[] { idSafra })?.FirstOrDefault();
        }

        public Safra findSafra_SafraDoAcompanhamento(long idSafra)
        {
            return RetornaSafraPorId(idSafra);
        }

        /// <summary>
        /// The season of the same crop that ended last before the given season started.
        /// </summary>
        public Safra RetornaSafraAnteriorSQLITE(Safra safra)
        {
            if (safra == null)
                return null;
            string sql = SQL_SAFRA + @" WHERE S.IDCULTURA = ? AND S.IDSAFRA <> ?
                                          AND DATE(S.DATAFIM) <= DATE(?)
                                        ORDER BY S.DATAFIM DESC LIMIT 1";
            return Select<Safra>(sql, new object[] { safra.idCultura, safra.idSafra, (safra.dataInicio ?? DateTime.Now).ToString("yyyy-MM-dd") })?.FirstOrDefault();
        }

        public async Task<List<Safra>> GetListAtivasByCultura(long IDCultura, long idGrupo)
        {
            string sql = SQL_SAFRA + " WHERE S.IDCULTURA = ? AND S.IDGRUPOEMPRESARIAL = ? AND COALESCE(S.ATIVO, 0) = 1" + ORDEM_SAFRA;
            return await SelectAsync<Safra>(sql, new object[] { IDCultura, idGrupo }) ?? new List<Safra>();
        }

        public List<TipoParceiro> GetTipoParceiro()
        {
            return Select<TipoParceiro>("SELECT IDTIPOPARCEIRO, CODIGO, DESCRICAO, ATIVO FROM TIPOPARCEIRO ORDER BY DESCRICAO", new object[] { }) ?? new List<TipoParceiro>();
        }

        public List<NivelTecnologico> findNivelTecnologicoDoGrupo(bool incluiInativos = false)
        {
            string sql = "SELECT IDNIVELTECNOLOGICO, CODIGO, DESCRICAO, COALESCE(ATIVO, 0) AS ATIVO FROM NIVELTECNOLOGICO WHERE IDGRUPOEMPRESARIAL = ? "
                       + (incluiInativos ? "" : " AND COALESCE(ATIVO, 0) = 1 ")
                       + " ORDER BY DESCRICAO";
            return Select<NivelTecnologico>(sql, new object[] { MobileContext.Instance.getIdGrupoEmpresarial() }) ?? new List<NivelTecnologico>();
        }

        /// <summary>
        /// The active levels that have a package of the branch in the season; with no season, every
        /// active level of the group.
        /// </summary>
        public List<NivelTecnologico> GetNivelTecnologicoParamSafra(long? IDSafra)
        {
            if (IDSafra == null)
                return findNivelTecnologicoDoGrupo();

            string sql = @"SELECT DISTINCT NT.IDNIVELTECNOLOGICO, NT.CODIGO, NT.DESCRICAO, COALESCE(NT.ATIVO, 0) AS ATIVO
                             FROM NIVELTECNOLOGICO NT
                            INNER JOIN POTENCIALNIVELTECNOLOGICO PNT ON PNT.IDNIVELTECNOLOGICO = NT.IDNIVELTECNOLOGICO
                            WHERE PNT.IDSAFRA = ? AND PNT.IDFILIAL = ?
                              AND COALESCE(NT.ATIVO, 0) = 1 AND COALESCE(PNT.ATIVO, 1) = 1
                            ORDER BY NT.DESCRICAO";
            return Select<NivelTecnologico>(sql, new object[] { IDSafra.Value, MobileContext.Instance.getIdFilial() }) ?? new List<NivelTecnologico>();
        }

        private const string SQL_POTENCIAL = @"SELECT PNT.IDPOTENCIALNIVELTECNOLOGICO, PNT.NOME, PNT.VALOR, PNT.VALORMINIMO, PNT.VALOREMDOLAR,
                                                      PNT.VALORINDEXADOR, PNT.VOLUMETON, S.DESCRICAO AS SAFRA_DESCRICAO
                                                 FROM POTENCIALNIVELTECNOLOGICO PNT
                                                 LEFT JOIN SAFRA S ON S.IDSAFRA = PNT.IDSAFRA ";

        public List<PotencialNivelTecnologico> findPacoteDoNivelTec(long idSafra, long idNivelTec)
        {
            string sql = SQL_POTENCIAL + @" WHERE PNT.IDSAFRA = ? AND PNT.IDNIVELTECNOLOGICO = ? AND PNT.IDFILIAL = ?
                                              AND COALESCE(PNT.ATIVO, 1) = 1
                                            ORDER BY PNT.NOME";
            return Select<PotencialNivelTecnologico>(sql, new object[] { idSafra, idNivelTec, MobileContext.Instance.getIdFilial() }) ?? new List<PotencialNivelTecnologico>();
        }

        /// <summary>
        /// The package the partner's input plan already uses for the season and level; when the
        /// partner has none, the branch's first package for them.
        /// </summary>
        public long? findPacoteDoNivelTec(long idSafra, long idNivelTec, long idParceiroTec)
        {
            var doPlano = Select<PotencialNivelTecnologico>(@"SELECT IDPOTENCIALNIVELTECNOLOGICO FROM PLANODEINSUMO
                                                               WHERE IDSAFRA = ? AND IDNIVELTECNOLOGICO = ? AND IDPARCEIRO = ?
                                                                 AND IDPOTENCIALNIVELTECNOLOGICO IS NOT NULL
                                                               ORDER BY IDPLANODEINSUMO DESC LIMIT 1", new object[] { idSafra, idNivelTec, idParceiroTec })?.FirstOrDefault();
            if (doPlano != null)
                return doPlano.idPotencialNivelTecnologico;

            return findPacoteDoNivelTec(idSafra, idNivelTec).Select(p => (long?)p.idPotencialNivelTecnologico).FirstOrDefault();
        }

        private const string SQL_PACOTE = @"SELECT PNT.IDPOTENCIALNIVELTECNOLOGICO AS IDPACOTE, PNT.IDPOTENCIALNIVELTECNOLOGICO, PNT.NOME, PNT.NOME AS DESCRICAO,
                                                   S.DESCRICAO AS SAFRA_DESCRICAO, PNT.VALOR, PNT.VALOREMDOLAR, PNT.VALORMINIMO, PNT.VOLUMETON,
                                                   PNT.VALORINDEXADOR AS PNT_VALORINDEXADOR, PNT.IDNIVELTECNOLOGICO
                                              FROM POTENCIALNIVELTECNOLOGICO PNT
                                              LEFT JOIN SAFRA S ON S.IDSAFRA = PNT.IDSAFRA ";

        /// <summary>
        /// The branch's active packages of the season whose name contains Nome, optionally of one
        /// level; with a visit date, the season must be running on that date.
        /// </summary>
        public List<Pacote> findPacotesPorDescricao(long idSafra, long? idNivelTecnologico, DateTime? dataAtendimento, string Nome = "")
        {
            var parametros = new List<object> { idSafra, MobileContext.Instance.getIdFilial(), "%" + (Nome ?? "").ToUpper() + "%" };
            string sql = SQL_PACOTE + " WHERE PNT.IDSAFRA = ? AND PNT.IDFILIAL = ? AND COALESCE(PNT.ATIVO, 1) = 1 AND UPPER(PNT.NOME) LIKE ? ";
            if (idNivelTecnologico != null)
            {
                sql += " AND PNT.IDNIVELTECNOLOGICO = ? ";
                parametros.Add(idNivelTecnologico.Value);
            }
            if (dataAtendimento != null)
            {
                string d = dataAtendimento.Value.ToString("yyyy-MM-dd");
                sql += " AND DATE(?) BETWEEN COALESCE(DATE(S.DATAINICIO), DATE(?)) AND COALESCE(DATE(S.DATAFIM), DATE(?)) ";
                parametros.AddRange(new object[] { d, d, d });
            }
            return Select<Pacote>(sql + " ORDER BY PNT.NOME", parametros.ToArray()) ?? new List<Pacote>();
        }

        /// <summary>
        /// The package of the season and level; with no level, the season's first package.
        /// </summary>
        public Pacote GetPacotePorSafra(long IDSafra, long? IDNivelTecnologico)
        {
            var parametros = new List<object> { IDSafra, MobileContext.Instance.getIdFilial() };
            string sql = SQL_PACOTE + " WHERE PNT.IDSAFRA = ? AND PNT.IDFILIAL = ? AND COALESCE(PNT.ATIVO, 1) = 1 ";
            if (IDNivelTecnologico != null)
            {
                sql += " AND PNT.IDNIVELTECNOLOGICO = ? ";
                parametros.Add(IDNivelTecnologico.Value);
            }
            return Select<Pacote>(sql + " ORDER BY PNT.IDPOTENCIALNIVELTECNOLOGICO LIMIT 1", parametros.ToArray())?.FirstOrDefault();
        }

        public Pacote GetPacotePorSafraParceiroENivelTecnologico_Insumos(long IDSafra, long IDNivelTecnologico)
        {
            return GetPacotePorSafra(IDSafra, IDNivelTecnologico);
        }

        /// <summary>
        /// The active cultivars (VARIEDADE, named by their product) of the season's crop. The
        /// partner and physical plot the planting screen passes do not narrow the list: a new
        /// planting takes any cultivar of the crop (one already planted there in the season would
        /// only meet the planting's duplicate check).
        /// </summary>
        public List<Cultivar> findCultivaresDaCultura(long idSafra, long? idCultivar = null, long? IDParceiro = null, long? IDTalhaoFisico = null)
        {
            var parametros = new List<object> { idSafra };
            string sql = @"SELECT V.IDVARIEDADE, P.DESCRICAO, V.CICLO
                             FROM VARIEDADE V
                             LEFT JOIN PRODUTO P ON P.IDPRODUTO = V.IDPRODUTO
                            WHERE V.IDCULTURA = (SELECT IDCULTURA FROM SAFRA WHERE IDSAFRA = ?)
                              AND COALESCE(V.ATIVO, 1) = 1 ";
            if (idCultivar != null)
            {
                sql += " AND V.IDVARIEDADE = ? ";
                parametros.Add(idCultivar.Value);
            }
            return Select<Cultivar>(sql + " ORDER BY P.DESCRICAO", parametros.ToArray()) ?? new List<Cultivar>();
        }

        public Cultivar findCultivar(long idCultivar)
        {
            return Select<Cultivar>(@"SELECT V.IDVARIEDADE, P.DESCRICAO, V.CICLO
                                        FROM VARIEDADE V
                                        LEFT JOIN PRODUTO P ON P.IDPRODUTO = V.IDPRODUTO
                                       WHERE V.IDVARIEDADE = ?", new object[] { idCultivar })?.FirstOrDefault();
        }

        public List<TipoPlantio> findTipoDePlantioDaCultura(long idSafra, long? idTipoPlantio = null)
        {
            var parametros = new List<object> { idSafra };
            string sql = @"SELECT IDTIPODEPLANTIO, DESCRICAO FROM TIPODEPLANTIO
                            WHERE IDGRUPOEMPRESARIAL = (SELECT IDGRUPOEMPRESARIAL FROM SAFRA WHERE IDSAFRA = ?)
                              AND COALESCE(ATIVO, 1) = 1 ";
            if (idTipoPlantio != null)
            {
                sql += " AND IDTIPODEPLANTIO = ? ";
                parametros.Add(idTipoPlantio.Value);
            }
            return Select<TipoPlantio>(sql + " ORDER BY DESCRICAO", parametros.ToArray()) ?? new List<TipoPlantio>();
        }

        public bool findSafraTemOcorrencia(long idSafra, long idParceiro)
        {
            return ExecuteScalar<int>("SELECT COUNT(*) FROM OCORRENCIAIDENTIFICADA WHERE IDSAFRA = ? AND IDPARCEIRO = ?", new object[] { idSafra, idParceiro }) > 0;
        }

        public bool findSafraTemVistoria(long idSafra, long idParceiro)
        {
            return ExecuteScalar<int>("SELECT COUNT(*) FROM VISTORIA WHERE IDSAFRA = ? AND IDPARCEIRO = ?", new object[] { idSafra, idParceiro }) > 0;
        }

        private decimal SomaArea(string sql, params object[] valores)
        {
            return ExecuteScalar<decimal>(sql, valores);
        }

        /// <summary>
        /// The area the partner's other input plans of the season already take on the property
        /// link (the plan iDPlanoInsumo itself left out).
        /// </summary>
        public decimal findAreaCultivavelUtilizada(long idParceiro, long idSafra, long idVinculoImobiliario, long iDPlanoInsumo)
        {
            return SomaArea(@"SELECT COALESCE(SUM(AREA), 0) FROM PLANODEINSUMO
                               WHERE IDPARCEIRO = ? AND IDSAFRA = ? AND IDVINCULOIMOBILIARIO = ? AND IDPLANODEINSUMO <> ?",
                            idParceiro, idSafra, idVinculoImobiliario, iDPlanoInsumo);
        }

        /// <summary>
        /// As above over the seasons of that description (the season plan passes its season's),
        /// on every property link when idVinculoImobiliario is -1.
        /// </summary>
        public decimal findAreaCultivavelUtilizada(long idParceiro, string safra, long idVinculoImobiliario, long iDPlanoInsumo)
        {
            return SomaArea(@"SELECT COALESCE(SUM(PI.AREA), 0) FROM PLANODEINSUMO PI JOIN SAFRA S ON S.IDSAFRA = PI.IDSAFRA
                               WHERE PI.IDPARCEIRO = ? AND S.DESCRICAO = ? AND (? = -1 OR PI.IDVINCULOIMOBILIARIO = ?) AND PI.IDPLANODEINSUMO <> ?",
                            idParceiro, safra, idVinculoImobiliario, idVinculoImobiliario, iDPlanoInsumo);
        }

        public decimal findAreaPlanoInsumos(long idSafra, long idParceiro, long? idPropriedade)
        {
            if (idPropriedade == null)
                return SomaArea("SELECT COALESCE(SUM(AREA), 0) FROM PLANODEINSUMO WHERE IDSAFRA = ? AND IDPARCEIRO = ?", idSafra, idParceiro);
            return SomaArea("SELECT COALESCE(SUM(AREA), 0) FROM PLANODEINSUMO WHERE IDSAFRA = ? AND IDPARCEIRO = ? AND IDPROPRIEDADE = ?", idSafra, idParceiro, idPropriedade.Value);
        }

        public decimal GetAreaCultivavelUtilizada(long IDParceiro, long IDSafra, long IDPropriedade)
        {
            return findAreaPlanoInsumos(IDSafra, IDParceiro, IDPropriedade);
        }

        public decimal GetAreaCultivavelPorParceiro(long IDParceiro)
        {
            return SomaArea("SELECT COALESCE(SUM(AREACULTIVAVEL), 0) FROM VINCULOIMOBILIARIO WHERE IDPARCEIRO = ?", IDParceiro);
        }

        public VinculoImobiliario GetAreasVinculadas(long IDPropriedade, long IDParceiro)
        {
            return Select<VinculoImobiliario>(@"SELECT VI.IDVINCULOIMOBILIARIO, VI.IDPROPRIEDADE, VI.IDPARCEIRO, VI.IDLOCAL,
                                                       VI.AREACULTIVAVEL, VI.AREAPASTAGEM, VI.AREARESERVA, VI.AREAIRRIGADA, VI.AREADAP,
                                                       P.DESCRICAO AS PROPRIEDADE_DESCRICAO, P.AREATOTAL AS PROPRIEDADE_AREATOTAL
                                                  FROM VINCULOIMOBILIARIO VI
                                                  LEFT JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                                 WHERE VI.IDPROPRIEDADE = ? AND VI.IDPARCEIRO = ?", new object[] { IDPropriedade, IDParceiro })?.FirstOrDefault();
        }

        public decimal GetAreaTotalVinculada(long IDParceiro, long IDSafra, long IDPropriedade, long IDPlanoInsumo)
        {
            return SomaArea(@"SELECT COALESCE(SUM(AREA), 0) FROM PLANODEINSUMO
                               WHERE IDPARCEIRO = ? AND IDSAFRA = ? AND IDPROPRIEDADE = ? AND IDPLANODEINSUMO <> ?",
                            IDParceiro, IDSafra, IDPropriedade, IDPlanoInsumo);
        }

        /// <summary>
        /// The cultivable area of the partner's property links; VerificaInferiores adds the links of
        /// the partners under it.
        /// </summary>
        public decimal GetAreaTotalPropriedadePorParceiro(long IDParceiro, bool VerificaInferiores)
        {
            if (!VerificaInferiores)
                return GetAreaCultivavelPorParceiro(IDParceiro);
            return SomaArea(@"SELECT COALESCE(SUM(VI.AREACULTIVAVEL), 0) FROM VINCULOIMOBILIARIO VI
                               WHERE VI.IDPARCEIRO = ? OR VI.IDPARCEIRO IN (SELECT IDPARCEIRO FROM PARCEIRO WHERE IDPARCEIROSUPERIOR = ?)",
                            IDParceiro, IDParceiro);
        }

        public decimal GetAreaTotalUtilizada(long IDParceiro, long IDSafra)
        {
            return SomaArea("SELECT COALESCE(SUM(AREA), 0) FROM PLANODEINSUMO WHERE IDPARCEIRO = ? AND IDSAFRA = ?", IDParceiro, IDSafra);
        }

        /// <summary>
        /// The area the partner's input plans of the season take on the property link, without the
        /// plans of the visit idAtendimento.
        /// </summary>
        public decimal AreaCultivavelConsumida(long idParceiro, long idSafra, long idAtendimento, long idVinculoImobiliario)
        {
            return SomaArea(@"SELECT COALESCE(SUM(AREA), 0) FROM PLANODEINSUMO
                               WHERE IDPARCEIRO = ? AND IDSAFRA = ? AND IDVINCULOIMOBILIARIO = ?
                                 AND COALESCE(IDATENDIMENTO, 0) <> ?",
                            idParceiro, idSafra, idVinculoImobiliario, idAtendimento);
        }
    }
}
