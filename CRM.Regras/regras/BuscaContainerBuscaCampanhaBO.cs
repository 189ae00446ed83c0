using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The offer campaigns (PVCAMPANHAOFERTA) an order can take: the search model is built from the
    /// order (branch, partner, price table, items with their quantities, table prices and seasons),
    /// and the campaigns in force for an item's product at the branch, for the partner's type and
    /// the item's season, whose minimum value the order's items reach, are listed with the products
    /// each covers.
    /// </summary>
    public class BuscaContainerBuscaCampanhaBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public BuscaContainerBuscaCampanhaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>The search model of the order's campaigns.</summary>
        public Task<ContainerBuscaCampanhaOfertaParam> InstanciarContainerBusca(PVPedido PVPedido)
        {
            var Itens = PVPedido?.Itens ?? new List<PVPedidoItem>();
            return Task.FromResult(new ContainerBuscaCampanhaOfertaParam
            {
                IDfilial = PVPedido?.IDFilial,
                ClienteId = PVPedido?.IDParceiro.ToString(),
                TabelaDePrecoId = PVPedido?.IDPVTabelaPreco,
                NumeroLote = PVPedido?.IDPVPedido ?? 0,
                Items = Itens.Select(x => new ContainerPVPedidoItemCampanhaOferta
                {
                    ProdutoId = x.IDProduto.ToString(),
                    Qtde = x.Quantidade,
                    PrecoItemTabelaAtiva = x.ValorUnitarioTabelaPreco
                }).ToList(),
                ItensPedido = Itens.Select(x => new Pedido { IDSafra = x.IDSafra ?? PVPedido.IDSafra ?? 0 }).ToList(),
                ListCampanhas = new List<PVCampanhaOferta>(),
                ListRetorno = new List<ContainerBuscaPVCampanhaOfertaRetorno>()
            });
        }

        /// <summary>
        /// Fills ListCampanhas (each campaign once), ListRetorno (one row per product and campaign)
        /// and PVCampanhaOferta (the campaign, when exactly one applies).
        /// </summary>
        public async Task<ContainerBuscaCampanhaOfertaParam> GetListaPVCampanhaOfertaValidandoDados(ContainerBuscaCampanhaOfertaParam Param)
        {
            Param.ListCampanhas = new List<PVCampanhaOferta>();
            Param.ListRetorno = new List<ContainerBuscaPVCampanhaOfertaRetorno>();
            Param.PVCampanhaOferta = null;

            var Itens = Param.Items ?? new List<ContainerPVPedidoItemCampanhaOferta>();
            if (Itens.Count == 0)
                return Param;

            long IDTipoParceiro = -1;
            if (long.TryParse(Param.ClienteId, out long IDParceiro))
            {
                var Agora = DateTime.Now;
                IDTipoParceiro = new ParceiroTipoParceiroDAO(TransactionDB, Controller).GetParceiroTipoParceiroByIDParceiro(IDParceiro)
                    .Where(x => x.IDTipoParceiro.HasValue
                        && (x.DataInicioVigencia == null || x.DataInicioVigencia <= Agora)
                        && (x.DataFimVigencia == null || x.DataFimVigencia >= Agora))
                    .Select(x => x.IDTipoParceiro.Value).FirstOrDefault(-1);
            }

            var ProdutoDAO = new PVCampanhaOfertaProdutoDAO(TransactionDB, Controller);
            var CampanhasPorProduto = new List<(long IDProduto, long IDPVCampanhaOferta)>();
            for (int i = 0; i < Itens.Count; i++)
            {
                if (!long.TryParse(Itens[i].ProdutoId, out long IDProduto))
                    continue;
                long? IDSafra = Param.ItensPedido != null && i < Param.ItensPedido.Count && Param.ItensPedido[i].IDSafra > 0 ? Param.ItensPedido[i].IDSafra : (long?)null;
                var Vigentes = await ProdutoDAO.GetVigenteByIDProdutoAsync(IDProduto, Param.IDfilial ?? Contexto.Instance.IDFilial, IDTipoParceiro, IDSafra, Contexto.Instance.IDGrupoEmpresarial);
                CampanhasPorProduto.AddRange(Vigentes.Where(x => x.IDPVCampanhaOferta.HasValue).Select(x => (IDProduto, x.IDPVCampanhaOferta.Value)));
            }

            decimal TotalItens = Itens.Sum(x => x.Qtde * (x.PrecoItemTabelaAtiva ?? 0));
            var CampanhaDAO = new PVCampanhaOfertaDAO(TransactionDB, Controller);
            foreach (var IDPVCampanhaOferta in CampanhasPorProduto.Select(x => x.IDPVCampanhaOferta).Distinct())
            {
                var Campanha = await CampanhaDAO.GetAsync(IDPVCampanhaOferta);
                if (Campanha == null || Campanha.ValorMinimoCampanha > TotalItens)
                    continue;
                Param.ListCampanhas.Add(Campanha);
                Param.ListRetorno.AddRange(CampanhasPorProduto.Where(x => x.IDPVCampanhaOferta == IDPVCampanhaOferta).Select(x => x.IDProduto).Distinct()
                    .Select(IDProduto => new ContainerBuscaPVCampanhaOfertaRetorno { IDProduto = IDProduto, IDPVCamapanhaOferta = IDPVCampanhaOferta }));
            }

            if (Param.ListCampanhas.Count == 1)
                Param.PVCampanhaOferta = Param.ListCampanhas[0];
            return Param;
        }
    }
}
