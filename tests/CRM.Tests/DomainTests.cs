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
using SQLite;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The older data stack (005/006) on a real database file: the schema from AtualizacaoDB plus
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

            AtualizacaoDB.AtualizaBancoDeDados(null, null);

            var cx = MobileConnection.connection;
            cx.Execute("CREATE TABLE DRALATRA (SEQUENCIA NUMERIC, INICIOATUAL INTEGER, FINALATUAL INTEGER, INICIOPROX INTEGER, FINALPROX INTEGER, ULTIMASEQUENCIA INTEGER, SOLICITARFAIXA INTEGER)");
            cx.Execute("CREATE TABLE DCANALISALOG (IDDCANALISALOG INTEGER PRIMARY KEY, IDTABLE INTEGER, TABLENAME VARCHAR)");
            cx.Execute("CREATE TABLE DCSYNCID (SYNCID INTEGER)");
            cx.Execute("CREATE TABLE DCTABLENAME (IDTABLE INTEGER, TABLENAME VARCHAR, ORDEM NUMERIC, PRIMARYKEY VARCHAR, LIMITEDIASENVIOCAMPOIMAGEM INTEGER)");
            cx.Execute("CREATE TABLE DCDATABASELOG (LOG BLOB, SYNCID NUMERIC, DBID NUMERIC)");
            cx.Execute("CREATE TABLE DCDATACHANGED (SYNCID NUMERIC, ID INTEGER, TABLENAME VARCHAR, COMMAND NUMERIC, XML BLOB)");
            cx.Execute("CREATE TABLE CIDADE (IDCIDADE INTEGER, DESCRICAO VARCHAR, IDUNIDADEFEDERATIVA INTEGER)");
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
    
        [Fact]
        public void DataVisibilityFilterFollowsTheMostOpenVisitSetting()
        {
            var cx = MobileConnection.connection;
            cx.Execute("CREATE TABLE CONFIGURACOES (IDCONFIGURACAO INTEGER, CHAVE VARCHAR, VALOR VARCHAR, IDUSUARIO INTEGER)");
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
            cx.Execute("INSERT INTO USUARIO (IDUSUARIO, DATAINICIOVIGENCIATECNICO) VALUES (7, '2020-01-01')");
            cx.Execute("INSERT INTO PARCEIRO VALUES (10, 12), (11, NULL), (12, NULL)");
            cx.Execute("INSERT INTO LOCAL VALUES (100, 10, 1, 1, 1, 0), (101, 11, 1, 1, 1, 0)");
            cx.Execute("INSERT INTO USUARIOLOCAL (IDUSUARIOLOCAL, IDLOCAL, IDUSUARIO, DATAINICIOVIGENCIA) VALUES (1, 100, 7, '2020-01-01')");

            var vistos = cx.QueryScalars<long>("SELECT P.IDPARCEIRO FROM PARCEIRO P WHERE " +
                repo.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ATENDIMENTO", "P.IDUSUARIO", "P.IDPARCEIRO", "P.IDLOCAL") + " ORDER BY 1");
            Assert.Equal(new long[] { 10, 12 }, vistos);
        }
    }
}
