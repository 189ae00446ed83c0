using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using com.pelnedex.crm.arquitetura.repository.cache;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;
using CRMSync.Data.Native;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// The older data stack on a database built the way the app builds it: the sync's schema
    /// migration, then AtualizacaoDB for the tables of the repositories and domain entities.
    /// </summary>
    [Collection("MobileContext")]
    public partial class DataTests : IDisposable
    {
        public class NextIdSmart { public long NextID { get; set; } }

        private class SemCache : ICacheBO { public void RemoveCacheBySQL(string sql) { } }

        public class Coluna { public string name { get; set; } public int notnull { get; set; } public string dflt_value { get; set; } }

        private const long USUARIO = 7, FILIAL = 10, GRUPO = 1, SITE_DO_USUARIO = 100, OUTRO_SITE = 200;

        private readonly string pasta;

        public DataTests()
        {
            pasta = Path.Combine(Path.GetTempPath(), "crm-data-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(pasta);
            string arquivo = Path.Combine(pasta, "database.db");

            new SqlContext(() => new SqliteConnection("Data Source=" + arquivo), NullLogger<SqlContext>.Instance).Migrate(null, null);
            SqliteConnection.ClearAllPools();

            MobileConnection.CloseConnection();
            MobileContext.Instance.databasePath = arquivo;
            ArquiteturaRepository.Instance.NextIdSmart = new NextIdSmart();
            CacheRepository._ICacheBO = new SemCache();
            CRM_Mobile.Domain.Contexto.AssignNewInstance();
            MobileContext.Instance.setIdUsuario(USUARIO);
            MobileContext.Instance.setIdFilial(FILIAL);
            MobileContext.Instance.setIdGrupoEmpresarial(GRUPO);
            MobileContext.Instance.setIdsRegiaoTRR(new List<long>());

            AtualizacaoDB.AtualizaBancoDeDados(null, null);
        }

        public void Dispose()
        {
            MobileConnection.CloseConnection();
            MobileContext.Instance.databasePath = null;
            try { Directory.Delete(pasta, true); } catch (IOException) { }
        }

        /// <summary>
        /// Inserts a row giving the sync bookkeeping columns and every other NOT NULL column
        /// without a default the neutral value the server would send.
        /// </summary>
        private static void Inserir(string tabela, object valores)
        {
            var cx = MobileConnection.connection;
            var dados = valores.GetType().GetProperties().ToDictionary(p => p.Name.ToUpper(), p => p.GetValue(valores));
            foreach (var coluna in cx.Query<Coluna>("PRAGMA table_info(" + tabela + ")"))
            {
                string nome = coluna.name.ToUpper();
                if (dados.ContainsKey(nome) || coluna.notnull == 0 || coluna.dflt_value != null)
                    continue;
                dados[nome] = nome == "CREATED_AT" || nome == "UPDATED_AT" ? "2026-01-01" : nome == "SYNCHRONIZATION_KEY" ? Guid.NewGuid().ToString("N") : (object)0;
            }
            cx.Execute("INSERT INTO " + tabela + " (" + string.Join(", ", dados.Keys.Select(k => "\"" + k + "\"")) + ") VALUES (" + string.Join(", ", dados.Keys.Select(_ => "?")) + ")", dados.Values.ToArray());
        }

        private static void Parceiro(long id, string nome, long siteDoParceiro)
        {
            Inserir("PARCEIRO", new { IDPARCEIRO = id, CODIGO = "C" + id, NOME = nome, IDGRUPOEMPRESARIAL = GRUPO, IDLOCALPADRAO = siteDoParceiro, ATIVO = 1, ELIMINADO = 0, ANONIMIZADO = 0 });
        }

        /// <summary>
        /// A user who works today as technician, tied to one site of the branch's company; the
        /// company's partners in that site and in another site.
        /// </summary>
        private static void CarteiraDoUsuario()
        {
            Inserir("DCDBID", new { DBID = 1, IDUSUARIO = USUARIO, TRANSMISAOFINALIZADA = 1 });
            Inserir("USUARIO", new { IDUSUARIO = USUARIO, LOGIN = "ana", NOME = "Ana", DATAINICIOVIGENCIATECNICO = "2020-01-01" });
            Inserir("EMPRESA", new { IDEMPRESA = 1, IDGRUPOEMPRESARIAL = GRUPO, IDPARCEIRO = 50 });
            Inserir("FILIAL", new { IDFILIAL = FILIAL, IDPARCEIRO = 50, IDLOCAL = 1 });
            Inserir("LOCAL", new { IDLOCAL = SITE_DO_USUARIO, DESCRICAO = "Sede", ATIVO = 1, ELIMINADO = 0, IDFILIAL = FILIAL });
            Inserir("LOCAL", new { IDLOCAL = OUTRO_SITE, DESCRICAO = "Outra", ATIVO = 1, ELIMINADO = 0, IDFILIAL = FILIAL });
            Inserir("USUARIOLOCAL", new { IDUSUARIOLOCAL = 1, IDUSUARIO = USUARIO, IDLOCAL = SITE_DO_USUARIO, DATAINICIOVIGENCIA = "2020-01-01" });

            Parceiro(1, "João Silva", SITE_DO_USUARIO);
            Parceiro(2, "Maria Souza", SITE_DO_USUARIO);
            Parceiro(3, "Pedro Silva", OUTRO_SITE);
            Parceiro(4, "ANA SILVA", SITE_DO_USUARIO);
        }

        [Fact]
        public void PartnerSearchFindsTheNameOnlyAmongPartnersOfTheUsersSites()
        {
            CarteiraDoUsuario();

            var porNome = ParceiroRepository.Instance.findParceirosDoUsuarioAsync(null, "silva", true, false, null).GetAwaiter().GetResult();

            // Case does not matter; Pedro Silva's site is not one of the user's.
            Assert.NotNull(porNome);
            Assert.Equal(new long[] { 1, 4 }, porNome.Select(p => p.idParceiro).OrderBy(i => i));
        }

        [Fact]
        public void PartnerSearchByIdReturnsOnlyThatPartnerAndNothingOutsideTheUsersSites()
        {
            CarteiraDoUsuario();

            var visivel = ParceiroRepository.Instance.findParceirosDoUsuarioAsync(2, "", true, false, null).GetAwaiter().GetResult();
            var foraDoSite = ParceiroRepository.Instance.findParceirosDoUsuarioAsync(3, "", true, false, null).GetAwaiter().GetResult();

            Assert.Equal(new long[] { 2 }, visivel.Select(p => p.idParceiro));
            Assert.Empty(foraDoSite);
        }

        [Fact]
        public void ProducersOfAPartnerTypeAreListedOneByOneWithTheAreaOfTheirSubPartners()
        {
            CarteiraDoUsuario();
            Inserir("PARCEIRO", new { IDPARCEIRO = 5, CODIGO = "C5", NOME = "Filho de Maria", IDGRUPOEMPRESARIAL = GRUPO, IDPARCEIROSUPERIOR = 2, ATIVO = 1, ELIMINADO = 0, ANONIMIZADO = 0 });
            Inserir("USUARIOFILIAL", new { IDUSUARIOFILIAL = 1, IDUSUARIO = USUARIO, IDFILIAL = FILIAL, DATAINICIOVIGENCIA = "2020-01-01" });
            foreach (var (parceiro, area) in new[] { (1L, 10), (2L, 20), (4L, 30), (5L, 5) })
            {
                Inserir("LOCAL", new { IDLOCAL = 300 + parceiro, IDPARCEIRO = parceiro, IDFILIAL = FILIAL, ATIVO = 1, ELIMINADO = 0 });
                Inserir("VINCULOIMOBILIARIO", new { IDVINCULOIMOBILIARIO = parceiro, IDLOCAL = 300 + parceiro, AREACULTIVAVEL = area });
                Inserir("POSSE", new { IDPOSSE = parceiro });
                Inserir("PARCEIROTIPOPARCEIRO", new { IDPARCEIROTIPOPARCEIRO = parceiro, IDPARCEIRO = parceiro, IDTIPOPARCEIRO = parceiro == 4 ? 6 : 3, DATAINICIOVIGENCIA = "2020-01-01" });
            }
            Inserir("TIPOPARCEIRO", new { IDTIPOPARCEIRO = 3, DESCRICAO = "Produtor" });

            var produtores = com.pelnedex.crm.arquitetura.repository.atendimentoprodutor.AtendimentoProdutorRepository.Instance.findProdutoresDaSafra(-1, -1, 3).GetAwaiter().GetResult();

            // Partner 2's area holds its sub-partner's 5; partner 4 is of another type.
            Assert.Equal(new long[] { 1, 2 }, produtores.Select(p => p.idparceiro).OrderBy(i => i));
            Assert.Equal(new decimal?[] { 10, 25 }, produtores.OrderBy(p => p.idparceiro).Select(p => p.cultivavel));
        }

        // ParceiroRepository.cs, ParceiroRepository.Oportunidade.cs: a name together with a partner id bound the name where the id goes
        // ParceiroRepository.Oportunidade.cs: a parent was not found by the name of its child partner
        // ParceiroRepository.ParceirosELocais.cs: a partner whose anonymised flag is NULL was left out of the list
        [Fact]
        public void PartnerListsTakeNameAndIdTogetherFindAParentByItsChildAndKeepAPartnerWithoutAnonymisedFlag()
        {
            CarteiraDoUsuario();
            Inserir("USUARIOFILIAL", new { IDUSUARIOFILIAL = 1, IDUSUARIO = USUARIO, IDFILIAL = FILIAL, ENVIAUSUARIOS = 1, DATAINICIOVIGENCIA = "2020-01-01" });
            Inserir("PARCEIRO", new { IDPARCEIRO = 5, CODIGO = "C5", NOME = "Filho de Maria", IDGRUPOEMPRESARIAL = GRUPO, IDPARCEIROSUPERIOR = 2, ATIVO = 1, ELIMINADO = 0, ANONIMIZADO = 0 });
            Inserir("PARCEIRO", new { IDPARCEIRO = 6, CODIGO = "C6", NOME = "Rui Costa", IDGRUPOEMPRESARIAL = GRUPO, ATIVO = 1, ELIMINADO = 0 });
            foreach (long parceiro in new long[] { 1, 2, 5, 6 })
                Inserir("LOCAL", new { IDLOCAL = 300 + parceiro, IDPARCEIRO = parceiro, IDFILIAL = FILIAL, ATIVO = 1, ELIMINADO = 0 });
            var repositorio = ParceiroRepository.Instance;

            Assert.Equal(new long[] { 1 }, repositorio.findParceirosDoUsuarioSuperior(1, "silva").Select(p => p.idParceiro));
            Assert.Equal(new long[] { 1 }, repositorio.findParceirosDoUsuarioSuperiorOportunidade(1, "silva").Select(p => p.idParceiro));
            Assert.Contains(2L, repositorio.findParceirosDoUsuarioSuperiorOportunidade(null, "filho").Select(p => p.idParceiro));
            Assert.Equal(new long[] { 6 }, repositorio.findParceirosDoUsuario(6, startRowIndex: 0).Select(p => p.idParceiro));
        }

        [Fact]
        public void ConsultancyLookedUpByItsIdCarriesItsPartnerAndConsultant()
        {
            Inserir("PARCEIROCONSULTORIA", new { IDPARCEIROCONSULTORIA = 9, IDPARCEIRO = 1, IDPARCEIROCONSULTOR = 2 });

            var consultoria = Assert.IsType<com.pelnedex.crm.domain.parceiroconsultoria.ParceiroConsultoria>((object)ParceiroRepository.Instance.GetParceiroConsultoriaPorID(9).Single());

            Assert.Equal((9L, 1L, 2L), (consultoria.idParceiroConsultoria, consultoria.idParceiro, consultoria.idParceiroConsultor));
        }

        // OcorrenciaIdentificadaRepository.cs: the grower-yield query never ran (UNION halves of 5 and 6 columns)
        [Fact]
        public void GrowerYieldOfASeasonIsTheNewestInspectionForecast()
        {
            Inserir("ATENDIMENTO", new { IDATENDIMENTO = 1, IDPARCEIRO = 1, IDFILIAL = FILIAL, IDUSUARIO = USUARIO, DATAINICIO = "2026-01-01", DATACADASTRO = "2026-01-01" });
            Inserir("VISTORIA", new { IDVISTORIA = 1, IDATENDIMENTO = 1, IDSAFRA = 3, PREVISAOPRODUTIVIDADE = 40, DATACADASTRO = "2026-01-02 10:00:00" });
            Inserir("VISTORIA", new { IDVISTORIA = 2, IDATENDIMENTO = 1, IDSAFRA = 3, PREVISAOPRODUTIVIDADE = 55, DATACADASTRO = "2026-01-03 10:00:00" });
            var repositorio = com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada.OcorrenciaIdentificadaRepository.Instance;

            Assert.Equal(55m, repositorio.findProdutividadeDoProdutor(3, null, null, 1, null, 100m));
        }

        // OcorrenciaImagemRepository.cs: a new image kept id -1, so saving it again inserted a second row
        [Fact]
        public void OccurrenceImageSavedTwiceIsOneRowUnderItsNewId()
        {
            Inserir("DRALATRA", new { IDDRALATRA = 1, INICIOPROX = -1001, FINALPROX = -2000 });
            var imagem = new com.pelnedex.crm.domain.ocorrenciaimagem.OcorrenciaImagem { idOcorrenciaImagem = -1, idOcorrencia = 5, descricao = "foto", imagem = new byte[] { 1 } };
            var repositorio = com.pelnedex.crm.arquitetura.repository.ocorrenciaimagem.OcorrenciaImagemRepository.Instance;

            Assert.True(repositorio.Salvar(imagem));
            imagem.imagem = new byte[] { 2 };
            Assert.True(repositorio.Salvar(imagem));

            var cx = MobileConnection.connection;
            Assert.Equal(1, cx.ExecuteScalar<int>("SELECT COUNT(*) FROM OCORRENCIAIMAGEM"));
            Assert.Equal(imagem.idOcorrenciaImagem, cx.ExecuteScalar<long>("SELECT IDOCORRENCIAIMAGEM FROM OCORRENCIAIMAGEM"));
            Assert.Equal(new byte[] { 2 }, cx.ExecuteScalar<byte[]>("SELECT IMAGEM FROM OCORRENCIAIMAGEM"));
        }

        // OcorrenciaVistoriaRepository.cs: a new image of an occurrence went to a table named IMAGEM with no values
        [Fact]
        public void NewOccurrenceImageIsSavedUnderItsOccurrence()
        {
            Inserir("DRALATRA", new { IDDRALATRA = 1, INICIOPROX = -1001, FINALPROX = -2000 });
            var imagem = new com.pelnedex.crm.domain.ocorrenciavistoriaimagem.OcorrenciaVistoriaImagem { idVistoria = 5, imagem = new byte[] { 1 }, imagemNome = "foto", novo = true };
            var repositorio = com.pelnedex.crm.arquitetura.repository.ocorrenciavistoria.OcorrenciaVistoriaRepository.Instance;

            Assert.True(repositorio.SalvarImagem(imagem, com.pelnedex.crm.utils.enuns.DCEnums.TipoEventoOcorrenciaVistoria.OCORRENCIA_IDENTIFICADA));
            Assert.Equal(5L, MobileConnection.connection.ExecuteScalar<long>("SELECT IDOCORRENCIAIDENTIFICADA FROM OCORRENCIAIMAGEM"));
        }

        // OportunidadeRepository.cs: without products and services an opportunity came back once per product
        [Fact]
        public void OpportunityWithTwoProductsIsListedOnceWithoutItsProducts()
        {
            Inserir("PARCEIRO", new { IDPARCEIRO = 1, CODIGO = "C1", NOME = "João Silva", IDGRUPOEMPRESARIAL = GRUPO, ATIVO = 1, ELIMINADO = 0, ANONIMIZADO = 0 });
            Inserir("OPORTUNIDADE_FUNIL_ETAPA", new { IDOPORTUNIDADE_FUNIL_ETAPA = 1, IDOPORTUNIDADE_FUNIL = 1, NOME = "Contato" });
            Inserir("OPORTUNIDADE", new { IDOPORTUNIDADE = 1, IDOPORTUNIDADE_FUNIL_ETAPA = 1, IDPARCEIRO = 1, IDUSUARIO = USUARIO, SITUACAO = 0, DESCRICAO = "Venda" });
            foreach (long produto in new long[] { 1, 2 })
            {
                Inserir("PRODUTO", new { IDPRODUTO = produto, DESCRICAO = produto == 1 ? "Adubo" : "Semente", ATIVO = 1 });
                Inserir("OPORTUNIDADE_PRODUTO", new { IDOPORTUNIDADE_PRODUTO = produto, IDOPORTUNIDADE = 1, IDPRODUTO = produto, QUANTIDADE = 1 });
            }

            var oportunidades = com.pelnedex.crm.arquitetura.repository.oportunidade.OportunidadeRepository.Instance.GetOportunidadesSync(-1, -1, -1, false).GetAwaiter().GetResult();

            Assert.Equal(new long[] { 1 }, oportunidades.Select(o => o.IDOportunidade));
        }

        [Fact]
        public void OpportunityBoxTakesTheFormattingOfItsDoneActivitysRecurrence()
        {
            Inserir("TIPOFORMATACAOCAIXAOPORTUNIDADE", new { IDTIPOFORMATACAOCAIXAOPORTUNIDADE = 1, COR = "#FF0000", ICONE = "exclamation", ATIVIDADEREALIZADA = 2, ATIVIDADEFUTURA = 4 });
            Inserir("OPORTUNIDADE_ATIVIDADE", new { IDOPORTUNIDADE_ATIVIDADE = 1, IDOPORTUNIDADE = 1, DATAHORA = "2026-01-01 10:00:00", CONCLUIDA = 1 });

            var formatacao = com.pelnedex.arquitetura.regras.oportunidade.RegraOportunidade.GetTipoFormatacaoCaixaOportunidade(new com.pelnedex.crm.domain.oportunidade.Oportunidade { IDOportunidade = 1, IDParceiro = 1 });

            // With no recurrence range, an activity done on an earlier day is out of range.
            Assert.Equal("#FF0000", formatacao.Cor);
        }

        [Fact]
        public void TablesOfTheRepositoriesAreCreatedOnceAndTheUpdateIsRecorded()
        {
            var cx = MobileConnection.connection;

            Assert.Empty(AtualizacaoDB.ListPendingMigrations(AtualizacaoDB.ListExecutedMigrations()));
            // A table only the order rules write (freight) and one only a repository reads (SPO).
            Assert.Contains("TIPOFRETE", cx.GetTableInfo("PEDIDOFRETE").Select(c => c.Name.ToUpper()));
            Assert.Contains("TABELAORIGEM", cx.GetTableInfo("SPO").Select(c => c.Name.ToUpper()));

            // Running the update again changes nothing.
            AtualizacaoDB.AtualizaBancoDeDados((m, n) => throw new InvalidOperationException(m), null);
        }

        [Fact]
        public void ZippedSyncPackageUnzipsToTheSameTextInTheSocketsEncoding()
        {
            var latin1 = Encoding.GetEncoding("iso-8859-1");
            string xml = "<pacote><parceiro nome=\"José Ação\"/></pacote>";

            byte[] zip = DCUtils.Zip(latin1.GetBytes(xml), "sync", 9);

            Assert.Equal(xml, DCUtils.UnzipToString(zip, latin1));
        }

        [Fact]
        public void IdealHerdComparesEachCategorysShareOfTheTypesAnimalsAndAddsATotal()
        {
            Inserir("CATEGORIAANIMAL", new { IDCATEGORIAANIMAL = 1, DESCRICAO = "Novilhas", IDTIPOANIMAL = 5 });
            Inserir("CATEGORIAANIMAL", new { IDCATEGORIAANIMAL = 2, DESCRICAO = "Vacas", IDTIPOANIMAL = 5 });
            Inserir("CATEGORIAANIMAL", new { IDCATEGORIAANIMAL = 3, DESCRICAO = "Bois", IDTIPOANIMAL = 6 });
            Inserir("CONFREBANHOLEITEIRO", new { IDCATEGORIAANIMAL = 1, PERCENTUALIDEALANIMAIS = 40, PERCENTUALCONSUMOUA = 50 });
            Inserir("CONFREBANHOLEITEIRO", new { IDCATEGORIAANIMAL = 2, PERCENTUALIDEALANIMAIS = 60, PERCENTUALCONSUMOUA = 100 });
            Inserir("CONFREBANHOLEITEIRO", new { IDCATEGORIAANIMAL = 3, PERCENTUALIDEALANIMAIS = 100, PERCENTUALCONSUMOUA = 100 });
            Inserir("REBANHOLEITEIRO", new { IDREBANHOLEITEIRO = 1, IDVISTORIAREBANHOLEITEIRO = 9, IDCATEGORIAANIMAL = 1, NUMEROANIMAIS = 10 });
            Inserir("REBANHOLEITEIRO", new { IDREBANHOLEITEIRO = 2, IDVISTORIAREBANHOLEITEIRO = 9, IDCATEGORIAANIMAL = 2, NUMEROANIMAIS = 30 });
            Inserir("REBANHOLEITEIRO", new { IDREBANHOLEITEIRO = 3, IDVISTORIAREBANHOLEITEIRO = 8, IDCATEGORIAANIMAL = 2, NUMEROANIMAIS = 99 });
            Inserir("REBANHOLEITEIRO", new { IDREBANHOLEITEIRO = 4, IDVISTORIAREBANHOLEITEIRO = 9, IDCATEGORIAANIMAL = 3, NUMEROANIMAIS = 7 });

            var plantel = RebanhoLeiteiroRepository.Instance.GetPlantelIdealPorVistoriaRebanhoLeiteiroETipoAnimal(9, 5);

            // 40 animals of type 5 in inspection 9: heifers 25 % (ideal 40 %, 16 animals), cows
            // 75 % (ideal 60 %, 24 animals); the other inspection and the other type stay out.
            Assert.Equal(new[] { "Novilhas", "Vacas", "TOTAL" }, plantel.Select(p => p.Descricao_CategoriaAnimal));
            Assert.Equal(new decimal?[] { 10, 30, 40 }, plantel.Select(p => p.NumeroAnimais));
            Assert.Equal(new decimal?[] { 5, 30, 35 }, plantel.Select(p => p.UnidadeAnimal));
            Assert.Equal(new decimal?[] { 25, 75, 100 }, plantel.Select(p => p.PercentualAtual));
            Assert.Equal(new decimal?[] { 16, 24, 40 }, plantel.Select(p => p.NumeroAnimaisIdeal));
            Assert.Equal(new decimal?[] { -6, 6, 0 }, plantel.Select(p => p.NumeroAnimaisDiferenca));
            Assert.Equal(new decimal?[] { -15, 15, 0 }, plantel.Select(p => p.PercentualDiferenca));
        }

        // DietaRebanhoLeiteiroRepository.cs: the monthly value is not scaled by head count and dry matter (also when a second diet adds to a product), and animals covered in one herd are deducted from another herd's herd-wide diet
        [Fact]
        public void DietSummaryScalesMonthlyValuesAndDeductsCoveredAnimalsOnlyInTheirOwnHerd()
        {
            Inserir("CATEGORIAANIMAL", new { IDCATEGORIAANIMAL = 1, DESCRICAO = "Vacas" });
            Inserir("CONFREBANHOLEITEIRO", new { IDCATEGORIAANIMAL = 1, CONTROLECONSUMONECESSIDADE = 1 });
            Inserir("REBANHOLEITEIRO", new { IDREBANHOLEITEIRO = 1, IDVISTORIAREBANHOLEITEIRO = 9, IDCATEGORIAANIMAL = 1, NUMEROANIMAIS = 50 });
            Inserir("REBANHOLEITEIRO", new { IDREBANHOLEITEIRO = 2, IDVISTORIAREBANHOLEITEIRO = 9, IDCATEGORIAANIMAL = 1, NUMEROANIMAIS = 20 });
            Inserir("REBANHOLACTANTES", new { IDREBANHOLACTANTES = 1, IDREBANHOLEITEIRO = 1, NUMEROANIMAIS = 30 });
            foreach (long produto in new long[] { 1, 2 })
            {
                Inserir("PRODUTO", new { IDPRODUTO = produto, DESCRICAO = "Silagem " + produto, ATIVO = 1 });
                Inserir("COMPOSICAOPRODUTO", new { IDCOMPOSICAOPRODUTO = produto, IDPRODUTO = produto, MATERIASECA = 0.5 });
            }
            // Herd and group ids are TEXT keys in the device schema, so the diets carry them as text.
            // Herd 1: a group of 30 and a herd-wide diet (50 - 30 = 20) on product 1; herd 2: a
            // herd-wide diet (20) on product 2.
            Inserir("DIETAREBANHOLEITEIRO", new { IDDIETAREBANHOLEITEIRO = 1, IDREBANHOLEITEIRO = "1", IDREBANHOLACTANTES = "1", ANO = 2026, DATACADASTRO = "2026-01-01", IDPRODUTOSILAGEM = 1, CONSUMOSILAGEM = 10, CONSUMOSILAGEM_MES1 = 2 });
            Inserir("DIETAREBANHOLEITEIRO", new { IDDIETAREBANHOLEITEIRO = 2, IDREBANHOLEITEIRO = "1", ANO = 2026, DATACADASTRO = "2026-01-01", IDPRODUTOSILAGEM = 1, CONSUMOSILAGEM = 10, CONSUMOSILAGEM_MES1 = 2 });
            Inserir("DIETAREBANHOLEITEIRO", new { IDDIETAREBANHOLEITEIRO = 3, IDREBANHOLEITEIRO = "2", ANO = 2026, DATACADASTRO = "2026-01-01", IDPRODUTOSILAGEM = 2, CONSUMOSILAGEM = 10, CONSUMOSILAGEM_MES1 = 2 });

            var resumo = DietaRebanhoLeiteiroRepository.Instance.findResumoProdutoDietaRebanhoLeiteiro(9, 2026).OrderBy(r => r.IDProduto).ToList();

            Assert.Equal(new decimal[] { 50, 20 }, resumo.Select(r => r.NumeroAnimais_RebanhoLeiteiro));
            Assert.Equal(new decimal?[] { 500, 200 }, resumo.Select(r => r.Consumo));
            // January: 2 x head count x 0.5 dry matter, summed over the product's diets.
            Assert.Equal(new decimal?[] { 50, 20 }, resumo.Select(r => r.consumoMes.First(m => m.mes == 1M).consumoSilagem));
        }

        [Fact]
        public void StockRowsShowTheirQuantityOnlyForTheSellersProductsWhenTheSellerMayNotSeeAllStock()
        {
            Inserir("PRODUTO", new { IDPRODUTO = 1, DESCRICAO = "Adubo", ATIVO = 1 });
            Inserir("FILIAL", new { IDFILIAL = 10, DESCRICAO = "Matriz" });
            Inserir("FILIAL", new { IDFILIAL = 11, DESCRICAO = "Filial 2" });
            Inserir("ESTOQUE", new { IDESTOQUE = 1, IDPRODUTO = 1, IDFILIAL = 10, QUANTIDADE = 5 });
            Inserir("ESTOQUE", new { IDESTOQUE = 2, IDPRODUTO = 1, IDFILIAL = 11, QUANTIDADE = 8, DATAVENCIMENTO = "2030-01-01" });
            Inserir("ESTOQUE", new { IDESTOQUE = 3, IDPRODUTO = 1, IDFILIAL = 11, QUANTIDADE = 2, DATAVENCIMENTO = "2020-01-01" });
            var hoje = new DateTime(2026, 6, 1);

            var todos = PedidoRepository.Instance.findEstoqueProdutoAsync(1, hoje, null, null, true, null).GetAwaiter().GetResult();
            var dosProdutosDoVendedor = PedidoRepository.Instance.findEstoqueProdutoAsync(1, hoje, null, null, false, new List<long?> { 1 }).GetAwaiter().GetResult();
            var deOutrosProdutos = PedidoRepository.Instance.findEstoqueProdutoAsync(1, hoje, null, 11, false, new List<long?> { 2 }).GetAwaiter().GetResult();

            // The row due before the date is left out; the branch filter keeps only its rows.
            Assert.Equal(new[] { "Filial 2", "Matriz" }, todos.Select(e => e.filial_descricao));
            Assert.Equal(new decimal?[] { 8, 5 }, todos.Select(e => e.quantidade));
            Assert.All(todos, e => Assert.True(e.exibirestoque));
            Assert.All(dosProdutosDoVendedor, e => Assert.True(e.exibirestoque));
            Assert.Equal(new[] { false }, deOutrosProdutos.Select(e => e.exibirestoque));
        }

        // PlanoDeInsumoRepository.cs: the partner filter is ambiguous and the date/season/partner values land in the wrong slots
        [Fact]
        public void InputPlansOfAPartnerAreListedAndFilteredBySeason()
        {
            CarteiraDoUsuario();
            Inserir("LOCAL", new { IDLOCAL = 301, IDPARCEIRO = 1, DESCRICAO = "Fazenda", ATIVO = 1, ELIMINADO = 0, IDFILIAL = FILIAL });
            Inserir("USUARIOLOCAL", new { IDUSUARIOLOCAL = 2, IDUSUARIO = USUARIO, IDLOCAL = 301, DATAINICIOVIGENCIA = "2020-01-01" });
            Inserir("SAFRA", new { IDSAFRA = 20, DESCRICAO = "Soja 26/27", ATIVO = 1, IDCULTURA = 1 });
            Inserir("ATENDIMENTO", new { IDATENDIMENTO = 50, IDPARCEIRO = 1, IDUSUARIO = USUARIO, IDFILIAL = FILIAL, DATAINICIO = "2026-05-01" });
            Inserir("PLANODEINSUMO", new { IDPLANODEINSUMO = 60, IDATENDIMENTO = 50, IDSAFRA = 20, IDPARCEIRO = 1, AREA = 12 });
            var repositorio = com.pelnedex.crm.arquitetura.repository.planodeinsumo.PlanoDeInsumoRepository.Instance;

            Assert.Equal(new long[] { 60 }, repositorio.findPlanosInsumo(1).Select(p => p.idPlanoDeInsumo));
            Assert.Equal(new long[] { 60 }, repositorio.findPlanoDeInsumoPorDataAtendimentoESafraEParceiro(null, 20, 1).Select(p => p.idPlanoDeInsumo));
        }

        // CulturaRepository.cs: listing the crops with active seasons replaced the cache the crop lookups read
        [Fact]
        public void CropsWithActiveSeasonsLeaveTheCropLookupWhole()
        {
            Inserir("DCLOGSTATE", new { DATAHORAINICIO = "2026-02-03 04:05:06", DATAHORAFIM = "2026-02-03 04:06:00" });
            Inserir("UNIDADEDEMEDIDA", new { IDUNIDADEDEMEDIDA = 1, SIGLA = "sc" });
            Inserir("CULTURA", new { IDCULTURA = 1, DESCRICAO = "Café", CODIGO = "1", ATIVO = 1, PERENE = 1, IDUNIDADEMEDIDAPRODUTIVIDADE = 1 });
            Inserir("CULTURA", new { IDCULTURA = 2, DESCRICAO = "Soja", CODIGO = "2", ATIVO = 1, PERENE = 0 });
            Inserir("SAFRA", new { IDSAFRA = 20, DESCRICAO = "Café 26/27", ATIVO = 1, IDCULTURA = 1 });
            var culturas = com.pelnedex.crm.arquitetura.repository.cultura.CulturaRepository.Instance;

            Assert.Equal(new long[] { 1 }, culturas.GetListAtivas().Select(c => c.idCultura));
            Assert.Equal(1, culturas.findCultura(1).CulturaPerene);
            Assert.Equal("sc", culturas.findCultura(1).siglaUnidMedProdutividade);
            Assert.Equal(2, culturas.findCulturas().Count);
        }

        // PlanoDeInsumoRepository.cs: the delete check reads the approval row id instead of the approved flag
        [Fact]
        public void AnApprovedPlannedInputIsKeptAndAnUnapprovedOneIsDeleted()
        {
            Inserir("INSUMOPLANEJADO", new { IDINSUMOPLANEJADO = 70, IDPRODUTO = 1 });
            Inserir("INSUMOPLANEJADO", new { IDINSUMOPLANEJADO = 71, IDPRODUTO = 1 });
            Inserir("APROVACAODEINSUMOPLANEJADO", new { IDAPROVACAODEINSUMOPLANEJADO = 9, IDINSUMOPLANEJADO = 70, APROVADO = 1 });
            Inserir("APROVACAODEINSUMOPLANEJADO", new { IDAPROVACAODEINSUMOPLANEJADO = 1, IDINSUMOPLANEJADO = 71, APROVADO = 0 });
            var repositorio = com.pelnedex.crm.arquitetura.repository.planodeinsumo.PlanoDeInsumoRepository.Instance;

            Assert.ThrowsAny<Exception>(() => repositorio.deleteInsumoPlanejado(70));
            Assert.True(repositorio.deleteInsumoPlanejado(71));
            Assert.Equal(new long[] { 70 }, MobileConnection.connection.Query<NextIdSmart>("SELECT IDINSUMOPLANEJADO AS NextID FROM INSUMOPLANEJADO").Select(r => r.NextID));
        }

        // ItemPlanoDeInsumoParceiroRepository.cs: an existing item without a billing branch is inserted again instead of updated
        [Fact]
        public void SavingAnExistingInputPlanItemWithoutBillingBranchUpdatesIt()
        {
            Inserir("ITEMPLANODEINSUMOPARCEIRO", new { IDITEMPLANODEINSUMOPARCEIRO = 1, IDPLANODEINSUMOPARCEIRO = 1, IDPRODUTO = 2, QUANTIDADE = 5 });

            bool salvo = com.pelnedex.crm.arquitetura.repository.planoinsumos.ItemPlanoDeInsumoParceiroRepository.Instance.Salvar(
                new com.pelnedex.crm.domain.planoinsumos.ItemPlanoDeInsumoParceiro { IDItemPlanoDeInsumoParceiro = 1, IDPlanoDeInsumoParceiro = 1, IDProduto = 2, Quantidade = 7 });

            Assert.True(salvo);
            Assert.Equal(new long[] { 7 }, MobileConnection.connection.Query<NextIdSmart>("SELECT QUANTIDADE AS NextID FROM ITEMPLANODEINSUMOPARCEIRO").Select(r => r.NextID));
        }

        // FaixaMargemTabelaDePrecoRepository.cs: the validity dates are compared by year only on SQLite
        [Fact]
        public void PriceTableMarginRangesAreTheOnesValidToday()
        {
            var hoje = DateTime.UtcNow.Date;
            var (inicio, fim) = hoje.AddDays(2).Year == hoje.Year ? (hoje.AddDays(1), hoje.AddDays(2)) : (hoje.AddDays(-2), hoje.AddDays(-1));
            Inserir("PROCESSO", new { IDPROCESSO = 1, ATIVO = 1, PROCESSOFAIXAMARGEMTABELADEPRECO = 1 });
            Inserir("ETAPAPROCESSO", new { IDETAPAPROCESSO = 1, IDPROCESSO = 1, ATIVO = 1 });
            Inserir("CONDICAODEPAGAMENTOPROCESSO", new { IDCONDICAODEPAGAMENTOPROCESSO = 1, IDPROCESSO = 1, IDCONDICAODEPAGAMENTO = 5, DATAINICIOVIGENCIA = "2000-01-01" });
            Inserir("FAIXAMARGEMTABELADEPRECO", new { IDFAIXAMARGEMTABELADEPRECO = 1, IDETAPAPROCESSO = 1, IDTABELADEPRECO = 3, FAIXAINICIAL = 0, DATAINICIOVIGENCIA = "2000-01-01", DATAFIMVIGENCIA = "2099-12-31" });
            // Same year as today, but not in force today.
            Inserir("FAIXAMARGEMTABELADEPRECO", new { IDFAIXAMARGEMTABELADEPRECO = 2, IDETAPAPROCESSO = 1, IDTABELADEPRECO = 3, FAIXAINICIAL = 10, DATAINICIOVIGENCIA = inicio.ToString("yyyy-MM-dd"), DATAFIMVIGENCIA = fim.ToString("yyyy-MM-dd") });

            var faixas = com.pelnedex.crm.arquitetura.repository.processo.FaixaMargemTabelaDePrecoRepository.Instance.GetListFaixaMargemTabelaDePrecoPorCondicaoDePagamentoETabelaDePreco(5, 3).GetAwaiter().GetResult();

            Assert.Single(faixas);
        }

        [Fact]
        public void DiscountBandsOfAProductComeOnlyFromProcessesLinkedToTheTermToday()
        {
            Inserir("PRODUTOCLASSE", new { IDPRODUTOCLASSE = 1, IDPRODUTO = 8, IDCLASSEDEPRODUTO = 9 });
            foreach (var id in new long[] { 1, 2 })
            {
                Inserir("PROCESSO", new { IDPROCESSO = id, ATIVO = 1, PROCESSOFAIXADESCONTO = 1 });
                Inserir("ETAPAPROCESSO", new { IDETAPAPROCESSO = id, IDPROCESSO = id, ATIVO = 1, VERIFICAPEDIDOTROCA = 0 });
                Inserir("FAIXADESCONTOGRUPOPRODUTO", new { IDFAIXADESCONTOGRUPOPRODUTO = id, IDETAPAPROCESSO = id, IDCLASSEDEPRODUTO = 9, FAIXAINICIAL = 10 * id });
            }
            // The first process's link to the term ended long ago.
            Inserir("CONDICAODEPAGAMENTOPROCESSO", new { IDCONDICAODEPAGAMENTOPROCESSO = 1, IDPROCESSO = 1, IDCONDICAODEPAGAMENTO = 5, DATAINICIOVIGENCIA = "2000-01-01", DATAFIMVIGENCIA = "2001-01-01" });
            Inserir("CONDICAODEPAGAMENTOPROCESSO", new { IDCONDICAODEPAGAMENTOPROCESSO = 2, IDPROCESSO = 2, IDCONDICAODEPAGAMENTO = 5, DATAINICIOVIGENCIA = "2000-01-01" });

            var processos = com.pelnedex.crm.arquitetura.repository.pedidovenda.ProcessoRepository.Instance.GetMenorFaixaDescontoByIDCondicaoPagamentoIDProduto(5, 8).GetAwaiter().GetResult();

            Assert.Equal(new long[] { 2 }, processos.Select(p => p.Idprocesso));
            Assert.Equal(20M, processos[0].Menorfaixadescontovigente);
        }

        // PastagemProdutoRepository.cs: with no consumption row the herd's monthly need throws
        [Fact]
        public void HerdNeedIsListedForEveryMonthWithoutAConsumptionRow()
        {
            Inserir("VISTORIAREBANHOLEITEIRO", new { IDVISTORIAREBANHOLEITEIRO = 9, PESOUNIDADEANIMAL = 450 });

            var necessidade = new com.pelnedex.crm.arquitetura.repository.produto.PastagemProdutoRepository().preencheNecessidadeList(9, 2026, "");

            Assert.Equal(12, necessidade.Count);
            Assert.All(necessidade, mes => Assert.Equal(0M, mes.valor));
        }

        // Repository.PlantioColheita.cs: the shared instance keeps the first user's sites, so a second user's plantings are filtered by them
        [Fact]
        public void PlantingsOfASecondUserAreFilteredByThatUsersSites()
        {
            CarteiraDoUsuario();
            Inserir("USUARIO", new { IDUSUARIO = 8, LOGIN = "bia", NOME = "Bia", DATAINICIOVIGENCIATECNICO = "2020-01-01" });
            Inserir("USUARIOLOCAL", new { IDUSUARIOLOCAL = 2, IDUSUARIO = 8, IDLOCAL = OUTRO_SITE, DATAINICIOVIGENCIA = "2020-01-01" });
            Inserir("VINCULOIMOBILIARIO", new { IDVINCULOIMOBILIARIO = 5, IDLOCAL = OUTRO_SITE, IDPROPRIEDADE = 5 });
            Inserir("SAFRA", new { IDSAFRA = 20, DESCRICAO = "Soja 26/27", ATIVO = 1, IDCULTURA = 1 });
            Inserir("ATENDIMENTO", new { IDATENDIMENTO = 50, IDPARCEIRO = 3, IDUSUARIO = 8, IDFILIAL = FILIAL, DATAINICIO = "2026-05-01" });
            Inserir("PLANTIOCOLHEITA", new { IDPLANTIOCOLHEITA = 1, TIPO = 1, IDATENDIMENTO = 50, IDSAFRA = 20, IDVINCULOIMOBILIARIO = 5, AREA = 10 });
            var repositorio = com.pelnedex.crm.arquitetura.repository.plantiocolheita.PlantioColheitaRepository.Instance;

            Assert.Empty(repositorio.findPlantioDoParceiro(3));
            MobileContext.Instance.setIdUsuario(8);

            Assert.Equal(new long[] { 1 }, repositorio.findPlantioDoParceiro(3).Select(p => p.idPlantio ?? 0));
        }

        // RegraPlanoCultivo.cs: the in-memory area total left out the plan being edited
        [Fact]
        public void InMemoryAreaTotalOfAPlotCountsThePlanBeingEditedWithItsNewArea()
        {
            var editado = new com.pelnedex.crm.domain.planoplantio.PlanoPlantio { idPlanoPlantio = 1, idSafra = 3, idTalhao = 4, area = 12 };
            com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento = new com.pelnedex.crm.domain.atendimento.Atendimento { idAtendimento = 5,
                listPlanoPlantio = new List<com.pelnedex.crm.domain.planoplantio.PlanoPlantio> { editado, new com.pelnedex.crm.domain.planoplantio.PlanoPlantio { idPlanoPlantio = 2, idSafra = 3, idTalhao = 4, area = 5 } } };

            var total = com.pelnedex.crm.arquitetura.regras.planocultivo.RegraPlanoCultivo.FindAreaTotalPlanosPlantio(1, 3, 4, 1, true);

            Assert.Equal(Tuple.Create(17m, (string)null), total);
        }

        [Fact]
        public void AreaUsedOnACropPlanIsTheVisitPartnersPlantingsOnIt()
        {
            CarteiraDoUsuario();
            Inserir("VINCULOIMOBILIARIO", new { IDVINCULOIMOBILIARIO = 5, IDLOCAL = SITE_DO_USUARIO, IDPROPRIEDADE = 5 });
            Inserir("SAFRA", new { IDSAFRA = 20, DESCRICAO = "Soja 26/27", ATIVO = 1, IDCULTURA = 1 });
            Inserir("ATENDIMENTO", new { IDATENDIMENTO = 50, IDPARCEIRO = 1, IDUSUARIO = USUARIO, IDFILIAL = FILIAL, DATAINICIO = "2026-05-01" });
            Inserir("PLANTIOCOLHEITA", new { IDPLANTIOCOLHEITA = 1, TIPO = 1, IDATENDIMENTO = 50, IDSAFRA = 20, IDVINCULOIMOBILIARIO = 5, IDTALHAO = 6, AREA = 10 });
            com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento = new com.pelnedex.crm.domain.atendimento.Atendimento { idAtendimento = 51, idParceiro = 1 };
            var repositorio = com.pelnedex.crm.arquitetura.repository.plantiocolheita.PlantioColheitaRepository.Instance;

            Assert.Equal(10M, repositorio.findAreaCultivavelUtilizada(com.pelnedex.crm.domain.plantiocolheita.TipoPlantioColheita.Plantio, 6));
            Assert.Equal(0M, repositorio.findAreaCultivavelUtilizada(com.pelnedex.crm.domain.plantiocolheita.TipoPlantioColheita.Plantio, 6, 1));
            com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento = null;
        }

        [Fact]
        public void MessageGivenByResourceIdReachesTheAppsTranslatorWithItsPosition()
        {
            var recebidas = new List<(object, DCMessagePosition)>();
            DCUtils.SetMetodoTraduzir((mensagem, posicao, argumentos) => recebidas.Add((mensagem, posicao)));
            try
            {
                DCUtils.MostraMensagem(0x7f0a0001, 0x7f0a0002, DCMessagePosition.Top);
                DCUtils.MostraMensagem(0x7f0a0001, "falhou", DCMessagePosition.Center);

                Assert.Equal(new List<(object, DCMessagePosition)> { (0x7f0a0002, DCMessagePosition.TOP), ("falhou", DCMessagePosition.CENTER) }, recebidas);
            }
            finally
            {
                DCUtils.SetMetodoTraduzir(null);
            }
        }

        // UsuarioRepository.cs: an expired block read first let a blocked user in; no finished sync gave a date
        [Fact]
        public void UserWithAnExpiredAndACurrentBlockIsBlockedAndAnUnfinishedSyncGivesNoDate()
        {
            Inserir("DCDBID", new { DBID = 1, IDUSUARIO = USUARIO, TRANSMISAOFINALIZADA = 1 });
            Inserir("USUARIOBLOQUEIOACESSO", new { IDUSUARIOBLOQUEIOACESSO = 1, IDUSUARIO = USUARIO, DATAINICIO = "2020-01-01", DATATERMINO = "2020-12-31" });
            Inserir("USUARIOBLOQUEIOACESSO", new { IDUSUARIOBLOQUEIOACESSO = 2, IDUSUARIO = USUARIO, DATAINICIO = "2020-01-01", DATATERMINO = "2999-12-31" });
            Inserir("DCLOGSTATE", new { DATAHORAINICIO = "2026-01-01 10:00:00" });
            var usuarios = com.pelnedex.crm.arquitetura.repository.usuario.UsuarioRepository.Instance;

            Assert.True(usuarios.findUsuarioBloqueioAcesso().bloqueado);
            Assert.True(usuarios.findUsuarioBloqueioAcessoAsync().GetAwaiter().GetResult().bloqueado);
            Assert.Null(usuarios.findDataUltimaSincronizacao());
        }

        // TabelaPrecoRepository.cs: every end date of a price list was read as null
        [Fact]
        public void PriceListKeepsItsEndDateAndOnlyAPlaceholderYearIsBlanked()
        {
            Inserir("TABELADEPRECO", new { IDTABELADEPRECO = 1, CODIGO = "T1", DESCRICAO = "Safra", IDGRUPOEMPRESARIAL = GRUPO, DATAINICIOVIGENCIA = "2020-01-01", DATAFIMVIGENCIA = "2027-12-31" });
            Inserir("TABELADEPRECO", new { IDTABELADEPRECO = 2, CODIGO = "T2", DESCRICAO = "Fixa", IDGRUPOEMPRESARIAL = GRUPO, DATAINICIOVIGENCIA = "2020-01-01", DATAFIMVIGENCIA = "9999-12-31" });
            var tabelas = com.pelnedex.crm.arquitetura.repository.tabelapreco.TabelaPrecoRepository.Instance;

            Assert.Equal(new DateTime(2027, 12, 31), tabelas.GetTabelaDePreco(1).DataFimVigencia);
            Assert.Null(tabelas.GetTabelaDePreco(2).DataFimVigencia);
        }

        // ServicoAtendimentoRepository.cs: a service not done in the visit left the services after it without images
        [Fact]
        public void ServicesAfterOneNotDoneInTheVisitStillGetTheirImages()
        {
            Inserir("SERVICO", new { IDSERVICO = 1, DESCRICAO = "Adubação", ATIVO = 1 });
            Inserir("SERVICO", new { IDSERVICO = 2, DESCRICAO = "Colheita", ATIVO = 1 });
            Inserir("ATENDIMENTO", new { IDATENDIMENTO = 5, IDPARCEIRO = 1, IDUSUARIO = USUARIO, DATAINICIO = "2026-01-01" });
            Inserir("SERVICOATENDIMENTO", new { IDSERVICOATENDIMENTO = 50, IDSERVICO = 2, IDATENDIMENTO = 5 });
            Inserir("SERVICOATENDIMENTOIMAGEM", new { IDSERVICOATENDIMENTOIMAGEM = 500, IDSERVICOATENDIMENTO = 50, IMAGEM = new byte[] { 1 }, ORDEM = 1 });

            var servicos = com.pelnedex.crm.arquitetura.repository.servicoatendimento.ServicoAtendimentoRepository.Instance.findServicoAtendimento(5);

            Assert.Equal(new long?[] { null, 50 }, servicos.Select(s => s.idServicoAtendimento));
            Assert.Single(servicos[1].listServicoAtendimentoImagem);
        }

        // RegraServicoAtendimentoImagem.cs: an image added after all the visit's images were deleted in memory failed
        [Fact]
        public void ImageAddedAfterTheServicesImagesWereDeletedInTheVisitStartsTheOrderAgain()
        {
            Inserir("DRALATRA", new { SEQUENCIA = 1000, INICIOATUAL = 1000, FINALATUAL = 900 });
            var servico = new com.pelnedex.crm.domain.servicoatendimento.ServicoAtendimento { idServicoAtendimento = 50,
                listServicoAtendimentoImagem = new List<com.pelnedex.crm.domain.servicoatendimentoimagem.ServicoAtendimentoImagem> { new com.pelnedex.crm.domain.servicoatendimentoimagem.ServicoAtendimentoImagem { idServicoAtendimentoImagem = 500, idServicoAtendimento = 50, ordem = 3, excluido = true } } };
            com.pelnedex.crm.arquitetura.regras.atendimento.RegraAtendimento.atendimento = new com.pelnedex.crm.domain.atendimento.Atendimento { idAtendimento = 5,
                listServicoAtendimento = new List<com.pelnedex.crm.domain.servicoatendimento.ServicoAtendimento> { servico } };
            var nova = new com.pelnedex.crm.domain.servicoatendimentoimagem.ServicoAtendimentoImagem { idServicoAtendimento = 50, imagem = new byte[] { 1 } };

            Assert.True(com.pelnedex.crm.arquitetura.regras.servicoatendimento.RegraServicoAtendimentoImagem.SalvarOuAtualizar(nova, true).Item1);

            Assert.Equal(0, nova.ordem);
            Assert.Contains(nova, servico.listServicoAtendimentoImagem);
        }

        // ServicoAtendimentoRepository.cs: the lead's rows of the photo report skipped the image filter
        [Fact]
        public void LeadsPhotoReportFromItsTimelineHoldsOnlyTheLeadsServicesWithImages()
        {
            Inserir("USUARIO", new { IDUSUARIO = USUARIO, LOGIN = "ana", NOME = "Ana" });
            Parceiro(50, "Filial", SITE_DO_USUARIO);
            Inserir("LEAD", new { IDLEAD = 8, NOME = "Novo", IDUSUARIO = USUARIO });
            Inserir("SERVICO", new { IDSERVICO = 1, DESCRICAO = "Amostra", ATIVO = 1 });
            Inserir("ATENDIMENTO", new { IDATENDIMENTO = 5, IDPARCEIRO = 50, IDLEAD = 8, IDUSUARIO = USUARIO, DATAINICIO = "2026-01-01" });
            Inserir("SERVICOATENDIMENTO", new { IDSERVICOATENDIMENTO = 50, IDSERVICO = 1, IDATENDIMENTO = 5 });
            Inserir("SERVICOATENDIMENTO", new { IDSERVICOATENDIMENTO = 51, IDSERVICO = 1, IDATENDIMENTO = 5 });
            Inserir("SERVICOATENDIMENTOIMAGEM", new { IDSERVICOATENDIMENTOIMAGEM = 500, IDSERVICOATENDIMENTO = 50, IMAGEM = new byte[] { 1 }, ORDEM = 1 });

            // The timeline names the lead and no partner.
            var servicos = com.pelnedex.crm.arquitetura.repository.servicoatendimento.ServicoAtendimentoRepository.Instance.findServicosSOLMERA(null, 0, null, true, 8);

            Assert.Equal(new long?[] { 50 }, servicos.Select(s => s.idServicoAtendimento));
        }

        // VistoriaRepository.cs: with no plot the forecast of earlier plot-less inspections was never found
        [Fact]
        public void HarvestForecastWithoutAPlotComesFromTheLastInspectionWithoutAPlot()
        {
            Inserir("ATENDIMENTO", new { IDATENDIMENTO = 5, IDPARCEIRO = 1, IDUSUARIO = USUARIO, DATAINICIO = "2026-01-01" });
            Inserir("VISTORIA", new { IDVISTORIA = 20, IDATENDIMENTO = 5, IDVINCULOIMOBILIARIO = 3, IDSAFRA = 9, PREVISAOCOLHEITA = "2026-04-10" });
            var vistorias = com.pelnedex.crm.arquitetura.repository.vistoria.VistoriaRepository.Instance;

            Assert.Equal(new DateTime(2026, 4, 10), vistorias.findPrevisaoColheita(3, null, 1, 9, -1));
            Assert.Equal(new DateTime(2026, 4, 10), vistorias.GetPrevisaoColheita(3, null, 1, 9, -1));
        }

        [Fact]
        public void HarvestWithoutAPlanIsGivenThePropertysCultivableAreaLeftAfterTheTypedArea()
        {
            Parceiro(1, "João Silva", SITE_DO_USUARIO);
            Inserir("LOCAL", new { IDLOCAL = 301, IDPARCEIRO = 1, ATIVO = 1, ELIMINADO = 0 });
            Inserir("PROPRIEDADE", new { IDPROPRIEDADE = 3 });
            Inserir("VINCULOIMOBILIARIO", new { IDVINCULOIMOBILIARIO = 3, IDLOCAL = 301, IDPROPRIEDADE = 3, AREACULTIVAVEL = 100 });
            Inserir("POSSE", new { IDPOSSE = 3 });

            var area = com.pelnedex.crm.arquitetura.regras.colheita.RegraColheita.PreencheAreaColheita(null, new com.pelnedex.crm.domain.vinculoimobiliario.VinculoImobiliario { idPropriedade = 3 }, null, 1, null, "10");

            Assert.Equal(90m.ToMetros(), area);
        }
    }
}
