using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.local;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.planejamentoagenda;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using static com.pelnedex.crm.utils.enuns.Attributes;

namespace com.pelnedex.crm.arquitetura.repository.local
{
    /// <summary>
    /// Partner sites (table LOCAL). The lists offered to the user are limited to the sites the
    /// user reaches through SP_LOCALPORUSUARIO (own sites, branches, regions).
    /// </summary>
    public class LocalRepository : Repository<Local>, ILocalRepository
    {
        private static LocalRepository _Instance;
        public static LocalRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new LocalRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The sites the current user reaches, as a SELECT of IDLOCAL to put inside IN (...).
        /// </summary>
        private string LocaisDoUsuario()
        {
            return KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>()
                                    .Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
        }

        /// <summary>
        /// The site's own columns as the table holds them, with the city, state and partner names
        /// the lists show.
        /// </summary>
        private const string CAMPOS = @"L.*, CIDADE.DESCRICAO AS CIDADE_DESCRICAO, UF.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, UF.SIGLA AS SIGLAUF,
                                        P.NOME AS NOME_PARCEIRO, P.DESCRICAO AS DESCRICAO_PARCEIRO, P.IDLOCALPADRAO AS IDLOCALPADRAOPARCEIRO,
                                        P.IDPARCEIROSUPERIOR AS IDPARCEIROSUPERIOR";

        private const string JOINS = @" FROM LOCAL L
                                        LEFT JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                        LEFT JOIN CIDADE ON CIDADE.IDCIDADE = L.IDCIDADE
                                        LEFT JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = CIDADE.IDUNIDADEFEDERATIVA ";

        /// <summary>
        /// The partner's sites. porParceiroSuperior also takes the sites of the partner's parent
        /// and of the partners under the same parent. DESC_LOCAL carries the text the selectors show:
        /// the description, with the address when incluirEndereco.
        /// </summary>
        private string SqlLocaisDoParceiro(bool porParceiroSuperior, bool apenasAtivos, bool countRegistros, bool incluirEndereco,
                                           bool? apenasCobranca, bool restringirFaturamentoEntrega, bool restringirAoUsuario, List<object> parametros, long idParceiro)
        {
            string descLocal = incluirEndereco
                ? "L.DESCRICAO || CASE WHEN COALESCE(L.ENDERECO, '') = '' THEN '' ELSE ' - ' || L.ENDERECO END || CASE WHEN CIDADE.DESCRICAO IS NULL THEN '' ELSE ' - ' || CIDADE.DESCRICAO || ' - ' || COALESCE(UF.SIGLA, '') END"
                : "L.DESCRICAO";

            string sql = "SELECT " + CAMPOS + ", " + descLocal + " AS DESC_LOCAL"
                       + (countRegistros ? ", (SELECT COUNT(*) FROM LOCAL LC WHERE LC.IDPARCEIRO = L.IDPARCEIRO) AS COUNTREGISTROS" : "")
                       + JOINS;

            if (porParceiroSuperior)
            {
                sql += @" WHERE (L.IDPARCEIRO = ?
                             OR L.IDPARCEIRO = (SELECT IDPARCEIROSUPERIOR FROM PARCEIRO WHERE IDPARCEIRO = ?)
                             OR P.IDPARCEIROSUPERIOR = ?
                             OR (P.IDPARCEIROSUPERIOR IS NOT NULL AND P.IDPARCEIROSUPERIOR = (SELECT IDPARCEIROSUPERIOR FROM PARCEIRO WHERE IDPARCEIRO = ?))) ";
                parametros.AddRange(new object[] { idParceiro, idParceiro, idParceiro, idParceiro });
            }
            else
            {
                sql += " WHERE L.IDPARCEIRO = ? ";
                parametros.Add(idParceiro);
            }

            sql += " AND COALESCE(L.ELIMINADO, 0) = 0 ";

            if (apenasAtivos)
            {
                sql += " AND COALESCE(L.ATIVO, 1) = 1 ";
            }

            if (apenasCobranca == true)
            {
                sql += " AND COALESCE(L.COBRANCA, 0) = 1 ";
            }

            if (restringirFaturamentoEntrega)
            {
                sql += " AND COALESCE(L.FATURAMENTOENTREGA, 0) = 1 ";
            }

            if (restringirAoUsuario)
            {
                sql += " AND (L.IDLOCAL IN (" + LocaisDoUsuario() + ") OR L.IDLOCAL = P.IDLOCALPADRAO) ";
            }

            return sql;
        }

        private const string ORDEM = " ORDER BY CASE WHEN L.IDLOCAL = P.IDLOCALPADRAO THEN 0 ELSE 1 END, L.DESCRICAO";

        public new Local GetPorID(long idLocal)
        {
            return Select<Local>("SELECT " + CAMPOS + ", L.DESCRICAO AS DESC_LOCAL" + JOINS + " WHERE L.IDLOCAL = ?", new object[] { idLocal })?.FirstOrDefault();
        }

        public async Task<Local> GetPorIDAsync(long idLocal)
        {
            return (await SelectAsync<Local>("SELECT " + CAMPOS + ", L.DESCRICAO AS DESC_LOCAL" + JOINS + " WHERE L.IDLOCAL = ?", new object[] { idLocal }))?.FirstOrDefault();
        }

        public new bool Salvar(Local local)
        {
            return InsertOrUpdateLocal(local) != 0;
        }

        public long? findIdLocalPadrao(long idParceiro)
        {
            return Select<Local>("SELECT IDLOCALPADRAO AS IDLOCAL FROM PARCEIRO WHERE IDPARCEIRO = ? AND IDLOCALPADRAO IS NOT NULL", new object[] { idParceiro })?
                       .Select(l => (long?)l.idLocal).FirstOrDefault();
        }

        public bool SalvarLocal(Local local, DCTipoOperacao operacao)
        {
            return InsertOrUpdateLocal(local, operacao == DCTipoOperacao.inserir) != 0;
        }

        /// <summary>
        /// Inserts the site when novo is true (or, with novo null, when it has no id yet) and updates
        /// it otherwise. Returns the site's id, or 0 when nothing was written.
        /// </summary>
        public long InsertOrUpdateLocal(Local local, bool? novo = null)
        {
            bool inserir = novo ?? local.idLocal == 0;
            object[] valores =
            {
                local.codigo, local.descricao, local.observacao, local.endereco, local.bairro, local.telefone, local.fax, local.email,
                local.cnpj, local.cep, local.idCidade, local.idUsuario, local.idParceiro, local.idTipoDocumentoCobranca,
                local.idLocalReferencia, local.idLocalCobranca, local.idFilialAcerto, local.numeroParcelas, local.inscricaoEstadual,
                local.inscricaoMunicipal, local.dataEndereco, local.ativo, DateTime.Now, local.bloqueado, local.latitude,
                local.longitude, local.altitude, local.chaveerp, local.idFilial, local.faturamentoEntrega, local.cobranca
            };
            const string colunas = "CODIGO, DESCRICAO, OBSERVACAO, ENDERECO, BAIRRO, TELEFONE, FAX, EMAIL, CNPJ, CEP, IDCIDADE, IDUSUARIO, IDPARCEIRO, " +
                                   "IDTIPODOCUMENTOCOBRANCA, IDLOCALREFERENCIA, IDLOCALCOBRANCA, IDFILIALACERTO, NUMEROPARCELAS, INSCRICAOESTADUAL, " +
                                   "INSCRICAOMUNICIPAL, DATAENDERECO, ATIVO, DATAULTIMAATUALIZACAO, BLOQUEADO, LATITUDE, LONGITUDE, ALTITUDE, CHAVEERP, " +
                                   "IDFILIAL, FATURAMENTOENTREGA, COBRANCA";

            if (inserir)
            {
                if (local.idLocal <= 0)
                {
                    local.idLocal = DralaTra.getInstance().getNextID("LOCAL");
                }
                if (local.dataCadastro == null)
                {
                    local.dataCadastro = DateTime.Now;
                }
                string sql = "INSERT INTO LOCAL (IDLOCAL, DATACADASTRO, ELIMINADO, " + colunas + ") VALUES (?, ?, 0, "
                           + string.Join(", ", valores.Select(v => "?")) + ")";
                return Insert(sql, new object[] { local.idLocal, local.dataCadastro }.Concat(valores).ToArray()) > 0 ? local.idLocal : 0;
            }

            string update = "UPDATE LOCAL SET " + string.Join(", ", colunas.Split(',').Select(c => c.Trim() + " = ?")) + " WHERE IDLOCAL = ?";
            return Execute(update, valores.Concat(new object[] { local.idLocal }).ToArray()) > 0 ? local.idLocal : 0;
        }

        public List<Local> findLocaisPorParceiro(long idParceiro, bool porUsuarioSuperior, bool trazerApenasAtivos = false, bool countParceiros = false, bool incluirEndereco = false, bool? recebeuDeParceiro = false, bool ConfigFaturamentoEntrega = false)
        {
            // Sites the caller already holds in the partner (recebeuDeParceiro) are taken as they
            // are stored, without the user's site restriction.
            var parametros = new List<object>();
            string sql = SqlLocaisDoParceiro(porUsuarioSuperior, trazerApenasAtivos, countParceiros, incluirEndereco, false, ConfigFaturamentoEntrega,
                                             recebeuDeParceiro != true, parametros, idParceiro);
            return Select<Local>(sql + ORDEM, parametros.ToArray()) ?? new List<Local>();
        }

        /// <summary>
        /// Named form used by the site selectors: billing-only and delivery-only restrictions, and
        /// the user's site restriction always on.
        /// </summary>
        public List<Local> findLocaisPorParceiro(long idParceiro, bool pesquisaPorParceiroSuperior, bool apenasAtivos = false, bool countRegistros = false, bool incluirEnderecoNaSelect = false, bool? apenasLocalCobranca = false, bool semRestricaoUsuario = false, bool restringirFaturamentoEntrega = false)
        {
            var parametros = new List<object>();
            string sql = SqlLocaisDoParceiro(pesquisaPorParceiroSuperior, apenasAtivos, countRegistros, incluirEnderecoNaSelect, apenasLocalCobranca,
                                             restringirFaturamentoEntrega, !semRestricaoUsuario, parametros, idParceiro);
            return Select<Local>(sql + ORDEM, parametros.ToArray()) ?? new List<Local>();
        }

        public async Task<List<Local>> findLocaisPorParceiroAsync(long idParceiro, bool pesquisaPorParceiroSuperior, bool apenasAtivos = false, bool countRegistros = false, bool incluirEnderecoNaSelect = false, bool? apenasLocalCobranca = false, bool semRestricaoUsuario = false, bool restringirFaturamentoEntrega = false)
        {
            var parametros = new List<object>();
            string sql = SqlLocaisDoParceiro(pesquisaPorParceiroSuperior, apenasAtivos, countRegistros, incluirEnderecoNaSelect, apenasLocalCobranca,
                                             restringirFaturamentoEntrega, !semRestricaoUsuario, parametros, idParceiro);
            return await SelectAsync<Local>(sql + ORDEM, parametros.ToArray()) ?? new List<Local>();
        }

        public List<Local> findLocaisPorParceiroAtendimento(long idParceiro, bool porUsuarioSuperior, bool trazerApenasAtivos = false, bool countParceiros = false, long? idLocal = null)
        {
            var parametros = new List<object>();
            string sql = SqlLocaisDoParceiro(porUsuarioSuperior, trazerApenasAtivos, countParceiros, true, false, false, true, parametros, idParceiro);
            if (idLocal != null)
            {
                sql += " AND L.IDLOCAL = ? ";
                parametros.Add(idLocal.Value);
            }
            return Select<Local>(sql + ORDEM, parametros.ToArray()) ?? new List<Local>();
        }

        public List<Local> findLocaisPorParceiroAtendimento(long idParceiro)
        {
            return findLocaisPorParceiroAtendimento(idParceiro, true);
        }

        /// <summary>
        /// The partner's site list: each site names itself by its own description (DescricaoLocal,
        /// which the list's row and the site screen show), its address beside it.
        /// </summary>
        public List<Local> findListaLocaisPorParceiro(long idParceiro, bool porUsuarioSuperior, bool trazerApenasAtivos = false, bool countParceiros = false, bool recebeuDeParceiro = false)
        {
            var locais = findLocaisPorParceiro(idParceiro, porUsuarioSuperior, trazerApenasAtivos, countParceiros, true, recebeuDeParceiro, false);
            locais.ForEach(l => l.DescricaoLocal = l.descricao);
            return locais;
        }

        /// <summary>
        /// The user's active sites whose description, or whose partner's name, contains filtro.
        /// </summary>
        public List<Local> findListaLocaisPorParceiroNome(string filtro)
        {
            string like = "%" + (filtro ?? "") + "%";
            string sql = "SELECT " + CAMPOS + ", P.NOME || ' - ' || L.DESCRICAO AS DESC_LOCAL" + JOINS
                       + @" WHERE COALESCE(L.ATIVO, 1) = 1 AND COALESCE(L.ELIMINADO, 0) = 0
                            AND L.IDLOCAL IN (" + LocaisDoUsuario() + @")
                            AND (P.NOME LIKE ? OR L.DESCRICAO LIKE ?)
                          ORDER BY P.NOME, L.DESCRICAO";
            return Select<Local>(sql, new object[] { like, like }) ?? new List<Local>();
        }

        /// <summary>
        /// Form of the partner screen's default-site picker: inactive sites only when asked, and the
        /// user's site restriction when verifyModuleDispositivo is set. The visit, inventory-list and
        /// partner-site flags narrow nothing further here: the site list has no such columns.
        /// </summary>
        public List<Local> findLocaisPorParceiro(long idParceiro, bool includeInativos, bool verifyModuleDispositivo, bool verifyVisita, bool verifyListaInventario, bool incluirLocalParceiro)
        {
            return findLocaisPorParceiro(idParceiro, pesquisaPorParceiroSuperior: false, apenasAtivos: !includeInativos, semRestricaoUsuario: !verifyModuleDispositivo);
        }

        public List<Local> findLocaisPorParceiro(long idParceiro, bool incluirEndereco)
        {
            return findLocaisPorParceiro(idParceiro, false, false, false, incluirEndereco, false, false);
        }

        public List<Local> findLocaisPorParceiroSemRestricao(long idParceiro, bool incluirEndereco)
        {
            var parametros = new List<object>();
            string sql = SqlLocaisDoParceiro(false, false, false, incluirEndereco, false, false, false, parametros, idParceiro);
            return Select<Local>(sql + ORDEM, parametros.ToArray()) ?? new List<Local>();
        }

        public List<long> findIdsPorParceiroSemPonto(long idParceiro, bool porUsuarioSuperior)
        {
            var parametros = new List<object>();
            string sql = SqlLocaisDoParceiro(porUsuarioSuperior, true, false, false, false, false, true, parametros, idParceiro)
                       + " AND (COALESCE(L.LATITUDE, '') = '' OR COALESCE(L.LONGITUDE, '') = '') ";
            return (Select<Local>(sql, parametros.ToArray()) ?? new List<Local>()).Select(l => l.idLocal).ToList();
        }

        public List<Local> findCoordenadasPorParceiro(long idParceiro)
        {
            var parametros = new List<object>();
            string sql = SqlLocaisDoParceiro(false, true, false, false, false, false, false, parametros, idParceiro)
                       + " AND COALESCE(L.LATITUDE, '') <> '' AND COALESCE(L.LONGITUDE, '') <> '' ";
            return Select<Local>(sql + ORDEM, parametros.ToArray()) ?? new List<Local>();
        }

        public List<Local> GetLocaisPorParceiro(long idParceiro)
        {
            var parametros = new List<object>();
            string sql = SqlLocaisDoParceiro(false, true, false, false, false, false, false, parametros, idParceiro);
            return Select<Local>(sql + ORDEM, parametros.ToArray()) ?? new List<Local>();
        }

        public List<Local> GetLocalPadraoParceiro(long idParceiro)
        {
            string sql = "SELECT " + CAMPOS + ", L.DESCRICAO AS DESC_LOCAL" + JOINS
                       + " WHERE L.IDLOCAL = (SELECT IDLOCALPADRAO FROM PARCEIRO WHERE IDPARCEIRO = ?)";
            return Select<Local>(sql, new object[] { idParceiro }) ?? new List<Local>();
        }

        /// <summary>
        /// The partner's default site and the partner's own active sites, the default first.
        /// </summary>
        private string SqlLocalPadraoParceiroAtendimento(bool incluirEndereco, bool ConfigFaturamentoEntrega)
        {
            string descLocal = incluirEndereco
                ? "L.DESCRICAO || CASE WHEN COALESCE(L.ENDERECO, '') = '' THEN '' ELSE ' - ' || L.ENDERECO END"
                : "L.DESCRICAO";
            return "SELECT " + CAMPOS + ", " + descLocal + " AS DESC_LOCAL" + JOINS
                 + @" WHERE (L.IDLOCAL = (SELECT IDLOCALPADRAO FROM PARCEIRO WHERE IDPARCEIRO = ?) OR L.IDPARCEIRO = ?)
                      AND COALESCE(L.ATIVO, 1) = 1 AND COALESCE(L.ELIMINADO, 0) = 0 "
                 + (ConfigFaturamentoEntrega ? " AND COALESCE(L.FATURAMENTOENTREGA, 0) = 1 " : "")
                 + ORDEM;
        }

        public List<Local> GetLocalPadraoParceiroAtendimento(long idParceiro)
        {
            return Select<Local>(SqlLocalPadraoParceiroAtendimento(false, false), new object[] { idParceiro, idParceiro }) ?? new List<Local>();
        }

        public async Task<List<Local>> GetLocalPadraoParceiroAtendimentoAsync(long idParceiro, bool incluirEndereco = false, bool ConfigFaturamentoEntrega = false)
        {
            return await SelectAsync<Local>(SqlLocalPadraoParceiroAtendimento(incluirEndereco, ConfigFaturamentoEntrega), new object[] { idParceiro, idParceiro }) ?? new List<Local>();
        }

        public List<Local> GetLocaisDosParceirosDoUsuarioSegmentacao(long idPerfilPotencialEconomico)
        {
            string sql = "SELECT " + CAMPOS + ", L.DESCRICAO AS DESC_LOCAL" + JOINS
                       + @" INNER JOIN SEGMENTACAO2 S ON S.IDPARCEIRO = L.IDPARCEIRO
                           WHERE S.IDPERFILPOTENCIALECONOMICO = ?
                             AND COALESCE(P.ATIVO, 1) = 1 AND COALESCE(L.ATIVO, 1) = 1
                             AND L.IDLOCAL IN (" + LocaisDoUsuario() + @")
                           GROUP BY L.IDLOCAL
                           ORDER BY P.NOME, L.DESCRICAO";
            return Select<Local>(sql, new object[] { idPerfilPotencialEconomico }) ?? new List<Local>();
        }

        public List<Local> GetLocaisDosParceirosDoUsuario(int? limit = null)
        {
            string sql = "SELECT " + CAMPOS + ", L.DESCRICAO AS DESC_LOCAL" + JOINS
                       + @" WHERE COALESCE(P.ATIVO, 1) = 1 AND COALESCE(L.ATIVO, 1) = 1
                             AND L.IDLOCAL IN (" + LocaisDoUsuario() + @")
                           ORDER BY P.NOME, L.DESCRICAO";
            if (limit != null)
            {
                sql += " LIMIT ?";
                return Select<Local>(sql, new object[] { limit.Value }) ?? new List<Local>();
            }
            return Select<Local>(sql, new object[] { }) ?? new List<Local>();
        }

        /// <summary>
        /// The partner's sites for an opportunity as the user sees them (not through a superior).
        /// </summary>
        public Task<List<Local>> findLocaisPorParceiro_CadastroOportunidadeAsync(long iDParceiro)
        {
            return findLocaisPorParceiro_CadastroOportunidadeAsync(iDParceiro, false);
        }

        /// <summary>
        /// The site with this id, under the name the opportunity screen uses.
        /// </summary>
        public Task<Local> GetLocalPorIdAsync(long idLocal)
        {
            return GetPorIDAsync(idLocal);
        }

        public async Task<List<Local>> findLocaisPorParceiro_CadastroOportunidadeAsync(long iDParceiro, bool porUsuarioSuperior, bool trazerApenasAtivos = false, bool countParceiros = false)
        {
            var parametros = new List<object>();
            string sql = SqlLocaisDoParceiro(porUsuarioSuperior, trazerApenasAtivos, countParceiros, true, false, false, true, parametros, iDParceiro);
            return await SelectAsync<Local>(sql + ORDEM, parametros.ToArray()) ?? new List<Local>();
        }

        /// <summary>
        /// One row a partner of the user's sites, on its default site: last visit, agendas of the
        /// partner (all and pending), days since the last visit and the next agenda.
        /// </summary>
        public async Task<List<LocalParceiro>> GetParceirosPlanejamentoAgendaAsync(int startRowIndex = 0, int maximumRows = 50)
        {
            string sql = @"SELECT P.IDPARCEIRO, P.NOME, L.IDLOCAL, L.DESCRICAO AS DESCRICAO_LOCAL, L.ENDERECO, L.IDCIDADE AS CIDADE,
                                  (SELECT PPE.DESCRICAO FROM SEGMENTACAO2 S
                                     LEFT JOIN PERFILPOTENCIALECONOMICO PPE ON PPE.IDPERFILPOTENCIALECONOMICO = S.IDPERFILPOTENCIALECONOMICO
                                    WHERE S.IDPARCEIRO = P.IDPARCEIRO ORDER BY S.IDSEGMENTACAO2 DESC LIMIT 1) AS SEGMENTO,
                                  (SELECT MAX(A.DATAINICIO) FROM ATENDIMENTO A WHERE A.IDPARCEIRO = P.IDPARCEIRO) AS ULTIMOATENDIMENTO,
                                  (SELECT COUNT(*) FROM AGENDA AG WHERE AG.IDPARCEIRO = P.IDPARCEIRO) AS NUM_AGENDAS,
                                  (SELECT COUNT(*) FROM AGENDA AG WHERE AG.IDPARCEIRO = P.IDPARCEIRO
                                      AND COALESCE(AG.REALIZADA, 0) = 0 AND COALESCE(AG.CANCELADA, 0) = 0) AS NUM_PENDENTE,
                                  CAST(JULIANDAY('now') - JULIANDAY((SELECT MAX(A.DATAINICIO) FROM ATENDIMENTO A WHERE A.IDPARCEIRO = P.IDPARCEIRO)) AS INTEGER) AS DPV,
                                  (SELECT MIN(AG.DATAHORA) FROM AGENDA AG WHERE AG.IDPARCEIRO = P.IDPARCEIRO
                                      AND AG.DATAHORA >= DATE('now') AND COALESCE(AG.CANCELADA, 0) = 0) AS PROXIMAAGENDA
                             FROM PARCEIRO P
                            INNER JOIN LOCAL L ON L.IDLOCAL = P.IDLOCALPADRAO
                            WHERE COALESCE(P.ATIVO, 1) = 1 AND COALESCE(P.ELIMINADO, 0) = 0
                              AND P.IDPARCEIRO IN (SELECT IDPARCEIRO FROM LOCAL WHERE IDLOCAL IN (" + LocaisDoUsuario() + @"))
                            ORDER BY P.NOME
                            LIMIT ?, ?";
            return await SelectAsync<LocalParceiro>(sql, new object[] { startRowIndex, maximumRows }) ?? new List<LocalParceiro>();
        }

        public List<Local> findLocaisPorParceiro_Propriedade(long idParceiro, bool porUsuarioSuperior, bool trazerApenasAtivos = false, bool countParceiros = false, bool incluirEndereco = false, bool? recebeuDeParceiro = false, bool ConfigFaturamentoEntrega = false)
        {
            // The property screen lists every site of the partner the user reaches, with the
            // number of properties tied to each one in COUNTREGISTROS.
            var parametros = new List<object>();
            string sql = SqlLocaisDoParceiro(porUsuarioSuperior, trazerApenasAtivos, false, incluirEndereco, false, ConfigFaturamentoEntrega,
                                             recebeuDeParceiro != true, parametros, idParceiro);
            if (countParceiros)
            {
                sql = sql.Replace(" FROM LOCAL L", ", (SELECT COUNT(*) FROM VINCULOIMOBILIARIO VI WHERE VI.IDLOCAL = L.IDLOCAL) AS COUNTREGISTROS FROM LOCAL L");
            }
            return Select<Local>(sql + ORDEM, parametros.ToArray()) ?? new List<Local>();
        }

        /// <summary>
        /// The description offered for a new property on the site: the site's description,
        /// followed by its city when it has one.
        /// </summary>
        public string SugestaoDePropriedade(long IDLocal)
        {
            return Select<Local>(@"SELECT L.IDLOCAL,
                                          L.DESCRICAO || CASE WHEN CIDADE.DESCRICAO IS NULL THEN '' ELSE ' - ' || CIDADE.DESCRICAO END AS SUGESTAODESCRICAOPROPRIEDADE
                                     FROM LOCAL L
                                     LEFT JOIN CIDADE ON CIDADE.IDCIDADE = L.IDCIDADE
                                    WHERE L.IDLOCAL = ?", new object[] { IDLocal })?.FirstOrDefault()?.SugestaoDescricaoPropriedade;
        }

        /// <summary>
        /// The branches' sites, offered as reference site of a partner site.
        /// </summary>
        public List<Local> findLocaisReferencia()
        {
            string sql = "SELECT " + CAMPOS + ", L.DESCRICAO AS DESC_LOCAL, F.DESCRICAO AS FILIAL" + JOINS
                       + @" INNER JOIN FILIAL F ON F.IDLOCAL = L.IDLOCAL
                           WHERE COALESCE(L.ATIVO, 1) = 1
                           ORDER BY L.DESCRICAO";
            return Select<Local>(sql, new object[] { }) ?? new List<Local>();
        }

        /// <summary>
        /// A site is restricted when it lies in a restricted region of the user, by its city or by
        /// a direct region link, on the current date.
        /// </summary>
        public bool IsLocalRestrito(long idLocal)
        {
            long idUsuario = MobileContext.Instance.getIdUsuario();
            string sql = @"SELECT COUNT(*) FROM (
                                SELECT L.IDLOCAL
                                  FROM CIDADEREGIAO CR
                                 INNER JOIN LOCAL L ON L.IDCIDADE = CR.IDCIDADE
                                 INNER JOIN REGIAO R ON R.IDREGIAO = CR.IDREGIAO AND COALESCE(R.RESTRITO, 0) = 1
                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO
                                        AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(DATE(UR.DATAFIMVIGENCIA), CURRENT_DATE)
                                 WHERE CR.ENVIAPARCEIROS = 1
                                   AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(DATE(CR.DATAFIMVIGENCIA), CURRENT_DATE)
                                   AND UR.IDUSUARIO = ? AND L.IDLOCAL = ?
                                UNION
                                SELECT L.IDLOCAL
                                  FROM REGIAOLOCAL RL
                                 INNER JOIN LOCAL L ON L.IDLOCAL = RL.IDLOCAL
                                 INNER JOIN REGIAO R ON R.IDREGIAO = RL.IDREGIAO AND COALESCE(R.RESTRITO, 0) = 1
                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = R.IDREGIAO
                                        AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND COALESCE(DATE(UR.DATAFIMVIGENCIA), CURRENT_DATE)
                                 WHERE CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND COALESCE(DATE(RL.DATAFIMVIGENCIA), CURRENT_DATE)
                                   AND UR.IDUSUARIO = ? AND L.IDLOCAL = ?) X";
            return ExecuteScalar<int>(sql, new object[] { idUsuario, idLocal, idUsuario, idLocal }) > 0;
        }

        /// <summary>
        /// The delivery branch's site of a multi-selection order.
        /// </summary>
        public async Task<Local> findFilialPorIdPedidoMultiSelecaoAsync(long idPedidoMultiSelecao)
        {
            string sql = "SELECT " + CAMPOS + ", L.DESCRICAO AS DESC_LOCAL" + JOINS
                       + @" INNER JOIN FILIAL F ON F.IDLOCAL = L.IDLOCAL
                           INNER JOIN PEDIDOMULTISELECAO PMS ON PMS.IDFILIALENTREGA_ITENS = F.IDFILIAL
                           WHERE PMS.IDPEDIDOMULTISELECAO = ?";
            return (await SelectAsync<Local>(sql, new object[] { idPedidoMultiSelecao }))?.FirstOrDefault();
        }

        /// <summary>
        /// The billing site of a multi-selection order.
        /// </summary>
        public async Task<Local> findLocalFaturamentoPorIdPedidoMultiSelecaoAsync(long idPedidoMultiSelecao)
        {
            string sql = "SELECT " + CAMPOS + ", L.DESCRICAO AS DESC_LOCAL" + JOINS
                       + @" INNER JOIN PEDIDOMULTISELECAO PMS ON PMS.PEDIDLOCALFATURAMENTO = L.IDLOCAL
                           WHERE PMS.IDPEDIDOMULTISELECAO = ?";
            return (await SelectAsync<Local>(sql, new object[] { idPedidoMultiSelecao }))?.FirstOrDefault();
        }

        /// <summary>
        /// The head office of the user's company: the default site of the company's partner.
        /// </summary>
        public Local findMatrizDoUsuario()
        {
            string sql = "SELECT " + CAMPOS + ", L.DESCRICAO AS DESC_LOCAL" + JOINS
                       + @" INNER JOIN PARCEIRO PE ON PE.IDLOCALPADRAO = L.IDLOCAL
                           INNER JOIN EMPRESA E ON E.IDPARCEIRO = PE.IDPARCEIRO
                           WHERE E.IDEMPRESA = ?";
            return Select<Local>(sql, new object[] { MobileContext.Instance.getIdEmpresa() })?.FirstOrDefault();
        }
    }
}
