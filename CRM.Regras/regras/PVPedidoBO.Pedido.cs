using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.exception;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The order screen's reads with their lists, delete, copy, leave check and freight summary.
    /// </summary>
    public partial class PVPedidoBO
    {
        /// <summary>
        /// The order with its related entities and, as asked, its lists: items, installments,
        /// guarantors, bank data (with cheques), attachments and used machinery taken in payment.
        /// </summary>
        public async Task<PVPedido> Get(long IDPVPedido, bool CarregaItens, bool CarregaParcelas, bool CarregaAvalistas,
            bool CarregaDadosBancarios, bool CarregaAnexos, bool CarregaMaquinariosUsado)
        {
            var PVPedido = await PVPedidoDAO.GetNewAsync(IDPVPedido);
            if (PVPedido == null)
                throw new RegraNegocioException(Drarator.Commom.TZ.TXT_PVPEDIDO_PEDIDO_NAO_ENCONTRADO() + ".");

            if (CarregaItens)
                PVPedido.Itens = await new PVPedidoItemDAO(TransactionDB, Controller).GetNewListByPedidoAsync(IDPVPedido);
            if (CarregaParcelas)
                PVPedido.Parcelas = await new PVPedidoParcelaDAO(TransactionDB, Controller).GetListByPedidoAsync(IDPVPedido);
            if (CarregaAvalistas)
                PVPedido.Avalistas = await new PVPedidoAvalistaDAO(TransactionDB, Controller).GetListByPedidoAsync(IDPVPedido);
            if (CarregaDadosBancarios)
            {
                PVPedido.DadosBancarios = await new PVPedidoDadoBancarioDAO(TransactionDB, Controller).GetListByPedidoAsync(IDPVPedido);
                PVPedido.DadosCheques = await new PVPedidoDadoChequeDAO(TransactionDB, Controller).GetListByPedidoAsync(IDPVPedido);
            }
            if (CarregaAnexos)
                PVPedido.Anexos = await new PVPedidoAnexoDAO(TransactionDB, Controller).GetListByPedidoAsync(IDPVPedido);
            if (CarregaMaquinariosUsado)
                PVPedido.MaquinariosUsado = await new PVPedidoMaquinarioUsadoDAO(TransactionDB, Controller).GetListByPedidoAsync(IDPVPedido);
            return PVPedido;
        }

        /// <summary>
        /// The opportunity's orders; with CarregaItens each comes with its items.
        /// </summary>
        public async Task<List<PVPedido>> GetListPVPedidoByIDOportunidade(long IDOportunidade, bool CarregaItens)
        {
            var Pedidos = await PVPedidoDAO.GetListPVPedidoByIDOportunidade(IDOportunidade);
            if (CarregaItens)
            {
                var ItemDAO = new PVPedidoItemDAO(TransactionDB, Controller);
                foreach (var Pedido in Pedidos)
                    Pedido.Itens = await ItemDAO.GetListByPedidoAsync(Pedido.IDPVPedido);
            }
            return Pedidos;
        }

        /// <summary>
        /// Deletes the order with everything that hangs on it (items, installments, guarantors,
        /// bank data, cheques, attachments, used machinery). With ValidarSituacao only an order
        /// still open (or sent back for correction) may go. The exchange-table item is the one
        /// the order's values were converted with; it is not changed by the delete.
        /// </summary>
        public async Task Excluir(long IDPVPedido, TabelaDeCambioItem TabelaDeCambioItem, bool ValidarSituacao)
        {
            var PVPedido = await PVPedidoDAO.Get(IDPVPedido);
            if (PVPedido == null)
                throw new RegraNegocioException(Drarator.Commom.TZ.TXT_PVPEDIDO_PEDIDO_NAO_ENCONTRADO() + ".");
            if (ValidarSituacao && PVPedido.Situacao != PVPedidoSituacao.Aberto && PVPedido.Situacao != PVPedidoSituacao.EmCorrecao)
                throw new RegraNegocioException("Somente pedidos em aberto ou em correção podem ser excluídos.");

            var ItemDAO = new PVPedidoItemDAO(TransactionDB, Controller);
            foreach (var Item in ItemDAO.GetListByPedido(IDPVPedido))
                ItemDAO.Excluir(Item.IDPVPedidoItem);
            var ParcelaDAO = new PVPedidoParcelaDAO(TransactionDB, Controller);
            foreach (var Parcela in ParcelaDAO.GetListByPedido(IDPVPedido))
                ParcelaDAO.Excluir(Parcela.IDPVPedidoParcela);
            var AvalistaDAO = new PVPedidoAvalistaDAO(TransactionDB, Controller);
            foreach (var Avalista in AvalistaDAO.GetListByPedido(IDPVPedido))
                AvalistaDAO.Excluir(Avalista.IDPVPedidoAvalista);
            var DadoBancarioDAO = new PVPedidoDadoBancarioDAO(TransactionDB, Controller);
            foreach (var DadoBancario in DadoBancarioDAO.GetListByPedido(IDPVPedido))
                DadoBancarioDAO.Excluir(DadoBancario.IDPVPedidoDadoBancario);
            var DadoChequeDAO = new PVPedidoDadoChequeDAO(TransactionDB, Controller);
            foreach (var DadoCheque in DadoChequeDAO.GetListByPedido(IDPVPedido))
                DadoChequeDAO.Excluir(DadoCheque.IDPVPedidoDadoCheque);
            var AnexoDAO = new PVPedidoAnexoDAO(TransactionDB, Controller);
            foreach (var Anexo in AnexoDAO.GetListByPedido(IDPVPedido))
                AnexoDAO.Excluir(Anexo.IDPVPedidoAnexo);
            var MaquinarioDAO = new PVPedidoMaquinarioUsadoDAO(TransactionDB, Controller);
            foreach (var Maquinario in MaquinarioDAO.GetListByPedido(IDPVPedido))
                MaquinarioDAO.Excluir(Maquinario.IDPVPedidoMaquinarioUsado);

            PVPedidoDAO.Excluir(IDPVPedido);
        }

        /// <summary>
        /// A new open order copied from the given one: same header, items (with their prices
        /// converted again through the exchange-table item when the order uses one) and, with
        /// CopiarParcelas, installments. The copy gets its own code ("&lt;code&gt;-C&lt;n&gt;", the
        /// first n not in use) and today's dates.
        /// </summary>
        public async Task<ContainerValidaEdicaoPVPedido> CopiarPedidoAsync(long IDPVPedido, TabelaDeCambioItem TabelaDeCambioItem, bool CopiarParcelas)
        {
            var Origem = await PVPedidoDAO.Get(IDPVPedido);
            if (Origem == null)
                throw new RegraNegocioException(Drarator.Commom.TZ.TXT_PVPEDIDO_PEDIDO_NAO_ENCONTRADO() + ".");

            var Copia = Origem.Clone();
            Copia.IDPVPedido = 0;
            Copia.Situacao = PVPedidoSituacao.Aberto;
            Copia.SituacaoEmAberto = true;
            Copia.SituacaoEmCorrecao = false;
            Copia.ChaveErp = null;
            Copia.Assinatura = null;
            Copia.DataMovimento = Contexto.Instance.DataHoraAtual;
            Copia.DataVenda = Contexto.Instance.DataHoraAtual;
            int Sequencia = 1;
            string CodigoBase = string.IsNullOrWhiteSpace(Origem.Codigo) ? IDPVPedido.ToString() : Origem.Codigo;
            while (!await PVPedidoDAO.VerificarCodigo($"{CodigoBase}-C{Sequencia}"))
                Sequencia++;
            Copia.Codigo = $"{CodigoBase}-C{Sequencia}";
            await PVPedidoDAO.Salvar(Copia);

            var ItemDAO = new PVPedidoItemDAO(TransactionDB, Controller);
            var ItemBO = new PVPedidoItemBO(TransactionDB, Controller);
            foreach (var Item in await ItemDAO.GetListByPedidoAsync(IDPVPedido))
            {
                var NovoItem = (PVPedidoItem)ItemBO.ClonarEntidade(Item, new PVPedidoItem());
                NovoItem.IDPVPedidoItem = 0;
                NovoItem.IDPVPedido = Copia.IDPVPedido;
                NovoItem.PVPedidoEntidade = Copia;
                if (TabelaDeCambioItem != null && Item.ValorUnitarioTabelaPreco > 0)
                    NovoItem.ValorUnitarioTabelaPreco = ItemBO.MontarValorConvertido(TabelaDeCambioItem, Item.ValorUnitarioTabelaPreco);
                ItemBO.RecalcularValorTotalItemLiquido(NovoItem);
                await ItemDAO.Salvar(NovoItem);
            }

            if (CopiarParcelas)
            {
                var ParcelaDAO = new PVPedidoParcelaDAO(TransactionDB, Controller);
                foreach (var Parcela in await ParcelaDAO.GetListByPedidoAsync(IDPVPedido))
                {
                    Parcela.IDPVPedidoParcela = 0;
                    Parcela.IDPVPedido = Copia.IDPVPedido;
                    await ParcelaDAO.SalvarAsync(Parcela);
                }
            }

            return new ContainerValidaEdicaoPVPedido { PVPedido = Copia };
        }

        /// <summary>
        /// Check made when the user leaves an order being edited: a saved order must keep at
        /// least one item (an order without items is to be deleted, not left behind).
        /// </summary>
        public async Task ValidarPedidoParcial(PVPedido PVPedido)
        {
            if (PVPedido == null || PVPedido.IDPVPedido <= 0)
                return;
            if (!await new PVPedidoItemDAO(TransactionDB, Controller).GetExistsByPedido(PVPedido.IDPVPedido))
                throw new RegraNegocioException("O pedido não possui itens. Inclua ao menos um item ou exclua o pedido.");
        }

        /// <summary>
        /// The order's freight summary: its items grouped by delivery branch, destination city
        /// and freight modality, each group with its items' weight (product weight x quantity),
        /// volume and freight, the calculated and the negotiated totals, the distance and the
        /// earliest delivery forecast.
        /// </summary>
        public async Task<List<ContainerResumoCalculaFrete>> GetResumoCalculaFreteAsync(PVPedido PVPedido)
        {
            var Itens = PVPedido.Itens ?? await new PVPedidoItemDAO(TransactionDB, Controller).GetNewListByPedidoAsync(PVPedido.IDPVPedido);
            decimal DistanciaPedido = PVPedido.FreteDistanciaKm ?? 0m;

            return Itens
                .GroupBy(i => new
                {
                    Filial = i.FilialEntregaEntidade?.Descricao ?? PVPedido.FilialEntregaEntidade?.Descricao,
                    Cidade = i.LocalEntregaEntidade?.CidadeEntidade?.Descricao ?? i.LocalEntregaEntidade?.CidadeEntidade_Descricao
                             ?? PVPedido.LocalEntregaEntidade?.CidadeEntidade?.Descricao ?? PVPedido.LocalEntregaEntidade?.CidadeEntidade_Descricao,
                    i.FreteModalidadeCobranca
                })
                .Select(g => new ContainerResumoCalculaFrete
                {
                    DescricaoFilial = g.Key.Filial,
                    DescricaoCidadeDestino = g.Key.Cidade,
                    PVFreteModalidade = g.Key.FreteModalidadeCobranca,
                    TipoFreteItem = g.First().ProdutoEntidade?.TipoFrete ?? default,
                    DescricaoRegistrante = g.First().ProdutoEntidade?.RegistranteEntidade?.Descricao,
                    Distancia = g.Select(i => decimal.TryParse(i.FreteDistanciaKm, out decimal d) ? d : 0m).DefaultIfEmpty(0m).Max() is decimal DistanciaItens && DistanciaItens > 0 ? DistanciaItens : DistanciaPedido,
                    ValorTotalFrete = g.Sum(i => i.FreteValor ?? (i.FreteValorUnitarioCalculado ?? 0m) * i.Quantidade),
                    ValorTotalFreteNegociado = g.Any(i => i.FreteValorUnitarioNegociado != null)
                        ? g.Sum(i => (i.FreteValorUnitarioNegociado ?? i.FreteValorUnitarioCalculado ?? 0m) * i.Quantidade)
                        : (decimal?)null,
                    DataEntrega = g.Min(i => i.DataPrevisaoEntrega),
                    ListContainerResumoCalculaFreteItem = g.Select(i => new ContainerResumoCalculaFreteItem
                    {
                        IDProduto = i.IDProduto,
                        DescricaoProduto = i.ProdutoEntidade?.Descricao,
                        PesoEmQuilos = (i.ProdutoEntidade?.Peso ?? 0m) * i.Quantidade,
                        VolumeCubico = (i.ProdutoEntidade?.VolumeCubico ?? 0m) * i.Quantidade,
                        ValorFreteItem = i.FreteValor ?? (i.FreteValorUnitarioCalculado ?? 0m) * i.Quantidade
                    }).ToList()
                }).ToList();
        }

        /// <summary>
        /// The location of a delivery point (a site; 0 = none chosen, no location). The
        /// modality does not change where the point is.
        /// </summary>
        public async Task<ContainerLocalizacaoEntrega> BuscarLocalizacaoEntrega(long IDPontoDeEntrega, long IDModalidade)
        {
            if (IDPontoDeEntrega <= 0)
                return null;
            var Local = await new LocalDAO(TransactionDB, Controller).GetGenericAsync(IDPontoDeEntrega);
            return Local == null ? null : new ContainerLocalizacaoEntrega
            {
                IDPontoDeEntrega = Local.IDLocal,
                DescricaoPontoEntrega = Local.Descricao,
                Latitude = Local.Latitude,
                Longitude = Local.Longitude
            };
        }

        /// <summary>
        /// The item's delivery forecast: its detailed deliveries (date and quantity) or, without
        /// them, its forecast date for the whole quantity (the order's delivery start when the
        /// item has none). No forecast without any date.
        /// </summary>
        public Task<List<PVPrevisaoEntregaItem>> BuscarPrevisoesItem(PVPedidoItem PVPedidoItem, PVPedido PVPedido)
        {
            var Previsao = new PVPrevisaoEntregaItem { IDPVPedidoItem = PVPedidoItem.IDPVPedidoItem };
            if (PVPedidoItem.ListaPrevisaoEntregaDetalhada != null && PVPedidoItem.ListaPrevisaoEntregaDetalhada.Count > 0)
                Previsao.PVPrevisaoEntregaDesdobramento = PVPedidoItem.ListaPrevisaoEntregaDetalhada
                    .OrderBy(e => e.DataPrevisaoEntrega)
                    .Select(e => new PVPrevisaoEntregaDesdobramento { DataPrevisao = e.DataPrevisaoEntrega, Quantidade = e.Quantidade }).ToList();
            else
            {
                DateTime? Data = PVPedidoItem.DataPrevisaoEntrega ?? PVPedido?.DataInicioEntrega;
                if (Data != null)
                    Previsao.PVPrevisaoEntregaDesdobramento.Add(new PVPrevisaoEntregaDesdobramento { DataPrevisao = Data, Quantidade = PVPedidoItem.Quantidade });
            }
            return Task.FromResult(Previsao.PVPrevisaoEntregaDesdobramento.Count > 0
                ? new List<PVPrevisaoEntregaItem> { Previsao }
                : new List<PVPrevisaoEntregaItem>());
        }
    }
}
