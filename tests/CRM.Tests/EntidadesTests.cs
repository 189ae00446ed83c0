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
using CRM.Entidades.entidades;
using CRMSync.Data.Configuration;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The entities' schema as the sync's EF model creates it on SQLite (each entity mapped by
    /// CRMSync.Data's SqliteEntityMappingConfiguration, as AddEntities does), read back through the DAOs'
    /// own SQL over CRM.DAO.SQLite's SQLQuery: the path the app runs on.
    /// </summary>
    [Collection("CRM.DAO.Contexto")]
    public class EntidadesTests : IDisposable
    {
        private class EsquemaContext : DbContext
        {
            private readonly string arquivo;
            private readonly Type[] entidades;

            public EsquemaContext(string arquivo, params Type[] entidades)
            {
                this.arquivo = arquivo;
                this.entidades = entidades;
            }

            protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
                => optionsBuilder.UseSqlite("Data Source=" + arquivo);

            protected override void OnModelCreating(ModelBuilder modelBuilder)
            {
                foreach (var entidade in entidades)
                    new SqliteEntityMappingConfiguration(entidade).Map(modelBuilder);
            }
        }

        private const string Sync = "CREATED_AT, UPDATED_AT, VERSIONSYNC, SYNCED";
        private const string SyncValores = "'2026-01-01', '2026-01-01', 1, 1";

        private readonly string banco;

        public EntidadesTests()
        {
            banco = Path.Combine(Path.GetTempPath(), "crm-entidades-" + Guid.NewGuid().ToString("N") + ".db");
            using (var contexto = new EsquemaContext(banco, typeof(Cultura), typeof(CondicaoTabelaPreco),
                       typeof(CondicaoTabelaPrecoTroca), typeof(IncompatibilidadeProduto), typeof(Produto), typeof(LinhaProduto)))
                contexto.Database.EnsureCreated();
            SqliteConnection.ClearAllPools();
            Contexto.AssignNewInstance(TipoContexto.Smart, new TestContextoUtil(), banco, new CultureInfo("pt-BR"));
        }

        public void Dispose()
        {
            File.Delete(banco);
        }

        private static void Executar(string sql)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                oSQL.SQL = sql;
                oSQL.ExecSQL();
            }
        }

        [Fact]
        public void PedidoVendaNegociacaoTroca_GetCommodity_LeAsCulturasDaTrocaVigenteAtivaNoEsquemaDoEF()
        {
            Executar($"INSERT INTO CULTURA (IDCULTURA, DESCRICAO, PERENE, {Sync}) VALUES (1, 'Soja', 0, {SyncValores}), (2, 'Soja Safrinha', 0, {SyncValores}), (3, 'Milho', 0, {SyncValores})");
            // Condition 10 is in force; condition 11 (same payment condition and table) ended last month.
            Executar($@"INSERT INTO CONDICAOTABELAPRECO (IDCONDICAOTABELAPRECO, IDCONDICAODEPAGAMENTO, IDTABELADEPRECO, DATAINICIOVIGENCIA, DATAFIMVIGENCIA, {Sync})
                        VALUES (10, 5, 7, DATE('now', '-30 days'), NULL, {SyncValores}),
                               (11, 5, 7, DATE('now', '-90 days'), DATE('now', '-30 days'), {SyncValores})");
            Executar($@"INSERT INTO CONDICAOTABELAPRECOTROCA (IDCONDICAOTABELAPRECOTROCA, IDCONDICAOTABELAPRECO, IDCULTURA, ATIVO, {Sync})
                        VALUES (100, 10, 1, 1, {SyncValores}),
                               (101, 10, 2, 0, {SyncValores}),
                               (102, 10, 3, 1, {SyncValores}),
                               (103, 11, 1, 1, {SyncValores})");

            List<CondicaoTabelaPrecoTroca> commodities = new PedidoVendaNegociacaoTrocaDAO().GetCommodity(5, 7, "soja");

            // Milho does not match the text, Soja Safrinha's barter row is inactive and row 103
            // belongs to the condition no longer in force.
            var commodity = Assert.Single(commodities);
            Assert.Equal(100, commodity.IDCondicaoTabelaPrecoTroca);
            Assert.Equal(1, commodity.IDCultura);
            Assert.Equal("Soja", commodity.Descricao);
            Assert.Equal("Soja", commodity.CulturaEntidade.Descricao);
        }

        [Fact]
        public void IncompatibilidadeProduto_GetPorLinhaProduto_UmParNasDuasOrdensContaUmaVez()
        {
            Executar($"INSERT INTO LINHAPRODUTO (IDLINHAPRODUTO, {Sync}) VALUES (4, {SyncValores})");
            const string obrigatorios = "DISPONIVEL, DOSE, IDGRUPOREMESSA, INDUSTRIALIZADO, PESO, PRODUTOTIPO, QUANTIDADEAPRESENTACAO, REQUERDADOSDEFERTILIZANTE, TIPOFRETE, TIPOPRODUTO, VERSAOLAYOUT";
            const string valores = "1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0";
            Executar($@"INSERT INTO PRODUTO (IDPRODUTO, IDLINHAPRODUTO, ATIVO, {obrigatorios}, {Sync})
                        VALUES (1, 4, 1, {valores}, {SyncValores}), (2, 4, NULL, {valores}, {SyncValores}), (3, 4, 1, {valores}, {SyncValores})");
            Executar($@"INSERT INTO INCOMPATIBILIDADEPRODUTO (IDINCOMPATIBILIDADEPRODUTO, IDPRODUTO1, IDPRODUTO2, ATIVO, {Sync})
                        VALUES (1, 1, 2, 1, {SyncValores}), (2, 2, 1, NULL, {SyncValores}), (3, 1, 3, 1, {SyncValores})");

            HashSet<IncompatibilidadeProduto> pares = new IncompatibilidadeProdutoDAO().GetPorLinhaProduto(4);

            Assert.Equal(2, pares.Count);
            Assert.Contains(new IncompatibilidadeProduto { Idproduto1 = 2, Idproduto2 = 1 }, pares);
            Assert.Contains(new IncompatibilidadeProduto { Idproduto1 = 3, Idproduto2 = 1 }, pares);
            Assert.DoesNotContain(new IncompatibilidadeProduto { Idproduto1 = 2, Idproduto2 = 3 }, pares);
        }
    }
}
