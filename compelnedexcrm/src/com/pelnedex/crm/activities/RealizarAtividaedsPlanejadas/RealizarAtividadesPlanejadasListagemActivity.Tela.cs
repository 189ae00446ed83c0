using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.adapters.realizaratividadesplanejadas;
using CRM.Entidades.container.POMarketing;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Drarator.Commom;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.RealizarAtividaedsPlanejadas
{
    /// <summary>
    /// The screen part of the planned-activities listing: the list of plan rows for the month chosen
    /// in the filter dialog (AbrirFiltros), each row opening a visit (OvLV_Listagem_ItemClick).
    /// </summary>
    public partial class RealizarAtividadesPlanejadasListagemActivity : CRMActivity
    {
        /// <summary>The filters the dialog last filled; the listing reads them as Filtros.</summary>
        private ContainerPOMarketingPlanejamentoFiltros filtroTela;
        private ContainerPOMarketingPlanejamentoFiltros Filtros { get { return filtroTela; } }

        private ListView ovLV_Listagem => FindViewById<ListView>(Resource.Id.ovLV_Listagem);

        public RealizarAtividadesPlanejadasListagemActivity() : base(Resource.Layout.realizaratividadesplanejadaslistagem, TZ.TXT_PLANEJAMENTO())
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.realizaratividadesplanejadaslistagem);
            ovLV_Listagem.ItemClick += OvLV_Listagem_ItemClick;
            // The screen itself has no form fields; the filter pickers validate this empty set.
            FormElements = new List<ItemForm>();
            // The listing needs a plan and a month, so the filters open at once.
            AbrirFiltros();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            MenuInflater.Inflate(Resource.Menu.realizaratividadesplanejadas_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_filtros)
                AbrirFiltros();
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Loads the planned activities of the chosen marketing plan into filtros, from which the
        /// month, partner, crop, pain point and activity choices are built.
        /// </summary>
        private async Task BuscaPlanejamentos(ContainerPOMarketingPlanejamentoFiltros filtros)
        {
            filtros.PlanejamentoDeAtividades = filtros.IDPOMarketing.HasValue
                ? await new POMarketingBO().GetPlanejamentosDeAtividadesAsync(filtros.IDPOMarketing.Value)
                : new List<POMarketingPlanejamentoDeAtividade>();
        }

        /// <summary>The month choices of the filter: the months of the plan that have an activity.</summary>
        private static List<EntidadeGenerica> MesPlanejamentoParaFiltro(ContainerPOMarketingPlanejamentoFiltros filtros)
        {
            return GeraListaDeMesesParaFiltros(filtros);
        }

        /// <summary>
        /// Fills the list with one row per planned activity of the chosen month that passes the
        /// filters; a row counts as done once the month's realised visits reach the planned quantity.
        /// </summary>
        private async Task PreencherTela()
        {
            var itens = new List<POMarketingListaModalPlanejamento>();
            if (Filtros != null && Filtros.IDPOMarketing.HasValue && Filtros.Mes.HasValue)
            {
                await BuscaPlanejamentos(Filtros);
                foreach (var x in TratarListaDePlanejamentos(Filtros.PlanejamentoDeAtividades))
                {
                    var realizadas = x.listRealizadas.Where(r => r.Mes == Filtros.Mes && r.IDAtividade == x.IDAtividadeParaMes).OrderBy(r => r.DataRealizada).ToList();
                    bool concluida = x.RealizadaParaMes >= x.QuantidadeParaMes;
                    itens.Add(new POMarketingListaModalPlanejamento()
                    {
                        ID = x.IDPOMarketingPlanejamentoDeAtividade,
                        IDPOMarketingPlanejamentoDeAtividade = x.IDPOMarketingPlanejamentoDeAtividade,
                        IDParceiro = x.IDParceiro,
                        IDAtividade = x.IDAtividadeParaMes,
                        Atividade = x.AtividadeParaMes,
                        Mes = Filtros.Mes,
                        AtividadeDescricao = x.AtividadeParaMes?.Descricao,
                        ParceiroDescricao = x.ParceiroEntidade?.nome,
                        CulturaDescricao = x.CulturaEntidade?.Descricao,
                        DorDescricao = x.DorEntidade?.Descricao,
                        IDAtendimento = realizadas.LastOrDefault()?.IDAtendimento,
                        DataRealizada = realizadas.LastOrDefault()?.DataRealizada ?? default,
                        DataRealizadaFormatada = realizadas.LastOrDefault()?.DataRealizada.ToString("dd/MM/yyyy") ?? "",
                        Situacao = concluida ? POMarketingPlanejamentoSituacao.Realizada : POMarketingPlanejamentoSituacao.Pendente,
                        SituacaoDescricao = x.RealizadaParaMes + "/" + x.QuantidadeParaMes.ToString("0.##")
                    });
                }
            }
            ovLV_Listagem.Adapter = new RealizarAtividadesPlanejadasListagemAdapter(this, itens);
        }
    }

    public partial class RealizarAtividadesPlanejadasListagemActivity
    {
        /// <summary>
        /// What the filter dialog's selectors share: the screen (activity) and the filters being filled
        /// (filtros), the state AbrirFiltros keeps in its locals.
        /// </summary>
        private sealed class EstadoFiltros
        {
            public RealizarAtividadesPlanejadasListagemActivity activity;
            public ContainerPOMarketingPlanejamentoFiltros filtros;
        }

        /// <summary>The filter dialog's fields and the plan selector's cached item handler.</summary>
        private sealed partial class CamposFiltros
        {
            public EstadoFiltros estado;
            public EventHandler<AdapterView.ItemClickEventArgs> planejamentoSelecionadoHandler;
            public CustomFormEditText ovTXT_Planejamento, ovTXT_Mes, ovTXT_Parceiro, ovTXT_Cultura, ovTXT_Dor, ovTXT_Atividade;

            /// <summary>A plan picked in the selector is applied by AplicacaoPlanejamento.Aplicar.</summary>
            internal void PlanejamentoSelecionado(object s1, AdapterView.ItemClickEventArgs e1)
            {
                AplicacaoPlanejamento aplica = new AplicacaoPlanejamento();
                aplica.e1 = e1;
                aplica.campos = this;
                aplica.Aplicar();
            }
        }
    }
}
