using System;
using System.IO;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using com.pelnedex.crm.arquitetura.repository.cache;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.unidadefederativa;
using com.pelnedex.crm.domain.unidadefederativa;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao;
using CRM_Mobile.Data.com.pelnedex.arquitetura.regras.rebanholeiteiro;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.regras.obra;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.domain.obracroqui;
using com.pelnedex.crm.utils.enuns;
using SQLite;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The older data stack (CRM_Mobile.Data/CRM_Mobile.Domain) on a real database file: the schema from AtualizacaoDB plus
    /// the sync bookkeeping tables the server delivers with the first sync.
    /// </summary>
    [Collection("MobileContext")]
    public class DomainTests : IDisposable
    {
        /// <summary>What the app hands over as Contexto.NextIDSmart.</summary>
        public class NextIdSmart { public long NextID { get; set; } }

        /// <summary>The app's query cache, set by SplashScreen; nothing is cached here.</summary>
        private class SemCache : ICacheBO { public void RemoveCacheBySQL(string sql) { } }

        private readonly string pasta;

        public DomainTests()
        {
            pasta = Path.Combine(Path.GetTempPath(), "crm-domain-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            string arquivo = Path.Combine(pasta, "database.db");
            new SQLiteConnection(arquivo).Close();

            MobileConnection.CloseConnection();
            MobileContext.Instance.databasePath = arquivo;
            ArquiteturaRepository.Instance.NextIdSmart = new NextIdSmart();
            CacheRepository._ICacheBO = new SemCache();
            CRM_Mobile.Domain.Contexto.AssignNewInstance();

            AtualizacaoDB.AtualizaBancoDeDados(null, null);

            var cx = MobileConnection.connection;
            cx.Execute("CREATE TABLE DRALATRA (SEQUENCIA NUMERIC, INICIOATUAL INTEGER, FINALATUAL INTEGER, INICIOPROX INTEGER, FINALPROX INTEGER, ULTIMASEQUENCIA INTEGER, SOLICITARFAIXA INTEGER)");
            cx.Execute("CREATE TABLE DCANALISALOG (IDDCANALISALOG INTEGER PRIMARY KEY, IDTABLE INTEGER, TABLENAME VARCHAR)");
            cx.Execute("CREATE TABLE DCSYNCID (SYNCID INTEGER)");
            cx.Execute("CREATE TABLE DCTABLENAME (IDTABLE INTEGER, TABLENAME VARCHAR, ORDEM NUMERIC, PRIMARYKEY VARCHAR, LIMITEDIASENVIOCAMPOIMAGEM INTEGER)");
            cx.Execute("CREATE TABLE DCDATABASELOG (LOG BLOB, SYNCID NUMERIC, DBID NUMERIC)");
            cx.Execute("CREATE TABLE DCDATACHANGED (SYNCID NUMERIC, ID INTEGER, TABLENAME VARCHAR, COMMAND NUMERIC, XML BLOB)");
            cx.Execute("CREATE TABLE CIDADE (IDCIDADE INTEGER, DESCRICAO VARCHAR, IDUNIDADEFEDERATIVA INTEGER)");
            cx.Execute("CREATE TABLE CONFIGURACOES (IDCONFIGURACAO INTEGER, CHAVE VARCHAR, VALOR VARCHAR, IDUSUARIO INTEGER)");
            cx.Execute("CREATE TABLE PVMOEDA (IDPVMOEDA INTEGER, CODIGO INTEGER, DESCRICAO VARCHAR, SIMBOLO VARCHAR, SIMBOLOAGRUPAMENTO VARCHAR, SIMBOLODECIMAL VARCHAR, ATIVO INTEGER, IDUSUARIOCADASTRO INTEGER, DATAHORACADASTRO DATETIME, POSICAOPREFIXO VARCHAR)");
            cx.Execute("INSERT INTO PVMOEDA (IDPVMOEDA, CODIGO, DESCRICAO, SIMBOLO, ATIVO) VALUES (1, 1, 'Real', 'R$', 1)");
            cx.Execute("INSERT INTO DCSYNCID (SYNCID) VALUES (0)");
            cx.Execute("INSERT INTO DCTABLENAME (IDTABLE, TABLENAME, PRIMARYKEY) VALUES (1, 'UNIDADEFEDERATIVA', 'IDUNIDADEFEDERATIVA')");
        }

        public void Dispose()
        {
            MobileConnection.CloseConnection();
            MobileContext.Instance.databasePath = null;
            try { Directory.Delete(pasta, true); } catch (IOException) { }
        }

        private static void Faixa(long? sequencia, long? inicioAtual, long? finalAtual, long? inicioProx, long? finalProx)
        {
            var cx = MobileConnection.connection;
            cx.Execute("DELETE FROM DRALATRA");
            cx.Execute("INSERT INTO DRALATRA (SEQUENCIA, INICIOATUAL, FINALATUAL, INICIOPROX, FINALPROX) VALUES (?, ?, ?, ?, ?)",
                sequencia, inicioAtual, finalAtual, inicioProx, finalProx);
        }

        [Fact]
        public void SavedStateIsReadBackAndLoggedForTheSync()
        {
            Assert.Empty(AtualizacaoDB.ListPendingMigrations(AtualizacaoDB.ListExecutedMigrations()));
            Faixa(500, 500, 400, null, null);

            var uf = new UnidadeFederativa { sigla = "PR", descricao = "Paraná" };
            Assert.True(UnidadeFederativaRepository.Instance.Salvar(uf));
            Assert.Equal(500, uf.idUnidadeFederativa);

            // The state is only found through a city that points at it.
            Assert.Null(UnidadeFederativaRepository.Instance.findUnidadeFederativa(500m));
            MobileConnection.connection.Execute("INSERT INTO CIDADE (IDCIDADE, DESCRICAO, IDUNIDADEFEDERATIVA) VALUES (1, 'Curitiba', 500)");
            var lida = UnidadeFederativaRepository.Instance.findUnidadeFederativa(500m);
            Assert.Equal("Paraná", lida.descricao);
            Assert.Equal("PR", lida.sigla);

            var cx = MobileConnection.connection;
            Assert.Equal(499, cx.ExecuteScalar<long>("SELECT SEQUENCIA FROM DRALATRA"));
            Assert.Equal(1, cx.ExecuteScalar<int>("SELECT COUNT(*) FROM DCDATACHANGED WHERE TABLENAME = 'UNIDADEFEDERATIVA' AND ID = 500 AND COMMAND = 1"));
            string log = System.Text.Encoding.UTF8.GetString(cx.ExecuteScalar<byte[]>("SELECT LOG FROM DCDATABASELOG"));
            Assert.Contains("INSERT INTO UNIDADEFEDERATIVA", log);
            Assert.Contains("Paraná", log);

            // An update of the same row is logged as command 2.
            uf.descricao = "Parana";
            Assert.True(UnidadeFederativaRepository.Instance.Salvar(uf));
            Assert.Equal("Parana", UnidadeFederativaRepository.Instance.findUnidadeFederativa(500m).descricao);
            Assert.Equal(1, cx.ExecuteScalar<int>("SELECT COUNT(*) FROM DCDATACHANGED WHERE ID = 500 AND COMMAND = 2"));
        }

        [Fact]
        public void ChangesOfTablesTheSyncDoesNotKnowAreNotLogged()
        {
            MobileConnection.connection.Execute("DELETE FROM DCTABLENAME");
            Faixa(500, 500, 400, null, null);

            Assert.True(UnidadeFederativaRepository.Instance.Salvar(new UnidadeFederativa { sigla = "SC" }));

            Assert.Equal(0, MobileConnection.connection.ExecuteScalar<int>("SELECT COUNT(*) FROM DCDATACHANGED"));
        }

        [Fact]
        public void IdsSkipTakenOnesAndMoveToTheNextRangeWhenTheCurrentOneIsUsedUp()
        {
            Faixa(500, 500, 400, 300, 200);
            MobileConnection.connection.Execute("INSERT INTO UNIDADEFEDERATIVA (IDUNIDADEFEDERATIVA, SIGLA) VALUES (500, 'XX')");
            Assert.Equal(499, DralaTra.getInstance().getNextID("UNIDADEFEDERATIVA"));

            // The current range ends at 400: below it the reserved next range takes over.
            Faixa(399, 500, 400, 300, 200);
            Assert.Equal(300, DralaTra.getInstance().getNextID("UNIDADEFEDERATIVA"));
            var seq = DralaTra.getInstance().getSequence();
            Assert.Equal(299m, seq.sequencia);
            Assert.Equal(300, seq.inicioAtual);
            Assert.Equal(200, seq.finalAtual);

            // With no range left no id is given.
            Faixa(399, 500, 400, null, null);
            Assert.Equal(0, DralaTra.getInstance().getNextID("UNIDADEFEDERATIVA"));
        }

        [Fact]
        public void OrderQuantitiesMustBeMultiplesOfTheSalesUnit()
        {
            Assert.True(RegraGeral.isMultiplo(1.5m, 0.5m));
            Assert.False(RegraGeral.isMultiplo(1.6m, 0.5m));
            Assert.True(RegraGeral.isMultiplo(0m, 0.5m));

            Assert.Equal(3m, RegraGeral.getProximoMultiplo(2.2m, 1m));
            Assert.Equal(4.5m, RegraGeral.getProximoMultiplo(3m, 1.5m));
            Assert.Null(RegraGeral.getProximoMultiplo(2m, 0m));

            Assert.Equal(2.34m, RegraGeral.ajustaValor(2.345m, 2));
            Assert.Null(RegraGeral.ajustaValor((decimal?)null, 2));
        }

        // DCPedido.cs: freight and due date shared one value
        [Fact]
        public void OrderFreightAndDueDateEntriesKeepTheirOwnDescription()
        {
            Assert.Equal("Frete", DCPedido.Frete.GetFirst("Descricao").Value);
            Assert.Equal("Vencimento", DCPedido.Vencimento.GetFirst("Descricao").Value);
        }
    
        [Fact]
        public void DataVisibilityFilterFollowsTheMostOpenVisitSetting()
        {
            var cx = MobileConnection.connection;
            MobileContext.Instance.setIdUsuario(7);
            var repo = ConfiguracaoRepository.Instance;

            Assert.Equal("DESATIVADO", repo.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_PARCEIRO", "A.IDUSUARIO", "A.IDPARCEIRO", "A.IDLOCAL"));

            cx.Execute("INSERT INTO CONFIGURACOES VALUES (1, 'VISUALIZACAODADOS_PARCEIRO', 'OUTRO', NULL)");
            Assert.Equal(" -1 = -1", repo.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_PARCEIRO", "A.IDUSUARIO", "A.IDPARCEIRO", "A.IDLOCAL"));

            // For visits the most open of the four settings wins: one "own places, own visits"
            // and one "all partners of the portfolio" give the portfolio filter.
            cx.Execute("INSERT INTO CONFIGURACOES VALUES (2, 'VISUALIZACAODADOS_PEDIDOS', 'REGISTROS_LOCAIS_CARTEIRA_REALIZADOS_USUARIO', NULL)");
            string filtro = repo.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ATENDIMENTO", "A.IDUSUARIO", "A.IDPARCEIRO", "A.IDLOCAL");
            Assert.Contains("A.IDUSUARIO = 7", filtro);
            Assert.Contains("A.IDLOCAL IN", filtro);

            cx.Execute("INSERT INTO CONFIGURACOES VALUES (3, 'VISUALIZACAODADOS_SERVICO', 'TODOS_REGISTROS_PARCEIROS_CARTEIRA', NULL)");
            filtro = repo.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ATENDIMENTO", "A.IDUSUARIO", "A.IDPARCEIRO", "A.IDLOCAL");
            Assert.StartsWith("(A.IDPARCEIRO IN(", filtro);
            Assert.DoesNotContain("@", filtro);

            // The portfolio filter runs: the partner of a place the user attends and its parent
            // partner are seen, another partner is not.
            cx.Execute("ALTER TABLE USUARIO ADD COLUMN DATAINICIOVIGENCIATECNICO DATETIME");
            cx.Execute("ALTER TABLE USUARIO ADD COLUMN DATAFIMVIGENCIATECNICO DATETIME");
            cx.Execute("ALTER TABLE USUARIO ADD COLUMN DATAINICIOVIGENCIAVENDEDOR DATETIME");
            cx.Execute("ALTER TABLE USUARIO ADD COLUMN DATAFIMVIGENCIAVENDEDOR DATETIME");
            cx.Execute("CREATE TABLE PARCEIRO (IDPARCEIRO INTEGER, IDPARCEIROSUPERIOR INTEGER)");
            cx.Execute("CREATE TABLE LOCAL (IDLOCAL INTEGER, IDPARCEIRO INTEGER, IDCIDADE INTEGER, IDFILIAL INTEGER, ATIVO INTEGER, ELIMINADO INTEGER)");
            cx.Execute("CREATE TABLE CIDADEREGIAO (IDCIDADE INTEGER, IDREGIAO INTEGER, ENVIAPARCEIROS INTEGER, DATAINICIOVIGENCIA DATETIME, DATAFIMVIGENCIA DATETIME)");
            cx.Execute("CREATE TABLE REGIAO (IDREGIAO INTEGER, RESTRITO INTEGER)");
            cx.Execute("CREATE TABLE USUARIOREGIAO (IDREGIAO INTEGER, IDUSUARIO INTEGER, DATAINICIOVIGENCIA DATETIME, DATAFIMVIGENCIA DATETIME)");
            cx.Execute("CREATE TABLE REGIAOLOCAL (IDREGIAO INTEGER, IDLOCAL INTEGER, DATAINICIOVIGENCIA DATETIME, DATAFIMVIGENCIA DATETIME)");
            cx.Execute("CREATE TABLE USUARIOFILIAL (IDFILIAL INTEGER, IDUSUARIO INTEGER, ENVIAUSUARIOS INTEGER, DATAINICIOVIGENCIA DATETIME, DATAFIMVIGENCIA DATETIME)");
            cx.Execute("INSERT INTO USUARIO (IDUSUARIO, DATAINICIOVIGENCIATECNICO) VALUES (7, '2020-01-01')");
            cx.Execute("INSERT INTO PARCEIRO VALUES (10, 12), (11, NULL), (12, NULL)");
            cx.Execute("INSERT INTO LOCAL VALUES (100, 10, 1, 1, 1, 0), (101, 11, 1, 1, 1, 0)");
            cx.Execute("INSERT INTO USUARIOLOCAL (IDUSUARIOLOCAL, IDLOCAL, IDUSUARIO, DATAINICIOVIGENCIA) VALUES (1, 100, 7, '2020-01-01')");

            var vistos = cx.QueryScalars<long>("SELECT P.IDPARCEIRO FROM PARCEIRO P WHERE " +
                repo.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ATENDIMENTO", "P.IDUSUARIO", "P.IDPARCEIRO", "P.IDLOCAL") + " ORDER BY 1");
            Assert.Equal(new long[] { 10, 12 }, vistos);
        }
    
        [Fact]
        public void QuotationInstallmentsAreCheckedNumberedAndGetTheConditionsLastTerm()
        {
            var cx = MobileConnection.connection;
            cx.Execute("CREATE TABLE COTACAO (IDCOTACAO INTEGER, DATACADASTRO DATETIME, IDCONDICAODEPAGAMENTO INTEGER)");
            cx.Execute("CREATE TABLE CONDICAODEPAGAMENTO (IDCONDICAODEPAGAMENTO INTEGER, CALCULOCOMERCIALANTECIPACAO INTEGER)");
            cx.Execute("CREATE TABLE PRAZOCONDICAODEPAGAMENTO (IDPRAZOCONDICAODEPAGAMENTO INTEGER, IDCONDICAODEPAGAMENTO INTEGER, PARCELA NUMERIC, DIASDEVENCIMENTO NUMERIC, DATAVENCIMENTO DATETIME)");
            cx.Execute("CREATE TABLE COTACAOVENCIMENTO (IDCOTACAOVENCIMENTO INTEGER, PRAZO NUMERIC, DATA DATETIME, VALOR NUMERIC, VALORFINANCEIRO NUMERIC, VALORTOTAL NUMERIC, IDCOTACAO INTEGER, IDPRAZOCONDICAODEPAGAMENTO INTEGER)");
            var cadastro = DateTime.Today.AddDays(-1);
            cx.Execute("INSERT INTO COTACAO VALUES (1, ?, 5)", cadastro);
            cx.Execute("INSERT INTO CONDICAODEPAGAMENTO VALUES (5, 0)");
            cx.Execute("INSERT INTO PRAZOCONDICAODEPAGAMENTO VALUES (50, 5, 1, 30, NULL), (51, 5, 2, 60, NULL)");
            Faixa(500, 500, 400, null, null);
            var repo = com.pelnedex.crm.arquitetura.repository.cotacao.CotacaoVencimentoRepository.Instance;
            RegraGeral.mensagensValidacao.Clear();

            Assert.False(repo.Salvar(new CotacaoVencimento { Idcotacaovencimento = -1, Idcotacao = 1, Prazo = -1 }));
            Assert.False(repo.Salvar(new CotacaoVencimento { Idcotacaovencimento = -1, Idcotacao = 1, Datavencimento = DateTime.Today.AddDays(-1) }));
            Assert.Equal(2, RegraGeral.mensagensValidacao.Count);

            Assert.True(repo.Salvar(new CotacaoVencimento { Idcotacaovencimento = -1, Idcotacao = 1, Prazo = 30, Datavencimento = DateTime.Today.AddDays(29), Valor = 100, Idprazocondicaodepagamento = 50 }));
            Assert.True(repo.Salvar(new CotacaoVencimento { Idcotacaovencimento = -1, Idcotacao = 1, Datavencimento = DateTime.Today.AddDays(45), Valor = 50 }));

            var parcelas = repo.GetVencimentos(1);
            Assert.Equal(new[] { 1, 2 }, parcelas.Select(p => p.parcela).ToArray());
            Assert.Equal(50, parcelas[0].Idprazocondicaodepagamento);
            Assert.Equal(30m, parcelas[0].PrazoPCP);
            // A linked installment keeps its own term; one without a term gets the last term of
            // the payment condition, counted from the quotation date.
            Assert.Equal(60m, parcelas[1].PrazoPCP);
            Assert.Equal(cadastro.AddDays(60), parcelas[1].DataVencimentoPCP);
        }
    
        // ConfiguracaoRepository.cs: async lookups ignore the fallback and read other users' rows
        [Fact]
        public async System.Threading.Tasks.Task AsyncSettingLookupUsesTheFallbackAndOnlyGlobalRows()
        {
            var repo = ConfiguracaoRepository.Instance;
            Assert.True(await repo.GetConfiguracaoBoolAsync("CHAVE_AUSENTE", "1", null, "1"));

            MobileConnection.connection.Execute("INSERT INTO CONFIGURACOES VALUES (1, 'CHAVE_49', 'GLOBAL', NULL), (2, 'CHAVE_49', 'DO_USUARIO_9', 9)");
            Assert.Equal("GLOBAL", (await repo.GetConfiguracaoAsync("CHAVE_49")).valor);
        }

        // ContatoRepository.cs: a partner's contact list ignores the data visibility setting
        [Fact]
        public async System.Threading.Tasks.Task PartnerContactListFollowsTheVisibilitySetting()
        {
            var cx = MobileConnection.connection;
            MobileContext.Instance.setIdUsuario(7);
            cx.Execute("ALTER TABLE USUARIO ADD COLUMN DATAINICIOVIGENCIATECNICO DATETIME");
            cx.Execute("ALTER TABLE USUARIO ADD COLUMN DATAFIMVIGENCIATECNICO DATETIME");
            cx.Execute("ALTER TABLE USUARIO ADD COLUMN DATAINICIOVIGENCIAVENDEDOR DATETIME");
            cx.Execute("ALTER TABLE USUARIO ADD COLUMN DATAFIMVIGENCIAVENDEDOR DATETIME");
            cx.Execute("CREATE TABLE LOCAL (IDLOCAL INTEGER, IDPARCEIRO INTEGER, IDCIDADE INTEGER, IDFILIAL INTEGER, ATIVO INTEGER, ELIMINADO INTEGER)");
            cx.Execute("CREATE TABLE CIDADEREGIAO (IDCIDADE INTEGER, IDREGIAO INTEGER, ENVIAPARCEIROS INTEGER, DATAINICIOVIGENCIA DATETIME, DATAFIMVIGENCIA DATETIME)");
            cx.Execute("CREATE TABLE REGIAO (IDREGIAO INTEGER, RESTRITO INTEGER)");
            cx.Execute("CREATE TABLE USUARIOREGIAO (IDREGIAO INTEGER, IDUSUARIO INTEGER, DATAINICIOVIGENCIA DATETIME, DATAFIMVIGENCIA DATETIME)");
            cx.Execute("CREATE TABLE REGIAOLOCAL (IDREGIAO INTEGER, IDLOCAL INTEGER, DATAINICIOVIGENCIA DATETIME, DATAFIMVIGENCIA DATETIME)");
            cx.Execute("CREATE TABLE USUARIOFILIAL (IDFILIAL INTEGER, IDUSUARIO INTEGER, ENVIAUSUARIOS INTEGER, DATAINICIOVIGENCIA DATETIME, DATAFIMVIGENCIA DATETIME)");
            cx.Execute("INSERT INTO USUARIO (IDUSUARIO, DATAINICIOVIGENCIATECNICO) VALUES (7, '2020-01-01')");
            cx.Execute("INSERT INTO LOCAL VALUES (100, 10, 1, 1, 1, 0), (101, 10, 1, 1, 1, 0)");
            cx.Execute("INSERT INTO USUARIOLOCAL (IDUSUARIOLOCAL, IDLOCAL, IDUSUARIO, DATAINICIOVIGENCIA) VALUES (1, 100, 7, '2020-01-01')");
            cx.Execute("INSERT INTO CONFIGURACOES VALUES (1, 'VISUALIZACAODADOS_PEDIDOS', 'REGISTROS_LOCAIS_CARTEIRA', NULL)");
            cx.Execute("CREATE TABLE IF NOT EXISTS CONTATO (IDCONTATO INTEGER, IDPARCEIRO INTEGER, IDLOCAL INTEGER, TELEFONE VARCHAR, TELEFONE2 VARCHAR, CELULAR VARCHAR, CELULAR2 VARCHAR, NOME VARCHAR, EMAIL VARCHAR)");
            cx.Execute("INSERT INTO CONTATO (IDCONTATO, IDPARCEIRO, IDLOCAL, NOME) VALUES (1, 10, 100, 'Visto'), (2, 10, 101, 'Oculto')");

            var repo = com.pelnedex.crm.arquitetura.repository.contato.ContatoRepository.Instance;
            Assert.Equal(new long[] { 1 }, repo.findContatoParceiro(10).Select(c => c.idContato).ToArray());
            Assert.Equal(new long[] { 1 }, (await repo.findContatoParceiroAsync(10)).Select(c => c.idContato).ToArray());
        }

        // cotacao/CotacaoVencimentoRepository.cs: the term of an installment with a date but no term is read from year numbers
        [Fact]
        public void QuotationInstallmentWithADateButNoTermCountsItsDays()
        {
            var cx = MobileConnection.connection;
            cx.Execute("CREATE TABLE COTACAO (IDCOTACAO INTEGER, DATACADASTRO DATETIME, IDCONDICAODEPAGAMENTO INTEGER)");
            cx.Execute("CREATE TABLE CONDICAODEPAGAMENTO (IDCONDICAODEPAGAMENTO INTEGER, CALCULOCOMERCIALANTECIPACAO INTEGER)");
            cx.Execute("CREATE TABLE PRAZOCONDICAODEPAGAMENTO (IDPRAZOCONDICAODEPAGAMENTO INTEGER, IDCONDICAODEPAGAMENTO INTEGER, PARCELA NUMERIC, DIASDEVENCIMENTO NUMERIC, DATAVENCIMENTO DATETIME)");
            cx.Execute("CREATE TABLE COTACAOVENCIMENTO (IDCOTACAOVENCIMENTO INTEGER, PRAZO NUMERIC, DATA DATETIME, VALOR NUMERIC, VALORFINANCEIRO NUMERIC, VALORTOTAL NUMERIC, IDCOTACAO INTEGER, IDPRAZOCONDICAODEPAGAMENTO INTEGER)");
            cx.Execute("INSERT INTO COTACAO VALUES (1, '2027-03-01 00:00:00', 5)");
            cx.Execute("INSERT INTO CONDICAODEPAGAMENTO VALUES (5, 0)");
            cx.Execute("INSERT INTO PRAZOCONDICAODEPAGAMENTO VALUES (50, 5, 1, 30, NULL)");
            cx.Execute("INSERT INTO COTACAOVENCIMENTO VALUES (7, NULL, '2027-03-31 00:00:00', 100, NULL, 100, 1, 50)");
            var repo = com.pelnedex.crm.arquitetura.repository.cotacao.CotacaoVencimentoRepository.Instance;

            Assert.Equal(31m, repo.GetVencimentos(1).Single().Prazo);
            Assert.Equal(31m, repo.GetPorID(7).Prazo);
        }

        // ExcecaoDeDespesaRepository.cs: an open-ended expense exception is not found for today
        [Fact]
        public void OpenEndedExpenseExceptionIsFoundForToday()
        {
            var hoje = DateTime.UtcNow.Date;
            MobileConnection.connection.Execute("CREATE TABLE IF NOT EXISTS EXCECAODEDESPESA (IDEXCECAODEDESPESA INTEGER, IDUSUARIO INTEGER, IDDESPESA INTEGER, IDGRUPOEMPRESARIAL INTEGER, IDUSUARIOCADASTRO INTEGER, VALOR NUMERIC, DATAINICIOVIGENCIA DATETIME, DATAFIMVIGENCIA DATETIME, DATAHORACADASTRO DATETIME)");
            MobileConnection.connection.Execute("INSERT INTO EXCECAODEDESPESA (IDEXCECAODEDESPESA, IDUSUARIO, IDDESPESA, VALOR, DATAINICIOVIGENCIA) VALUES (1, 5, 2, 150, ?)", hoje.AddDays(-3).ToString("yyyy-MM-dd 00:00:00"));

            var excecao = com.pelnedex.crm.arquitetura.repository.excecaodespesa.ExcecaoDeDespesaRepository.Instance.GetPorIDUsuarioEDespesa(5, 2, hoje);
            Assert.NotNull(excecao);
        }

        // CorreioMensagemRepository.cs: an inbox message sent to several users is listed once per recipient
        // ItemQuestionarioAplicadoRepository.cs: a new application of an applied questionnaire lists no items
        [Fact]
        public void InboxAndQuestionnaireItemsAreListedOnce()
        {
            var cx = MobileConnection.connection;
            MobileContext.Instance.setIdUsuario(7);
            cx.Execute("INSERT INTO USUARIO (IDUSUARIO, NOME) VALUES (7, 'Ana'), (8, 'Bia')");
            cx.Execute("INSERT INTO CORREIOMENSAGEM (IDCORREIOMENSAGEM, ASSUNTO, IDUSUARIO, DATACADASTRO) VALUES (1, 'Visita', 8, '2027-01-05 10:00:00')");
            cx.Execute("INSERT INTO CORREIOMENSAGEMUSUARIO (IDCORREIOMENSAGEMUSUARIO, IDCORREIOMENSAGEM, IDUSUARIO) VALUES (1, 1, 7), (2, 1, 8)");
            Assert.Single(com.pelnedex.crm.arquitetura.repository.correiomensagem.CorreioMensagemRepository.Instance.findCorreioMensagemEntrada(null));

            cx.Execute("CREATE TABLE IF NOT EXISTS QUESTIONARIO (IDQUESTIONARIO INTEGER, DESCRICAO VARCHAR)");
            cx.Execute("CREATE TABLE IF NOT EXISTS ITEMQUESTIONARIO (IDITEMQUESTIONARIO INTEGER, IDQUESTIONARIO INTEGER, DESCRICAO VARCHAR, OBRIGATORIO INTEGER, ORDEM NUMERIC)");
            cx.Execute("CREATE TABLE IF NOT EXISTS QUESTIONARIOAPLICADO (IDQUESTIONARIOAPLICADO INTEGER, IDQUESTIONARIO INTEGER)");
            cx.Execute("CREATE TABLE IF NOT EXISTS ITEMQUESTIONARIOAPLICADO (IDITEMQUESTIONARIOAPLICADO INTEGER, IDQUESTIONARIOAPLICADO INTEGER, IDITEMQUESTIONARIO INTEGER, IDOPCAOITEMQUESTIONARIO INTEGER, VALOR VARCHAR, OBSERVACAO VARCHAR)");
            cx.Execute("CREATE TABLE IF NOT EXISTS OPCAOITEMQUESTIONARIO (IDOPCAOITEMQUESTIONARIO INTEGER, VALOR VARCHAR, ACAOCORRETIVA VARCHAR)");
            cx.Execute("INSERT INTO QUESTIONARIO (IDQUESTIONARIO, DESCRICAO) VALUES (3, 'Visita')");
            cx.Execute("INSERT INTO ITEMQUESTIONARIO (IDITEMQUESTIONARIO, IDQUESTIONARIO, DESCRICAO, ORDEM) VALUES (31, 3, 'Pragas', 1), (32, 3, 'Clima', 2)");
            cx.Execute("INSERT INTO QUESTIONARIOAPLICADO (IDQUESTIONARIOAPLICADO, IDQUESTIONARIO) VALUES (40, 3)");
            var repo = com.pelnedex.crm.arquitetura.repository.itemquestionarioaplicado.ItemQuestionarioAplicadoRepository.Instance;
            Assert.Equal(2, repo.findItensQuestionarioAplicado(3, null).Count);
            Assert.Equal(2, repo.findItensQuestionarioAplicado(3, 40).Count);
        }

        [Fact]
        public void HerdPotentialSaveReportsAFailedWrite()
        {
            MobileConnection.connection.Execute("CREATE TABLE IF NOT EXISTS REBANHOLEITEIROPOTENCIAL (IDREBANHOLEITEIROPOTENCIAL INTEGER, IDREBANHOLEITEIRO INTEGER, IDNIVELTECNOLOGICO INTEGER, POTENCIAL NUMERIC, POTENCIALTOTAL NUMERIC, UTILIZAINSEMINACAOARTIFICIAL INTEGER)");
            Faixa(500, 500, 400, null, null);

            var potencial = new RebanhoLeiteiroPotencial { idrebanholeiteiro = 3, idniveltecnologico = 1, potencial = 20, potencialtotal = 200 };
            Assert.Equal(Tuple.Create(true, (string)null), RegraRebanhoLeiteiroPotencial.SalvarOuAtualizar(potencial));
            Assert.Equal(500, potencial.idrebanholeiteiropotencial);

            potencial.potencial = 25;
            Assert.True(RegraRebanhoLeiteiroPotencial.SalvarOuAtualizar(potencial).Item1);
            Assert.Equal(25m, RegraRebanhoLeiteiroPotencial.BuscarPorIDRebanhoLeiteiro(3).potencial);

            // An update that finds no row is reported, not taken for a save.
            var resultado = RegraRebanhoLeiteiroPotencial.SalvarOuAtualizar(new RebanhoLeiteiroPotencial { idrebanholeiteiropotencial = 999, idrebanholeiteiro = 3 });
            Assert.False(resultado.Item1);
            Assert.Equal("Não foi possível salvar o Rebanho Leiteiro Potencial!", resultado.Item2);
        }
    
        [Fact]
        public void WorkSketchPointsAreStoredWithDotsAndSplitIntoPolygonsAtEachStart()
        {
            MobileConnection.connection.Execute("CREATE TABLE IF NOT EXISTS OBRACROQUIPONTO (IDOBRACROQUIPONTO INTEGER, IDOBRA INTEGER, LATITUDE VARCHAR, LONGITUDE VARCHAR, ALTITUDE VARCHAR, DESCRICAO VARCHAR, ORDEM NUMERIC, DATACADASTRO DATETIME, PONTOINICIO INTEGER, ZINDEX NUMERIC, TIPO VARCHAR, AREA NUMERIC, ALQUEIRE NUMERIC, NOMEAREA VARCHAR)");
            Faixa(500, 500, 400, null, null);

            var inicios = new[] { true, false, false, true, false };
            for (int i = 0; i < inicios.Length; i++)
                Assert.True(RegraObraCroqui.SalvarObraCroqui(new ObraCroquiPonto { idObra = 9, nomeArea = "A1", ordem = i, pontoInicio = inicios[i], latitude = "-25," + i, longitude = "-49,5" }));

            var pontos = ObraCroquiPontoRepository.Instance.GetObraCroquiPontosPorNomeArea(9, "A1").Result;
            Assert.Equal(new[] { "-25.0", "-25.1", "-25.2", "-25.3", "-25.4" }, pontos.Select(p => p.latitude).ToArray());

            var poligonos = RegraObraCroqui.ProcessaPontosCroqui(pontos);
            Assert.Equal(new[] { 3, 2 }, poligonos.Select(p => p.Count).ToArray());
            Assert.Equal(-25.3, poligonos[1][0].latitude, 6);

            // With a single start point all points form one polygon.
            pontos[3].pontoInicio = false;
            Assert.Single(RegraObraCroqui.ProcessaPontosCroqui(pontos));
            Assert.Null(RegraObraCroqui.ProcessaPontosCroqui(new System.Collections.Generic.List<ObraCroquiPonto>()));
        }

        // Agenda.cs, PedidoVenda.cs, PlanoDeInsumo.cs: list and entity properties were mapped as columns
        // Parceiro.cs: two properties mapped to one column
        // ItemPedido.cs: the price table name was mapped to an empty column name
        [Fact]
        public void EntitiesWithInMemoryLinksGetATableAndTheRegistrationIsReadOnce()
        {
            var cx = new SQLiteConnection(Path.Combine(pasta, "mapeamento.db"));
            try
            {
                cx.CreateTable<com.pelnedex.crm.domain.agenda.Agenda>();
                cx.CreateTable<com.pelnedex.crm.domain.pedidovenda.PedidoVenda>();
                cx.CreateTable<com.pelnedex.crm.domain.planodeinsumo.PlanoDeInsumo>();

                Assert.Equal(1, cx.Insert(new com.pelnedex.crm.domain.agenda.Agenda { idAgenda = 1, descricao = "Visita" }));
                // The registration read from its one column is the one the partner's save writes.
                Assert.Equal("M-7", cx.Query<com.pelnedex.crm.domain.parceiro.Parceiro>("SELECT 'M-7' AS NUMEROMATRICULA").First().numeroMatricula);
                Assert.Equal("Tabela A", cx.Query<com.pelnedex.crm.domain.pedido.ItemPedido>("SELECT 'Tabela A' AS TABELADEPRECO").First().tabelaDePreco);
            }
            finally
            {
                cx.Close();
            }
        }

        // Atendimento.cs: a month-first device culture broke the visit's duration
        [Fact]
        public void VisitDurationDoesNotDependOnTheDevicesDateOrder()
        {
            var cultura = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
            try
            {
                var atendimento = new com.pelnedex.crm.domain.atendimento.Atendimento { dataInicio = new DateTime(2026, 3, 15), dataFim = new DateTime(2026, 3, 15), horaInicio = "08:00", horaFim = "09:30" };
                Assert.Equal("01:30", atendimento.duracao);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = cultura;
            }
        }
    }
}
