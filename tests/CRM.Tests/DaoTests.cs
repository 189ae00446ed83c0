using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.contexto;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.SQLite;
using CRM.DAO.utils;
using CRM.Entidades.entidades;
using CRMSync.Data.Native;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The DAO layer (CRM.DAO) over SQLQuery and TransactionDB (CRM.DAO.SQLite) on a real SQLite file, as the app
    /// joins them: Contexto in Smart mode with an IContextoUtil that creates CRM.DAO.SQLite's classes.
    /// Contexto is process-wide, so these tests run one at a time.
    /// </summary>
    [Collection("CRM.DAO.Contexto")]
    public class DaoTests : IDisposable
    {
        private readonly string banco;

        public DaoTests()
        {
            banco = Path.Combine(Path.GetTempPath(), "crm-dao-" + Guid.NewGuid().ToString("N") + ".db");
            Contexto.AssignNewInstance(TipoContexto.Smart, new TestContextoUtil(), banco, new CultureInfo("pt-BR"));
            Executar(@"CREATE TABLE TIMEDEFUTEBOL (IDTIMEDEFUTEBOL INTEGER PRIMARY KEY, DESCRICAO TEXT, ATIVO INTEGER,
                        CREATED_AT TEXT, UPDATED_AT TEXT, VERSIONSYNC INTEGER, SYNCHRONIZATION_KEY TEXT, SYNCED INTEGER)");
            Executar("CREATE TABLE PESSOAFISICA (IDPESSOAFISICA INTEGER PRIMARY KEY, IDTIMEDEFUTEBOL INTEGER)");
            Executar(@"CREATE TABLE CONFIGURADORANIVERSARIOFILIAL (IDCONFIGURADORANIVERSARIOFILIAL INTEGER PRIMARY KEY,
                        IDCONFIGURADORANIVERSARIO INTEGER, IDFILIAL INTEGER)");
        }

        public void Dispose()
        {
            File.Delete(banco);
        }

        private static int Executar(string sql, Dictionary<string, object> parametros = null, ITransactionDB transacao = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(transacao))
            {
                oSQL.SQL = sql;
                foreach (var parametro in parametros ?? new Dictionary<string, object>())
                    oSQL.ParamByName[parametro.Key] = parametro.Value;
                return oSQL.ExecSQL();
            }
        }

        private static void InserirTime(long id, string descricao, int ativo)
        {
            Executar("INSERT INTO TIMEDEFUTEBOL (IDTIMEDEFUTEBOL, DESCRICAO, ATIVO) VALUES (@ID, @DESCRICAO, @ATIVO)",
                new Dictionary<string, object> { ["ID"] = id, ["DESCRICAO"] = descricao, ["ATIVO"] = ativo });
        }

        [Fact]
        public async Task SQLQuery_ParametrosPorNomeEListaIN_MapeiamLinhasParaAEntidade()
        {
            InserirTime(1, "Grêmio", 1);
            InserirTime(2, "Inter", 1);
            InserirTime(3, "Juventude", 0);
            InserirTime(4, "Brasil", 1);

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                // The array becomes @IDS0,@IDS1,@IDS2; @ATIVO is used after it and must keep its
                // own value.
                oSQL.SQL = @"SELECT IDTIMEDEFUTEBOL, DESCRICAO FROM TIMEDEFUTEBOL
                              WHERE IDTIMEDEFUTEBOL IN (@IDS) AND ATIVO = @ATIVO ORDER BY IDTIMEDEFUTEBOL";
                oSQL.ParamByName["IDS"] = new long[] { 1, 3, 4 };
                oSQL.ParamByName["ATIVO"] = 1;

                List<TimeDeFutebol> times = await oSQL.OpenAsync<TimeDeFutebol>();

                Assert.Equal(new long[] { 1, 4 }, times.Select(t => t.IDTimeDeFutebol).ToArray());
                Assert.Equal(new[] { "Grêmio", "Brasil" }, times.Select(t => t.Descricao).ToArray());
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = "SELECT COUNT(*) FROM TIMEDEFUTEBOL WHERE DESCRICAO IN (@NOMES)";
                oSQL.ParamByName["NOMES"] = new[] { "Inter", "Juventude", "Fluminense" };
                Assert.Equal(2L, oSQL.OpenFirstOrDefault<long>());
            }
        }

        [Fact]
        public void SQLQuery_ExecSQL_ListaINNoDelete()
        {
            InserirTime(1, "A", 1);
            InserirTime(2, "B", 1);
            InserirTime(3, "C", 1);

            int removidos = Executar("DELETE FROM TIMEDEFUTEBOL WHERE IDTIMEDEFUTEBOL IN (@IDS)",
                new Dictionary<string, object> { ["IDS"] = new long[] { 1, 3 } });

            Assert.Equal(2, removidos);
            Assert.Equal(new long[] { 2 }, new TimeDeFutebolDAO().GetList().Select(t => t.IDTimeDeFutebol).ToArray());
        }

        [Fact]
        public void TransactionDB_Rollback_DesfazOQueATransacaoGravou()
        {
            InserirTime(1, "Grêmio", 1);

            ITransactionDB transacao = Contexto.Util.TransactionDBNewInstance();
            transacao.BeginTransaction();
            Executar("DELETE FROM TIMEDEFUTEBOL WHERE IDTIMEDEFUTEBOL = @ID", new Dictionary<string, object> { ["ID"] = 1L }, transacao);
            InserirTime2(transacao);

            // Inside the transaction its own writes are seen.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(transacao))
            {
                oSQL.SQL = "SELECT IDTIMEDEFUTEBOL, DESCRICAO FROM TIMEDEFUTEBOL";
                Assert.Equal(new long[] { 2 }, oSQL.Open<TimeDeFutebol>().Select(t => t.IDTimeDeFutebol).ToArray());
            }

            transacao.Rollback();
            transacao.Dispose();

            List<TimeDeFutebol> times = new TimeDeFutebolDAO().GetList();
            Assert.Equal(new long[] { 1 }, times.Select(t => t.IDTimeDeFutebol).ToArray());
            Assert.Equal("Grêmio", times[0].Descricao);
        }

        private static void InserirTime2(ITransactionDB transacao)
        {
            Executar("INSERT INTO TIMEDEFUTEBOL (IDTIMEDEFUTEBOL, DESCRICAO, ATIVO) VALUES (@ID, @DESCRICAO, 1)",
                new Dictionary<string, object> { ["ID"] = 2L, ["DESCRICAO"] = "Inter" }, transacao);
        }

        [Fact]
        public void TransactionDB_Commit_GravaTudo()
        {
            ITransactionDB transacao = Contexto.Util.TransactionDBNewInstance();
            transacao.BeginTransaction();
            var dao = new TimeDeFutebolDAO(transacao);
            dao.SaveChanges(new TimeDeFutebol { IDTimeDeFutebol = 7, Descricao = "Ypiranga" });
            InserirTime2(transacao);
            transacao.Commit();
            transacao.Dispose();

            Assert.Equal(new long[] { 2, 7 }, new TimeDeFutebolDAO().GetList().Select(t => t.IDTimeDeFutebol).OrderBy(i => i).ToArray());
        }

        [Fact]
        public async Task AbstractDAO_InsereLeAtualizaERemovePeloEsquemaDaEntidade()
        {
            var dao = new TimeDeFutebolDAO();
            var criado = new DateTime(2024, 3, 5, 14, 30, 0);

            dao.SaveChanges(new TimeDeFutebol { IDTimeDeFutebol = 10, Descricao = "Caxias", CreatedAt = criado, Synced = true });

            TimeDeFutebol lido = dao.GetGeneric(10);
            Assert.Equal("Caxias", lido.Descricao);
            Assert.Equal(criado, lido.CreatedAt);
            Assert.True(lido.Synced);

            // Saving again with a change updates the row in place.
            lido.Descricao = "SER Caxias";
            await dao.SaveChangesAsync(lido);
            Assert.Equal("SER Caxias", (await dao.GetGenericAsync(10)).Descricao);
            Assert.Single(await dao.GetAllAsync());

            Assert.True(dao.Remove(10));
            Assert.False(dao.Remove(10));
            Assert.Null(dao.GetGeneric(10));
            Assert.Empty(dao.GetAll());
        }

        [Fact]
        public void DralaTraController_IDsOfflineSaemDoBlocoReservadoEmOrdem()
        {
            // Offline ids come from the block the server reserved: the next block becomes current
            // on first use and is handed out downwards from its start.
            Executar(@"CREATE TABLE DRALATRA (IDDRALATRA INTEGER PRIMARY KEY, SEQUENCIA INTEGER, INICIOATUAL INTEGER,
                        FINALATUAL INTEGER, INICIOPROX INTEGER, FINALPROX INTEGER, ULTIMASEQUENCIA INTEGER)");
            Executar("INSERT INTO DRALATRA (IDDRALATRA, INICIOPROX, FINALPROX) VALUES (1, -1001, -2000)");

            Assert.Equal(-1001, DralaTraController.Instance.GetNextID("TIMEDEFUTEBOL"));
            Assert.Equal(-1002, DralaTraController.Instance.GetNextID("TIMEDEFUTEBOL"));
            Assert.Equal(-1003, DralaTraController.Instance.GetNextID("PESSOAFISICA"));

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = "SELECT SEQUENCIA, INICIOATUAL, FINALATUAL FROM DRALATRA";
                DralaTra sequencia = oSQL.OpenFirstOrDefault<DralaTra>();
                Assert.Equal(-1004, sequencia.Sequencia);
                Assert.Equal(-1001, sequencia.InicioAtual);
                Assert.Equal(-2000, sequencia.FinalAtual);
            }
        }

        [Fact]
        public void DralaTraDAO_GetNextID_GravaLimitesProximosNulosEDesceNoBloco()
        {
            // DralaTraDAO.cs: a null next bound was stored as the text "null"
            Executar(@"CREATE TABLE DRALATRA (IDDRALATRA INTEGER PRIMARY KEY, SEQUENCIA INTEGER, INICIOATUAL INTEGER,
                        FINALATUAL INTEGER, INICIOPROX INTEGER, FINALPROX INTEGER, ULTIMASEQUENCIA INTEGER)");
            Executar("INSERT INTO DRALATRA (IDDRALATRA, INICIOPROX, FINALPROX) VALUES (1, -1001, -2000)");
            var dao = new DralaTraDAO();

            Assert.Equal(-1001, dao.GetNextID("TIMEDEFUTEBOL"));
            Assert.Equal(-1002, dao.GetNextID("TIMEDEFUTEBOL"));
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = "SELECT COUNT(*) FROM DRALATRA WHERE INICIOPROX IS NULL AND FINALPROX IS NULL";
                Assert.Equal(1L, oSQL.OpenFirstOrDefault<long>());
            }
        }

        [Fact]
        public void FornecedorEDCErroLogDAO_Salvar_GravamCadaIdNoSeuCampo()
        {
            // FornecedorDAO.cs: a new supplier's id went into IDTIPOFORNECEDOR
            // DCErroLogDAO.cs: DBID was written with the sync id
            Executar(@"CREATE TABLE DRALATRA (IDDRALATRA INTEGER PRIMARY KEY, SEQUENCIA INTEGER, INICIOATUAL INTEGER,
                        FINALATUAL INTEGER, INICIOPROX INTEGER, FINALPROX INTEGER, ULTIMASEQUENCIA INTEGER)");
            Executar("INSERT INTO DRALATRA (IDDRALATRA, INICIOPROX, FINALPROX) VALUES (1, -1001, -2000)");
            Executar(@"CREATE TABLE FORNECEDOR (IDFORNECEDOR INTEGER PRIMARY KEY, CODIGO TEXT, DESCRICAO TEXT, IDCLASSEDEPRODUTO INTEGER,
                        IDTIPOFORNECEDOR INTEGER, CREATED_AT TEXT, UPDATED_AT TEXT, VERSIONSYNC INTEGER, SYNCHRONIZATION_KEY TEXT, SYNCED INTEGER)");
            Executar("CREATE TABLE DCERROLOG (IDDCERROLOG INTEGER PRIMARY KEY, DATA TEXT, SYNCID TEXT, DBID TEXT, ERRO TEXT, DADO TEXT)");

            new FornecedorDAO().Salvar(new Fornecedor { Descricao = "Adubos Sul", IDTipoFornecedor = 5 });
            new DCErroLogDAO().Salvar(new DCErroLog { IDDCErroLog = 1, SyncID = "sync-9", DbId = "db-3", Erro = "falha" });

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = "SELECT COUNT(*) FROM FORNECEDOR WHERE IDFORNECEDOR = -1001 AND IDTIPOFORNECEDOR = 5";
                Assert.Equal(1L, oSQL.OpenFirstOrDefault<long>());
                oSQL.SQL = "SELECT COUNT(*) FROM DCERROLOG WHERE DBID = 'db-3' AND SYNCID = 'sync-9'";
                Assert.Equal(1L, oSQL.OpenFirstOrDefault<long>());
            }
        }

        [Fact]
        public async Task TimeDeFutebolDAO_ListaAtivosEVinculoComPessoa()
        {
            InserirTime(1, "Grêmio", 1);
            InserirTime(2, "Juventude", 0);
            InserirTime(3, "Brasil", 1);
            Executar("INSERT INTO PESSOAFISICA (IDPESSOAFISICA, IDTIMEDEFUTEBOL) VALUES (1, 3)");

            var dao = new TimeDeFutebolDAO();

            Assert.Equal(new long[] { 1, 3 }, (await dao.GetListAtivosAsync()).Select(t => t.IDTimeDeFutebol).OrderBy(i => i).ToArray());
            Assert.True(dao.VerificaTimeVinculadoAoParceiro(3));
            Assert.False(dao.VerificaTimeVinculadoAoParceiro(1));
        }

        [Fact]
        public async Task ConfiguradorAniversarioFilialDAO_ListaAsFiliaisDoConfigurador()
        {
            Executar("INSERT INTO CONFIGURADORANIVERSARIOFILIAL VALUES (1, 5, 100), (2, 5, 200), (3, 6, 100)");

            var dao = new ConfiguradorAniversarioFilialDAO();

            Assert.Equal(new long[] { 1, 2 }, (await dao.GetListPorConfiguradorAniversarioAsync(5)).Select(c => c.IDConfiguradorAniversarioFilial).OrderBy(i => i).ToArray());
            Assert.Empty(await dao.GetListPorConfiguradorAniversarioAsync(7));
        }

        [Fact]
        public void DAOsNoEsquemaDoDispositivo_CriterioVigenciaFuturaELimiteDeCidades()
        {
            // The device's own schema (0001_Init), as a first start creates it.
            string esquema = Path.Combine(Path.GetTempPath(), "crm-dao-" + Guid.NewGuid().ToString("N") + ".db");
            new SqlContext(() => new SqliteConnection("Data Source=" + esquema), NullLogger<SqlContext>.Instance).Migrate();
            SqliteConnection.ClearAllPools();
            Contexto.AssignNewInstance(TipoContexto.Smart, new TestContextoUtil(), esquema, new CultureInfo("pt-BR"));
            try
            {
                // AvaliacaoMaquinaItemCriterioDAO.cs: GetPorAvaliacao ran the unfiltered query instead of the item and evaluation it is given
                Executar(@"INSERT INTO AVALIACAOMAQUINAITEMCRITERIO (IDAVALIACAOMAQUINAITEMCRITERIO, IDAVALIACAOTECNICAAPLICADA, IDAVALIACAOMAQUINAITEMCRIERIO)
                            VALUES (1, 50, 10), (2, 50, 11), (3, 51, 11)");
                Assert.Equal(2, new AvaliacaoMaquinaItemCriterioDAO().GetPorAvaliacao(11, 50).IDAvaliacaoMaquinaItemCriterio);

                // ClasseProdutoAcrescimoPostergacaoDAO.cs: today's date written in the thread culture made a past start read as future
                Executar("INSERT INTO CLASSEPRODUTOACRESCIMOPOSTERGACAO (IDCLASSEPRODUTOACRESCIMOPOSTERGACAO, IDCLASSEPRODUTO, DATAINICIOVIGENCIA) VALUES (1, 5, '2020-01-01 00:00:00')");
                var postergacao = new ClasseProdutoAcrescimoPostergacao { IDClasseProduto = 5 };
                Assert.False(new ClasseProdutoAcrescimoPostergacaoDAO().VerificaSeExisteVigenciaFutura(postergacao));
                Executar("UPDATE CLASSEPRODUTOACRESCIMOPOSTERGACAO SET DATAINICIOVIGENCIA = @DATA", new Dictionary<string, object> { ["DATA"] = DateTime.Today.AddDays(3) });
                Assert.True(new ClasseProdutoAcrescimoPostergacaoDAO().VerificaSeExisteVigenciaFutura(postergacao));

                // CidadeDAO.cs: a per-call limit on a DAO with its own limit gave "LIMIT 1 LIMIT 10"
                Executar("INSERT INTO UNIDADEFEDERATIVA (IDUNIDADEFEDERATIVA, SIGLA, DESCRICAO) VALUES (1, 'PR', 'Paraná')");
                Executar("INSERT INTO CIDADE (IDCIDADE, DESCRICAO, IDUNIDADEFEDERATIVA) VALUES (1, 'Curitiba', 1), (2, 'Cascavel', 1)");
                Assert.Single(new CidadeDAO(null, null, 10).GetList("c", 1));
            }
            finally
            {
                File.Delete(esquema);
            }
        }

        [Fact]
        public async Task SituacaoDaSolicitacaoDeServicoETiposDeVeiculoPelaDistancia()
        {
            // The device's own schema (0001_Init), with a session on business group 1.
            string esquema = Path.Combine(Path.GetTempPath(), "crm-dao-" + Guid.NewGuid().ToString("N") + ".db");
            new SqlContext(() => new SqliteConnection("Data Source=" + esquema), NullLogger<SqlContext>.Instance).Migrate();
            SqliteConnection.ClearAllPools();
            var sessao = new ContextoSessao { Filial = new Filial { IDFilial = 1, IDGrupoEmpresarial = 1 } };
            Contexto.AssignNewInstance(TipoContexto.Smart, new TestContextoUtil { Sessao = sessao }, esquema, new CultureInfo("pt-BR"));
            try
            {
                // SSSolicitacaoDAO.cs: one of two services executed, agenda ended: not concluded (2) but not done (6)
                Executar("INSERT INTO SSSOLICITACAO (IDSSSOLICITACAO, PRIORIDADE, SITUACAO) VALUES (1, 0, 1)");
                Executar("INSERT INTO SSSERVICO (IDSSSERVICO, IDSSSOLICITACAO, IDSERVICO, REQUERASSINATURA, SITUACAO) VALUES (1, 1, 1, 0, 3), (2, 1, 1, 0, 1)");
                Executar("INSERT INTO AGENDA (IDAGENDA, IDSSSOLICITACAO, DATAHORAINICIO, DATAHORAFIM) VALUES (1, 1, '2024-01-10 08:00:00', '2024-01-10 18:00:00')");
                Assert.Equal(6, new SSSolicitacaoDAO().Get(1).Situacao);

                // TipoVeiculoDAO.cs: the distance was ignored; a band of 150 km fits 80 km, not 200 km
                Executar("INSERT INTO TIPOVEICULO (IDTIPOVEICULO, ATIVO, CAPACIDADE, TIPOCAPACIDADE, DESCRICAO, IDGRUPOEMPRESARIAL) VALUES (1, 1, '30', 1, 'Truck', 1)");
                Executar(@"INSERT INTO TABELAPRECOFRETE (IDTABELAPRECOFRETE, DATAINICIOVIGENCIA, TIPOFRETE, IDGRUPOEMPRESARIAL, EXIBIRVALORPORTONELADA, SOMENTECLIENTESASSOCIADOS,
                            UTILIZARVALORDESCARGA, UTILIZARVALORADICIONALENTREGA, EDITARVALORBASE, EXIBIRDISTANCIACOBRAR) VALUES (1, '2020-01-01', 12, 1, 0, 0, 0, 0, 0, 0)");
                Executar("INSERT INTO FAIXAPRECOFRETE (IDFAIXAPRECOFRETE, IDTABELAPRECOFRETE, IDTIPOVEICULO, DATAINICIOVIGENCIA, DISTANCIAIDAVOLTA) VALUES (1, 1, 1, '2020-01-01', '150')");
                var tipoVeiculoDAO = new TipoVeiculoDAO();
                Assert.Single(await tipoVeiculoDAO.GetListAtivoDoGrupoEmpresarialPorPesoAsync("", 10, 80m));
                Assert.Empty(await tipoVeiculoDAO.GetListAtivoDoGrupoEmpresarialPorPesoAsync("", 10, 200m));

                // TabelaPrecoFreteDAO.cs: the business group's freight tables were not listed
                Assert.Equal(new long[] { 1 }, new TabelaPrecoFreteDAO(null).GetTabelaPrecoFretes().Select(t => t.IDTabelaPrecoFrete).ToArray());
            }
            finally
            {
                File.Delete(esquema);
            }
        }

        [Fact]
        public async Task AjusteDoEsquema_RecriaPlantioColheitaComplementoMantendoASincronizacao()
        {
            // SincronizacaoDAO.cs: the rebuild adding IRRIGADO dropped the synced row's key and flag
            Executar(@"CREATE TABLE PLANTIOCOLHEITACOMPLEMENTO (IDPLANTIOCOLHEITACOMPLEMENTO INTEGER PRIMARY KEY, CREATED_AT TEXT, UPDATED_AT TEXT,
                        VERSIONSYNC INTEGER, SYNCHRONIZATION_KEY TEXT, SYNCED INTEGER, IDPLANTIOCOLHEITA INTEGER, IDSTAND INTEGER, DATASEMEADURA TEXT,
                        IDESTAGIO INTEGER, SEMENTE INTEGER, SEMENTESPORMETRO TEXT, PLANTASPORMETRO TEXT, DATAFLORADA TEXT, SEMEADURA TEXT,
                        ESPACAMENTOLINHA TEXT, DATAHORACADASTRO TEXT, IDUSUARIOCADASTRO INTEGER)");
            Executar(@"INSERT INTO PLANTIOCOLHEITACOMPLEMENTO (IDPLANTIOCOLHEITACOMPLEMENTO, CREATED_AT, UPDATED_AT, VERSIONSYNC, SYNCHRONIZATION_KEY, SYNCED,
                        IDPLANTIOCOLHEITA, SEMENTE, DATAHORACADASTRO, IDUSUARIOCADASTRO) VALUES (1, '2024-01-10 08:00:00', '2024-01-10 08:00:00', 3, 'chave-1', 1, 5, 1, '2024-01-10 08:00:00', 7)");
            Executar("CREATE TABLE __EFMIGRATIONSHISTORY (MIGRATIONID TEXT PRIMARY KEY, PRODUCTVERSION TEXT)");

            await new SincronizacaoDAO().SetAjusteCamposSincronizacao();

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = "SELECT SYNCHRONIZATION_KEY || '/' || SYNCED || '/' || VERSIONSYNC || '/' || COALESCE(IRRIGADO, '-') AS VALOR FROM PLANTIOCOLHEITACOMPLEMENTO";
                Assert.Equal("chave-1/1/3/-", oSQL.Open<EntidadeGenerica>().Single().Valor);
            }
        }

        [Fact]
        public async Task DAOsNoEsquemaDoDispositivo_CotasEParceiroPorNome()
        {
            string esquema = Path.Combine(Path.GetTempPath(), "crm-dao-" + Guid.NewGuid().ToString("N") + ".db");
            new SqlContext(() => new SqliteConnection("Data Source=" + esquema), NullLogger<SqlContext>.Instance).Migrate();
            SqliteConnection.ClearAllPools();
            var util = new TestContextoUtil();
            Contexto.AssignNewInstance(TipoContexto.Smart, util, esquema, new CultureInfo("pt-BR"));
            try
            {
                var hoje = DateTime.Today;
                Executar("INSERT INTO PEDIDOVENDACOTA (IDPEDIDOVENDACOTA, SITUACAO, DATAINICIOVIGENCIA) VALUES (2, 2, '2020-01-01 00:00:00')");

                // PedidoVendaCotaAreaNegocioUsuarioItemDAO.cs: a new period enclosing the item's period was not found
                Executar("INSERT INTO PEDIDOVENDACOTAAREANEGOCIO (IDPEDIDOVENDACOTAAREANEGOCIO, IDAREADENEGOCIO, IDPEDIDOVENDACOTA) VALUES (3, 1, 2)");
                Executar("INSERT INTO PEDIDOVENDACOTAAREANEGOCIOUSUARIO (IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO, IDPEDIDOVENDACOTAAREANEGOCIO, IDUSUARIO) VALUES (4, 3, 7)");
                Executar(@"INSERT INTO PEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM (IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM, IDPEDIDOVENDACOTAAREANEGOCIOUSUARIO, IDPRODUTO, DATAINICIOVIGENCIA, DATAFIMVIGENCIA)
                            VALUES (5, 4, 50, @INICIO, @FIM)", new Dictionary<string, object> { ["INICIO"] = hoje.AddDays(10), ["FIM"] = hoje.AddDays(20) });
                Assert.Single(await new PedidoVendaCotaAreaNegocioUsuarioItemDAO().ValidaSeExisteCotaForcaVendas(1, 9, 50, null, 7, hoje.AddDays(5), hoje.AddDays(25)));

                // PedidoVendaCotaProdutoDAO.cs: a quota with no price-table link was not found for an order's price table
                Executar("INSERT INTO PEDIDOVENDACOTAFILIAL (IDPEDIDOVENDACOTAFILIAL, IDPEDIDOVENDACOTA, IDFILIAL) VALUES (6, 2, 1)");
                Executar("INSERT INTO PEDIDOVENDACOTAPRODUTO (IDPEDIDOVENDACOTAPRODUTO, IDPEDIDOVENDACOTA, IDPRODUTO, QUANTIDADE, DATAINICIOVIGENCIA) VALUES (8, 2, 50, 100, '2020-01-01 00:00:00')");
                Assert.Equal(8, new PedidoVendaCotaProdutoDAO().GetProdutoByParametros(1, hoje, 4, 50)?.IDPEDIDOVENDACOTAPRODUTO);

                // ParceiroDAO.cs: the portfolio's partner search by name failed
                Executar("INSERT INTO USUARIO (IDUSUARIO, NOME, DATAINICIOVIGENCIATECNICO, NOTIFICACAONAOFECHAMENTO, ROOT, USACHAT) VALUES (7, 'Ana', '2020-01-01 00:00:00', 0, 0, 0)");
                Executar("INSERT INTO EMPRESA (IDEMPRESA, IDGRUPOEMPRESARIAL, IDPARCEIRO) VALUES (1, 1, 1)");
                Executar("INSERT INTO FILIAL (IDFILIAL, IDPARCEIRO, IDLOCAL, CENTRODISTRIBUICAO, DMA) VALUES (1, 1, 1, 0, 0)");
                Executar(@"INSERT INTO PARCEIRO (IDPARCEIRO, NOME, IDGRUPOEMPRESARIAL, ATIVO, TIPOPESSOA) VALUES (1, 'Matriz', 1, 1, 2), (10, 'Produtor Alfa', 1, 1, 1), (11, 'Produtor Beta', 1, 1, 1)");
                Executar("INSERT INTO LOCAL (IDLOCAL, IDPARCEIRO, IDFILIAL, ATIVO, ELIMINADO) VALUES (1, 1, 1, 1, 0), (10, 10, 1, 1, 0), (11, 11, 1, 1, 0)");
                Executar("INSERT INTO USUARIOLOCAL (IDUSUARIOLOCAL, IDUSUARIO, IDLOCAL, DATAINICIOVIGENCIA) VALUES (1, 7, 10, '2020-01-01 00:00:00'), (2, 7, 11, '2020-01-01 00:00:00')");
                util.Sessao = new ContextoSessao { Usuario = new Usuario { IDUsuario = 7 } };
                util.Sessao.Filial = new Filial { IDFilial = 1, IDGrupoEmpresarial = 1 };
                Assert.Equal(new long[] { 10 }, (await new ParceiroDAO().GetListParceirosDoUsuarioEUsuarioSuperiorAsync(nome: "alfa")).Select(p => p.IDParceiro).ToArray());
            }
            finally
            {
                File.Delete(esquema);
            }
        }

        [Fact]
        public async Task HistoricoDoRebanhoERecomendacoes_UmaLinhaPorRegistro()
        {
            string esquema = Path.Combine(Path.GetTempPath(), "crm-dao-" + Guid.NewGuid().ToString("N") + ".db");
            new SqlContext(() => new SqliteConnection("Data Source=" + esquema), NullLogger<SqlContext>.Instance).Migrate();
            SqliteConnection.ClearAllPools();
            Contexto.AssignNewInstance(TipoContexto.Smart, new TestContextoUtil(), esquema, new CultureInfo("pt-BR"));
            try
            {
                // RebanhoLeiteiroHistoricoDAO.cs: a breed with two consumption rows listed each history line twice
                Executar("CREATE TABLE RACA (IDRACA INTEGER PRIMARY KEY, DESCRICAO TEXT)");
                Executar("CREATE TABLE CATEGORIAANIMAL (IDCATEGORIAANIMAL INTEGER PRIMARY KEY, DESCRICAO TEXT)");
                Executar("INSERT INTO RACA VALUES (1, 'Holandesa')");
                Executar("INSERT INTO CATEGORIAANIMAL VALUES (1, 'Vaca em lactação')");
                Executar("INSERT INTO CONSUMOANIMAL (IDCONSUMOANIMAL, IDRACA) VALUES (1, 1), (2, 1)");
                Executar(@"INSERT INTO REBANHOLEITEIROHISTORICO (IDREBANHOLEITEIROHISTORICO, IDVISTORIAREBANHOLEITEIRO, IDRACA, IDCATEGORIAANIMAL,
                            NUMEROANIMAIS, SITUACAO, DATAHISTORICO, DATALEVANTAMENTO) VALUES (1, 9, 1, 1, 40, 1, '2026-03-01 00:00:00', '2026-03-01 00:00:00')");
                Assert.Single(new RebanhoLeiteiroHistoricoDAO().GetHistoricosPorVistoria(9));

                // RecomendacaoDAO.cs: a product in two classes was listed twice among the visit's recommendations
                Executar("INSERT INTO USUARIO (IDUSUARIO, NOTIFICACAONAOFECHAMENTO, ROOT, USACHAT) VALUES (7, 0, 0, 0)");
                Executar("INSERT INTO PARCEIRO (IDPARCEIRO, ATIVO, TIPOPESSOA) VALUES (3, 1, 1)");
                Executar("INSERT INTO ATENDIMENTO (IDATENDIMENTO, DATAINICIO, DATACADASTRO, IDFILIAL, IDPARCEIRO, IDUSUARIO) VALUES (5, '2026-03-01', '2026-03-01', 1, 3, 7)");
                Executar(@"INSERT INTO PRODUTO (IDPRODUTO, DESCRICAO, DISPONIVEL, DOSE, IDGRUPOREMESSA, INDUSTRIALIZADO, PESO, PRODUTOTIPO, QUANTIDADEAPRESENTACAO,
                            REQUERDADOSDEFERTILIZANTE, TIPOFRETE, TIPOPRODUTO, VERSAOLAYOUT) VALUES (11, 'Herbicida', 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0)");
                Executar("INSERT INTO PRODUTOCLASSE (IDPRODUTOCLASSE, IDCLASSEDEPRODUTO, IDPRODUTO) VALUES (1, 20, 11), (2, 21, 11)");
                Executar("INSERT INTO SAFRA (IDSAFRA, IDCULTURA, ORIGINACAOPORSILO) VALUES (2, 1, 0)");
                Executar(@"INSERT INTO RECOMENDACAO (IDRECOMENDACAO, IDFLUXODEATIVIDADEACOMPANHAMENTO, DATARECOMENDACAO, IDATENDIMENTO, IDPRODUTO, IDSAFRA, QUANTIDADE, AREA)
                            VALUES (1, 0, '2026-03-01', 5, 11, 2, 2, 10)");
                Assert.Single(new RecomendacaoDAO().GetProdutosRecomendacaoPorIDAtendimento(5));

                // ServicoAtendimentoDAO.cs: the async list of services to charge kept those of a visit whose order has a code
                Executar("INSERT INTO SERVICO (IDSERVICO, ACAO_CORRETIVA, REQUERASSINATURA) VALUES (1, 0, 0)");
                Executar("INSERT INTO SERVICOATENDIMENTO (IDSERVICOATENDIMENTO, IDSERVICO, IDATENDIMENTO, PARACOBRANCA) VALUES (1, 1, 5, 1)");
                Assert.Single(await new ServicoAtendimentoDAO().GetServicosComCobrancaPorAtendimentoAsync(5));
                Executar(@"INSERT INTO PVPEDIDO (IDPVPEDIDO, IDATENDIMENTO, CODIGO, DATAHORACADASTRO, DATAMOVIMENTO, DATAVENDA, COMISSAO1, COMISSAO2, IDCLIENTE, IDFILIAL, IDFILIALFATURAMENTO,
                            IDGRUPOEMPRESARIAL, IDLOCALFATURAMENTO, IDPVCONFIGURADORTIPONEGOCIACAO, IDPVMOEDA, IDPVTIPODENEGOCIACAO, IDPVTIPOPEDIDO, IDPARCEIRO, IDPESSOA, IDUSUARIOCADASTRO,
                            IDUSUARIOULTIMAALTERACAO, ISSERVICOATENDIMENTO, ISSUBSTITUICAO, MARGEMPERCENTUAL, MODOSUBSTITUICAO, PVFRETEMODALIDADE, PELOMENOSUMITEMUSATABELAPRECO, REPROCESSAITENS,
                            SITUACAO, SITUACAOEMABERTO, SITUACAOEMCORRECAO, TIPOAVALISTA, TROCA, VALIDARALERTABLOQUEIOAPROVACAO, VALORDESCONTOOUBONUS, VALORTOTALITENS, VALORTOTALLIQUIDO,
                            VALORTOTALLIQUIDOCALCULADO, VALORTOTALLIQUIDOCAMBIO) VALUES (1, 5, 'PV-1', '2026-03-01', '2026-03-01', '2026-03-01',
                            0, 0, 3, 1, 1, 1, 1, 0, 1, 0, 0, 3, 3, 7, 7, 1, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0)");
                Assert.Empty(await new ServicoAtendimentoDAO().GetServicosComCobrancaPorAtendimentoAsync(5));

                // VistoriaDAO.cs: the inspection report's header was not found, and its partner type ignored the report's partner group setting
                Executar("ALTER TABLE VISTORIA ADD COLUMN STAND");
                Executar("CREATE TABLE TALHAO (IDTALHAO INTEGER PRIMARY KEY, NOME TEXT)");
                Executar("INSERT INTO CIDADE (IDCIDADE, DESCRICAO, IDUNIDADEFEDERATIVA) VALUES (1, 'Cascavel', 1)");
                Executar("INSERT INTO PROPRIEDADE (IDPROPRIEDADE, DESCRICAO, IDCIDADE, IDUNIDADEDEMEDIDA) VALUES (1, 'Fazenda Boa Vista', 1, 1)");
                Executar("INSERT INTO LOCAL (IDLOCAL, IDPARCEIRO, DESCRICAO) VALUES (1, 3, 'Sede')");
                Executar("INSERT INTO VINCULOIMOBILIARIO (IDVINCULOIMOBILIARIO, IDPROPRIEDADE, IDLOCAL) VALUES (1, 1, 1)");
                Executar("INSERT INTO TIPOPARCEIRO (IDTIPOPARCEIRO, DESCRICAO) VALUES (1, 'Revenda'), (2, 'Cooperado')");
                Executar("INSERT INTO LOCALTIPOPARCEIRO (IDLOCALTIPOPARCEIRO, IDLOCAL, IDTIPOPARCEIRO, IDGRUPOPARCEIRO, DATAINICIOVIGENCIA) VALUES (1, 1, 1, 4, '2020-01-01'), (2, 1, 2, 6, '2020-01-01')");
                Executar("INSERT INTO CONFIGURACOES (IDCONFIGURACAO, CHAVE, VALOR) VALUES (1, @CHAVE, '4')", new Dictionary<string, object> { ["CHAVE"] = DCConfiguracao.IDGRUPOPARCEIRO_LAUDOVISTORIA });
                Executar("INSERT INTO VISTORIA (IDVISTORIA, CODIGO, IDATENDIMENTO, IDVINCULOIMOBILIARIO, IDSAFRA) VALUES (1, '10', 5, 1, 2)");
                Assert.Equal("Revenda", new VistoriaDAO().GetAtividadesVistoriaRelatorio(1)?.TIPOPARCEIRO);
            }
            finally
            {
                File.Delete(esquema);
            }
        }

        [Fact]
        public async Task LimiteMaisRecente_PedidosDoUltimoDia_ConfiguracaoDaExibicao()
        {
            // ContainerPVPedidoLimiteDeCreditoDAO.cs: the oldest credit limit was returned
            Executar(@"CREATE TABLE LIMITECREDITOPARCEIRO (IDLIMITECREDITO INTEGER PRIMARY KEY, IDPARCEIRO INTEGER, IDAREADENEGOCIO INTEGER,
                        VALORLIMITE NUMERIC, VALORUTILIZADO NUMERIC, VALORUTILIZADOCARTEIRA NUMERIC, DATAVENCIMENTO TEXT, DATACADASTRO TEXT)");
            Executar(@"INSERT INTO LIMITECREDITOPARCEIRO (IDLIMITECREDITO, IDPARCEIRO, VALORLIMITE, VALORUTILIZADO, DATACADASTRO)
                        VALUES (1, 7, 1000, 0, '2024-01-10 00:00:00'), (2, 7, 5000, 500, '2025-06-01 00:00:00')");
            var limite = await new ContainerPVPedidoLimiteDeCreditoDAO().GetContainerPVPedidoLimiteDeCreditoParceiroAsync(7);
            Assert.Equal(2, limite.IDLIMITECREDITO);
            Assert.Equal(4500m, limite.VALORLIMITEDECREDITOSALDODISPONIVEL);

            // ContainerConsultaPedidosEmAbertoDAO.cs: orders issued after midnight on the last day were left out
            Executar("CREATE TABLE LOCAL (IDLOCAL INTEGER PRIMARY KEY, CODIGO TEXT, DESCRICAO TEXT)");
            Executar("CREATE TABLE PARCEIRO (IDPARCEIRO INTEGER PRIMARY KEY, CODIGO TEXT, NOME TEXT)");
            Executar(@"CREATE TABLE PVPEDIDOSFATURAMENTOEMABERTO (IDPVPEDIDOSFATURAMENTOEMABERTO INTEGER PRIMARY KEY, CODIGOEMPRESA TEXT,
                        CODIGOPARCEIRO TEXT, PARCEIRO TEXT, CODIGOPRODUTO TEXT, PRODUTO TEXT, FATURADA TEXT, DEVOLVIDA INTEGER, SALDO NUMERIC,
                        ENTREGUE NUMERIC, VALORLIQUIDO NUMERIC, DOCUMENTO TEXT, DATAEMISSAO TEXT)");
            Executar("INSERT INTO LOCAL VALUES (1, '01', 'Matriz')");
            Executar("INSERT INTO PARCEIRO VALUES (7, '7', 'Produtor')");
            Executar(@"INSERT INTO PVPEDIDOSFATURAMENTOEMABERTO (IDPVPEDIDOSFATURAMENTOEMABERTO, CODIGOEMPRESA, CODIGOPARCEIRO, SALDO, VALORLIQUIDO, DATAEMISSAO)
                        VALUES (1, '01', '7', 5, 10, '2026-03-01 09:00:00'), (2, '01', '7', 5, 10, '2026-03-31 10:30:00'), (3, '01', '7', 5, 10, '2026-04-01 08:00:00')");
            var pedidos = await new ContainerConsultaPedidosEmAbertoDAO().GetListConsultaRelatorio(new CRM.Entidades.container.ContainerConsultaPedidosEmAbertoParam
            {
                DataInicio = new DateTime(2026, 3, 1),
                DataFim = new DateTime(2026, 3, 31)
            });
            Assert.Equal(new long[] { 1, 2 }, pedidos.Select(p => p.IDPVPEDIDOSFATURAMENTOEMABERTO).OrderBy(i => i).ToArray());

            // ConfiguradorGestaoOportunidadesDataFechamentoDAO.cs: a setting not linked to the funnel's display row was returned
            Executar("CREATE TABLE CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO (IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO INTEGER PRIMARY KEY, NOMENCLATURA TEXT, FORMATODATA INTEGER)");
            Executar(@"CREATE TABLE CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO (IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO INTEGER PRIMARY KEY,
                        IDCONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO INTEGER, IDOPORTUNIDADE_FUNIL INTEGER, IDOPORTUNIDADE_FUNIL_ETAPA INTEGER, PRAZOMAXIMOCADASTRO INTEGER)");
            Executar("CREATE TABLE OPORTUNIDADE_FUNIL (IDOPORTUNIDADE_FUNIL INTEGER PRIMARY KEY)");
            Executar("CREATE TABLE OPORTUNIDADE_FUNIL_ETAPA (IDOPORTUNIDADE_FUNIL_ETAPA INTEGER PRIMARY KEY)");
            Executar("INSERT INTO CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTO VALUES (1, 'Fechamento', 1), (2, 'Entrega', 2)");
            Executar("INSERT INTO CONFIGURADORGESTAOOPORTUNIDADESDATAFECHAMENTOEXIBICAO VALUES (1, 2, 10, 20, 30)");
            Executar("INSERT INTO OPORTUNIDADE_FUNIL VALUES (10)");
            Executar("INSERT INTO OPORTUNIDADE_FUNIL_ETAPA VALUES (20)");
            var configuracaoDAO = new ConfiguradorGestaoOportunidadesDataFechamentoDAO();
            Assert.Equal("Entrega", (await configuracaoDAO.GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilEEtapaAsync(10, 20)).Nomenclatura);
            Assert.Equal("Entrega", (await configuracaoDAO.GetConfiguradorGestaoOportunidadesNomenclaturaEDataPorIDFunilAsync(10)).Nomenclatura);
        }

        [Fact]
        public async Task DAOsNoEsquemaDoDispositivo_LocalComNomeDoParceiroECampanhaDeFilialVencida()
        {
            string esquema = Path.Combine(Path.GetTempPath(), "crm-dao-" + Guid.NewGuid().ToString("N") + ".db");
            new SqlContext(() => new SqliteConnection("Data Source=" + esquema), NullLogger<SqlContext>.Instance).Migrate();
            SqliteConnection.ClearAllPools();
            var util = new TestContextoUtil();
            Contexto.AssignNewInstance(TipoContexto.Smart, util, esquema, new CultureInfo("pt-BR"));
            DCParametro.atualizarParametros();
            try
            {
                // LocalDAO.cs: with the partner name shown in the site, the partner's own sites named an alias never joined
                Executar("INSERT INTO GRUPOPARAMETRO (IDGRUPOPARAMETRO) VALUES (1)");
                Executar("INSERT INTO PARAMETRO (IDPARAMETRO, IDGRUPOPARAMETRO, NOME) VALUES (1, 1, 'EXIBIR_NOME_PARCEIRO_LOCAL')");
                Executar("INSERT INTO PARAMETROFILIAL (IDPARAMETROFILIAL, IDPARAMETRO, IDFILIAL, VALOR) VALUES (1, 1, -1, '1')");
                Executar("INSERT INTO PARCEIRO (IDPARCEIRO, NOME, ATIVO, TIPOPESSOA) VALUES (7, 'Fazenda Boa Vista', 1, 'F')");
                Executar("INSERT INTO LOCAL (IDLOCAL, IDPARCEIRO, DESCRICAO, ATIVO, ELIMINADO) VALUES (70, 7, 'Sede', 1, 0)");
                Executar("INSERT INTO USUARIO (IDUSUARIO, NOTIFICACAONAOFECHAMENTO, ROOT, USACHAT, DATAINICIOVIGENCIAVENDEDOR) VALUES (5, 0, '0', 0, '2020-01-01')");
                Executar("INSERT INTO USUARIOLOCAL (IDUSUARIOLOCAL, IDUSUARIO, IDLOCAL) VALUES (1, 5, 70)");
                util.Sessao = new CRM.DAO.contexto.ContextoSessao { Usuario = new Usuario { IDUsuario = 5 } };
                Assert.Equal(new long[] { 70 }, new LocalDAO().GetLocalPadraoParceiroAtendimento(7).Select(l => l.IDLocal).ToArray());

                // PVCampanhaOfertaProdutoDAO.cs: an offer whose branch link expired matched while another offer's link to that branch was in force
                Executar(@"INSERT INTO PVCAMPANHAOFERTA (IDPVCAMPANHAOFERTA, API, IDGRUPOEMPRESARIAL, TIPOCAMPANHAOFERTA, VALORMINIMOCAMPANHA, DATAINICIOVIGENCIA)
                            VALUES (1, 0, 1, 1, '0', '2020-01-01 00:00:00'), (2, 0, 1, 1, '0', '2020-01-01 00:00:00')");
                Executar(@"INSERT INTO PVCAMPANHAOFERTAFILIAL (IDPVCAMPANHAOFERTAFILIAL, IDPVCAMPANHAOFERTA, IDFILIAL, DATAHORACADASTRO, DATAINICIOVIGENCIA, DATAFIMVIGENCIA)
                            VALUES (1, 1, 10, '2020-01-01 00:00:00', '2020-01-01 00:00:00', '2021-01-01 00:00:00'), (2, 2, 10, '2020-01-01 00:00:00', '2020-01-01 00:00:00', NULL)");
                Executar(@"INSERT INTO PVCAMPANHAOFERTAPRODUTO (IDPVCAMPANHAOFERTAPRODUTO, IDPVCAMPANHAOFERTA, IDPRODUTO, DATAHORACADASTRO, DATAINICIOVIGENCIA)
                            VALUES (1, 1, 300, '2020-01-01 00:00:00', '2020-01-01 00:00:00'), (2, 2, 300, '2020-01-01 00:00:00', '2020-01-01 00:00:00')");
                var vigentes = await new PVCampanhaOfertaProdutoDAO().GetVigenteByIDProdutoAsync(300, 10, -1, null, 1);
                Assert.Equal(new long?[] { 2 }, vigentes.Select(p => p.IDPVCampanhaOferta).ToArray());
            }
            finally
            {
                DCParametro.atualizarParametros();
                File.Delete(esquema);
            }
        }

        [Fact]
        public async Task DAOsNoEsquemaDoDispositivo_TiposDeNegociacaoAtivosRegraVigenteETermometro()
        {
            string esquema = Path.Combine(Path.GetTempPath(), "crm-dao-" + Guid.NewGuid().ToString("N") + ".db");
            new SqlContext(() => new SqliteConnection("Data Source=" + esquema), NullLogger<SqlContext>.Instance).Migrate();
            SqliteConnection.ClearAllPools();
            var sessao = new ContextoSessao { Filial = new Filial { IDFilial = 1, IDGrupoEmpresarial = 1 } };
            Contexto.AssignNewInstance(TipoContexto.Smart, new TestContextoUtil { Sessao = sessao }, esquema, new CultureInfo("pt-BR"));
            try
            {
                // PVTipoDeNegociacaoDAO.cs: with an area, inactive types and other groups' types were listed
                Executar(@"INSERT INTO PVTIPODENEGOCIACAO (IDPVTIPODENEGOCIACAO, DESCRICAO, ATIVO, IDGRUPOEMPRESARIAL, CATEGORIA, CATEGORIAMAQUINARIOS, COTACAOMANUALDOPEDIDO,
                            DATAHORACADASTRO, IDUSUARIOCADASTRO, NAOPERMITIRCOMPRASAVISTAPFPARCEIRO, PVCAMBIOECOMISSAO, RECALCULAPARCELA, TROCA)
                            VALUES (1, 'Venda', 1, 1, 0, 0, 0, '2020-01-01', 1, 0, 0, 0, 0), (2, 'Inativo', 0, 1, 0, 0, 0, '2020-01-01', 1, 0, 0, 0, 0), (3, 'Outro grupo', 1, 2, 0, 0, 0, '2020-01-01', 1, 0, 0, 0, 0)");
                Assert.Equal(new long[] { 1 }, new PVTipoDeNegociacaoDAO().GetListAtivosComGrupoEmpresarialDoContexto(100).Select(t => t.IDPVTipoDeNegociacao).ToArray());

                // RegraAcrescimoDescontoDAO.cs: a rule with no end date applied before its start date
                Executar("INSERT INTO REGRADESCONTOREGRAS (IDREGRADESCONTOREGRAS, IDREGRADESCONTO, IDPRODUTO, DATAINICIOVIGENCIA) VALUES (1, 9, 5, '2020-01-01 00:00:00'), (2, 9, 5, @DATA)",
                    new Dictionary<string, object> { ["DATA"] = DateTime.Today.AddDays(3) });
                Assert.Equal(new[] { "1" }, (await new RegraAcrescimoDescontoDAO().GetPorRegraDescontoRegraAsync(9, 5, null, "PRODUTO", null)).Select(r => r.IDRegraDescontoRegras).ToArray());

                // OportunidadeTermometroDAO.cs: saving a stored rating left its change date unset
                Executar("INSERT INTO OPORTUNIDADETERMOMETRO (IDOPORTUNIDADETERMOMETRO, DESCRICAO) VALUES (1, 'Quente')");
                var termometro = new OportunidadeTermometro { IDOportunidadeTermometro = 1, Descricao = "Morno" };
                new OportunidadeTermometroDAO().Salvar(termometro);
                Assert.Equal(DateTime.Today, termometro.Dataalteracao.Date);
            }
            finally
            {
                File.Delete(esquema);
            }
        }

        [Fact]
        public async Task DAOsNoEsquemaDoDispositivo_PaginaDoChatEstagioDoCampoEConfiguracaoDaTransferencia()
        {
            string esquema = Path.Combine(Path.GetTempPath(), "crm-dao-" + Guid.NewGuid().ToString("N") + ".db");
            new SqlContext(() => new SqliteConnection("Data Source=" + esquema), NullLogger<SqlContext>.Instance).Migrate();
            SqliteConnection.ClearAllPools();
            var util = new TestContextoUtil();
            Contexto.AssignNewInstance(TipoContexto.Smart, util, esquema, new CultureInfo("pt-BR"));
            try
            {
                // AtendimentoViaChatMensagemDAO.cs: a page after one skipped message held eleven rows, not ten
                Executar("INSERT INTO USUARIO (IDUSUARIO, NOTIFICACAONAOFECHAMENTO, ROOT, USACHAT) VALUES (7, 0, 0, 0)");
                Executar("INSERT INTO PARCEIRO (IDPARCEIRO, ATIVO, TIPOPESSOA) VALUES (3, 1, 1)");
                Executar(@"WITH RECURSIVE N(I) AS (SELECT 1 UNION ALL SELECT I + 1 FROM N WHERE I < 12)
                            INSERT INTO ATENDIMENTOVIACHATMENSAGEM (IDATENDIMENTOVIACHATMENSAGEM, DATAMENSAGEM, DATASERVIDOR, IDATENDIMENTOVIACHATCONVERSA,
                            IDMSGSERVIDOR, IDPARCEIRO, IDUSUARIO, ORIGEM) SELECT I, '2026-03-01 08:00:00', '2026-03-01 08:00:00', 1, I, 3, 7, 1 FROM N");
                Assert.Equal(10, (await new AtendimentoViaChatMensagemDAO().GetListByConversaAsync(1, new object[] { 1 })).Count);
                // AtendimentoViaChatMensagemDAO.cs: the conversation's last message was its first one
                util.Sessao = new ContextoSessao { Usuario = new Usuario { IDUsuario = 7 } };
                Assert.Equal(12, (await new AtendimentoViaChatMensagemDAO().GetUltimaMensagemGrupoAsync(1)).IDAtendimentoViaChatMensagem);

                // CampoDemonstrativoProdutoEstagioDAO.cs: saving an existing stage gave it a new id and a second row
                Executar("INSERT INTO DRALATRA (IDDRALATRA, INICIOPROX, FINALPROX) VALUES (1, -1001, -2000)");
                Executar("INSERT INTO CAMPODEMONSTRATIVOPRODUTOESTAGIO (IDCAMPODEMONSTRATIVOPRODUTOESTAGIO, IDCAMPODEMONSTRATIVOPRODUTO, IDESTAGIO) VALUES (5, 2, 8)");
                await new CampoDemonstrativoProdutoEstagioDAO().Salvar(new CampoDemonstrativoProdutoEstagio { IDCampoDemonstrativoProdutoEstagio = 5, IDCampoDemonstrativoProduto = 2, IDEstagio = 9 });
                using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
                {
                    oSQL.SQL = "SELECT IDCAMPODEMONSTRATIVOPRODUTOESTAGIO || '/' || IDESTAGIO AS VALOR FROM CAMPODEMONSTRATIVOPRODUTOESTAGIO";
                    Assert.Equal(new[] { "5/9" }, oSQL.Open<EntidadeGenerica>().Select(e => e.Valor).ToArray());
                }

                // DCConfiguracao.cs: the own-available transfer setting read the planned-outflow balance setting
                Executar("INSERT INTO CONFIGURACOES (IDCONFIGURACAO, CHAVE, VALOR) VALUES (1, @CHAVE, '1')", new Dictionary<string, object> { ["CHAVE"] = DCConfiguracao.EXIBIR_TRF_SALDO_SAIDAS_PREVISTAS });
                Assert.False(new ConfiguracoesDAO().GetConfiguracaoBool(DCConfiguracao.EXIBIR_TRF_PROPRIODISPONIVEL));
                Assert.NotEqual(com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao.EXIBIR_TRF_SALDO_SAIDAS_PREVISTAS, com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracao.EXIBIR_TRF_PROPRIODISPONIVEL);
            }
            finally
            {
                File.Delete(esquema);
            }
        }

        private class CampoEmCache
        {
            [System.ComponentModel.DataAnnotations.Schema.Column("DESCRICAO")]
            public string Descricao { get; set; }
            [System.ComponentModel.DataAnnotations.Schema.ForeignKey("IDOUTRO")]
            public TimeDeFutebol Outro { get; set; }
        }

        [Fact]
        public async Task PropertyCacheDC_CamposEJuncoesNaMesmaInstanciaNaoMudamOCache()
        {
            // PropertyCacheDC.cs: the cache held the instance's live list, which a later GetJoinsConsulta on that instance cleared
            System.Linq.Expressions.Expression<Func<CampoEmCache, object>>[] tudo = { c => c };
            var cache = new PropertyCacheDC<CampoEmCache>();
            string campos = await cache.GetFieldsConsulta(tudo);
            await cache.GetJoinsConsulta(tudo);
            Assert.Equal("CampoEmCache.DESCRICAO AS CampoEmCache_X_DESCRICAO", campos);
            Assert.Equal(campos, await new PropertyCacheDC<CampoEmCache>().GetFieldsConsulta(tudo));

            System.Linq.Expressions.Expression<Func<CampoEmCache, object>>[] outro = { c => c.Outro };
            cache = new PropertyCacheDC<CampoEmCache>();
            string juncoes = await cache.GetJoinsConsulta(outro);
            await cache.GetJoinsConsulta(new System.Linq.Expressions.Expression<Func<CampoEmCache, object>>[] { c => c.Descricao });
            Assert.StartsWith("LEFT JOIN TimeDeFutebol AS CampoEmCache_X_Outro", juncoes);
            Assert.Equal(juncoes, await new PropertyCacheDC<CampoEmCache>().GetJoinsConsulta(outro));
        }

        [Fact]
        public void DAOsNoEsquemaDoDispositivo_TabelasDePrecoDaFilialPelaDescricao()
        {
            string esquema = Path.Combine(Path.GetTempPath(), "crm-dao-" + Guid.NewGuid().ToString("N") + ".db");
            new SqlContext(() => new SqliteConnection("Data Source=" + esquema), NullLogger<SqlContext>.Instance).Migrate();
            SqliteConnection.ClearAllPools();
            Contexto.AssignNewInstance(TipoContexto.Smart, new TestContextoUtil(), esquema, new CultureInfo("pt-BR"));
            try
            {
                // PVTabelaPrecoDAO.cs: the branch's price tables in force came back whatever description was searched
                Executar(@"INSERT INTO PVTABELAPRECO (IDPVTABELAPRECO, DESCRICAO, DATAHORACADASTRO, DATAHORAINICIOVIGENCIA, DIASPREV, DISPONIVEL, IDGRUPOEMPRESARIAL, IDPVMOEDA,
                            IDTABELAPRECO, IDUSUARIOCADASTRO, MULTIMOEDA, TIPODESCONTOPADRAO, TIPODESCONTOPADRAOCOMERCIAL, TIPODESCONTOPADRAOCOMERCIALOFERTA, TIPODESCONTOPADRAOINCONDICIONAL)
                            VALUES (1, 'Tabela Soja', '2020-01-01', '2020-01-01', 0, 1, 1, 1, 0, 1, 0, 0, 0, 0, 0), (2, 'Tabela D''Oeste', '2020-01-01', '2020-01-01', 0, 1, 1, 1, 0, 1, 0, 0, 0, 0, 0)");
                Executar("INSERT INTO PVTABELAPRECOFILIAL (IDPVTABELAPRECOFILIAL, IDPVTABELAPRECO, IDFILIAL, DATAHORAINICIOVIGENCIA) VALUES (1, 1, 10, '2020-01-01'), (2, 2, 10, '2020-01-01')");
                var dao = new PVTabelaPrecoDAO();
                Assert.Equal(new long[] { 1 }, dao.GetTabelaPrecosPorFilialVigente(10, null, "soja").Select(t => t.IDPVTabelaPreco).ToArray());
                Assert.Equal(new long[] { 2 }, dao.GetTabelaPrecosPorFilialVigente(10, null, "d'oeste").Select(t => t.IDPVTabelaPreco).ToArray());
                Assert.Equal(2, dao.GetTabelaPrecosPorFilialVigente(10).Count);
            }
            finally
            {
                File.Delete(esquema);
            }
        }

        [Fact]
        public void DAOsNoEsquemaDoDispositivo_AvaliacoesDaFilialVinculoDaSafraTelefoneEEstoquePorCategoria()
        {
            string esquema = Path.Combine(Path.GetTempPath(), "crm-dao-" + Guid.NewGuid().ToString("N") + ".db");
            new SqlContext(() => new SqliteConnection("Data Source=" + esquema), NullLogger<SqlContext>.Instance).Migrate();
            SqliteConnection.ClearAllPools();
            var sessao = new ContextoSessao { Filial = new Filial { IDFilial = 1, IDGrupoEmpresarial = 1 } };
            Contexto.AssignNewInstance(TipoContexto.Smart, new TestContextoUtil { Sessao = sessao }, esquema, new CultureInfo("pt-BR"));
            try
            {
                Executar("INSERT INTO USUARIO (IDUSUARIO, NOTIFICACAONAOFECHAMENTO, ROOT, USACHAT) VALUES (7, 0, 0, 0)");
                Executar("INSERT INTO PARCEIRO (IDPARCEIRO, NOME, ATIVO, TIPOPESSOA, IDGRUPOEMPRESARIAL) VALUES (3, 'Produtor', 1, 1, 1)");
                Executar(@"INSERT INTO PRODUTO (IDPRODUTO, DESCRICAO, DISPONIVEL, DOSE, IDGRUPOREMESSA, INDUSTRIALIZADO, PESO, PRODUTOTIPO, QUANTIDADEAPRESENTACAO,
                            REQUERDADOSDEFERTILIZANTE, TIPOFRETE, TIPOPRODUTO, VERSAOLAYOUT) VALUES (11, 'Herbicida', 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0), (12, 'Fungicida', 1, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0)");

                // ContainerBuscaAprovacaoPendenteDAO.cs: finished machine evaluations of every branch were listed
                Executar(@"INSERT INTO CONFIGURADORAVALIACAO (IDCONFIGURADORAVALIACAO, DATAHORACADASTRO, EXIBIRCODIGONADESCRICAODAMAQUINA, IDREGRAAPROVACAOTECNICA, IDUSUARIOCADASTRO,
                            ORDEMAVALIACAOCOMERCIAL, ORDEMAVALIACAOFINANCEIRA) VALUES (1, '2026-03-01', 0, 0, 7, 0, 0)");
                Executar("INSERT INTO MAQUINA (IDMAQUINA, IDPRODUTO, VALOR) VALUES (1, 11, '0')");
                Executar("INSERT INTO PARCEIROMAQUINA (IDPARCEIROMAQUINA, IDMAQUINA, IDPARCEIRO) VALUES (1, 1, 3)");
                Executar(@"INSERT INTO AVALIACAOMAQUINAAPLICADA (IDAVALIACAOMAQUINAAPLICADA, CODIGO, DATAHORACADASTRO, IDCONFIGURADORAVALIACAO, IDETAPA, IDFILIAL, IDMAQUINA,
                            IDPARCEIRO, IDUSUARIOCADASTRO, SITUACAO) VALUES (1, 1, '2026-03-01', 1, 1, 10, 1, 3, 7, 3), (2, 2, '2026-03-01', 1, 1, 20, 1, 3, 7, 3)");
                Assert.Equal(new long?[] { 1 }, new ContainerBuscaAprovacaoPendenteDAO().GetListAvaliacaoMaquinaUsadaBloqueadosByFilial(new long[] { 10 }).Select(a => a.IDAVALIACAOMAQUINAAPLICADA).ToArray());

                // ConversorMoedasCotacaoSafraDAO.cs: the crop-season link was read into the currency-pair entity
                var vinculoDAO = new ConversorMoedasCotacaoSafraDAO();
                vinculoDAO.Salvar(new ConversorMoedasCotacaoSafra { IDConversorMoedasCotacaoSafra = 1, IDConversorMoedasCotacao = 4, IDSafra = 2, IDUsuarioCadastro = 7, DataHoraCadastro = new DateTime(2026, 3, 1) });
                Assert.Equal(2, Assert.IsType<ConversorMoedasCotacaoSafra>((object)vinculoDAO.GetPorID(1)).IDSafra);

                // FiltroPolivalenteDAO.cs: the phone column followed the email option
                Executar("INSERT INTO PESSOAFISICA (IDPESSOAFISICA) VALUES (3)");
                Executar("INSERT INTO PESSOAFISICACOMPLEMENTAR (IDPESSOAFISICACOMPLEMENTAR, IDPESSOAFISICA, CELULAR) VALUES (1, 3, '45999990000')");
                Executar("INSERT INTO FILTROPOLIVALENTERESULTADO (IDFILTROPOLIVALENTERESULTADO, IDFILTROPOLIVALENTE, IDPARCEIRO, DATAAPLICACAO) VALUES (1, 5, 3, '2026-03-01')");
                var opcoes = new CRM.Entidades.container.ContainerFiltroPolivalenteOpcoesGrid { Telefone = true };
                Assert.Equal("45999990000", new FiltroPolivalenteDAO().GetResultadoFiltro(new List<FiltroPolivalenteFiltros>(), opcoes, true, 5, null).Single().TELEFONE);

                // ContainerBuscaEstoqueMoedaCategoriaDAO.cs: the segment added to the filter's list on a search without category stayed for the next search
                Executar(@"CREATE TABLE ESTOQUEUNIDADEMEDIDAMOEDA (IDFILIAL INTEGER, IDPRODUTO INTEGER, IDUNIDADEDEMEDIDA INTEGER, ESTOQUEDISPONIVELREAL NUMERIC,
                            ESTOQUEDISPONIVELDOLAR NUMERIC, ESTOQUEFISICOREAL NUMERIC, ESTOQUEFISICODOLAR NUMERIC)");
                Executar("INSERT INTO ESTOQUEUNIDADEMEDIDAMOEDA VALUES (1, 11, 1, 5, 1, 5, 1), (1, 12, 1, 8, 2, 8, 2)");
                Executar("INSERT INTO UNIDADEDEMEDIDA (IDUNIDADEDEMEDIDA, DESCRICAO) VALUES (1, 'Litro')");
                Executar("INSERT INTO PRODUTOCLASSE (IDPRODUTOCLASSE, IDCLASSEDEPRODUTO, IDPRODUTO) VALUES (1, 7, 11), (2, 9, 12)");
                var filtro = new CRM.Entidades.container.ContainerBuscaEstoqueMoedaCategoria { IDFIlial = 1, IDSegmento = 7, ListIDsCategoria = new List<long>() };
                var estoqueDAO = new ContainerBuscaEstoqueMoedaCategoriaDAO();
                Assert.Equal(new[] { "Herbicida" }, estoqueDAO.GetListGrid(filtro).Select(e => e.Produto).ToArray());
                filtro.IDCategoria = 9;
                Assert.Equal(new[] { "Fungicida" }, estoqueDAO.GetListGrid(filtro).Select(e => e.Produto).ToArray());
            }
            finally
            {
                File.Delete(esquema);
            }
        }
    }
}
