using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.vinculoimobiliario;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils.enuns;
using static com.pelnedex.crm.utils.enuns.Attributes;

namespace com.pelnedex.crm.arquitetura.repository.vinculoimobiliario
{
    /// <summary>
    /// Property links (VINCULOIMOBILIARIO): a partner's property on one of its sites, held as
    /// ownership (POSSE) or lease (ARRENDAMENTO), both keyed by the link's own id.
    /// </summary>
    public class VinculoImobiliarioRepository : Repository<VinculoImobiliario>, IVinculoImobiliarioRepository
    {
        private static VinculoImobiliarioRepository _Instance;
        public static VinculoImobiliarioRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new VinculoImobiliarioRepository();
                }
                return _Instance;
            }
        }

        private string LocaisDoUsuario()
        {
            return KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>()
                                    .Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
        }

        private const string SQL_VINCULO = @"SELECT VI.IDVINCULOIMOBILIARIO, VI.IDPROPRIEDADE, VI.IDPARCEIRO, PAR.NOME AS NOMEPARCEIRO, VI.IDLOCAL,
                                                    L.DESCRICAO AS LOCAL_DESCRICAO, L.ENDERECO AS LOCAL_ENDERECO, L.IDCIDADE AS LOCAL_IDCIDADE,
                                                    POSSE.IDPOSSE, POSSE.DATAVENDA AS POSSE_DATAVENDA,
                                                    ARRENDAMENTO.IDARRENDAMENTO, ARRENDAMENTO.DATATERMINO AS ARRENDAMENTO_DATATERMINO,
                                                    VI.AREA, VI.AREACULTIVAVEL, VI.AREAPASTAGEM, VI.AREARESERVA, VI.AREAIRRIGADA, VI.AREADAP,
                                                    VI.CAPACIDADESILO, VI.NUMEROTANQUES, VI.CAPACIDADETANQUES, VI.TANQUEPROPRIO, VI.TANQUEBOMBEADO,
                                                    VI.FORNECEDORCOMBUSTIVEL, VI.DATACADASTROCROQUI,
                                                    P.DESCRICAO AS PROPRIEDADE_DESCRICAO, P.AREATOTAL AS PROPRIEDADE_AREATOTAL,
                                                    P.DISTANCIAFILIAL AS PROPRIEDADE_DISTANCIAFILIAL, P.IDCIDADE AS PROPRIEDADE_IDCIDADE,
                                                    CIDADE.IDUNIDADEFEDERATIVA AS PROPRIEDADE_IDUNIDADEFEDERATIVA
                                               FROM VINCULOIMOBILIARIO VI
                                              INNER JOIN PROPRIEDADE P ON P.IDPROPRIEDADE = VI.IDPROPRIEDADE
                                               LEFT JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = VI.IDPARCEIRO
                                               LEFT JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                               LEFT JOIN CIDADE ON CIDADE.IDCIDADE = P.IDCIDADE
                                               LEFT JOIN POSSE ON POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO
                                               LEFT JOIN ARRENDAMENTO ON ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO ";

        private const string ORDEM = " ORDER BY P.DESCRICAO";

        /// <summary>
        /// The links of the partner (porParceiroSuperior: also of the partners under it) whose
        /// ownership or lease still runs, on the user's active sites.
        /// </summary>
        private string SqlVinculosDoParceiro(List<object> parametros, long idParceiro, bool porParceiroSuperior, bool apenasVigentes, long? idLocal, long? idPropriedade)
        {
            string sql = SQL_VINCULO + " WHERE " + (porParceiroSuperior ? "(VI.IDPARCEIRO = ? OR PAR.IDPARCEIROSUPERIOR = ?)" : "VI.IDPARCEIRO = ?");
            parametros.Add(idParceiro);
            if (porParceiroSuperior)
                parametros.Add(idParceiro);

            sql += " AND (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL) ";
            if (apenasVigentes)
            {
                sql += @" AND ((POSSE.IDPOSSE IS NOT NULL AND (POSSE.DATAVENDA IS NULL OR DATE(POSSE.DATAVENDA) >= CURRENT_DATE))
                            OR (ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL AND (ARRENDAMENTO.DATATERMINO IS NULL OR DATE(ARRENDAMENTO.DATATERMINO) >= CURRENT_DATE))) ";
            }
            sql += " AND COALESCE(L.ATIVO, 1) = 1 AND COALESCE(L.ELIMINADO, 0) = 0 AND (VI.IDLOCAL IS NULL OR VI.IDLOCAL IN (" + LocaisDoUsuario() + ")) ";

            // -1 (the callers' "no filter") and null leave the site and the property open.
            if (idLocal != null && idLocal > 0)
            {
                sql += " AND VI.IDLOCAL = ? ";
                parametros.Add(idLocal.Value);
            }
            if (idPropriedade != null && idPropriedade > 0)
            {
                sql += " AND VI.IDPROPRIEDADE = ? ";
                parametros.Add(idPropriedade.Value);
            }
            return sql;
        }

        public VinculoImobiliario findVinculoImobiliario(long idVinculoImobiliario)
        {
            return Select<VinculoImobiliario>(SQL_VINCULO + " WHERE VI.IDVINCULOIMOBILIARIO = ?", new object[] { idVinculoImobiliario })?.FirstOrDefault();
        }

        public async Task<VinculoImobiliario> findVinculoImobiliarioAsync(long idVinculoImobiliario)
        {
            return (await SelectAsync<VinculoImobiliario>(SQL_VINCULO + " WHERE VI.IDVINCULOIMOBILIARIO = ?", new object[] { idVinculoImobiliario }))?.FirstOrDefault();
        }

        public List<VinculoImobiliario> FindPropriedadesParceiro(Int64 idParceiro, Boolean porParceiroSuperior = false)
        {
            var parametros = new List<object>();
            return Select<VinculoImobiliario>(SqlVinculosDoParceiro(parametros, idParceiro, porParceiroSuperior, true, null, null) + ORDEM, parametros.ToArray()) ?? new List<VinculoImobiliario>();
        }

        /// <summary>
        /// paramDescLocal shows the site after the property's name.
        /// </summary>
        public List<VinculoImobiliario> FindPropriedadesParceiroServico(Int64 idParceiro, Boolean porParceiroSuperior = false, Int64? idlocal = -1, Boolean paramDescLocal = false)
        {
            var parametros = new List<object>();
            var lista = Select<VinculoImobiliario>(SqlVinculosDoParceiro(parametros, idParceiro, porParceiroSuperior, true, idlocal, null) + ORDEM, parametros.ToArray()) ?? new List<VinculoImobiliario>();
            return ComDescricaoLocal(lista, paramDescLocal);
        }

        public List<VinculoImobiliario> FindPropriedadesParceiroPlanoSafra(Int64 idParceiro, Boolean porParceiroSuperior = false, Boolean paramDescLocal = false, Int64? idlocal = -1)
        {
            return FindPropriedadesParceiroServico(idParceiro, porParceiroSuperior, idlocal, paramDescLocal);
        }

        /// <summary>
        /// arrendamentoOuPosseVigentes keeps only links whose ownership or lease still runs;
        /// without it ended ones are listed too.
        /// </summary>
        public List<VinculoImobiliario> FindPropriedadesParceiroAssistenciaTecnica(Int64 idParceiro, Boolean porParceiroSuperior = false, Boolean arrendamentoOuPosseVigentes = true, Int64? idLocal = -1, Int64? idPropriedade = -1)
        {
            var parametros = new List<object>();
            return Select<VinculoImobiliario>(SqlVinculosDoParceiro(parametros, idParceiro, porParceiroSuperior, arrendamentoOuPosseVigentes, idLocal, idPropriedade) + ORDEM, parametros.ToArray()) ?? new List<VinculoImobiliario>();
        }

        /// <summary>
        /// The partner's links for technical assistance, called by name: onlyAtiva keeps only links
        /// whose ownership or lease still runs, excludeBlock leaves out blocked properties
        /// (PROPRIEDADE.BLOQUEADO).
        /// </summary>
        public List<VinculoImobiliario> FindPropriedadesParceiroAssistenciaTecnica(Int64 idParceiro, Boolean? onlyAtiva, Boolean? excludeBlock)
        {
            var parametros = new List<object>();
            string sql = SqlVinculosDoParceiro(parametros, idParceiro, false, onlyAtiva == true, null, null);
            if (excludeBlock == true)
                sql += " AND COALESCE(P.BLOQUEADO, 0) = 0 ";
            return Select<VinculoImobiliario>(sql + ORDEM, parametros.ToArray()) ?? new List<VinculoImobiliario>();
        }

        public async Task<List<VinculoImobiliario>> FindPropriedadesParceiroAssistenciaTecnicaAsync(Int64 idParceiro, Boolean porParceiroSuperior = false, Boolean arrendamentoOuPosseVigentes = true, Int64? idLocal = -1, Int64? idPropriedade = -1)
        {
            var parametros = new List<object>();
            return await SelectAsync<VinculoImobiliario>(SqlVinculosDoParceiro(parametros, idParceiro, porParceiroSuperior, arrendamentoOuPosseVigentes, idLocal, idPropriedade) + ORDEM, parametros.ToArray()) ?? new List<VinculoImobiliario>();
        }

        /// <summary>
        /// The partner's running links whose property name contains nome (null: any); with a
        /// season, only the ones with an input plan or a planting of the partner in it.
        /// </summary>
        public IEnumerable<VinculoImobiliario> AutoCompletarVinculoImobiliarioPorNomeESafra(long idParceiro, string nome, long? idSafra)
        {
            var parametros = new List<object>();
            string sql = SqlVinculosDoParceiro(parametros, idParceiro, true, true, null, null);
            if (!string.IsNullOrEmpty(nome))
            {
                sql += " AND UPPER(P.DESCRICAO) LIKE ? ";
                parametros.Add("%" + nome.ToUpper() + "%");
            }
            if (idSafra != null)
            {
                sql += @" AND (VI.IDVINCULOIMOBILIARIO IN (SELECT IDVINCULOIMOBILIARIO FROM PLANODEINSUMO WHERE IDSAFRA = ? AND IDPARCEIRO = ?)
                            OR VI.IDVINCULOIMOBILIARIO IN (SELECT IDVINCULOIMOBILIARIO FROM PLANTIOCOLHEITA WHERE IDSAFRA = ?)) ";
                parametros.AddRange(new object[] { idSafra.Value, idParceiro, idSafra.Value });
            }
            return Select<VinculoImobiliario>(sql + ORDEM, parametros.ToArray()) ?? new List<VinculoImobiliario>();
        }

        /// <summary>
        /// The site of the link, or -1 when the link has none.
        /// </summary>
        public long GetIDLocalPorVinculoImobiliario(long idVinculoImobiliario)
        {
            var vinculo = Select<VinculoImobiliario>("SELECT IDVINCULOIMOBILIARIO, IDLOCAL FROM VINCULOIMOBILIARIO WHERE IDVINCULOIMOBILIARIO = ?", new object[] { idVinculoImobiliario })?.FirstOrDefault();
            return vinculo?.idLocal ?? -1;
        }

        /// <summary>
        /// The property with the partner's link areas: the link's area and cultivable area beside
        /// the property's total.
        /// </summary>
        public Propriedade GetAreasVinculadas(long idPropriedade, long idParceiro)
        {
            return Select<Propriedade>(@"SELECT P.IDPROPRIEDADE, P.DESCRICAO, P.AREATOTAL,
                                                VI.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO,
                                                VI.AREA AS VI_AREA, VI.AREACULTIVAVEL AS VI_AREACULTIVAVEL,
                                                VI.IDLOCAL AS VI_IDLOCAL, VI.IDPARCEIRO AS VI_IDPARCEIRO
                                           FROM PROPRIEDADE P
                                          INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDPROPRIEDADE = P.IDPROPRIEDADE
                                          WHERE P.IDPROPRIEDADE = ? AND VI.IDPARCEIRO = ?", new object[] { idPropriedade, idParceiro })?.FirstOrDefault();
        }

        private static List<VinculoImobiliario> ComDescricaoLocal(List<VinculoImobiliario> lista, bool paramDescLocal)
        {
            if (paramDescLocal)
            {
                foreach (var vinculo in lista.Where(v => !string.IsNullOrEmpty(v.local_descricao)))
                {
                    vinculo.propriedade_descricao = vinculo.propriedade_descricao + " - " + vinculo.local_descricao;
                }
            }
            return lista;
        }
    }
}
