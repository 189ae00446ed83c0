/*
 * Works out, for the multi-selection item detail screen, which optional order fields are shown and
 * which are required, and settles the product class id. It reads a selector-level setting, then
 * asks the product repository for classes at that level for the order's start date, billing
 * location and current product. It then loads the first multi-selection configurator. For each of
 * five field lists (delivery forecast, sale type, order type, irrigation, agronomic prescription),
 * the first non-hidden entry still in force becomes visible and required flags on the activity.
 * Flags are only ever set to true here, so any earlier true value is kept.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;

using CRM;
using CRM.Regras.regras;

using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.ClasseDeProduto;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.pedido;

using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.regras.pedido;

using com.pelnedex.crm.utils;

using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Linq;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    public partial class MultiSelecaoDetalhadoActivity : CRMActivity
    {
        /// <summary>
        /// Reads this.produto, this.idClasseProduto and RegraPedidoMultiSelecao.pedidoMultiSelecao
        /// without null checks, so all of them must be set before this runs.
        /// </summary>
        async Task FormataFiltroDeGrupoEClasse()
        {
            int? nivelSeletorConfigurado = (await ConfiguracaoRepository.Instance.GetConfiguracaoAsync("NIVEL_SELETORDEGRUPO"))?.valor.ToInt();
            // A stored level wins; without one, debug builds use 1 and release builds leave it
            // null, which the call below turns into 2. Example: no NIVEL_SELETORDEGRUPO value in a
            // release build gives level 2.
            int? configuracaoNivelSeletorDeGrupo = nivelSeletorConfigurado ?? (DroidUtils.isDebug() ? 1 : (int?)null);

            // If no configurator comes back, the whole flag section below is skipped and every
            // flag keeps its prior value.
            ConfiguradorPedidoMultiSelecao configurador = await new ConfiguradorPedidoMultiSelecaoBO().GetFirstAsync(true);

            // The returned classes are narrowed to the id already held, so the field keeps that id
            // when it is among the classes found for this product and takes its type's default
            // otherwise.
            this.idClasseProduto = (await ProdutoRepository.Instance.GetClassesPorNivelEClasseSuperiorAsyncComProdutoOuSimilaridade(
                RegraPedidoMultiSelecao.pedidoMultiSelecao.dataInicio,
                configuracaoNivelSeletorDeGrupo.HasValue ? configuracaoNivelSeletorDeGrupo.Value : 2,
                RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdLocalFaturamento,
                null,
                this.produto.IDProduto
                )).Where(x => x.idClasseDeProduto == this.idClasseProduto).Select(x => x.idClasseDeProduto).FirstOrDefault();

            if (configurador != null)
            {

                /* O comportamento inicial definido pelo cliente, referente previsão de entrega, é:
                 * Se existir, então é visível.
                 * Adicionado funcionalidade de obrigatoriedade
                 */
                var configuradorPedidoMultiSelecaoPrevisaoEntrega = configurador.ListPrevisaoEntrega.Where(x => x.Obrigatoriedade != ConfiguracaoPedidoMultiSelecao.Ocultar).Select(y => y).FirstOrDefault();
                // Only the first entry not marked Ocultar is considered; if that entry has
                // expired, later entries are not examined and the field stays hidden.
                if (configuradorPedidoMultiSelecaoPrevisaoEntrega != null)
                {
                    // An entry with no end date never expires, and an end date equal to today
                    // still counts because the comparison is >=.
                    if (configuradorPedidoMultiSelecaoPrevisaoEntrega.DataFimVigencia == null || configuradorPedidoMultiSelecaoPrevisaoEntrega.DataFimVigencia.Value >= DateTime.Today)
                    {
                        this.previsaoDeEntregaVisivel = true;
                        // Required implies visible: the required flag is set only inside the
                        // branch that already set the visible flag.
                        if (configuradorPedidoMultiSelecaoPrevisaoEntrega.Obrigatoriedade == ConfiguracaoPedidoMultiSelecao.DeixarObrigatorio)
                            this.requerPrevisaoDeEntrega = true;

                    }
                }
                // Sale type follows the same first-non-hidden, still-in-force rule as the delivery
                // forecast.
                var configuradorPedidoMultiSelecaoTipoVenda = configurador.ListTipoDeVenda.Where(x => x.Obrigatoriedade != ConfiguracaoPedidoMultiSelecao.Ocultar).Select(y => y).FirstOrDefault();
                if (configuradorPedidoMultiSelecaoTipoVenda != null)
                {
                    if (configuradorPedidoMultiSelecaoTipoVenda.DataFimVigencia == null || configuradorPedidoMultiSelecaoTipoVenda.DataFimVigencia.Value >= DateTime.Today)
                    {
                        this.tipoDeVendaVisivel = true;
                        if (configuradorPedidoMultiSelecaoTipoVenda.Obrigatoriedade == ConfiguracaoPedidoMultiSelecao.DeixarObrigatorio)
                            this.requerTipoDeVenda = true;

                    }
                }


                /* O comportamento inicial definido pelo cliente, referente TIPO ORDEM, é:
                 * Se existir, então é visível.
                 * Adicionado funcionalidade de obrigatoriedade
                 */
                var configuradorPedidoMultiSelecaoTipoOrdem = configurador.ListTipoDeOrdem.Where(x => x.Obrigatoriedade != ConfiguracaoPedidoMultiSelecao.Ocultar).Select(y => y).FirstOrDefault();
                if (configuradorPedidoMultiSelecaoTipoOrdem != null)
                {
                    if (configuradorPedidoMultiSelecaoTipoOrdem.DataFimVigencia == null || configuradorPedidoMultiSelecaoTipoOrdem.DataFimVigencia.Value >= DateTime.Today)
                    {
                        this.tipoDeOrdemConfVisivel = true;
                        if (configuradorPedidoMultiSelecaoTipoOrdem.Obrigatoriedade == ConfiguracaoPedidoMultiSelecao.DeixarObrigatorio)
                            this.requerTipoDeOrdemConf = true;
                    }
                }


                // Unlike the other lists, the validity date is part of the query, so an expired
                // first entry is skipped and a later valid one can still make irrigation visible.
                var configuradorPedidoMultiSelecaoIrrigacao = configurador.ListIrrigacao.Where(x => x.Obrigatoriedade != ConfiguracaoPedidoMultiSelecao.Ocultar && (x.DataFimVigencia == null || x.DataFimVigencia.Value >= DateTime.Today)).Select(y => y).FirstOrDefault();
                if (configuradorPedidoMultiSelecaoIrrigacao != null)
                {
                    if (configuradorPedidoMultiSelecaoIrrigacao.DataFimVigencia == null || configuradorPedidoMultiSelecaoIrrigacao.DataFimVigencia.Value >= DateTime.Today)
                    {
                        this.irrigacaoVisivel = true;
                        if (configuradorPedidoMultiSelecaoIrrigacao.Obrigatoriedade == ConfiguracaoPedidoMultiSelecao.DeixarObrigatorio)
                            this.requerIrrigacao = true;

                    }
                }


                /* O comportamento inicial definido pelo cliente, referente coleta RECEITUARIO AGRONOMICO, é:
                 * Se existir, então é visível.
                 * Adicionado funcionalidade de obrigatoriedade
                 */
                var configuradorPedidoMultiSelecaoRA = configurador.ListReceituarioAgronomico.Where(x => x.Obrigatoriedade != ConfiguracaoPedidoMultiSelecao.Ocultar).Select(y => y).FirstOrDefault();
                // Agronomic prescription follows the same rule, driving RAVisivel and requerRA.
                if (configuradorPedidoMultiSelecaoRA != null)
                {
                    if (configuradorPedidoMultiSelecaoRA.DataFimVigencia == null || configuradorPedidoMultiSelecaoRA.DataFimVigencia.Value >= DateTime.Today)
                    {
                        this.RAVisivel = true;
                        if (configuradorPedidoMultiSelecaoRA.Obrigatoriedade == ConfiguracaoPedidoMultiSelecao.DeixarObrigatorio)
                            this.requerRA = true;

                    }
                }
            }
        }
    }

    /// <summary>
    /// Plain data holder pairing a product with a column number, an item quantity and a current
    /// total value; it has only properties and no behaviour.
    /// </summary>
    public class ValoresLista
    {
        public long idProduto { get; set; }
        public int IDValor { get; set; }
        public int IDQuantidade { get; set; }
        public int numeroColuna { get; set; }
        public decimal quantidadeItens { get; set; }
        public decimal valorTotalAtual { get; set; }
    }
}
