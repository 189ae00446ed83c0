using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.pedidovenda;
using com.pelnedex.crm.domain.pessoafisica;
using com.pelnedex.crm.utils.enuns;
using Xunit;

namespace CRM.Tests
{
    /// <summary>
    /// Order and partner rules of the older data stack on the app's database.
    /// </summary>
    public partial class DataTests
    {
        private static readonly DateTime VISITA = DateTime.Today.AddDays(1);

        /// <summary>
        /// A payment term whose single instalment falls due 30 days after the visit, with a 3 %
        /// monthly compound rate for paying later and for paying earlier.
        /// </summary>
        private static CondicaoDePagamento CondicaoTrintaDias(int toleranciaDias = 0)
        {
            Inserir("CONDICAODEPAGAMENTO", new { IDCONDICAODEPAGAMENTO = 40, DESCRICAO = "30 dias", IDGRUPOEMPRESARIAL = GRUPO });
            Inserir("PRAZOCONDICAODEPAGAMENTO", new { IDPRAZOCONDICAODEPAGAMENTO = 1, IDCONDICAODEPAGAMENTO = 40, PARCELA = 1, DIASDEVENCIMENTO = 30 });
            RegraPedido.pedido = new Pedido();
            return new CondicaoDePagamento
            {
                idCondicaoPagamento = 40,
                JurosSobrePrazoMedio = false,
                acrescimoPostergacao = 3,
                calculoCompostoPostergacao = true,
                descontoAntecipacao = 3,
                calculoCompostoAntecipacao = true,
                toleranciaDiasVencimento = toleranciaDias
            };
        }

        [Fact]
        public void InstalmentDueAMonthAfterTheTermsOwnPaysTheMonthlySurchargeAndOneAMonthBeforeGetsTheDiscount()
        {
            var condicao = CondicaoTrintaDias();

            Assert.Equal(0.03, RegraPedido.getTaxaAjuste(condicao, 60, VISITA), 5);
            Assert.Equal(-0.03, RegraPedido.getTaxaAjuste(condicao, 0, VISITA), 5);
            Assert.Equal(0d, RegraPedido.getTaxaAjuste(condicao, 30, VISITA));
        }

        [Fact]
        public void ToleranceDaysAbsorbTheDelayAndATermWithoutInstalmentsChangesNothing()
        {
            var condicao = CondicaoTrintaDias(toleranciaDias: 30);

            Assert.Equal(0d, RegraPedido.getTaxaAjuste(condicao, 60, VISITA));

            condicao.idCondicaoPagamento = 41;
            Assert.Equal(0d, RegraPedido.getTaxaAjuste(condicao, 90, VISITA));
        }

        [Fact]
        public void InstalmentsSplitTheTotalAndTheLastTakesTheRoundingGap()
        {
            Assert.Equal(new decimal[] { 33.33m, 33.33m, 33.34m }, RegraPedido.divideParcelas(100m, 3, 2));
            Assert.Null(RegraPedido.divideParcelas(100m, 0, 2));
        }

        [Fact]
        public void DueDateBeforeTheVisitIsRefused()
        {
            RegraPedido.pedido = new Pedido();

            Assert.False(RegraPedido.validaDataVencimentoDataAtendimento(VISITA.AddDays(-1), VISITA));
            Assert.True(RegraPedido.validaDataVencimentoDataAtendimento(VISITA, VISITA));
        }

        [Fact]
        public void DueDateOnTheDayOfAVisitStartedInTheMorningIsAccepted()
        {
            RegraPedido.pedido = new Pedido();

            Assert.True(RegraPedido.validaDataVencimentoDataAtendimento(VISITA, VISITA.AddHours(9)));
        }

        [Fact]
        public void ItemPriceTypedBeforeTheQuantityIsTakenAndSupplierAndAdditionalDiscountsAddUp()
        {
            RegraPedido.pedido = new Pedido();
            var item = new ItemPedido();

            RegraItemPedido.ModificaValores("valLiq", "", "8", "10", "0", "", "", "0", null, null, item, false);
            Assert.Equal(0m, item.total);

            // A 20 discount on 100 is 20 %, of which 5 % + 3 % are the supplier's and the additional.
            Assert.Equal(12m, RegraItemPedido.AtualizaValoresParaValorDesconto("1", "100", "5", "3", "20", "0", null).percentualDesconto);
        }

        // RegraPedidoVendaProduto.cs: a product with no presentation size gave a dose of 0
        [Fact]
        public void DoseFromATypedQuantityIsKeptWhenTheProductHasNoPresentationSize()
        {
            Assert.Equal(2m, RegraPedidoVendaProduto.CalcularDose(new com.pelnedex.crm.domain.produto.Produto(), 20, 10, 1));
            Assert.Equal(2m, RegraPedidoVendaProduto.CalcularDose(new com.pelnedex.crm.domain.produto.Produto { quantidadeApresentacao = 5 }, 4, 10, 1));
        }

        [Fact]
        public void OrderItemSavedTwiceKeepsItsRateAsAPercentage()
        {
            var item = new ItemPedido { idItemPedido = 90, idPedido = 80, idProduto = 1, quantidade = 2, taxaPostergacaoAntecipacao = 0.015 };

            Assert.True(ItemPedidoRepository.Instance.Salvar(item));
            Assert.True(ItemPedidoRepository.Instance.Salvar(item));

            Assert.Equal(1.5, MobileConnection.connection.ExecuteScalar<double>("SELECT TAXAPOSTERGACAOANTECIPACAO FROM ITEMPEDIDO WHERE IDITEMPEDIDO = 90"), 6);
        }

        [Fact]
        public void SalesOrderInstalmentsShareTheWholeTotalWhenATermHasNoDueDay()
        {
            Inserir("CONDICAODEPAGAMENTO", new { IDCONDICAODEPAGAMENTO = 40, DESCRICAO = "30/60", IDGRUPOEMPRESARIAL = GRUPO });
            Inserir("PRAZOCONDICAODEPAGAMENTO", new { IDPRAZOCONDICAODEPAGAMENTO = 1, IDCONDICAODEPAGAMENTO = 40, PARCELA = 1, DIASDEVENCIMENTO = 30 });
            Inserir("PRAZOCONDICAODEPAGAMENTO", new { IDPRAZOCONDICAODEPAGAMENTO = 2, IDCONDICAODEPAGAMENTO = 40, PARCELA = 2, DIASDEVENCIMENTO = 60 });
            Inserir("PRAZOCONDICAODEPAGAMENTO", new { IDPRAZOCONDICAODEPAGAMENTO = 3, IDCONDICAODEPAGAMENTO = 40, PARCELA = 3 });
            Inserir("UNIDADEDEMEDIDA", new { IDUNIDADEDEMEDIDA = 1, SIGLA = "KG", DESCRICAO = "Quilo" });
            Inserir("CLASSEDEPRODUTO", new { IDCLASSEDEPRODUTO = 5, DESCRICAO = "Adubos", IDGRUPOEMPRESARIAL = GRUPO });
            Inserir("PRODUTO", new { IDPRODUTO = 1, CODIGO = "P1", DESCRICAO = "Adubo", ATIVO = 1 });
            Inserir("PRODUTOCLASSE", new { IDPRODUTOCLASSE = 1, IDPRODUTO = 1, IDCLASSEDEPRODUTO = 5 });
            Inserir("ITEMPEDIDOVENDA", new { IDITEMPEDIDOVENDA = 1, IDPEDIDOVENDA = 70, IDPRODUTO = 1, IDUNIDADEMEDIDAVENDA = 1, IDUNIDADEMEDIDAAREA = 1, IDUNIDADEMEDIDA = 1, QUANTIDADE = 1, VALORTOTAL = 90 });
            RegraPedidoVendaNegociacao.pedidoVenda = new PedidoVenda { idPedidoVenda = 70, idCondicaoDePagamento = 40 };

            var parcelas = RegraPedidoVendaVencimento.RecuperaPedidoVendaVencimento().GetAwaiter().GetResult();

            Assert.Equal(new[] { 45m, 45m }, parcelas.Select(p => p.valor));
        }

        [Fact]
        public void NewPartnerWithoutANewAddressIsRefusedBeforeAnythingIsWritten()
        {
            var novo = new Parceiro { novo = true, nome = "Sem endereço", listLocal = new List<Local> { new Local { idLocal = 5, novo = false } } };

            var resultado = RegraParceiro.SalvarOuAtualizar(novo, "Informe um endereço.");

            Assert.Equal(Tuple.Create(false, "Informe um endereço."), resultado);
            Assert.Equal(0, MobileConnection.connection.ExecuteScalar<int>("SELECT COUNT(*) FROM PARCEIRO"));
        }

        [Fact]
        public void NewPartnerAndNewVisitAreStoredWithoutTheValuesTheirInsertsLeaveOut()
        {
            Inserir("DRALATRA", new { SEQUENCIA = 1000, INICIOATUAL = 1000, FINALATUAL = 900 });
            var novo = new Parceiro
            {
                novo = true, nome = "Produtor novo", tipoPessoa = (decimal)DCTipoPessoa.FISICA,
                pessoaFisica = new PessoaFisica { cpf = "55566677788", sexo = 1, PessoaPoliticamenteExposta = 0 },
                listLocal = new List<Local> { new Local { idLocal = 5, novo = true } }
            };

            Assert.Equal(Tuple.Create(true, (string)null), RegraParceiro.SalvarOuAtualizar(novo, "Informe um endereço."));
            var idVisita = com.pelnedex.crm.arquitetura.repository.atendimento.AtendimentoRepository.Instance.InsertOrUpdateAtendimento(
                new com.pelnedex.crm.domain.atendimento.Atendimento { idAtendimento = -1, idParceiro = novo.idParceiro, horaInicio = "10:00" });

            var cx = MobileConnection.connection;
            Assert.Equal("Produtor novo", cx.ExecuteScalar<string>("SELECT NOME FROM PARCEIRO WHERE IDPARCEIRO = ?", novo.idParceiro));
            Assert.Equal(1, cx.ExecuteScalar<int>("SELECT COUNT(*) FROM ATENDIMENTO WHERE IDATENDIMENTO = ? AND IDPARCEIRO = ? AND IDGRUPODECOMPRA IS NULL AND IDVIAGEM IS NULL", idVisita, novo.idParceiro));
        }

        [Fact]
        public void CompanySavedAsAnIndividualLosesItsCompanyRow()
        {
            CarteiraDoUsuario();
            Inserir("DRALATRA", new { SEQUENCIA = 1000, INICIOATUAL = 1000, FINALATUAL = 900 });
            Inserir("PESSOAJURIDICA", new { IDPESSOAJURIDICA = 1, NOMEFANTASIA = "Silva Ltda" });
            Inserir("PESSOAFISICA", new { IDPESSOAFISICA = 1, CPF = "11122233344" });
            Inserir("PESSOAFISICACOMPLEMENTAR", new { IDPESSOAFISICACOMPLEMENTAR = 1, IDPESSOAFISICA = 1 });
            var parceiro = ParceiroRepository_GetPorId(1);
            parceiro.tipoPessoa = (decimal)DCTipoPessoa.FISICA;
            parceiro.pessoaFisica = new PessoaFisica { cpf = "55566677788", sexo = 1, PessoaPoliticamenteExposta = 0 };

            var resultado = RegraParceiro.SalvarOuAtualizar(parceiro, "Informe um endereço.");

            Assert.Equal(Tuple.Create(true, (string)null), resultado);
            var cx = MobileConnection.connection;
            Assert.Equal(0, cx.ExecuteScalar<int>("SELECT COUNT(*) FROM PESSOAJURIDICA WHERE IDPESSOAJURIDICA = 1"));
            Assert.Equal("55566677788", cx.ExecuteScalar<string>("SELECT CPF FROM PESSOAFISICA WHERE IDPESSOAFISICA = 1"));
        }

        // RegraParceiro.cs: a partner-type link flagged as deleted ran the guarantor delete
        [Fact]
        public void PartnerTypeLinkFlaggedAsDeletedIsRemovedAndTheGuarantorWithTheSameIdStays()
        {
            Inserir("PARCEIROTIPOPARCEIRO", new { IDPARCEIROTIPOPARCEIRO = 9, IDPARCEIRO = 1, IDTIPOPARCEIRO = 2 });
            Inserir("PARCEIROAVALISTA", new { IDPARCEIROAVALISTA = 9, IDPARCEIRO = 1 });
            RegraParceiro.parceiro = new Parceiro { idParceiro = 1, listTipoParceiro = new List<CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro.ParceiroTipoParceiro> {
                new CRM_Mobile.Domain.com.pelnedex.cm.domain.parceirotipoparceiro.ParceiroTipoParceiro { IDParceiroTipoParceiro = 9, IDParceiro = 1, IDTipoParceiro = 2, excluido = true } } };

            Assert.True(RegraParceiro.SalvarOuAtualizarDependentes().Item1);

            var cx = MobileConnection.connection;
            Assert.Equal(0, cx.ExecuteScalar<int>("SELECT COUNT(*) FROM PARCEIROTIPOPARCEIRO"));
            Assert.Equal(1, cx.ExecuteScalar<int>("SELECT COUNT(*) FROM PARCEIROAVALISTA"));
        }

        [Fact]
        public void TripSavedTwiceStoresTheExpensesSplitOnceAndReportsAFailedCallback()
        {
            Inserir("DRALATRA", new { SEQUENCIA = 1000, INICIOATUAL = 1000, FINALATUAL = 900 });
            var rateio = new com.pelnedex.crm.domain.despesaviagem.RateioDespesaViagem { novo = true, IDUsuario = USUARIO, IDAreaDeNegocio = 1, PercentualRateio = 100, ValorRateio = 50 };
            var despesa = new com.pelnedex.crm.domain.despesaviagem.DespesaViagem { idDespesaViagem = 5, alterado = true, valor = 50, listRateioDespesaViagem = new List<com.pelnedex.crm.domain.despesaviagem.RateioDespesaViagem> { rateio } };
            com.pelnedex.crm.arquitetura.regras.viagem.RegraViagem.viagem = new com.pelnedex.crm.domain.viagem.Viagem { idViagem = 1, listDespesaViagem = new List<com.pelnedex.crm.domain.despesaviagem.DespesaViagem> { despesa } };

            Assert.True(com.pelnedex.crm.arquitetura.regras.viagem.RegraViagem.SalvarOuAtualizarDependentes(() => Tuple.Create(true, (string)null)).Item1);
            var segunda = com.pelnedex.crm.arquitetura.regras.viagem.RegraViagem.SalvarOuAtualizarDependentes(() => Tuple.Create(false, "falhou"));

            Assert.Equal(1, MobileConnection.connection.ExecuteScalar<int>("SELECT COUNT(*) FROM RATEIODESPESAVIAGEM WHERE IDDESPESAVIAGEM = 5"));
            Assert.Equal(Tuple.Create(false, "falhou"), segunda);
        }

        [Fact]
        public void DeletedTripTakesItsAdvancesWithIt()
        {
            com.pelnedex.crm.arquitetura.regras.viagem.RegraViagem.viagem = null;
            Inserir("VIAGEM", new { IDVIAGEM = 1, IDUSUARIO = USUARIO });
            Inserir("ADIANTAMENTO", new { IDADIANTAMENTO = 3, IDUSUARIO = USUARIO, DATA = "2026-05-01" });
            Inserir("ADIANTAMENTOVIAGEM", new { IDADIANTAMENTOVIAGEM = 4, IDADIANTAMENTO = 3, IDVIAGEM = 1, VALOR = 100 });

            Assert.True(com.pelnedex.crm.arquitetura.repository.viagem.ViagemRepository.Instance.ExcluirAsync(1).GetAwaiter().GetResult());

            Assert.Equal(0, MobileConnection.connection.ExecuteScalar<int>("SELECT COUNT(*) FROM ADIANTAMENTO"));
        }

        private static Parceiro ParceiroRepository_GetPorId(long id)
        {
            return com.pelnedex.crm.arquitetura.repository.parceiro.ParceiroRepository.Instance.GetPorID(id);
        }

        [Fact]
        public void ClassTotalOfAMultiSelectionOrderIsTheCashValueOfItsQuantities()
        {
            CarteiraDoUsuario();
            Inserir("LOCAL", new { IDLOCAL = 1, CODIGO = 101, DESCRICAO = "Filial", ATIVO = 1, ELIMINADO = 0 });
            Inserir("CLASSEDEPRODUTO", new { IDCLASSEDEPRODUTO = 5, DESCRICAO = "Adubos", IDGRUPOEMPRESARIAL = GRUPO });
            Inserir("PRODUTO", new { IDPRODUTO = 1, CODIGO = "P1", DESCRICAO = "Adubo", ATIVO = 1 });
            Inserir("PRODUTOCLASSE", new { IDPRODUTOCLASSE = 1, IDPRODUTO = 1, IDCLASSEDEPRODUTO = 5 });
            Inserir("TABELADEPRECO", new { IDTABELADEPRECO = 20, DESCRICAO = "Safra", IDGRUPOEMPRESARIAL = GRUPO, DATAINICIOVIGENCIA = "2026-01-01" });
            Inserir("ITEMTABELADEPRECO", new { IDITEMTABELADEPRECO = 30, IDTABELADEPRECO = 20, IDPRODUTO = 1, PRECO = 100, DESCONTOMAXIMO = 10, DATAINICIOVIGENCIA = "2026-01-01" });
            Inserir("CONDICAODEPAGAMENTO", new { IDCONDICAODEPAGAMENTO = 40, DESCRICAO = "30 dias", IDGRUPOEMPRESARIAL = GRUPO, DESCONTODEANTECIPACAO = 2, CALCULOCOMPOSTOANTECIPACAO = 1 });
            Inserir("PRAZOCONDICAODEPAGAMENTO", new { IDPRAZOCONDICAODEPAGAMENTO = 1, IDCONDICAODEPAGAMENTO = 40, PARCELA = 1, DIASDEVENCIMENTO = 30 });
            Inserir("CONDICAOTABELAPRECO", new { IDCONDICAOTABELAPRECO = 1, IDTABELADEPRECO = 20, IDCONDICAODEPAGAMENTO = 40, DATAINICIOVIGENCIA = "2026-01-01" });
            Inserir("CONDICAOPAGAMENTOFILIAL", new { IDCONDICAOPAGAMENTO = 40, IDFILIAL = FILIAL, IDLOCALFATURAMENTO = SITE_DO_USUARIO });
            Inserir("ITEMPEDIDOMULTISELECAO", new { IDITEMPEDIDOMULTISELECAO = 1, IDPEDIDOMULTISELECAO = 60, IDITEMTABELADEPRECO = 30, IDCONDICAODEPAGAMENTO = 40, IDPRODUTO = 1, QUANTIDADE = 3 });
            RegraPedidoMultiSelecao.pedidoMultiSelecao = new PedidoMultiSelecao { idPedidoMultiSelecao = 60 };

            var total = ItemPedidoMultiSelecaoRepository.Instance.findProdutosDaClasseComTabelaPrecoAsync(5, 60, FILIAL, SITE_DO_USUARIO, VISITA, null).GetAwaiter().GetResult().Single();

            // 100.00 set for 30 days (the table's mean term) at 2 % a month is 98.04 in cash; three
            // units give 294.12, and the table's 10 % maximum discount on them 29.41.
            Assert.Equal(294.12m, total.valorLiquidoUnitario);
            Assert.Equal(29.412m, total.valorDesconto);
        }

        [Fact]
        public void ProductSearchByIdWithoutItsWorkTableBuildsTheTableAndListsNoCountRow()
        {
            Inserir("TABELADEPRECO", new { IDTABELADEPRECO = 20, DESCRICAO = "Safra", IDGRUPOEMPRESARIAL = GRUPO, DATAINICIOVIGENCIA = "2026-01-01" });
            Inserir("TABELADEPRECO", new { IDTABELADEPRECO = 21, DESCRICAO = "Safrinha", IDGRUPOEMPRESARIAL = GRUPO, DATAINICIOVIGENCIA = "2026-01-01" });
            ItemPedidoMultiSelecaoRepository.ConsultaMaisDeUmaTabela = null;

            // With no payment condition for the user the work table is built empty.
            var itens = ItemPedidoMultiSelecaoRepository.Instance.BuscaProdutoMultiSelecaoPorIdAsync(VISITA, 1, false).GetAwaiter().GetResult();

            Assert.Empty(itens);
        }

        [Fact]
        public void HerdSurveyDeletedFromItsScreenTakesItsPropertyLinkWithIt()
        {
            Inserir("REBANHOPOTENCIAL", new { IDREBANHOPOTENCIAL = 5, DATALEVANTAMENTO = "2026-01-01", AREADEALOCACAO = "0", MEDIAPRODUCAOLITROS = "0", PRODUCAODELITROS = "0" });
            Inserir("PROPRIEDADEREBANHOPOTENCIAL", new { IDPROPRIEDADEREBANHOPOTENCIAL = 9, IDPROPRIEDADE = 3, IDREBANHOPOTENCIAL = 5 });

            // The survey screen passes the survey's own key.
            var resultado = CRM_Mobile.Data.com.pelnedex.arquitetura.regras.rebanhopotencial.RegrasRebanhoPotencial.Excluir(5);

            Assert.True(resultado.Item1);
            var cx = MobileConnection.connection;
            Assert.Equal(0, cx.ExecuteScalar<int>("SELECT COUNT(*) FROM REBANHOPOTENCIAL"));
            Assert.Equal(0, cx.ExecuteScalar<int>("SELECT COUNT(*) FROM PROPRIEDADEREBANHOPOTENCIAL"));
        }

        [Fact]
        public void AssetDeletedFromTheDatabaseIsReportedDeletedWhenThePartnersListLacksIt()
        {
            Inserir("BEMPATRIMONIAL", new { IDBEMPATRIMONIAL = 5, IDPARCEIRO = 1, DESCRICAO = "Trator" });
            var anterior = RegraParceiro.parceiro;
            RegraParceiro.parceiro = new Parceiro { listBemPatrimonial = new List<com.pelnedex.crm.domain.bempatrimonial.BemPatrimonial>() };
            try
            {
                var resultado = com.pelnedex.crm.arquitetura.regras.bempatrimonial.RegraBemPatrimonial.Excluir(5);

                Assert.Equal(0, MobileConnection.connection.ExecuteScalar<int>("SELECT COUNT(*) FROM BEMPATRIMONIAL"));
                Assert.True(resultado.Item1);
            }
            finally
            {
                RegraParceiro.parceiro = anterior;
            }
        }

        [Fact]
        public void AfterSalesAnswerSavedAgainWithAnotherOptionKeepsTheNewOption()
        {
            Inserir("OPCAOITEMQUESTIONARIOPOSVENDAAPLICADO", new { IDOPCAOITEMQUESTIONARIOPOSVENDAAPLICADO = 1, IDITEMQUESTIONARIOPOSVENDAAPLICADO = 2, IDOPCAOITEMQUESTIONARIOPOSVENDA = 10 });

            Assert.True(new CRM_Mobile.Data.com.pelnedex.arquitetura.repository.opcaoitemquestionarioposvendaaplicado.OpcaoItemQuestionarioPosVendaAplicadoRepository().Salvar(
                new CRM_Mobile.Domain.com.pelnedex.cm.domain.opcaoitemquestionarioposvendaaplicado.OpcaoItemQuestionarioPosVendaAplicado { IDOpcaoItemQuestionarioPosVendaAplicado = 1, IDItemQuestionarioPosVendaAplicado = 2, IDOpcaoItemQuestionarioPosVenda = 11 }));

            Assert.Equal(11, MobileConnection.connection.ExecuteScalar<int>("SELECT IDOPCAOITEMQUESTIONARIOPOSVENDA FROM OPCAOITEMQUESTIONARIOPOSVENDAAPLICADO WHERE IDOPCAOITEMQUESTIONARIOPOSVENDAAPLICADO = 1"));
        }

        // PedidoMultiSelecaoVencimentoRepository.cs: the term of an instalment with a date but no term comes from year numbers, unlinked rows take the first row's condition, and a condition without terms throws
        [Fact]
        public void MultiSelectionInstalmentsCountDaysFromTheirDateAndFallBackOnTheirOwnConditionsLastTerm()
        {
            Inserir("CONDICAODEPAGAMENTO", new { IDCONDICAODEPAGAMENTO = 40, DESCRICAO = "30 dias", IDGRUPOEMPRESARIAL = GRUPO });
            Inserir("CONDICAODEPAGAMENTO", new { IDCONDICAODEPAGAMENTO = 41, DESCRICAO = "60 dias", IDGRUPOEMPRESARIAL = GRUPO });
            Inserir("CONDICAODEPAGAMENTO", new { IDCONDICAODEPAGAMENTO = 42, DESCRICAO = "À vista", IDGRUPOEMPRESARIAL = GRUPO });
            Inserir("PRAZOCONDICAODEPAGAMENTO", new { IDPRAZOCONDICAODEPAGAMENTO = 1, IDCONDICAODEPAGAMENTO = 40, PARCELA = 1, DIASDEVENCIMENTO = 30 });
            Inserir("PRAZOCONDICAODEPAGAMENTO", new { IDPRAZOCONDICAODEPAGAMENTO = 2, IDCONDICAODEPAGAMENTO = 41, PARCELA = 1, DIASDEVENCIMENTO = 60 });
            Inserir("PEDIDOMULTISELECAO", new { IDPEDIDOMULTISELECAO = 60, DATACADASTRO = "2026-01-01T14:00:00.000" });
            Inserir("PEDIDOMULTISELECAOVENCIMENTO", new { IDPEDIDOMULTISELECAOVENCIMENTO = 1, IDPEDIDOMULTISELECAO = 60, IDCONDICAODEPAGAMENTO = 40, IDLOCALENTREGA = 5, DATA = "2026-01-31T00:00:00.000", VALOR = 50 });
            Inserir("PEDIDOMULTISELECAOVENCIMENTO", new { IDPEDIDOMULTISELECAOVENCIMENTO = 2, IDPEDIDOMULTISELECAO = 60, IDCONDICAODEPAGAMENTO = 41, IDLOCALENTREGA = 5, PRAZO = 45, VALOR = 50 });
            Inserir("PEDIDOMULTISELECAOVENCIMENTO", new { IDPEDIDOMULTISELECAOVENCIMENTO = 3, IDPEDIDOMULTISELECAO = 60, IDCONDICAODEPAGAMENTO = 42, IDLOCALENTREGA = 5, PRAZO = 0, VALOR = 10 });
            RegraPedidoMultiSelecao.pedidoMultiSelecao = new PedidoMultiSelecao { idPedidoMultiSelecao = 60 };
            var repo = PedidoMultiSelecaoVencimentoRepository.Instance;

            var parcelas = repo.findPedidoVencimentoPorIdPedidoMultiSelecao(60).ToDictionary(p => p.idPedidoMultiSelecaoVencimento);

            // 30 days after the order, plus the one day the query adds.
            Assert.Equal(31m, parcelas[1].prazo);
            Assert.Equal(31m, repo.findPedidoVencimento(1).prazo);
            Assert.Equal(30m, parcelas[1].prazoPCP);
            Assert.Equal(60m, parcelas[2].prazoPCP);
            Assert.Null(parcelas[3].prazoPCP);
            Assert.Null(repo.findPedidoVencimentoPorCondicaoLocal(42, 5).Single().prazoPCP);
        }

        // CotacaoVencimentoRepository.cs: a condition without terms stops the order's instalments from loading
        // PedidoVendaVencimentoRepository.cs: the term of an instalment with a date but no term is a year difference
        [Fact]
        public void OrderInstalmentsLoadUnderAConditionWithoutTermsAndSalesOrderInstalmentsCountDaysFromTheirDate()
        {
            Inserir("CONDICAODEPAGAMENTO", new { IDCONDICAODEPAGAMENTO = 42, DESCRICAO = "À vista", IDGRUPOEMPRESARIAL = GRUPO });
            Inserir("PEDIDO", new { IDPEDIDO = 80, IDCONDICAODEPAGAMENTO = 42, DATACADASTRO = "2026-01-01T14:00:00.000" });
            Inserir("PEDIDOVENCIMENTO", new { IDPEDIDOVENCIMENTO = 1, IDPEDIDO = 80, DATA = "2026-01-31T00:00:00.000", VALOR = 100 });
            Inserir("PEDIDOVENDA", new { IDPEDIDOVENDA = 70, IDCONDICAODEPAGAMENTO = 42, DATACADASTRO = "2026-01-01T14:00:00.000" });
            Inserir("PEDIDOVENDAVENCIMENTO", new { IDPEDIDOVENDAVENCIMENTO = 1, IDPEDIDOVENDA = 70, DATA = "2026-01-31T00:00:00.000", VALOR = 100 });
            var vendas = com.pelnedex.crm.arquitetura.repository.pedidovenda.PedidoVendaVencimentoRepository.Instance;

            var parcela = com.pelnedex.crm.arquitetura.repository.pedido.CotacaoVencimentoRepository.Instance.GetPorIDPedido(80).Single();
            Assert.Equal(1, parcela.parcela);
            Assert.Null(parcela.prazoPCP);

            // Due 30 days after the sales order was registered.
            Assert.Equal(30m, vendas.GetPedidoVendaVencimentosAsync(70).GetAwaiter().GetResult().Single().prazo);
            Assert.Equal(30m, vendas.GetPedidoVendaVencimentoAsync(1).GetAwaiter().GetResult().prazo);
        }

        // PedidoVendaBloqueioRepository.cs: an order-level block overwrites an item's block of the same type
        [Fact]
        public void OrderLevelBlockIsStoredBesideAnItemsBlockOfTheSameType()
        {
            Inserir("DRALATRA", new { SEQUENCIA = 1000, INICIOATUAL = 1000, FINALATUAL = 900 });
            var bloqueios = new Dictionary<PedidoVendaBloqueio, List<PedidoVendaBloqueioAprovacao>>
            {
                { new PedidoVendaBloqueio { Idpedidovenda = 70, Iditempedidovenda = 5, Tipobloqueio = "desconto", Datahorabloqueio = VISITA }, new List<PedidoVendaBloqueioAprovacao>() },
                { new PedidoVendaBloqueio { Idpedidovenda = 70, Tipobloqueio = "desconto", Datahorabloqueio = VISITA }, new List<PedidoVendaBloqueioAprovacao>() }
            };

            Assert.True(com.pelnedex.crm.arquitetura.repository.pedidovenda.PedidoVendaBloqueioRepository.Instance.Salvar(bloqueios));

            Assert.Equal(new long[] { 0, 5 }, MobileConnection.connection.QueryScalars<long>("SELECT COALESCE(IDITEMPEDIDOVENDA, 0) FROM PEDIDOVENDABLOQUEIO ORDER BY 1"));
        }

        // PedidoFreteRepository.cs: an entry without a delivery date makes its grouping key null
        [Fact]
        public void FreightEntriesWithoutADeliveryDateShareOneGroup()
        {
            Inserir("LOCAL", new { IDLOCAL = 1, DESCRICAO = "Filial", ATIVO = 1, ELIMINADO = 0 });
            Inserir("LOCAL", new { IDLOCAL = 2, DESCRICAO = "Fazenda", ATIVO = 1, ELIMINADO = 0 });
            Inserir("FILIAL", new { IDFILIAL = FILIAL, IDPARCEIRO = 50, IDLOCAL = 1 });
            Inserir("PEDIDO", new { IDPEDIDO = 80, IDLOCALENTREGA = 2, DATACADASTRO = "2026-01-01" });
            Inserir("PEDIDOFRETE", new { IDPEDIDOFRETE = 1, IDPEDIDO = 80, IDFILIAL = FILIAL, TIPOFRETE = 1 });
            Inserir("PEDIDOFRETE", new { IDPEDIDOFRETE = 2, IDPEDIDO = 80, IDFILIAL = FILIAL, TIPOFRETE = 1 });

            var fretes = PedidoFreteRepository.Instance.findPedidoFretePorPedido(80);

            Assert.Equal(new long[] { 1, 1 }, fretes.Select(f => f.IDAgrupamento));
        }
    }
}
