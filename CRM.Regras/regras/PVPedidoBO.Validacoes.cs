using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.utils;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    public partial class PVPedidoBO
    {
        private const int CasasDecimaisPadrao = 2;

        public Task<PVPedido> GetAsync(long IDPVPedido)
        {
            return PVPedidoDAO.GetNewAsync(IDPVPedido);
        }

        /// <summary>
        /// An order can be closed only with at least one item saved.
        /// </summary>
        public async Task ValidarExistsItens(long IDPVPedido)
        {
            if (!await new PVPedidoItemDAO(TransactionDB, Controller).GetExistsByPedido(IDPVPedido))
                throw new RegraNegocioException("O pedido não possui itens.");
        }

        /// <summary>
        /// A replacement order (in memory) can be closed only with at least one item chosen for
        /// replacement.
        /// </summary>
        public void ValidarExistsItensSubstituicaoSelecionados(PVPedido PVPedido)
        {
            if (PVPedido.ItensSelecionadosSubstituicao == null || PVPedido.ItensSelecionadosSubstituicao.Count == 0)
                throw new RegraNegocioException("Nenhum item selecionado para substituição.");
        }

        /// <summary>
        /// With PEDIDOVENDA_HABILITAR_OBRIGATORIEDADE_OBSERVACAO on, the order's note must be
        /// filled in with at least PEDIDOVENDA_QUANTIDADE_MINIMA_OBSERVACAO characters.
        /// </summary>
        public void ValidarPedidoObservacao(PVPedido PVPedido)
        {
            var Configuracoes = new ConfiguracoesDAO(TransactionDB, Controller);
            if (!Configuracoes.GetConfiguracaoBool(DCConfiguracao.PEDIDOVENDA_HABILITAR_OBRIGATORIEDADE_OBSERVACAO))
                return;
            int.TryParse(Configuracoes.GetValorConfiguracao(DCConfiguracao.PEDIDOVENDA_QUANTIDADE_MINIMA_OBSERVACAO), out int Minimo);
            var Observacao = (PVPedido.Observacao ?? "").Trim();
            if (Observacao.Length == 0 || Observacao.Length < Minimo)
                throw new RegraNegocioException(Minimo > 0
                    ? $"A observação do pedido é obrigatória e deve ter no mínimo {Minimo} caracteres."
                    : "A observação do pedido é obrigatória.");
        }

        /// <summary>
        /// Decimal places of the order's values (CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO, else
        /// CONFIG_MONETARIA_CASAS_DECIMAIS, else 2).
        /// </summary>
        public int GetQuantidadeCasasDecimais()
        {
            return GetCasasDecimais(DCConfiguracao.CONFIG_MONETARIA_CASAS_DECIMAIS_PEDIDO, DCConfiguracao.CONFIG_MONETARIA_CASAS_DECIMAIS);
        }

        public Task<int> GetQuantidadeCasasDecimaisAsync()
        {
            return Task.Run(() => GetQuantidadeCasasDecimais());
        }

        /// <summary>
        /// The partner's credit-limit state for the order screen: the partner id, whether the
        /// limit can be shown (a limit is registered for the partner) and, when the partner has
        /// no limit or none available (no balance or past its due date), the warning to show,
        /// with {0} for the partner's name in the app's nomenclature. The device's limit table
        /// (LIMITECREDITOPARCEIRO) is kept per partner, so the purchase group does not narrow it.
        /// </summary>
        public async Task<ContainerVerificaConfiguracaoLimiteDeCredito> VerificaConfiguracaoLimiteDeCredito(long IDParceiro, long? IDGrupoDeCompra = null)
        {
            var Retorno = new ContainerVerificaConfiguracaoLimiteDeCredito { IDParceiro = IDParceiro };
            var Limite = await new ContainerPVPedidoLimiteDeCreditoDAO(TransactionDB, Controller)
                .GetContainerPVPedidoLimiteDeCreditoParceiroAsync(IDParceiro);
            if (Limite == null || Limite.IDLIMITECREDITO == null)
            {
                Retorno.MenssagemLimiteIndisponivel = "O {0} não possui limite de crédito cadastrado.";
                return Retorno;
            }

            Retorno.VerificaExibeLimiteDeCredito = true;
            if ((Limite.VALORLIMITEDECREDITOSALDODISPONIVEL ?? 0m) <= 0m
                || (Limite.DATAVENCIMENTO != null && Limite.DATAVENCIMENTO.Value.Date < DateTime.Today))
                Retorno.MenssagemLimiteIndisponivel = "O {0} não possui limite de crédito disponível.";
            return Retorno;
        }

        /// <summary>
        /// Decimal places of the order's percentages (CONFIG_MONETARIA_CASAS_DECIMAIS_FORCADEVENDAS_PERCENTUAL,
        /// else 2).
        /// </summary>
        public int GetQuantidadeCasasDecimaisPercentual()
        {
            return GetCasasDecimais(DCConfiguracao.CONFIG_MONETARIA_CASAS_DECIMAIS_FORCADEVENDAS_PERCENTUAL);
        }

        private int GetCasasDecimais(params string[] Chaves)
        {
            var Configuracoes = new ConfiguracoesDAO(TransactionDB, Controller);
            foreach (var Chave in Chaves)
            {
                if (int.TryParse(Configuracoes.GetValorConfiguracao(Chave), out int Casas) && Casas >= 0)
                    return Casas;
            }
            return CasasDecimaisPadrao;
        }

        /// <summary>
        /// A replacement order moves on the date of the order it replaces.
        /// </summary>
        public async Task<DateTime> GetDataMovimentoPedidoSubstituicaoAsync(long IDPVPedidoOrigem)
        {
            var Origem = await PVPedidoDAO.GetNewAsync(IDPVPedidoOrigem);
            if (Origem == null)
                throw new RegraNegocioException("Pedido de origem da substituição não encontrado.");
            return Origem.DataMovimento;
        }

        /// <summary>
        /// Checks the order against the partner's credit limit: the order total (with freight)
        /// plus the partner's other orders awaiting approval must fit in the available balance,
        /// and the limit must not be past its due date. Returns the message to show, or null when
        /// the order fits or the partner has no limit registered.
        /// </summary>
        public async Task<string> ValidaLimiteDeCreditoAsync(PVPedido PVPedido)
        {
            var Limite = await new ContainerPVPedidoLimiteDeCreditoDAO(TransactionDB, Controller)
                .GetContainerPVPedidoLimiteDeCreditoParceiroAsync(PVPedido.IDParceiro);
            if (Limite == null || Limite.IDLIMITECREDITO == null)
                return null;

            if (Limite.DATAVENCIMENTO != null && Limite.DATAVENCIMENTO.Value.Date < DateTime.Today)
                return $"O limite de crédito do parceiro venceu em {Limite.DATAVENCIMENTO.Value:dd/MM/yyyy}.";

            decimal Disponivel = Limite.VALORLIMITEDECREDITOSALDODISPONIVEL ?? 0m;
            var Pendentes = await PVPedidoDAO.GetPVPedidoPorParceirosLimiteDeCreditoAsync(PVPedido.IDParceiro, PVPedido.IDPVPedido);
            decimal Comprometido = (Pendentes?.Sum(p => p.ValorTotalComFrete ?? p.ValorTotal) ?? 0m)
                                   + (PVPedido.ValorTotalComFrete ?? PVPedido.ValorTotal);
            if (Comprometido > Disponivel)
                return $"O pedido ultrapassa o limite de crédito do parceiro. Disponível: {Disponivel:N2}; comprometido com este pedido: {Comprometido:N2}.";
            return null;
        }

        /// <summary>
        /// Stores the signature taken on the order in its saved row, leaving the row's other
        /// columns as they were saved (the screen may hold edits not saved yet).
        /// </summary>
        public async Task AtualizarAssinaturaAsync(PVPedido PVPedido)
        {
            var Salvo = await PVPedidoDAO.GetGenericAsync(PVPedido.IDPVPedido);
            if (Salvo == null)
                throw new RegraNegocioException("Pedido não encontrado para gravar a assinatura.");
            Salvo.Assinatura = PVPedido.Assinatura;
            await PVPedidoDAO.AtualizarAsync(Salvo);
        }

        /// <summary>
        /// The on-device check of the order's required note before it is released (see
        /// ValidarPedidoObservacao); throws with the message to show.
        /// </summary>
        public void VerificaObrigatoriedadeObservacaoLocalSincrono(PVPedido PVPedido)
        {
            ValidarPedidoObservacao(PVPedido);
        }

        /// <summary>
        /// Saves the order with the exchange rate of its currency: the net total converted by the
        /// rate is stored with it. With Validar, the order's note is checked first. A new order
        /// (-1) takes its id and code from the device's id range. True when the order was written.
        /// </summary>
        public async Task<bool> Salvar(PVPedido PVPedido, TabelaDeCambioItem TabelaDeCambioItem, bool Validar = true)
        {
            if (PVPedido == null)
                return false;
            if (Validar)
                ValidarPedidoObservacao(PVPedido);
            if (PVPedido.IDPVPedido == -1)
            {
                var Ids = Controller ?? DralaTraController.Instance;
                PVPedido.IDPVPedido = Ids.GetNextID("PVPEDIDO", TransactionDB: TransactionDB);
                if (string.IsNullOrEmpty(PVPedido.Codigo))
                    PVPedido.Codigo = Ids.GetProxCodigoS("PVPEDIDO", "CODIGO", TransactionDB);
            }

            PVPedido.TabelaDeCambioItemEntidade = TabelaDeCambioItem ?? PVPedido.TabelaDeCambioItemEntidade;
            PVPedido.ValorTotalLiquidoCambio = PVPedido.ValorTotalLiquido * (PVPedido.TabelaDeCambioItemEntidade?.Cotacao ?? 1m);

            await PVPedidoDAO.Salvar(PVPedido);
            return true;
        }

        /// <summary>
        /// Closes the order: it must have items and its required note; an order not blocked for
        /// approval becomes Finalizado. Then it is saved.
        /// </summary>
        public async Task SalvarEFinalizar(PVPedido PVPedido, TabelaDeCambioItem TabelaDeCambioItem)
        {
            await ValidarExistsItens(PVPedido.IDPVPedido);
            ValidarPedidoObservacao(PVPedido);
            if (PVPedido.Situacao != PVPedidoSituacao.Bloqueado)
                PVPedido.Situacao = PVPedidoSituacao.Finalizado;
            await Salvar(PVPedido, TabelaDeCambioItem, false);
        }

        /// <summary>
        /// The freight charging modes the negotiation type's freight use allows, for the picker
        /// (Chave and ID hold the mode's number): none but "no freight" when freight is not shown,
        /// built into the price when it is built in, per unit or weight when it comes from the
        /// product, and every mode otherwise.
        /// </summary>
        public List<EntidadeGenerica> GetPVFreteModalidade(int UtilizaFreteTipo)
        {
            PVFreteModalidade[] Modalidades;
            switch ((PVUtilizaFreteTipo)UtilizaFreteTipo)
            {
                case PVUtilizaFreteTipo.NaoExibir:
                    Modalidades = new[] { PVFreteModalidade.SEM_FRETE };
                    break;
                case PVUtilizaFreteTipo.Embutir:
                    Modalidades = new[] { PVFreteModalidade.EmbutidoNoPreco };
                    break;
                case PVUtilizaFreteTipo.Produto:
                case PVUtilizaFreteTipo.UNITARIO:
                    Modalidades = new[] { PVFreteModalidade.Unidade, PVFreteModalidade.Peso };
                    break;
                default:
                    Modalidades = (PVFreteModalidade[])Enum.GetValues(typeof(PVFreteModalidade));
                    break;
            }
            return Modalidades.Select(m => new EntidadeGenerica
            {
                Chave = (long)m,
                ID = (long)m,
                Nome = CRM.ObjectExtensions.GetEnumDescription(m),
                Valor = CRM.ObjectExtensions.GetEnumDescription(m)
            }).ToList();
        }

        /// <summary>
        /// The base date of the payment condition's due dates: today plus the condition's grace
        /// days. Null when the condition does not exist.
        /// </summary>
        public async Task<DateTime?> GetDataBaseCondicaoByIDPVCondicaoPagamento(long IDPVCondicaoPagamento)
        {
            var Condicao = await new PVCondicaoPagamentoDAO(TransactionDB, Controller).GetAsync(IDPVCondicaoPagamento);
            if (Condicao == null)
                return null;
            return Contexto.Instance.DataHoraAtual.Date.AddDays(Condicao.NumeroDiasCarencia);
        }

        /// <summary>
        /// A base date must not be in the past and must fall inside the payment condition's
        /// validity; otherwise a RegraNegocioException says why.
        /// </summary>
        public async Task ValidarDataBaseAsync(long IDPVCondicaoPagamento, DateTime DataBase)
        {
            if (DataBase.Date < Contexto.Instance.DataHoraAtual.Date)
                throw new RegraNegocioException("A data base não pode ser anterior à data atual.");

            var Condicao = await new PVCondicaoPagamentoDAO(TransactionDB, Controller).GetAsync(IDPVCondicaoPagamento);
            if (Condicao == null)
                throw new RegraNegocioException("Condição de pagamento não encontrada.");
            if ((Condicao.DataHoraInicioVigencia != null && DataBase.Date < Condicao.DataHoraInicioVigencia.Value.Date) ||
                (Condicao.DataHoraFimVigencia != null && DataBase.Date > Condicao.DataHoraFimVigencia.Value.Date))
                throw new RegraNegocioException("A data base está fora da vigência da condição de pagamento.");

        }

        /// <summary>
        /// The sales order already made for a billable service of the visit: the latest one tied to
        /// the service (and to the visit, when the order records it), or null when there is none
        /// yet and the order screen starts a new one from the service.
        /// </summary>
        public async Task<PVPedido> CarregaPVPedidoPorServicoAtendimento(long IDServicoAtendimento, long IDAtendimento)
        {
            var pedidos = await PVPedidoDAO.GetListByListIDServicoAtendimento(new[] { IDServicoAtendimento });
            return pedidos
                .Where(x => !x.IDAtendimento.HasValue || x.IDAtendimento.Value == IDAtendimento)
                .OrderByDescending(x => x.IDPVPedido)
                .FirstOrDefault();
        }
    }
}
