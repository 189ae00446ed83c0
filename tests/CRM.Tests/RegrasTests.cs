using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.contexto;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.SQLite;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.exception;
using CRM.Regras.regras;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The rules of CRM.Regras that the order, partner and visit screens rest on, over the DAOs of
    /// CRM.DAO and a SQLite file (CRM.DAO.SQLite), joined as the app joins them. Contexto is process-wide, so
    /// these tests run one at a time with the DAO tests.
    /// </summary>
    [Collection("CRM.DAO.Contexto")]
    public class RegrasTests : IDisposable
    {
        private readonly string banco;

        public RegrasTests()
        {
            banco = Path.Combine(Path.GetTempPath(), "crm-regras-" + Guid.NewGuid().ToString("N") + ".db");
            Contexto.AssignNewInstance(TipoContexto.Smart, new TestContextoUtil(), banco, new CultureInfo("pt-BR"));
            // The query cache is process-wide and keyed by SQL and parameters only; what it holds
            // was read from the previous test's database, so each new database starts without it.
            new CacheDAO().EmptyAll();
        }

        public void Dispose()
        {
            File.Delete(banco);
        }

        /// <summary>
        /// The entity's table with every column its DAO reads and writes.
        /// </summary>
        private static void CriarTabela<T>()
        {
            var colunas = typeof(T).GetProperties()
                .Where(p => p.GetCustomAttribute<ColumnAttribute>() != null && p.GetCustomAttribute<NotMappedAttribute>() == null)
                .Select(p => p.GetCustomAttribute<ColumnAttribute>().Name.ToUpper()).Distinct();
            Executar($"CREATE TABLE {typeof(T).GetCustomAttribute<TableAttribute>().Name} ({string.Join(", ", colunas)})");
        }

        private static int Executar(string sql, Dictionary<string, object> parametros = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = sql;
                foreach (var parametro in parametros ?? new Dictionary<string, object>())
                    oSQL.ParamByName[parametro.Key] = parametro.Value;
                return oSQL.ExecSQL();
            }
        }

        private static void InserirAtendimento(long id, long idUsuario, DateTime inicio, DateTime? fim)
        {
            Executar("INSERT INTO ATENDIMENTO (IDATENDIMENTO, IDUSUARIO, DATAINICIO, DATAFIM) VALUES (@ID, @IDUSUARIO, @INICIO, @FIM)",
                new Dictionary<string, object>
                {
                    ["ID"] = id, ["IDUSUARIO"] = idUsuario, ["INICIO"] = inicio.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["FIM"] = fim?.ToString("yyyy-MM-dd")
                });
        }

        [Fact]
        public void Atendimento_VisitaEmAbertoDoUsuario_IgnoraAsFinalizadasAsDeOntemEAsDeOutroUsuario()
        {
            CriarTabela<Atendimento>();
            var hoje = DateTime.Today;
            InserirAtendimento(1, 5, hoje.AddDays(-1), hoje.AddDays(-1));
            InserirAtendimento(2, 5, hoje.AddHours(8), null);
            InserirAtendimento(3, 5, hoje.AddHours(9), hoje);
            InserirAtendimento(4, 6, hoje.AddHours(10), null);
            InserirAtendimento(5, 7, hoje.AddHours(7), hoje);

            var bo = new AtendimentoBO();
            var doUsuario5 = bo.VerificaQuantidadeAtendimentoUsuario(5);
            Assert.True(doUsuario5.Item1);
            Assert.Equal(2, doUsuario5.Item2.IDAtendimento);

            var doUsuario7 = bo.VerificaQuantidadeAtendimentoUsuario(7);
            Assert.False(doUsuario7.Item1);
            Assert.Null(doUsuario7.Item2);
        }

        [Fact]
        public void Atendimento_SoFinalizaVisitaExistenteComServicoRegistrado()
        {
            CriarTabela<Atendimento>();
            CriarTabela<Servicoatendimento>();
            InserirAtendimento(1, 5, DateTime.Today, null);
            InserirAtendimento(2, 5, DateTime.Today, null);
            Executar("INSERT INTO SERVICOATENDIMENTO (IDSERVICOATENDIMENTO, IDATENDIMENTO, IDSERVICO) VALUES (1, 1, 3)");

            var bo = new AtendimentoBO();
            Assert.True(bo.LiberaParaFinalizar(1));
            Assert.False(bo.LiberaParaFinalizar(2));
            Assert.False(bo.LiberaParaFinalizar(99));
        }

        [Fact]
        public async Task BuscaParcela_PorCondicaoDePagamento_VenceNosPrazosDaCondicaoEDivideOTotal()
        {
            CriarTabela<PVCondicaoPagamentoParcela>();
            foreach (var (id, dias) in new[] { (1L, 90), (2L, 30), (3L, 60) })
                Executar("INSERT INTO PVCONDICAOPAGAMENTOPARCELA (IDPVCONDICAOPAGAMENTOPARCELA, IDPVCONDICAOPAGAMENTO, DIASVENCIMENTO, DATAVENCIMENTO, ENTRADA) VALUES (@ID, 10, @DIAS, '2027-03-01 00:00:00', 0)",
                    new Dictionary<string, object> { ["ID"] = id, ["DIAS"] = dias });
            Executar("INSERT INTO PVCONDICAOPAGAMENTOPARCELA (IDPVCONDICAOPAGAMENTOPARCELA, IDPVCONDICAOPAGAMENTO, DIASVENCIMENTO, DATAVENCIMENTO, ENTRADA) VALUES (4, 11, 15, '2027-03-01 00:00:00', 0)");

            var dataBase = new DateTime(2027, 1, 10);
            var parcelas = await new BuscaParcelaBO().BuscaParcelasAsync(new ContainerBuscaParcelaParam
            {
                TipoBusca = ContainerBuscaParcelaTipoBusca.BuscaPorCondicaoDePagamento,
                IDPVCondicaoPagamento = 10,
                DataBase = dataBase,
                ValorTotal = 100m,
                PVCondicaoPagamentoEntidade = new PVCondicaoPagamento { IDPVCondicaoPagamento = 10 }
            });

            Assert.Equal(new[] { 1, 2, 3 }, parcelas.Select(p => p.Numero));
            Assert.Equal(new[] { dataBase.AddDays(30), dataBase.AddDays(60), dataBase.AddDays(90) }, parcelas.Select(p => p.Vencimento));
            Assert.Equal(new[] { 33.33m, 33.33m, 33.34m }, parcelas.Select(p => p.Valor));
            Assert.Equal(100m, parcelas.Sum(p => p.Valor));

            await Assert.ThrowsAsync<RegraNegocioException>(() => new BuscaParcelaBO().BuscaParcelasAsync(new ContainerBuscaParcelaParam
            {
                TipoBusca = ContainerBuscaParcelaTipoBusca.BuscaPorCondicaoDePagamento,
                IDPVCondicaoPagamento = 12,
                DataBase = dataBase,
                ValorTotal = 100m
            }));
        }

        [Fact]
        public void BuscaParcela_Recalculo_MantemAsParcelasFixasEDistribuiORestoNaProporcao()
        {
            var parcelas = new List<PVPedidoParcela>
            {
                new PVPedidoParcela { Numero = 1, Valor = 40m, RecalculaParcela = false },
                new PVPedidoParcela { Numero = 2, Valor = 10m, RecalculaParcela = true },
                new PVPedidoParcela { Numero = 3, Valor = 20m, RecalculaParcela = true },
            };
            new BuscaParcelaBO().RecalculaValorParcelas(140m, parcelas, true);
            Assert.Equal(new[] { 40m, 33.33m, 66.67m }, parcelas.Select(p => p.Valor));

            // Without the flag every instalment takes its share, even the one not marked.
            new BuscaParcelaBO().RecalculaValorParcelas(280m, parcelas, false);
            Assert.Equal(280m, parcelas.Sum(p => p.Valor));
            Assert.Equal(80m, parcelas[0].Valor);
        }

        [Fact]
        public void CalculadoraQuantidade_ArredondaParaAFracaoDoProdutoERecusaAreaZero()
        {
            var calculadora = new CalculadoraQuantidadeBO();
            Assert.Equal(125m, calculadora.GetQuantidade(10m, 2.5m, 5m));
            Assert.Equal(140m, calculadora.GetQuantidade(10m, 2.5m, 5m, 20m));
            Assert.Equal(2.5m, calculadora.GetDosagem(125m, 10m, 5m));
            Assert.Equal(5m, calculadora.GetNumeroAplicacao(125m, 10m, 2.5m));
            Assert.Throws<RegraNegocioException>(() => calculadora.GetDosagem(125m, 0m, 5m));
        }

        [Fact]
        public void PVPedidoItem_QuantidadeMultiplaDaFracaoEDescontoComercial()
        {
            var bo = new PVPedidoItemBO();
            var produto = new Produto { QuantidadeFracao = 0.5m };
            bo.ValidarItemQuantidade(produto, 3.5m);
            Assert.Throws<RegraNegocioException>(() => bo.ValidarItemQuantidade(produto, 3.2m));

            Assert.Equal(20m, bo.GetDescontoComercialPercentual(80m, 100m));
            Assert.Equal(0m, bo.GetDescontoComercialPercentual(120m, 100m));
            Assert.Null(bo.GetDescontoComercialPercentual(80m, 0m));
        }

        [Fact]
        public void ParceiroAvalista_SalvosComOParceiroSaoListadosSoComAvalistaAtivo()
        {
            CriarTabela<ParceiroAvalista>();
            Executar("CREATE TABLE AVALISTA (IDAVALISTA INTEGER PRIMARY KEY, SITUACAO INTEGER)");
            Executar("INSERT INTO AVALISTA (IDAVALISTA, SITUACAO) VALUES (1, 1), (2, 0)");

            new ParceiroAvalistaBO().SaveChangesRange(new List<ParceiroAvalista>
            {
                new ParceiroAvalista { IDParceiroAvalista = 11, IDAvalista = 1, Nome = "Ativo" },
                new ParceiroAvalista { IDParceiroAvalista = 12, IDAvalista = 2, Nome = "Inativo" },
            }, 500);

            var doParceiro = new ParceiroAvalistaBO().GetListByParceiro(500);
            Assert.Equal(new long[] { 11 }, doParceiro.Select(p => p.IDParceiroAvalista));
            Assert.Equal(500, doParceiro[0].IDParceiro);
            Assert.Equal(2, new ParceiroAvalistaBO().GetListByParceiro(500, apenasAtivos: false).Count);
        }

        [Fact]
        public void Configuracoes_ValorAlteradoNaTabela_ELidoDeNovoENaoDoCache()
        {
            CriarTabela<Configuracao>();
            Executar("INSERT INTO CONFIGURACOES (IDCONFIGURACAO, CHAVE, IDUSUARIO, VALOR) VALUES (1, 'PEDIDOVENDA_QUANTIDADE_MINIMA_OBSERVACAO', 0, '10')");
            var bo = new ConfiguracoesBO();
            Assert.Equal(10, bo.GetValorInteiroConfiguracao("PEDIDOVENDA_QUANTIDADE_MINIMA_OBSERVACAO"));

            Executar("UPDATE CONFIGURACOES SET VALOR = '25' WHERE IDCONFIGURACAO = 1");
            Assert.Equal(25, bo.GetValorInteiroConfiguracao("PEDIDOVENDA_QUANTIDADE_MINIMA_OBSERVACAO"));
        }

        [Fact]
        public void Configuracoes_ValorInteiro_VoltaAoPadraoSemValorNumerico()
        {
            CriarTabela<Configuracao>();
            Executar("INSERT INTO CONFIGURACOES (IDCONFIGURACAO, CHAVE, IDUSUARIO, VALOR) VALUES (1, 'PESSOA_POLITICAMENTE_EXPOSTA', 0, ' 2 '), (2, 'SOCIO_DATA_SAIDA', 0, 'sim')");

            var bo = new ConfiguracoesBO();
            Assert.Equal(2, bo.GetValorInteiroConfiguracao("PESSOA_POLITICAMENTE_EXPOSTA", 0));
            Assert.Equal(3, bo.GetValorInteiroConfiguracao("SOCIO_DATA_SAIDA", 3));
            Assert.Equal(3, bo.GetValorInteiroConfiguracao("NAO_CONFIGURADA", 3));
        }

        [Fact]
        public void ServicoDoAtendimento_EmailVaiParaACaixaDeSaidaDoResponsavel()
        {
            // The user's e-mail is read by UsuarioDAO.GetPorID from USUARIO.EMAIL.
            Executar("CREATE TABLE USUARIO (IDUSUARIO INTEGER PRIMARY KEY, SENHA TEXT, NOME TEXT, LOGIN TEXT, EMAIL TEXT, ROOT INTEGER, VENDEPRODUTOSEMPRECO INTEGER)");
            CriarTabela<Email>();
            Executar(@"CREATE TABLE DRALATRA (IDDRALATRA INTEGER PRIMARY KEY, SEQUENCIA INTEGER, INICIOATUAL INTEGER,
                        FINALATUAL INTEGER, INICIOPROX INTEGER, FINALPROX INTEGER, ULTIMASEQUENCIA INTEGER)");
            Executar("INSERT INTO DRALATRA (IDDRALATRA, INICIOPROX, FINALPROX) VALUES (1, -1001, -2000)");
            Executar("INSERT INTO USUARIO (IDUSUARIO, NOME, EMAIL) VALUES (5, 'Ana', 'ana@exemplo.com'), (6, 'Rui', NULL)");

            var bo = new ServiceGerarEmailBO(null, new DralaTraController());
            bo.GerarEmailServicoAtendimento(70, 5, "Fazenda Boa Vista", "Amostragem de solo", new DateTime(2027, 2, 3), "08:30", "Levar trado");
            bo.GerarEmailServicoAtendimento(71, 6, "Fazenda Boa Vista", "Amostragem de solo", new DateTime(2027, 2, 3), "08:30", null);

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = "SELECT IDEMAIL, EMAILDESTINATARIO, ENVIADO FROM EMAIL";
                var emails = oSQL.Open<Email>();
                Assert.Single(emails);
                Assert.Equal("ana@exemplo.com", emails[0].EmailDestinatario);
                Assert.False(emails[0].Enviado);
                Assert.Equal(-1001, emails[0].IDEmail);
            }

            var agenda = bo.GerarEmailNovaAgenda(9, "Visita técnica", "Fazenda Boa Vista", "Sede", null, "03/02/2027 08:00", "03/02/2027 10:00", "ana@exemplo.com");
            Assert.Equal("Nova agenda: Visita técnica", agenda.Assunto);
            Assert.Contains("Parceiro: Fazenda Boa Vista", agenda.Mensagem);
            Assert.DoesNotContain("Endereço", agenda.Mensagem);
        }

        [Fact]
        public async Task ParceiroClassificacao_FiltroPorItemEVigenciaTrazClassificacaoEItem()
        {
            CriarTabela<ParceiroClassificacaoParceiro>();
            CriarTabela<ParceiroClassificacao>();
            CriarTabela<ClassificacaoParceiro>();
            CriarTabela<ItemClassificacaoParceiro>();
            Executar("CREATE TABLE PARCEIRO (IDPARCEIRO INTEGER PRIMARY KEY)");
            Executar("INSERT INTO PARCEIRO (IDPARCEIRO) VALUES (500)");
            Executar("INSERT INTO PARCEIROCLASSIFICACAOPARCEIRO (IDPARCEIROCLASSIFICACAOPARCEIRO, IDPARCEIRO, ATIVO) VALUES (1, 500, 1)");
            Executar("INSERT INTO ITEMCLASSIFICACAOPARCEIRO (IDITEMCLASSIFICACAOPARCEIRO, DESCRICAO) VALUES (7, 'Porte'), (8, 'Potencial')");
            Executar("INSERT INTO CLASSIFICACAOPARCEIRO (IDCLASSIFICACAOPARCEIRO, DESCRICAO, IDITEMCLASSIFICACAOPARCEIRO) VALUES (70, 'Grande', 7), (80, 'Alto', 8)");
            Executar(@"INSERT INTO PARCEIROCLASSIFICACAO (IDPARCEIROCLASSIFICACAO, IDPARCEIROCLASSIFICACAOPARCEIRO, IDCLASSIFICACAOPARCEIRO, DATAINICIOVIGENCIA, DATAFIMVIGENCIA, PRINCIPAL) VALUES
                        (1, 1, 70, '2026-01-01 00:00:00', '2026-12-31 00:00:00', 1),
                        (2, 1, 70, '2025-01-01 00:00:00', '2025-12-31 00:00:00', 0),
                        (3, 1, 80, '2026-02-01 00:00:00', NULL, 0)");

            var bo = new ParceiroClassificacaoParceiroBO();
            Assert.Null(await bo.GetParceiroClassificacaoAndroidAsync(new ContainerFiltroParceiroClassificacao { IDParceiro = 501 }, true));

            var porItem = await bo.GetParceiroClassificacaoAndroidAsync(new ContainerFiltroParceiroClassificacao
            {
                IDParceiro = 500,
                IDItemClassificacaoParceiro = 7,
                DataInicioVigencia = new DateTime(2026, 1, 1)
            }, true);
            var unica = Assert.Single(porItem.ListParceiroClassificacao);
            Assert.Equal(1, unica.IDParceiroClassificacao);
            Assert.Equal("Grande", unica.ClassificacaoParceiroEntidade.Descricao);
            Assert.Equal("Porte", unica.ItemClassificacaoParceiroEntidade.Descricao);

            // An open-ended classification passes any end of the window.
            var ateJunho = await bo.GetParceiroClassificacaoAndroidAsync(new ContainerFiltroParceiroClassificacao
            {
                IDParceiro = 500,
                DataFimVigencia = new DateTime(2026, 6, 30)
            }, true);
            Assert.Equal(new long[] { 2, 3 }, ateJunho.ListParceiroClassificacao.Select(c => c.IDParceiroClassificacao).OrderBy(i => i));
        }

        [Fact]
        public void PVPedido_ObservacaoObrigatoriaComTamanhoMinimoQuandoConfigurada()
        {
            CriarTabela<Configuracao>();
            Executar("INSERT INTO CONFIGURACOES (IDCONFIGURACAO, CHAVE, IDUSUARIO, VALOR) VALUES (1, 'PEDIDOVENDA_HABILITAR_OBRIGATORIEDADE_OBSERVACAO', 0, '1'), (2, 'PEDIDOVENDA_QUANTIDADE_MINIMA_OBSERVACAO', 0, '10')");

            var bo = new PVPedidoBO();
            // The note is measured without its surrounding blanks.
            Assert.Throws<RegraNegocioException>(() => bo.VerificaObrigatoriedadeObservacaoLocalSincrono(new PVPedido { Observacao = "  curta      " }));
            Assert.Throws<RegraNegocioException>(() => bo.VerificaObrigatoriedadeObservacaoLocalSincrono(new PVPedido()));
            bo.VerificaObrigatoriedadeObservacaoLocalSincrono(new PVPedido { Observacao = "Entregar na sede" });
        }

        [Fact]
        public async Task PedidoVendaCota_CotaDoItem_SoQuandoACotaNomeiaAFilialEATabelaEOProdutoEstaVigente()
        {
            CriarTabela<PedidoVendaCota>();
            CriarTabela<PedidoVendaCotaFilial>();
            CriarTabela<PedidoVendaCotaTabelaDePreco>();
            CriarTabela<PedidoVendaCotaProduto>();
            Executar("INSERT INTO PEDIDOVENDACOTA (IDPEDIDOVENDACOTA, DESCRICAO) VALUES (1, 'Cota safra')");
            Executar("INSERT INTO PEDIDOVENDACOTAFILIAL (IDPEDIDOVENDACOTAFILIAL, IDPEDIDOVENDACOTA, IDFILIAL) VALUES (1, 1, 5)");
            Executar("INSERT INTO PEDIDOVENDACOTATABELADEPRECO (IDPEDIDOVENDACOTATABELADEPRECO, IDPEDIDOVENDACOTA, IDTABELADEPRECO) VALUES (1, 1, 9)");
            Executar("INSERT INTO PEDIDOVENDACOTAPRODUTO (IDPEDIDOVENDACOTAPRODUTO, IDPEDIDOVENDACOTA, IDPRODUTO, QUANTIDADE, QUANTIDADERESTANTE, BLOQUEIADESCONTOS) VALUES (7, 1, 100, 50, 30, 1)");
            var bo = new PedidoVendaCotaBO();
            var hoje = new DateTime(2026, 3, 10);

            var cota = await bo.GetCotaItemAsync(100, 9, 5, hoje);

            Assert.NotNull(cota);
            Assert.Equal(30M, cota.QuantidadeRestante);
            Assert.True(cota.BloqueiaDescontos);
            Assert.False(cota.BloqueiaValorUnitario);
            Assert.Null(await bo.GetCotaItemAsync(100, 9, 6, hoje));
            Assert.Null(await bo.GetCotaItemAsync(100, 8, 5, hoje));
            Assert.Null(await bo.GetCotaItemAsync(101, 9, 5, hoje));
        }

        [Fact]
        public void Cotacao_ItemEmEdicao_CalculaTotaisValidaEPermiteExcluirSoOQueAindaEstaLancado()
        {
            var item = new CotacaoItemSelecionado
            {
                TipoItem = CotacaoItem.EnumTipoItem.Item,
                ValorTabela = 200M,
                DescontoValor = 10M,
                Quantidade = 5M,
                CentroDistribuicao = new Filial { IDFilial = 3, Descricao = "CD Norte" },
                LocalFaturamentoEntrega = new Local { IDLocal = 4, Descricao = "Fazenda" }
            };

            Assert.Equal(190M, item.ValorUnitario);
            Assert.Equal(950M, item.TotalValor);
            Assert.Equal(50M, item.DescontoValorTotal);

            Assert.Null(item.GetItemValidado(out var mensagem));
            Assert.Equal("Informe o produto.", mensagem);

            item.Produto = new Produto { IDProduto = 100, Descricao = "Adubo" };
            item.TabelaDePreco = new PVTabelaPrecoItem { IDPVTabelaPreco = 9 };
            item.FatorConversaoParaKG = 1M;
            item.Status = CotacaoBO.STATUS_LANCADA;
            var linha = item.GetItemValidado(out mensagem);
            Assert.NotNull(linha);
            Assert.Equal(950M, linha.ValorTotal);
            Assert.Equal(9, linha.IDTabelaDePreco);

            linha.TipoRegistro = CotacaoItem.EnumTipoRegistro.FUNCIONALIDADE;
            Assert.True(item.PodeExcluir(linha, ref mensagem));
            linha.IDStatusCotacao = 3;
            Assert.False(item.PodeExcluir(linha, ref mensagem));
        }

        [Fact]
        public void ChavePlantio_AreaSomaOsPlantiosDaChaveETalhaoVazioSoCasaComPlantioSemTalhao()
        {
            CriarTabela<Atendimento>();
            CriarTabela<Plantiocolheita>();
            CriarTabela<Vinculoimobiliario>();
            CriarTabela<Propriedade>();
            CriarTabela<Safra>();
            Executar("INSERT INTO ATENDIMENTO (IDATENDIMENTO, IDPARCEIRO, IDUSUARIO) VALUES (1, 7, 5)");
            Executar("INSERT INTO PROPRIEDADE (IDPROPRIEDADE, DESCRICAO) VALUES (3, 'Sede')");
            Executar("INSERT INTO VINCULOIMOBILIARIO (IDVINCULOIMOBILIARIO, IDPROPRIEDADE) VALUES (20, 3)");
            Executar("INSERT INTO SAFRA (IDSAFRA) VALUES (5)");
            foreach (var (id, talhao, area) in new[] { (100L, 8L, 2.5M), (101L, 8L, 4M), (102L, 9L, 10M) })
                Executar("INSERT INTO PLANTIOCOLHEITA (IDPLANTIOCOLHEITA, IDATENDIMENTO, IDVINCULOIMOBILIARIO, IDSAFRA, IDTALHAOFISICO, AREA) VALUES (@ID, 1, 20, 5, @TALHAO, @AREA)",
                    new Dictionary<string, object> { ["ID"] = id, ["TALHAO"] = talhao, ["AREA"] = area });

            var bo = new ContainerChavePlantioBO();
            Assert.Equal(6.5M, bo.GetAreaByChavePlantio(new ContainerChavePlantio { IdParceiro = 7, IdSafra = 5, IdPropriedade = 3, IdTalhaoFisico = 8 }));
            Assert.Null(bo.GetAreaByChavePlantio(new ContainerChavePlantio { IdParceiro = 7, IdSafra = 5, IdPropriedade = 3 }));
            Assert.Equal(3, bo.GetListIdPlantioByChavePlantio(new ContainerChavePlantio { IdParceiro = 7, IdSafra = 5, IdPropriedade = 3 }, true).Count);
        }

        [Fact]
        public void SituacaoPVPedido_PedidoEmDigitacaoFicaAbertoComAFilialEOsItensAcompanham()
        {
            var item = new PVPedidoItem { Situacao = PVPedidoSituacao.Novo };
            var pedido = new PVPedido { Situacao = PVPedidoSituacao.Novo, Itens = new List<PVPedidoItem> { item } };
            var bo = new BuscaSituacaoPVPedidoBO();

            bo.AtualizaSituacaoPedido(pedido, BuscaSituacaoPedidoAcaoOrigem.AlterarDadosGerais);
            Assert.Equal(PVPedidoSituacao.Novo, pedido.Situacao);

            pedido.IDFilial = 4;
            bo.AtualizaSituacaoPedido(pedido, BuscaSituacaoPedidoAcaoOrigem.EVENTO_SELECAO_DE_FILIAL);
            Assert.Equal(PVPedidoSituacao.Aberto, pedido.Situacao);
            Assert.Equal(PVPedidoSituacao.Aberto, item.Situacao);

            pedido.Situacao = PVPedidoSituacao.EmCorrecao;
            bo.AtualizaSituacaoPedido(pedido, BuscaSituacaoPedidoAcaoOrigem.AlterarDadosGerais);
            Assert.Equal(PVPedidoSituacao.EmCorrecao, pedido.Situacao);
            Assert.True(pedido.SituacaoEmCorrecao);

            pedido.Situacao = PVPedidoSituacao.Aprovado;
            bo.AtualizaSituacaoPedido(pedido, BuscaSituacaoPedidoAcaoOrigem.AlterarDadosGerais);
            Assert.Equal(PVPedidoSituacao.Aprovado, pedido.Situacao);
        }

        [Fact]
        public void DespesaViagem_LimiteDiarioContaOGuardadoAsOutrasDaViagemEAExcecaoEmVigor()
        {
            CriarTabela<Despesaviagem>();
            CriarTabela<Despesa>();
            CriarTabela<Viagem>();
            CriarTabela<Rateiodespesaviagem>();
            CriarTabela<Usuariodespesa>();
            CriarTabela<ExcecaoDeDespesa>();
            var dia = new DateTime(2027, 2, 10);
            Executar("INSERT INTO DESPESA (IDDESPESA, DESCRICAO) VALUES (2, 'Almoço')");
            Executar("INSERT INTO VIAGEM (IDVIAGEM, IDUSUARIOVIAGEM, REQUISICAO) VALUES (30, 5, 0)");
            Executar("INSERT INTO DESPESAVIAGEM (IDDESPESAVIAGEM, IDDESPESA, IDVIAGEM, DATA, VALOR, QUANTIDADE) VALUES (40, 2, 30, @DATA, 50, 1)",
                new Dictionary<string, object> { ["DATA"] = dia });
            Executar("INSERT INTO USUARIODESPESA (IDUSUARIODESPESA, IDUSUARIO, IDDESPESA, VALOR, VALORMENSAL) VALUES (1, 5, 2, 100, 1000)");

            var bo = new DespesaViagemBO();
            string mensagem = "";
            var outra = new Despesaviagem { iddespesaviagem = 41, iddespesa = 2, Data = dia, Valor = 30 };
            Assert.True(bo.ValidaDespesa(5, new Despesaviagem { iddespesaviagem = -1, iddespesa = 2, Data = dia, Valor = 20 }, new List<Despesaviagem> { outra }, ref mensagem));
            Assert.False(bo.ValidaDespesa(5, new Despesaviagem { iddespesaviagem = -1, iddespesa = 2, Data = dia, Valor = 21 }, new List<Despesaviagem> { outra }, ref mensagem));
            Assert.Contains("limite diário", mensagem);

            Executar("INSERT INTO EXCECAODEDESPESA (IDEXCECAODEDESPESA, IDUSUARIO, IDDESPESA, VALOR, DATAINICIOVIGENCIA, DATAFIMVIGENCIA) VALUES (1, 5, 2, 150, @INICIO, @FIM)",
                new Dictionary<string, object> { ["INICIO"] = dia.AddDays(-1), ["FIM"] = dia.AddDays(1) });
            mensagem = "";
            Assert.True(bo.ValidaDespesa(5, new Despesaviagem { iddespesaviagem = -1, iddespesa = 2, Data = dia, Valor = 21 }, new List<Despesaviagem> { outra }, ref mensagem));
        }

        [Fact]
        public async Task AcompanhamentoDePedido_SituacaoDoItemPeloQueFoiFaturado()
        {
            CriarTabela<PVPedidoItem>();
            CriarTabela<Produto>();
            CriarTabela<UnidadeDeMedida>();
            CriarTabela<PVPedidoItemNotaFiscal>();
            Executar("INSERT INTO PRODUTO (IDPRODUTO, CODIGO, DESCRICAO, IDUNIDADEDEMEDIDA) VALUES (1, 'A1', 'Adubo', 3)");
            Executar("INSERT INTO UNIDADEDEMEDIDA (IDUNIDADEDEMEDIDA, SIGLA) VALUES (3, 'SC')");
            foreach (var id in new[] { 10L, 11L, 12L })
                Executar("INSERT INTO PVPEDIDOITEM (IDPVPEDIDOITEM, IDPVPEDIDO, IDPRODUTO, QUANTIDADE, VALORUNITARIOLIQUIDO, VALORTOTALLIQUIDO) VALUES (@ID, 9, 1, 10, 5, 50)",
                    new Dictionary<string, object> { ["ID"] = id });
            Executar("INSERT INTO PVPEDIDOITEMNOTAFISCAL (IDPVPEDIDOITEMNOTAFISCAL, IDPVPEDIDOITEM, QUANTIDADE, VALORUNITARIO, NUMERONOTAFISCAL, DATAMOVIMENTO) VALUES (1, 11, 4, 5, '77', '2027-01-05 00:00:00')");
            Executar("INSERT INTO PVPEDIDOITEMNOTAFISCAL (IDPVPEDIDOITEMNOTAFISCAL, IDPVPEDIDOITEM, QUANTIDADE, VALORUNITARIO, NUMERONOTAFISCAL, DATAMOVIMENTO) VALUES (2, 12, 10, 5, '78', '2027-01-06 00:00:00')");

            var itens = await new ContainerAcompanhamentoDePedidoBO().GetDadosItensAsync(9);
            Assert.Equal(new[] { "Pendente", "Parcialmente atendido", "Atendido" }, itens.Select(x => x.Situacao).ToArray());
            Assert.Equal("A1 - Adubo", itens[0].CodigoNomeProduto);
            Assert.Equal("SC", itens[0].NomeUnidadeDeMedida);
        }

        [Fact]
        public void FluxoDeAtividade_AtividadeSoSalvaComFluxoEmAndamentoQueATem()
        {
            CriarTabela<FluxoDeAtividadeAcompanhamento>();
            CriarTabela<FluxoDeAtividade>();
            CriarTabela<FluxoDeAtividadeEtapa>();
            CriarTabela<FluxoDeAtividadeEtapaAtividade>();
            Executar("INSERT INTO FLUXODEATIVIDADEACOMPANHAMENTO (IDFLUXODEATIVIDADEACOMPANHAMENTO, IDFLUXODEATIVIDADE, IDPARCEIRO, SITUACAO) VALUES (1, 10, 7, 1)");
            Executar("INSERT INTO FLUXODEATIVIDADEACOMPANHAMENTO (IDFLUXODEATIVIDADEACOMPANHAMENTO, IDFLUXODEATIVIDADE, IDPARCEIRO, SITUACAO) VALUES (2, 10, 7, 2)");
            Executar("INSERT INTO FLUXODEATIVIDADE (IDFLUXODEATIVIDADE, DESCRICAO) VALUES (10, 'Soja')");
            Executar("INSERT INTO FLUXODEATIVIDADEETAPA (IDFLUXODEATIVIDADEETAPA, IDFLUXODEATIVIDADE, DESCRICAO) VALUES (20, 10, 'Campo')");
            Executar("INSERT INTO FLUXODEATIVIDADEETAPAATIVIDADE (IDFLUXODEATIVIDADEETAPAATIVIDADE, IDFLUXODEATIVIDADEETAPA, ATIVIDADE) VALUES (30, 20, @ATIVIDADE)",
                new Dictionary<string, object> { ["ATIVIDADE"] = (int)FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria });

            var bo = new FluxoDeAtividadeAcompanhamentoAtividadeBO();
            Assert.Equal("OK", bo.VerificaSePodeSalvarAtividadeComBaseNoFluxo(new FluxoDeAtividadeAcompanhamentoAtividade { IDFluxoDeAtividadeAcompanhamento = 1, Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria }));
            Assert.NotEqual("OK", bo.VerificaSePodeSalvarAtividadeComBaseNoFluxo(new FluxoDeAtividadeAcompanhamentoAtividade { IDFluxoDeAtividadeAcompanhamento = 1, Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Recomendacao }));
            Assert.NotEqual("OK", bo.VerificaSePodeSalvarAtividadeComBaseNoFluxo(new FluxoDeAtividadeAcompanhamentoAtividade { IDFluxoDeAtividadeAcompanhamento = 2, Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria }));
            Assert.Single(new FluxoDeAtividadeEtapaAtividadeBO().GetListaAtividadesPorFluxoDeAtividade(10, "VISTORIA"));
        }

        [Fact]
        public void KPINotasEmitidas_SomaOValorDoUsuarioEmCadaUmDosTresUltimosMeses()
        {
            CriarTabela<KPINotasEmitidas>();
            var mes = new DateTime(Contexto.Instance.DataHoraAtual.Year, Contexto.Instance.DataHoraAtual.Month, 1);
            var linhas = new[] { (1L, 5L, mes, 100M), (2L, 5L, mes.AddDays(3), 50M), (3L, 5L, mes.AddMonths(-1), -20M),
                                 (4L, 5L, mes.AddMonths(-2).AddDays(1), 30M), (5L, 5L, mes.AddMonths(-3), 999M), (6L, 6L, mes, 999M) };
            foreach (var (id, usuario, data, valor) in linhas)
                Executar("INSERT INTO KPINOTASEMITIDAS (IDKPINOTASEMITIDAS, IDUSUARIO, DATA, VALOR) VALUES (@ID, @USUARIO, @DATA, @VALOR)",
                    new Dictionary<string, object> { ["ID"] = id, ["USUARIO"] = usuario, ["DATA"] = data, ["VALOR"] = valor });

            var valores = new KPINotasEmitidasBO().GetValoresUltimosTresMesesByUsuario(5);
            Assert.Equal(150M, valores.Item1);
            Assert.Equal(-20M, valores.Item2);
            Assert.Equal(30M, valores.Item3);
        }

        [Fact]
        public async Task Combo_RegistrosPeloIdPelaDescricaoEDaEmpresa()
        {
            CriarTabela<ProdutoGrupoRemessa>();
            foreach (var (id, descricao, empresa) in new[] { (1L, "Granel", (long?)3), (2L, "Big bag", (long?)3), (3L, "Granel fino", (long?)4), (4L, "Granel comum", (long?)null) })
                Executar("INSERT INTO PRODUTOGRUPOREMESSA (IDPRODUTOGRUPOREMESSA, DESCRICAO, IDEMPRESA) VALUES (@ID, @DESCRICAO, @EMPRESA)",
                    new Dictionary<string, object> { ["ID"] = id, ["DESCRICAO"] = descricao, ["EMPRESA"] = empresa });

            var bo = new ComboBO();
            Assert.Equal("Big bag", (await bo.AutoCompleteAsync<ProdutoGrupoRemessa>(new FiltroAutoComplete { IDCombo = "2", IDEmpresa = "3", Filtro = "" })).Single().Descricao);
            Assert.Equal(new long[] { 1, 4 }, (await bo.AutoCompleteAsync<ProdutoGrupoRemessa>(new FiltroAutoComplete { IDEmpresa = "3", Filtro = "granel" })).Select(x => x.IDProdutoGrupoRemessa).OrderBy(x => x).ToArray());
        }

        [Fact]
        public void UsuarioContratado_AposATolerancia_ConfereALicencaERecusaSemContatoComACentral()
        {
            Executar("CREATE TABLE DCLOGSTATE (IDDCLOGSTATE INTEGER PRIMARY KEY, DATAHORAFIM TEXT)");
            var bo = new UsuarioContratadoBO();
            var contrato = new UsuarioContratado { DataToleranciaInicial = DateTime.Today.AddDays(5), TempoSemContatoComACentral = 3 };
            Assert.False(bo.ValidaDataToleranciaInicialETempoSemContatoComACentral(contrato, 7));

            contrato.DataToleranciaInicial = DateTime.Today.AddDays(-1);
            Assert.Throws<RegraNegocioException>(() => bo.ValidaDataToleranciaInicialETempoSemContatoComACentral(contrato, 7));

            Executar("INSERT INTO DCLOGSTATE (IDDCLOGSTATE, DATAHORAFIM) VALUES (1, @FIM)",
                new Dictionary<string, object> { ["FIM"] = DateTime.Now.AddDays(-10).ToString("yyyy-MM-dd HH:mm:ss") });
            var erro = Assert.Throws<RegraNegocioException>(() => bo.ValidaDataToleranciaInicialETempoSemContatoComACentral(contrato, 7));
            Assert.Contains("|", erro.Message);

            Executar("INSERT INTO DCLOGSTATE (IDDCLOGSTATE, DATAHORAFIM) VALUES (2, @FIM)",
                new Dictionary<string, object> { ["FIM"] = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss") });
            Assert.True(bo.ValidaDataToleranciaInicialETempoSemContatoComACentral(contrato, 7));
        }
    }
}
