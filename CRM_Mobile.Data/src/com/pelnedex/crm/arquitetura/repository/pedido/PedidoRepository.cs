using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.registrante;
using com.pelnedex.crm.domain.estoque;
using com.pelnedex.crm.domain.tabelapreco;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    /// <summary>
    /// Orders (PEDIDO) with the names of their sites, payment terms, document type, negotiation
    /// type and season; the items, due dates and freight rows hang from the order by IDPEDIDO.
    /// </summary>
    public class PedidoRepository : Repository
    {
        private static PedidoRepository _Instance;
        public static PedidoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PedidoRepository();
                }
                return _Instance;
            }
        }

        private const string SQL_PEDIDO = @"SELECT P.*, PAR.NOME AS NOME, 
                                                   LF.DESCRICAO AS LOCALFATURAMENTODESCRICAO, LF.ENDERECO AS LOCALFATURAMENTOENDERECO,
                                                   CF.DESCRICAO AS LOCALFATURAMENTOCIDADE, UFF.SIGLA AS LOCALFATURAMENTOUFSIGLA,
                                                   PE.NOME AS PARCEIROENTREGA,
                                                   LE.DESCRICAO AS LOCALENTREGADESCRICAO, LE.ENDERECO AS LOCALENTREGAENDERECO,
                                                   CE.DESCRICAO AS LOCALENTREGACIDADE, UFE.SIGLA AS LOCALENTREGAUFSIGLA,
                                                   TDC.DESCRICAO AS TIPODOCUMENTOCOBRANCADESCRICAO, CP.DESCRICAO AS CONDICAODEPAGAMENTODESCRICAO,
                                                   TN.DESCRICAO AS TIPONEGOCIACAODESCRICAO, S.DESCRICAO AS SAFRADESCRICAO,
                                                   (SELECT SUM(IP.VALORLIQUIDOUNITARIO * IP.QUANTIDADE) FROM ITEMPEDIDO IP WHERE IP.IDPEDIDO = P.IDPEDIDO) AS VALORTOTAL,
                                                   (SELECT COALESCE(SUM(IP.QUANTIDADE), 0) FROM ITEMPEDIDO IP WHERE IP.IDPEDIDO = P.IDPEDIDO) AS QUANTTOTAL
                                              FROM PEDIDO P
                                              LEFT JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = P.IDPARCEIRO
                                              LEFT JOIN PARCEIRO PE ON PE.IDPARCEIRO = P.IDPARCEIROENTREGA
                                              LEFT JOIN LOCAL LF ON LF.IDLOCAL = P.IDLOCALFATURAMENTO
                                              LEFT JOIN CIDADE CF ON CF.IDCIDADE = LF.IDCIDADE
                                              LEFT JOIN UNIDADEFEDERATIVA UFF ON UFF.IDUNIDADEFEDERATIVA = CF.IDUNIDADEFEDERATIVA
                                              LEFT JOIN LOCAL LE ON LE.IDLOCAL = P.IDLOCALENTREGA
                                              LEFT JOIN CIDADE CE ON CE.IDCIDADE = LE.IDCIDADE
                                              LEFT JOIN UNIDADEFEDERATIVA UFE ON UFE.IDUNIDADEFEDERATIVA = CE.IDUNIDADEFEDERATIVA
                                              LEFT JOIN TIPODOCUMENTOCOBRANCA TDC ON TDC.IDTIPODOCUMENTOCOBRANCA = P.IDTIPODOCUMENTOCOBRANCA
                                              LEFT JOIN CONDICAODEPAGAMENTO CP ON CP.IDCONDICAODEPAGAMENTO = P.IDCONDICAODEPAGAMENTO
                                              LEFT JOIN TIPONEGOCIACAO TN ON TN.IDTIPONEGOCIACAO = P.IDTIPONEGOCIACAO
                                              LEFT JOIN SAFRA S ON S.IDSAFRA = P.IDSAFRA ";

        public Pedido GetPorID(long idPedido)
        {
            return Select<Pedido>(SQL_PEDIDO + " WHERE P.IDPEDIDO = ?", new object[] { idPedido })?.FirstOrDefault();
        }

        public bool ExistePedido(long idPedido)
        {
            return ExecuteScalar<int>("SELECT COUNT(*) FROM PEDIDO WHERE IDPEDIDO = ?", new object[] { idPedido }) > 0;
        }

        /// <summary>
        /// Inserts the order when no row has its id yet (taking a new id when it has none, and the
        /// user's branch when it names none) and updates it otherwise.
        /// </summary>
        public bool Salvar(Pedido pedido)
        {
            bool inserir = pedido.idPedido <= 0 || !ExistePedido(pedido.idPedido);
            if (inserir && pedido.idFilial <= 0)
                pedido.idFilial = MobileContext.Instance.getIdFilial();
            object[] valores =
            {
                pedido.idAtendimento, pedido.idFilial, pedido.idParceiro, pedido.idLocalFaturamento, pedido.idLocalEntrega,
                pedido.idTipoDocumentoCobranca, pedido.idCondicaoPagamento, pedido.idTipoNegociacao, pedido.idSafra, pedido.codigo,
                pedido.status, pedido.statuserp, pedido.integrado, pedido.bloqueado, pedido.aprovado, pedido.finalizado, pedido.expedido,
                pedido.cancelado, pedido.atendido, pedido.parcialmenteAtendido, pedido.sincronizado, pedido.vencimentoNoFaturamento,
                pedido.freteCif, pedido.dataEntrega, pedido.idPedidoParceiroEntrega, pedido.idParceiroEntrega, pedido.observacao,
                pedido.ordemDeCompra, pedido.assinatura, pedido.regraBloqueio, pedido.ordemDeCarregamento, pedido.pontualidadeDesconto,
                pedido.entregaRetirada, pedido.naoAplicarJuros, pedido.feira, pedido.commoditevalorcompra, pedido.commoditevalorvenda,
                pedido.commoditevalorfrete, pedido.commoditecontrato, pedido.commoditecultura, pedido.idSocio, pedido.troca,
                pedido.OcultarValoresSimulacaoTroca
            };
            const string colunas = "IDATENDIMENTO, IDFILIAL, IDPARCEIRO, IDLOCALFATURAMENTO, IDLOCALENTREGA, IDTIPODOCUMENTOCOBRANCA, IDCONDICAODEPAGAMENTO, " +
                                   "IDTIPONEGOCIACAO, IDSAFRA, CODIGO, STATUS, STATUSERP, INTEGRADO, BLOQUEADO, APROVADO, FINALIZADO, EXPEDIDO, CANCELADO, " +
                                   "ATENDIDO, PARCIALMENTEATENDIDO, SINCRONIZADO, VENCIMENTONOFATURAMENTO, FRETECIF, DATAENTREGA, IDPEDIDOPARCEIROENTREGA, " +
                                   "IDPARCEIROENTREGA, OBSERVACAO, ORDEMDECOMPRA, ASSINATURA, REGRABLOQUEIO, ORDEMDECARREGAMENTO, PONTUALIDADEDESCONTO, " +
                                   "ENTREGARETIRADA, NAOAPLICARJUROS, FEIRA, COMMODITEVALORCOMPRA, COMMODITEVALORVENDA, COMMODITEVALORFRETE, " +
                                   "COMMODITECONTRATO, COMMODITECULTURA, IDSOCIO, TROCA, OCULTARVALORESSIMULACAOTROCA";

            if (inserir)
            {
                if (pedido.idPedido <= 0)
                {
                    pedido.idPedido = DralaTra.getInstance().getNextID("PEDIDO");
                }
                if (pedido.dataCadastro == default(DateTime))
                {
                    pedido.dataCadastro = DateTime.Now;
                }
                return Insert("INSERT INTO PEDIDO (IDPEDIDO, DATACADASTRO, " + colunas + ") VALUES (?, ?, " + string.Join(", ", valores.Select(v => "?")) + ")",
                              new object[] { pedido.idPedido, pedido.dataCadastro }.Concat(valores).ToArray()) == 1;
            }

            return Execute("UPDATE PEDIDO SET " + string.Join(", ", colunas.Split(',').Select(c => c.Trim() + " = ?")) + " WHERE IDPEDIDO = ?",
                           valores.Concat(new object[] { pedido.idPedido }).ToArray()) == 1;
        }

        /// <summary>
        /// Deletes the order with its items, due dates and freight rows, all or none.
        /// </summary>
        public bool Excluir(long idPedido)
        {
            BeginTransaction();
            try
            {
                foreach (string filho in new[] { "ITEMPEDIDO", "PEDIDOVENCIMENTO", "PEDIDOFRETE" })
                {
                    if (!Delete(filho, "IDPEDIDO", idPedido))
                    {
                        Rollback();
                        return false;
                    }
                }
                if (Delete("PEDIDO", idPedido) != 1)
                {
                    Rollback();
                    return false;
                }
                Commit();
                return true;
            }
            catch (Exception ex)
            {
                Rollback();
                DCUtils.EnviaInsights(ex, "Excluir(long idPedido)", null, null);
                return false;
            }
        }

        public bool UpdateFreteCif(long idPedido, bool freteCif)
        {
            return Execute("UPDATE PEDIDO SET FRETECIF = ? WHERE IDPEDIDO = ?", freteCif, idPedido) == 1;
        }

        public bool UpdateStatus(long idPedido, bool aprovado, bool bloqueado)
        {
            return Execute("UPDATE PEDIDO SET APROVADO = ?, BLOQUEADO = ? WHERE IDPEDIDO = ?", aprovado, bloqueado, idPedido) == 1;
        }

        public bool UpdateRegraBloqueio(long idPedido, string regraBloqueio)
        {
            return Execute("UPDATE PEDIDO SET REGRABLOQUEIO = ? WHERE IDPEDIDO = ?", regraBloqueio, idPedido) == 1;
        }

        public bool UpdateObservacao(long idPedido, string observacao, string ordemDeCompra)
        {
            return Execute("UPDATE PEDIDO SET OBSERVACAO = ?, ORDEMDECOMPRA = ? WHERE IDPEDIDO = ?", observacao, ordemDeCompra, idPedido) == 1;
        }

        public bool AtualizaStatusExpedidoIntegrado(long idPedido, decimal? expedido, decimal? integrado)
        {
            return Execute("UPDATE PEDIDO SET EXPEDIDO = ?, INTEGRADO = ? WHERE IDPEDIDO = ?", expedido, integrado, idPedido) == 1;
        }

        /// <summary>
        /// The orders of the user's branch, narrowed by partner, visit start date (on or after),
        /// registration date (that day), code (contained) and status (equal); empty filters are
        /// not applied.
        /// </summary>
        private string SqlListPedidos(List<object> parametros, long? idParceiro, DateTime? dataInicioAtendimento, DateTime? data, string codigo, string status)
        {
            string sql = SQL_PEDIDO + " LEFT JOIN ATENDIMENTO A ON A.IDATENDIMENTO = P.IDATENDIMENTO WHERE P.IDFILIAL = ? ";
            parametros.Add(MobileContext.Instance.getIdFilial());
            if (idParceiro != null)
            {
                sql += " AND P.IDPARCEIRO = ? ";
                parametros.Add(idParceiro.Value);
            }
            if (dataInicioAtendimento != null)
            {
                sql += " AND DATE(A.DATAINICIO) >= DATE(?) ";
                parametros.Add(dataInicioAtendimento.Value.ToString("yyyy-MM-dd"));
            }
            if (data != null)
            {
                sql += " AND DATE(P.DATACADASTRO) = DATE(?) ";
                parametros.Add(data.Value.ToString("yyyy-MM-dd"));
            }
            if (!string.IsNullOrEmpty(codigo))
            {
                sql += " AND P.CODIGO LIKE ? ";
                parametros.Add("%" + codigo + "%");
            }
            if (!string.IsNullOrEmpty(status))
            {
                sql += " AND P.STATUS = ? ";
                parametros.Add(status);
            }
            return sql + " ORDER BY P.DATACADASTRO DESC";
        }

        public List<Pedido> GetListPedidos(long? idParceiro, DateTime? dataInicioAtendimento, DateTime? data, string codigo, string status = null)
        {
            var parametros = new List<object>();
            return Select<Pedido>(SqlListPedidos(parametros, idParceiro, dataInicioAtendimento, data, codigo, status), parametros.ToArray()) ?? new List<Pedido>();
        }

        public async Task<List<Pedido>> GetListPedidosAsync(long? idParceiro, DateTime? dataInicioAtendimento, DateTime? data, string codigo, string status = null)
        {
            var parametros = new List<object>();
            return await SelectAsync<Pedido>(SqlListPedidos(parametros, idParceiro, dataInicioAtendimento, data, codigo, status), parametros.ToArray()) ?? new List<Pedido>();
        }

        public List<Pedido> findPedidoByAtendimento(long idatendimento = -1)
        {
            return Select<Pedido>(SQL_PEDIDO + " WHERE P.IDATENDIMENTO = ? ORDER BY P.IDPEDIDO", new object[] { idatendimento }) ?? new List<Pedido>();
        }

        /// <summary>
        /// The user's orders at the branch that are not finished nor cancelled.
        /// </summary>
        private const string SQL_EM_ABERTO = SQL_PEDIDO + @" INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = P.IDATENDIMENTO
                                                             WHERE A.IDUSUARIO = ? AND P.IDFILIAL = ?
                                                               AND COALESCE(P.FINALIZADO, 0) = 0 AND COALESCE(P.CANCELADO, 0) = 0
                                                             ORDER BY P.DATACADASTRO";

        public List<Pedido> GetPedidosEmAbertoENaoFinalizado(long idUsuario, long IdFilial)
        {
            return Select<Pedido>(SQL_EM_ABERTO, new object[] { idUsuario, IdFilial }) ?? new List<Pedido>();
        }

        public async Task<List<Pedido>> GetPedidosEmAbertoENaoFinalizadoAsync(long idUsuario, long IdFilial)
        {
            return await SelectAsync<Pedido>(SQL_EM_ABERTO, new object[] { idUsuario, IdFilial }) ?? new List<Pedido>();
        }

        /// <summary>
        /// True when any order change is logged and not yet sent.
        /// </summary>
        public bool ExisteLogPedido()
        {
            return ExecuteScalar<int>("SELECT COUNT(*) FROM PEDIDOALTERADOLOG", new object[] { }) > 0;
        }

        public List<ItemPedido> findItemPedidoPorPedidoEProduto(long idPedido, long idProduto)
        {
            return Select<ItemPedido>("SELECT * FROM ITEMPEDIDO WHERE IDPEDIDO = ? AND IDPRODUTO = ? ORDER BY IDITEMPEDIDO", new object[] { idPedido, idProduto }) ?? new List<ItemPedido>();
        }

        /// <summary>
        /// The active products the user may sell on the date at the branch: granted one by one, or
        /// through their class, in USUARIOPRODUTO.
        /// </summary>
        private const string SQL_PRODUTOS_DO_VENDEDOR = @"SELECT DISTINCT P.*
                                                            FROM PRODUTO P
                                                            LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                                                           INNER JOIN USUARIOPRODUTO UP ON (UP.IDPRODUTO = P.IDPRODUTO
                                                                                         OR (UP.IDPRODUTO IS NULL AND UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO))
                                                           WHERE COALESCE(P.ATIVO, 1) = 1
                                                             AND UP.IDUSUARIO = ? AND UP.IDFILIAL = ?
                                                             AND DATE(?) BETWEEN COALESCE(DATE(UP.DATAINICIOVIGENCIA), DATE(?)) AND COALESCE(DATE(UP.DATAFIMVIGENCIA), DATE(?)) ";

        /// <summary>
        /// The seller's products of the registrant (any when null) under the superior product (any
        /// when null), of the given classes (any when null or empty), whose description contains
        /// descricao; trazerProdutoSuperior adds the superior product itself.
        /// </summary>
        public async Task<List<Produto>> findProdutosDoVendedor_ConsultaProdutoAsync(DateTime dataAtual, long? idRegistrante, bool trazerProdutoSuperior, long? idProdutoSuperior, List<long> idsClasseProduto, string descricao = null)
        {
            string d = dataAtual.ToString("yyyy-MM-dd");
            var parametros = new List<object> { MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial(), d, d, d };
            string sql = SQL_PRODUTOS_DO_VENDEDOR;
            if (idRegistrante != null)
            {
                sql += " AND P.IDREGISTRANTE = ? ";
                parametros.Add(idRegistrante.Value);
            }
            if (idProdutoSuperior != null)
            {
                sql += trazerProdutoSuperior ? " AND (P.IDPRODUTOSUPERIOR = ? OR P.IDPRODUTO = ?) " : " AND P.IDPRODUTOSUPERIOR = ? ";
                parametros.Add(idProdutoSuperior.Value);
                if (trazerProdutoSuperior)
                    parametros.Add(idProdutoSuperior.Value);
            }
            if (idsClasseProduto != null && idsClasseProduto.Count > 0)
            {
                sql += " AND PC.IDCLASSEDEPRODUTO IN (" + string.Join(", ", idsClasseProduto.Select(i => "?")) + ") ";
                parametros.AddRange(idsClasseProduto.Cast<object>());
            }
            if (!string.IsNullOrEmpty(descricao))
            {
                sql += " AND (UPPER(P.DESCRICAO) LIKE ? OR P.CODIGO LIKE ?) ";
                parametros.Add("%" + descricao.ToUpper() + "%");
                parametros.Add("%" + descricao + "%");
            }
            return await SelectAsync<Produto>(sql + " ORDER BY P.DESCRICAO", parametros.ToArray()) ?? new List<Produto>();
        }

        public Task<List<Produto>> findProdutosDoVendedor_ConsultaProdutoAsync(DateTime dataAtual, long? idRegistrante, bool trazerProdutoSuperior, long? idProdutoSuperior, string descricao)
        {
            return findProdutosDoVendedor_ConsultaProdutoAsync(dataAtual, idRegistrante, trazerProdutoSuperior, idProdutoSuperior, null, descricao);
        }

        /// <summary>
        /// The products the seller (the user in session when idVendedor is null) may sell on the
        /// reference date at the branch in session, whose description or code holds chave; with
        /// filterBySuperiores only products other products hang from. The database keeps no
        /// product by city, so idCidade narrows nothing.
        /// </summary>
        public Task<List<Produto>> findProdutosDoVendedor_ConsultaProdutoAsync(DateTime dataReferencia, long? idCidade = null, long? idVendedor = null, bool filterBySuperiores = false, string chave = null)
        {
            string d = dataReferencia.ToString("yyyy-MM-dd");
            var parametros = new List<object> { idVendedor ?? MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial(), d, d, d };
            string sql = SQL_PRODUTOS_DO_VENDEDOR;
            if (filterBySuperiores)
                sql += " AND P.IDPRODUTO IN (SELECT IDPRODUTOSUPERIOR FROM PRODUTO WHERE IDPRODUTOSUPERIOR IS NOT NULL) ";
            if (!string.IsNullOrEmpty(chave))
            {
                sql += " AND (UPPER(P.DESCRICAO) LIKE ? OR P.CODIGO LIKE ?) ";
                parametros.Add("%" + chave.ToUpper() + "%");
                parametros.Add("%" + chave + "%");
            }
            return SelectListAsync(sql + " ORDER BY P.DESCRICAO", parametros.ToArray());
        }

        private async Task<List<Produto>> SelectListAsync(string sql, object[] parametros)
        {
            return await SelectAsync<Produto>(sql, parametros) ?? new List<Produto>();
        }

        /// <summary>
        /// The active products other products hang from, of the registrant (any when null), whose
        /// description contains descricao.
        /// </summary>
        public async Task<List<Produto>> findProdutosSuperioresAsync(long? idRegistrante, string descricao = null)
        {
            var parametros = new List<object>();
            string sql = @"SELECT P.* FROM PRODUTO P
                            WHERE COALESCE(P.ATIVO, 1) = 1
                              AND P.IDPRODUTO IN (SELECT IDPRODUTOSUPERIOR FROM PRODUTO WHERE IDPRODUTOSUPERIOR IS NOT NULL) ";
            if (idRegistrante != null)
            {
                sql += " AND P.IDREGISTRANTE = ? ";
                parametros.Add(idRegistrante.Value);
            }
            if (!string.IsNullOrEmpty(descricao))
            {
                sql += " AND UPPER(P.DESCRICAO) LIKE ? ";
                parametros.Add("%" + descricao.ToUpper() + "%");
            }
            return await SelectAsync<Produto>(sql + " ORDER BY P.DESCRICAO", parametros.ToArray()) ?? new List<Produto>();
        }

        /// <summary>
        /// The registrants of the products the user may sell today.
        /// </summary>
        public async Task<List<Registrante>> findRegistrantesDeProdutoAsync()
        {
            string d = DateTime.Now.ToString("yyyy-MM-dd");
            return await SelectAsync<Registrante>(@"SELECT DISTINCT R.IDREGISTRANTE, R.DESCRICAO
                                                       FROM REGISTRANTE R
                                                      WHERE R.IDREGISTRANTE IN (SELECT X.IDREGISTRANTE FROM (" + SQL_PRODUTOS_DO_VENDEDOR + @") X)
                                                      ORDER BY R.DESCRICAO",
                                                  new object[] { MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdFilial(), d, d, d }) ?? new List<Registrante>();
        }

        /// <summary>
        /// The payment terms the seller may use on the date, with no billing site chosen: the
        /// same lookup a new order makes before its site is known.
        /// </summary>
        public async Task<List<CondicaoDePagamento>> findCondicaoPagamentoVendedorAsync(DateTime dataAtual)
        {
            return await CondicaoDePagamentoRepository.Instance.findCondicaoDePagamentoAsync(dataAtual, null) ?? new List<CondicaoDePagamento>();
        }
            /// <summary>
        /// The price-table conditions (CONDICAOTABELAPRECO) the user may sell with today: granted to
        /// the user, to the user's regions, to the user's branch profile at the logged-in branch, or
        /// to sites of the user or of the user's regions; the same grants the seller's price lookups
        /// use. Takes eight values, added by ParametrosCondicoesDoUsuario.
        /// </summary>
        private const string SQL_CONDICOES_TABELA_DO_USUARIO = @"(SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                 WHERE CTU.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                               FROM PERFILUSUARIOFILIALWEB PUFW
                                                                              WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UF.IDFILIAL = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND DATE(COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(RL.DATAINICIOVIGENCIA) AND DATE(COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND COALESCE(L.ATIVO, 1) = 1 AND L.ELIMINADO = 0
                                                                   AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                   AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)))";

        private static void ParametrosCondicoesDoUsuario(List<object> parametros)
        {
            long idUsuario = MobileContext.Instance.getIdUsuario();
            parametros.AddRange(new object[] { idUsuario, idUsuario, idUsuario, idUsuario, MobileContext.Instance.getIdFilial(), idUsuario, idUsuario, idUsuario });
        }

        /// <summary>
        /// The product filters of the price lookups: the products (any when empty), the registrant,
        /// the superior product (its own row included), the classes (any when empty) and a text in
        /// the description or code.
        /// </summary>
        private static string FiltroProdutos(List<object> parametros, List<long> idsClassesDeProduto, long? idRegistrante, List<long> idsProdutos, long? idProdutoSuperior, string descricao)
        {
            string sql = "";
            if (idsProdutos != null && idsProdutos.Count > 0)
            {
                sql += " AND P.IDPRODUTO IN (" + string.Join(", ", idsProdutos.Select(i => "?")) + ") ";
                parametros.AddRange(idsProdutos.Cast<object>());
            }
            if (idRegistrante != null)
            {
                sql += " AND P.IDREGISTRANTE = ? ";
                parametros.Add(idRegistrante.Value);
            }
            if (idProdutoSuperior != null)
            {
                sql += " AND (P.IDPRODUTOSUPERIOR = ? OR P.IDPRODUTO = ?) ";
                parametros.Add(idProdutoSuperior.Value);
                parametros.Add(idProdutoSuperior.Value);
            }
            if (idsClassesDeProduto != null && idsClassesDeProduto.Count > 0)
            {
                sql += " AND EXISTS (SELECT 1 FROM PRODUTOCLASSE PC WHERE PC.IDPRODUTO = P.IDPRODUTO AND PC.IDCLASSEDEPRODUTO IN ("
                       + string.Join(", ", idsClassesDeProduto.Select(i => "?")) + ")) ";
                parametros.AddRange(idsClassesDeProduto.Cast<object>());
            }
            if (!string.IsNullOrEmpty(descricao))
            {
                sql += " AND (UPPER(P.DESCRICAO) LIKE ? OR P.CODIGO LIKE ?) ";
                parametros.Add("%" + descricao.ToUpper() + "%");
                parametros.Add("%" + descricao + "%");
            }
            return sql;
        }

        /// <summary>
        /// The current price-table items of the products that the user may sell through a current
        /// table condition, one row per table, payment term and item, optionally of one payment
        /// term. The price and the cooperative price are corrected by the term's correction
        /// percentage; with precoBase (prices by due date) they stay as the table holds them, and
        /// the due date's price is worked out from them afterwards.
        /// </summary>
        public async Task<List<TabelaDePreco>> findTabelaPrecoPorUsuarioProdutoCondicaoDePagamentoAsync(List<long> idsClassesDeProduto, long? idRegistrante, List<long> idsProdutos,
            long? idCondicaoPagamento, long? idProdutoSuperior, string descricao, bool precoBase)
        {
            string correcao = precoBase ? "" : " * ((100 + COALESCE(CDP.PERCENTUALCORRECAO, 0)) / 100)";
            var parametros = new List<object>();
            ParametrosCondicoesDoUsuario(parametros);
            string sql = $@"SELECT DISTINCT TP.IDTABELADEPRECO AS IDTABELADEPRECO, TP.CODIGO AS CODIGO, TP.DESCRICAO AS DESCRICAO, TP.DOLAR AS DOLAR,
                                   CTP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO, ITP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO, ITP.IDPRODUTO AS IDPRODUTO,
                                   ROUND(ITP.PRECO{correcao}, 3) AS PRECO,
                                   ROUND(ITP.PRECOCOOPERADO{correcao}, 3) AS PRECOCOOPERADO,
                                   ITP.DESCONTOMAXIMO AS DESCONTOMAXIMO, ITP.PRECOMAXIMO AS PRECOMAXIMO, ITP.PRECOMINIMO AS PRECOMINIMO,
                                   ITP.CUSTOUNITARIO AS CUSTOUNITARIO, CTP.IDTABELACOMISSAO AS IDTABELACOMISSAO,
                                   P.DESCRICAO AS PRODUTO_DESCRICAO, PS.DESCRICAO AS PRODUTO_SUPERIOR_DESCRICAO,
                                   COALESCE(P.DISPONIVEL, 1) AS DISPONIBILIDADE, 1 AS VIGENTE,
                                   COALESCE(ITP.DATAFIMVIGENCIA, TP.DATAFIMVIGENCIA) AS VALIDOATE
                              FROM ITEMTABELADEPRECO ITP
                             INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                             INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                             INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                             INNER JOIN PRODUTO P ON P.IDPRODUTO = ITP.IDPRODUTO
                              LEFT JOIN PRODUTO PS ON PS.IDPRODUTO = P.IDPRODUTOSUPERIOR
                             WHERE CTP.IDCONDICAOTABELAPRECO IN {SQL_CONDICOES_TABELA_DO_USUARIO}
                               AND CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND COALESCE(DATE(CTP.DATAFIMVIGENCIA), CURRENT_DATE)
                               AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND COALESCE(DATE(TP.DATAFIMVIGENCIA), CURRENT_DATE)
                               AND CURRENT_DATE BETWEEN DATE(ITP.DATAINICIOVIGENCIA) AND COALESCE(DATE(ITP.DATAFIMVIGENCIA), CURRENT_DATE)
                               AND COALESCE(P.ATIVO, 1) = 1 ";
            if (idCondicaoPagamento != null)
            {
                sql += " AND CTP.IDCONDICAODEPAGAMENTO = ? ";
                parametros.Add(idCondicaoPagamento.Value);
            }
            sql += FiltroProdutos(parametros, idsClassesDeProduto, idRegistrante, idsProdutos, idProdutoSuperior, descricao);
            return await SelectAsync<TabelaDePreco>(sql + " ORDER BY P.DESCRICAO, TP.DESCRICAO", parametros.ToArray()) ?? new List<TabelaDePreco>();
        }

        /// <summary>
        /// The products' prices with no link to the user's table conditions: the current items of
        /// any table of the company group, whatever its conditions and validity, one row per item,
        /// with the prices as the table holds them.
        /// </summary>
        public async Task<List<TabelaDePreco>> findTabelaPrecoPorUsuarioProdutoNaoVigentesAsync(List<long> idsClassesDeProduto, long? idRegistrante, List<long> idsProdutos,
            long? idProdutoSuperior, string descricao)
        {
            var parametros = new List<object> { MobileContext.Instance.getIdGrupoEmpresarial() };
            string sql = @"SELECT DISTINCT TP.IDTABELADEPRECO AS IDTABELADEPRECO, TP.CODIGO AS CODIGO, TP.DESCRICAO AS DESCRICAO, TP.DOLAR AS DOLAR,
                                  ITP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO, ITP.IDPRODUTO AS IDPRODUTO,
                                  ITP.PRECO AS PRECO, ITP.PRECOCOOPERADO AS PRECOCOOPERADO,
                                  ITP.DESCONTOMAXIMO AS DESCONTOMAXIMO, ITP.PRECOMAXIMO AS PRECOMAXIMO, ITP.PRECOMINIMO AS PRECOMINIMO,
                                  ITP.CUSTOUNITARIO AS CUSTOUNITARIO,
                                  P.DESCRICAO AS PRODUTO_DESCRICAO, PS.DESCRICAO AS PRODUTO_SUPERIOR_DESCRICAO,
                                  COALESCE(P.DISPONIVEL, 1) AS DISPONIBILIDADE,
                                  CASE WHEN CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND COALESCE(DATE(TP.DATAFIMVIGENCIA), CURRENT_DATE) THEN 1 ELSE 0 END AS VIGENTE,
                                  COALESCE(ITP.DATAFIMVIGENCIA, TP.DATAFIMVIGENCIA) AS VALIDOATE
                             FROM ITEMTABELADEPRECO ITP
                            INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = ITP.IDPRODUTO
                             LEFT JOIN PRODUTO PS ON PS.IDPRODUTO = P.IDPRODUTOSUPERIOR
                            WHERE TP.IDGRUPOEMPRESARIAL = ?
                              AND CURRENT_DATE BETWEEN DATE(COALESCE(ITP.DATAINICIOVIGENCIA, CURRENT_DATE)) AND COALESCE(DATE(ITP.DATAFIMVIGENCIA), CURRENT_DATE)
                              AND COALESCE(P.ATIVO, 1) = 1 ";
            sql += FiltroProdutos(parametros, idsClassesDeProduto, idRegistrante, idsProdutos, idProdutoSuperior, descricao);
            return await SelectAsync<TabelaDePreco>(sql + " ORDER BY P.DESCRICAO, TP.DESCRICAO", parametros.ToArray()) ?? new List<TabelaDePreco>();
        }

        /// <summary>
        /// The product's stock rows (ESTOQUE) by branch and payment term, of the branch (every
        /// branch when null) and the payment term (every term when null), whose due date is not
        /// before the date. With consultaEstoque every row shows its quantity; without it, only
        /// the rows of the products in idsProdutosEx do (none when that list is null).
        /// </summary>
        public async Task<List<Estoque>> findEstoqueProdutoAsync(long idProduto, DateTime data, long? idCondicaoPagamento, long? idFilial, bool consultaEstoque, List<long?> idsProdutosEx)
        {
            var parametros = new List<object>();
            string exibirEstoque;
            if (consultaEstoque)
            {
                exibirEstoque = "1";
            }
            else if (idsProdutosEx != null && idsProdutosEx.Any(i => i != null))
            {
                var ids = idsProdutosEx.Where(i => i != null).ToList();
                exibirEstoque = "CASE WHEN E.IDPRODUTO IN (" + string.Join(", ", ids.Select(i => "?")) + ") THEN 1 ELSE 0 END";
                parametros.AddRange(ids.Cast<object>());
            }
            else
            {
                exibirEstoque = "0";
            }
            string sql = $@"SELECT E.IDESTOQUE AS IDESTOQUE, F.DESCRICAO AS FILIAL, COALESCE(E.QUANTIDADE, 0) AS QUANTIDADE,
                                   {exibirEstoque} AS EXIBIRESTOQUE, E.IDFILIAL AS IDFILIAL, P.DESCRICAO AS DESCRICAO, E.IDPRODUTO AS IDPRODUTO,
                                   E.DATAHORAATUALIZACAO AS DATAHORAATUALIZACAO, E.DATAHORAATUALIZACAO AS DATA,
                                   E.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO, CDP.DESCRICAO AS CONDICAODEPAGAMENTODESCRICAO,
                                   CDP.PERCENTUALCORRECAO AS PERCENTUALJUROS, E.DATAVENCIMENTO AS DATAVENCIMENTO
                              FROM ESTOQUE E
                             INNER JOIN PRODUTO P ON P.IDPRODUTO = E.IDPRODUTO
                              LEFT JOIN FILIAL F ON F.IDFILIAL = E.IDFILIAL
                              LEFT JOIN CONDICAODEPAGAMENTO CDP ON CDP.IDCONDICAODEPAGAMENTO = E.IDCONDICAODEPAGAMENTO
                             WHERE E.IDPRODUTO = ?
                               AND (E.DATAVENCIMENTO IS NULL OR DATE(E.DATAVENCIMENTO) >= DATE(?)) ";
            parametros.Add(idProduto);
            parametros.Add(data.ToString("yyyy-MM-dd"));
            if (idFilial != null)
            {
                sql += " AND E.IDFILIAL = ? ";
                parametros.Add(idFilial.Value);
            }
            if (idCondicaoPagamento != null)
            {
                sql += " AND E.IDCONDICAODEPAGAMENTO = ? ";
                parametros.Add(idCondicaoPagamento.Value);
            }
            return await SelectAsync<Estoque>(sql + " ORDER BY F.DESCRICAO, CDP.DESCRICAO", parametros.ToArray()) ?? new List<Estoque>();
        }
            /// <summary>
        /// The order's due dates for its printed report: term in days, due date and amount, by due
        /// date. Where only the term or only the date is stored, the other comes from the order's
        /// registration date (date = registration + term days).
        /// </summary>
        public List<PedidoVencimento> GetVencimentosPedido_Report(int idPedido)
        {
            return Select<PedidoVencimento>(@"SELECT PV.IDPEDIDOVENCIMENTO AS IDPEDIDOVENCIMENTO,
                                                     PV.IDPEDIDO AS IDPEDIDO,
                                                     PV.VALOR AS VALOR,
                                                     PV.VALORTOTAL AS VALORTOTAL,
                                                     DATE(COALESCE(PV.DATA, DATE(P.DATACADASTRO, '+' || CAST(PV.PRAZO AS INTEGER) || ' DAY'))) AS DATAVENCIMENTO,
                                                     COALESCE(PV.PRAZO, CAST(JULIANDAY(DATE(PV.DATA)) - JULIANDAY(DATE(P.DATACADASTRO)) AS INTEGER)) AS PRAZO,
                                                     PV.IDPRAZOCONDICAODEPAGAMENTO AS IDPRAZOCONDICAODEPAGAMENTO
                                                FROM PEDIDOVENCIMENTO PV
                                               INNER JOIN PEDIDO P ON P.IDPEDIDO = PV.IDPEDIDO
                                               WHERE PV.IDPEDIDO = ?
                                               ORDER BY DATAVENCIMENTO, PRAZO", new object[] { (long)idPedido }) ?? new List<PedidoVencimento>();
        }
            /// <summary>
        /// The general sales conditions (SEGMENTOCONDICAOGERALVENDA) of the product classes the
        /// order's items hang from: each item's classes and their superiors up to niveis levels,
        /// each text once, one to a line; empty when no class has one.
        /// </summary>
        public string ConsideracoesGeraisClasseProdutoPaiDosItens(long idPedido, int niveis)
        {
            RepositoryCommand comando = PrepareCommand(@"WITH RECURSIVE CLASSES(IDCLASSEDEPRODUTO, NIVEL) AS (
                                                          SELECT DISTINCT PC.IDCLASSEDEPRODUTO, 1
                                                            FROM ITEMPEDIDO IP
                                                           INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = IP.IDPRODUTO
                                                           WHERE IP.IDPEDIDO = ?
                                                          UNION
                                                          SELECT C.IDCLASSEDEPRODUTOSUPERIOR, CL.NIVEL + 1
                                                            FROM CLASSES CL
                                                           INNER JOIN CLASSEDEPRODUTO C ON C.IDCLASSEDEPRODUTO = CL.IDCLASSEDEPRODUTO
                                                           WHERE C.IDCLASSEDEPRODUTOSUPERIOR IS NOT NULL AND CL.NIVEL < ?)
                                                      SELECT DISTINCT S.CONDICOESGERAISPEDIDODEVENDA
                                                        FROM SEGMENTOCONDICAOGERALVENDA S
                                                       WHERE S.IDCLASSEDEPRODUTO IN (SELECT IDCLASSEDEPRODUTO FROM CLASSES)
                                                         AND COALESCE(S.CONDICOESGERAISPEDIDODEVENDA, '') <> ''", true);
            comando.AddParameter(idPedido);
            comando.AddParameter(Math.Max(niveis, 1));
            var condicoes = new List<string>();
            using (var leitor = ExecuteReader(comando))
            {
                while (leitor.Read())
                    condicoes.Add(leitor.GetString(0));
            }
            return string.Join("\n", condicoes);
        }
    

        /// <summary>
        /// One row per item of the order for its printed sales order: the order's header (client,
        /// due dates, delivery and billing sites, issuing branch, seller, payment condition) repeated
        /// on each item row. With exibirSocio the client is the partner's member the order names,
        /// when it names one. The report model only picks the caller's layout; the rows are the
        /// same for every model.
        /// </summary>
        public List<PedidoDeVenda> GetDados_PedidoDeVenda(long IDPedido, string Modelo = "PADRÃO", bool exibirSocio = false)
        {
            return Select<PedidoDeVenda>(@"SELECT P.IDPEDIDO AS IDPEDIDO, P.CODIGO AS CODIGO,
                                                  CASE WHEN ? = 1 AND PS.IDPARCEIRO IS NOT NULL THEN PS.NUMEROMATRICULA ELSE PAR.NUMEROMATRICULA END AS NUMEROMATRICULA_CLIENTE,
                                                  CASE WHEN ? = 1 AND PS.IDPARCEIRO IS NOT NULL THEN PS.NOME ELSE PAR.NOME END AS CLIENTE,
                                                  (SELECT STRFTIME('%d/%m/%Y', MIN(DATE(COALESCE(PV.DATA, DATE(P.DATACADASTRO, '+' || CAST(PV.PRAZO AS INTEGER) || ' DAY')))))
                                                     FROM PEDIDOVENCIMENTO PV WHERE PV.IDPEDIDO = P.IDPEDIDO) AS DATA_VENCIMENTO,
                                                  (SELECT GROUP_CONCAT(STRFTIME('%d/%m/%Y', DATE(COALESCE(PV.DATA, DATE(P.DATACADASTRO, '+' || CAST(PV.PRAZO AS INTEGER) || ' DAY')))), ', ')
                                                     FROM PEDIDOVENCIMENTO PV WHERE PV.IDPEDIDO = P.IDPEDIDO) AS VENCIMENTOS,
                                                  LE.CODIGO AS NUMERO_LOCAL, LE.DESCRICAO AS DESCRICAO_LOCAL, LE.ENDERECO AS ENDERECO_ENTREGA,
                                                  CE.DESCRICAO AS MUNICIPIO_ENTREGA, UFE.SIGLA AS UF_ENTREGA,
                                                  LF.DESCRICAO AS DESCRICAO_LOCALFATURAMENTO, LF.ENDERECO AS ENDERECO_FATURAMENTO,
                                                  CF.DESCRICAO AS MUNICIPIO_FATURAMENTO, UFF.SIGLA AS UF_FATURAMENTO, LF.CODIGO AS NUMERO_LOCALFATURAMENTO,
                                                  STRFTIME('%d/%m/%Y', P.DATACADASTRO) AS DATA_EMISSAO,
                                                  LFI.DESCRICAO AS LOJA_EMITENTE, LFI.CODIGO AS COD_LOJA_EMITENTE,
                                                  U.LOGIN AS COD_VENDEDOR, U.NOME AS VENDEDOR,
                                                  PR.IDPRODUTO AS COD_PRODUTO, PR.CODIGO AS CODIGO_PRODUTO, PR.DESCRICAO AS PRODUTO, PR.IDPRODUTO AS IDPRODUTO,
                                                  COALESCE(EMB.DESCRICAO, PR.EMBALAGEM) AS EMBALAGEM,
                                                  IP.QUANTIDADE AS QUANTIDADE,
                                                  IP.TOTAL AS TOTALCOMERCIAL,
                                                  COALESCE(IP.PERCENTUALTROCA, 0) AS PERCENTUALTROCA,
                                                  IP.VALORLIQUIDOUNITARIO AS PRECO_UNITARIO,
                                                  IP.VALORLIQUIDOUNITARIO * IP.QUANTIDADE AS PRECO_TOTAL,
                                                  CP.CODIGO AS COD_CONDICAODEPAGAMENTO, CP.DESCRICAO AS CONDICAODEPAGAMENTO,
                                                  P.COMMODITECULTURA AS CULTURA,
                                                  (SELECT SUM(I.VALORLIQUIDOUNITARIO * I.QUANTIDADE) FROM ITEMPEDIDO I WHERE I.IDPEDIDO = P.IDPEDIDO) AS VALOR_TOTAL,
                                                  P.OBSERVACAO AS OBSERVACAO,
                                                  COALESCE(P.COMMODITEVALORVENDA, 0) AS VALORUNDCOMERCIAL,
                                                  IP.DATAPREVISAOENTREGA AS DATAPREVISAOENTREGA,
                                                  TDV.DESCRICAO AS TIPODEVENDADESCRICAO, TDO.DESCRICAO AS TIPODEORDEMDESCRICAO,
                                                  (SELECT MIN(PC.IDCLASSEDEPRODUTO) FROM PRODUTOCLASSE PC WHERE PC.IDPRODUTO = PR.IDPRODUTO) AS IDCLASSEDEPRODUTO
                                             FROM PEDIDO P
                                            INNER JOIN ITEMPEDIDO IP ON IP.IDPEDIDO = P.IDPEDIDO
                                             LEFT JOIN PRODUTO PR ON PR.IDPRODUTO = IP.IDPRODUTO
                                             LEFT JOIN EMBALAGEM EMB ON EMB.IDEMBALAGEM = IP.IDEMBALAGEM
                                             LEFT JOIN TIPODEVENDA TDV ON TDV.IDTIPODEVENDA = IP.IDTIPODEVENDA
                                             LEFT JOIN TIPODEORDEM TDO ON TDO.IDTIPODEORDEM = IP.IDTIPODEORDEM
                                             LEFT JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = P.IDPARCEIRO
                                             LEFT JOIN SOCIO S ON S.IDSOCIO = P.IDSOCIO
                                             LEFT JOIN PARCEIRO PS ON PS.IDPARCEIRO = S.IDPARCEIROSOCIO
                                             LEFT JOIN LOCAL LE ON LE.IDLOCAL = P.IDLOCALENTREGA
                                             LEFT JOIN CIDADE CE ON CE.IDCIDADE = LE.IDCIDADE
                                             LEFT JOIN UNIDADEFEDERATIVA UFE ON UFE.IDUNIDADEFEDERATIVA = CE.IDUNIDADEFEDERATIVA
                                             LEFT JOIN LOCAL LF ON LF.IDLOCAL = P.IDLOCALFATURAMENTO
                                             LEFT JOIN CIDADE CF ON CF.IDCIDADE = LF.IDCIDADE
                                             LEFT JOIN UNIDADEFEDERATIVA UFF ON UFF.IDUNIDADEFEDERATIVA = CF.IDUNIDADEFEDERATIVA
                                             LEFT JOIN FILIAL F ON F.IDFILIAL = P.IDFILIAL
                                             LEFT JOIN LOCAL LFI ON LFI.IDLOCAL = F.IDLOCAL
                                             LEFT JOIN ATENDIMENTO A ON A.IDATENDIMENTO = P.IDATENDIMENTO
                                             LEFT JOIN USUARIO U ON U.IDUSUARIO = COALESCE(A.IDUSUARIO, ?)
                                             LEFT JOIN CONDICAODEPAGAMENTO CP ON CP.IDCONDICAODEPAGAMENTO = P.IDCONDICAODEPAGAMENTO
                                            WHERE P.IDPEDIDO = ?
                                            ORDER BY IP.IDITEMPEDIDO",
                                         new object[] { exibirSocio ? 1 : 0, exibirSocio ? 1 : 0, MobileContext.Instance.getIdUsuario(), IDPedido }) ?? new List<PedidoDeVenda>();
        }
    
        /// <summary>
        /// The barter campaign of the order's items (its description and the campaign's
        /// commercial unit) for the printed barter sales order; null when no item of the order
        /// names a campaign.
        /// </summary>
        public PedidoDeVenda GetDadosTroca(long IDPedido)
        {
            return Select<PedidoDeVenda>(@"SELECT CT.DESCRICAO AS DESCRICAO_CAMPANHA_TROCA,
                                                  COALESCE(UMC.SIGLA, '') AS UNIDADE_MEDIDA_TROCA
                                             FROM ITEMPEDIDO IP
                                            INNER JOIN CAMPANHATROCA CT ON CT.IDCAMPANHATROCA = IP.IDCAMPANHATROCA
                                             LEFT JOIN UNIDADEDEMEDIDA UMC ON UMC.IDUNIDADEDEMEDIDA = CT.IDUNIDADEMEDIDACOMERCIAL
                                            WHERE IP.IDPEDIDO = ?
                                            ORDER BY IP.IDITEMPEDIDO
                                            LIMIT 1", new object[] { IDPedido })?.FirstOrDefault();
        }
    }
}
