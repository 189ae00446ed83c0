/*
 * Shows the planned inputs of one input plan in the current attendance, with their summed cost,
 * the cost per unit of area and that cost as a percentage of the potential. OnCreate reads ids and
 * amounts from string Intent extras, fills unit placeholders in the form labels, fills the list,
 * and then decides whether list taps are wired. Tapping an item opens EditarInsumoActivity with
 * that item's values. The two menu entries start the package screen or EditarInsumoActivity for
 * result, and an Ok result refills the list. The list comes from the plan cached on
 * RegraAtendimento.atendimento, and the repository is read only when that plan has no list yet.
 */
using Android.App;
using Android.Content;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Views;
using Android.Widget;
using Android.OS;
using CRM.DAO;
using com.pelnedex.crm.contracts.planodeinsumo;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.contracts.safra;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.adapters.insumo;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.activities.insumo;
using com.pelnedex.crm.arquitetura.repository.safra;

namespace com.pelnedex.crm.activities.insumo
{
    /// <summary>
    /// Orientation and screen-size changes are handled without recreating the activity, so the
    /// values parsed in OnCreate are kept on rotation.
    /// </summary>
    [Activity(Label = "InserirInsumoActivity",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class InserirInsumoActivity : CRMActivity
    {
        /// <summary>
        /// Each id stays null when its extra is missing or empty. idSafra is not nullable, so it
        /// stays 0 in that case.
        /// </summary>
        long? idPlanoInsumo;
        long? idNivelTecnologico;
        long? idParceiro;
        long idSafra;
        long? idPacote;
        decimal areaPlano;
        decimal potencialTotal;
        /// <summary>
        /// The value "consultar" makes the screen read-only: taps on items are ignored and both
        /// menu entries are hidden.
        /// </summary>
        String acao = "";
        /// <summary>
        /// Set in OnCreate, and only when the configuration flag below is on and a nonzero plan id
        /// was given. When true, no item click handler is attached and the menu entries are hidden.
        /// </summary>
        Boolean bloquearInsumosPedidoExportado;
        /// <summary>
        /// These initializers run when the activity is constructed, before OnCreate. The attendance
        /// rule and the configuration value are therefore read once per screen.
        /// </summary>
        Boolean permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        Boolean bloquearInsumosPedidoExportadoConfig = ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.PLANOSAFRA_BLOQUEARADICAOEDICAOPRODUTOAPOSPEDIDOEXPORTADO);

        public InserirInsumoActivity() : base(Resource.String.insumos)
        {
        }

        /// <summary>
        /// Each access calls FindViewById again, so these views resolve only after SetContentView
        /// in OnCreate.
        /// </summary>
        private ListView ovLV_Insumos => FindViewById<ListView>(Resource.Id.ovLV_Insumos);
        private LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage);
        private CustomFormEditText ovTXT_Total => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Total);
        private CustomFormEditText ovTXT_PorHA => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PorHA);
        private CustomFormEditText ovTXT_Percentual => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Percentual);
        private TableLayout ovParent => FindViewById<TableLayout>(Resource.Id.ovParent);

        IPlanoDeInsumoRepository planoDao = PlanoDeInsumoRepository.Instance;
        ISafraRepository repSafra = SafraRepository.Instance;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity()) { return; }

            SetContentView(Resource.Layout.insumosView);

            #region PARAMETRO
            // Each extra is parsed only when present and non-empty. Convert.ToInt64 throws
            // FormatException on non-numeric text.
            if (!Intent.GetStringExtra("idPlanoInsumo").IsNullOrEmpty())
            {
                idPlanoInsumo = Convert.ToInt64(Intent.GetStringExtra("idPlanoInsumo"));
            }
            if (!Intent.GetStringExtra("idParceiro").IsNullOrEmpty())
            {
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));
            }
            if (!Intent.GetStringExtra("idNivelTec").IsNullOrEmpty())
            {
                idNivelTecnologico = Convert.ToInt64(Intent.GetStringExtra("idNivelTec"));
            }
            if (!Intent.GetStringExtra("idPacote").IsNullOrEmpty())
            {
                idPacote = Convert.ToInt64(Intent.GetStringExtra("idPacote"));
            }
            if (!Intent.GetStringExtra("idSafra").IsNullOrEmpty())
            {
                idSafra = Convert.ToInt64(Intent.GetStringExtra("idSafra"));
            }
            if (!Intent.GetStringExtra("areaPlano").IsNullOrEmpty())
            {
                areaPlano = MobileContext.Instance.ConvertStringToDecimal(Intent.GetStringExtra("areaPlano"));
            }
            if (!Intent.GetStringExtra("potencialTotal").IsNullOrEmpty())
            {
                potencialTotal = MobileContext.Instance.ConvertStringToDecimal(Intent.GetStringExtra("potencialTotal"));
            }
            if (!String.IsNullOrEmpty(Intent.GetStringExtra("acao")))
            {
                this.acao = Intent.GetStringExtra("acao");
            }
            #endregion

            #region litterals
            String medidaAreaConfig = MobileContext.Instance.getUnidadeMedidaAreaConfig();
            String medidaProdutividadeConfig = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;
            String simboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter().CurrencySymbol;
            // Form labels carry the MEDIDA_AREA, MEDIDA_PRODUTIVIDADE and SIMBOLO_MONETARIO
            // placeholders, which are replaced with the configured area unit, productivity unit
            // symbol and trimmed currency symbol.
            List<ItemForm> allItems = el.ItensMenu(ovParent);
            foreach (ItemForm itemForm in allItems)
            {
                itemForm.Label.Text = itemForm.Label.Text.ReplaceDC("MEDIDA_AREA", medidaAreaConfig);
                itemForm.Label.Text = itemForm.Label.Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", medidaProdutividadeConfig);
                itemForm.Label.Text = itemForm.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simboloMonetario.Trim());
            }
            #endregion

            // The list is filled before the export lock is checked, so a locked plan still shows
            // its items. The lock only affects interaction.
            preencheListInsumos();

            // GetValueOrDefault makes both a null plan id and 0 skip the repository check, leaving
            // the lock false.
            if (bloquearInsumosPedidoExportadoConfig && idPlanoInsumo.GetValueOrDefault() != 0)
            {
                bloquearInsumosPedidoExportado = planoDao.VerificaVinculoComPedido((long)idPlanoInsumo);
            }

            if (!bloquearInsumosPedidoExportado)
            {
                ovLV_Insumos.ItemClick += ovLV_Insumos_ItemClick;
            }
        }

        private void ovLV_Insumos_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // When the crop's bloquearInsumos equals 1, a message is shown instead of opening the
            // editor. Any other value lets the edit go on.
            int permitidoEditarInsumosSafra = 1;
            if ("consultar".Equals(acao))
            {
                return;
            }
            else if (repSafra.GetPorID(idSafra).bloquearInsumos == permitidoEditarInsumosSafra)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.mensagem_bloqueio_insumos_safra_edicao, DCMessagePosition.Center);
            }
            else
            {
                // The item comes from the adapter at the tapped position. The adapter holds only
                // items not marked excluido.
                InsumoPlanejado insumo = ObjectTypeHelper.Cast<InsumoPlanejado>(e.Parent.GetItemAtPosition(e.Position));

                // Every value travels as a string. Nullable amounts use ?. and so become null
                // extras when absent. The delivery date is sent as a short date string in the
                // current culture.
                Intent intent = new Intent(this, typeof(EditarInsumoActivity));
                intent.PutExtra("idProduto", insumo.idProduto.ToString());
                intent.PutExtra("idInsumoPlanejado", insumo.idInsumoPlanejado.ToString());
                intent.PutExtra("idPlanoInsumo", insumo.idPlanoInsumo.ToString());
                intent.PutExtra("produto_descricao", insumo.produto_descricao);
                intent.PutExtra("area", insumo.area.ToString());
                intent.PutExtra("areaPlano", areaPlano.ToString());
                intent.PutExtra("dose", insumo.dose.ToString());
                intent.PutExtra("total", insumo.total.ToString());
                intent.PutExtra("numeroUnidades", insumo.numeroUnidades?.ToString());
                intent.PutExtra("valor", insumo.valor?.ToString());
                intent.PutExtra("valorTotal", insumo.valor_total?.ToString());
                intent.PutExtra("dataEntrega", insumo.dataEntrega.HasValue ? insumo.dataEntrega.Value.ToShortDateString() : null);

                DroidUtils.AbreActivity(intent);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if(FechandoActivity()){return false;}

            this.MenuInflater.Inflate(Resource.Menu.inserirInsumoMenu, menu);
            // Both entries are shown only when retroactive editing is allowed, the action is not
            // "consultar" and the plan is not locked by an exported order.
            menu.FindItem(Resource.Id.itemMenuProdutoPacote).SetVisible(this.permiteEditarAtendimentoRetroativo && !"consultar".Equals(acao) && !bloquearInsumosPedidoExportado);
            menu.FindItem(Resource.Id.itemMenuProdutoIndividual).SetVisible(this.permiteEditarAtendimentoRetroativo && !"consultar".Equals(acao) && !bloquearInsumosPedidoExportado);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Returns true when the crop has no input deadline. Otherwise it compares the deadline
        /// with today's date from Contexto. For example, a deadline of today still allows adding,
        /// while yesterday's deadline shows the limit message.
        /// </summary>
        private Boolean podeIncluirInsumos()
        {
            var safra = this.repSafra.GetPorID(this.idSafra);
            if (!safra.dataLimiteInsumos.HasValue)
                return true;

            return safra.dataLimiteInsumos.Value >= Contexto.Instance.DataHoraAtual.Date;
        }

        /// <summary>
        /// Nullable ids are passed with ToString, which yields an empty string when they are null.
        /// Both screens use request code 0, and OnActivityResult does not tell them apart.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.itemMenuProdutoPacote:
                    if (!podeIncluirInsumos())
                        DCUtils.MostraMensagem(string.Empty, Resource.String.mensagem_data_limite_excedida, DCMessagePosition.Center);
                    else
                    {
                        Intent intentProdutosPacote = new Intent(this, typeof(InserirInsumoPacoteActivity));
                        intentProdutosPacote.PutExtra("idPacote", this.idPacote.ToString());
                        intentProdutosPacote.PutExtra("idSafra", this.idSafra.ToString());
                        intentProdutosPacote.PutExtra("idParceiro", this.idParceiro.ToString());
                        intentProdutosPacote.PutExtra("idNivelTec", this.idNivelTecnologico.ToString());
                        intentProdutosPacote.PutExtra("idPlanoInsumo", this.idPlanoInsumo.ToString());
                        intentProdutosPacote.PutExtra("areaPlano", this.areaPlano.ToString());
                        StartActivityForResult(intentProdutosPacote, 0);
                    }
                    break;
                case Resource.Id.itemMenuProdutoIndividual:
                    if (!podeIncluirInsumos())
                        DCUtils.MostraMensagem(string.Empty, Resource.String.mensagem_data_limite_excedida, DCMessagePosition.Center);
                    else
                    {
                        Intent intent = new Intent(this, typeof(EditarInsumoActivity));
                        intent.PutExtra("idPlanoInsumo", this.idPlanoInsumo.ToString());
                        intent.PutExtra("idParceiro", this.idParceiro.ToString());
                        intent.PutExtra("idNivelTec", this.idNivelTecnologico.ToString());
                        intent.PutExtra("idPacote", this.idPacote.ToString());
                        intent.PutExtra("idSafra", this.idSafra.ToString());
                        intent.PutExtra("areaPlano", this.areaPlano.ToString());

                        this.StartActivityForResult(intent, 0);
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void preencheListInsumos()
        {
            // Currency formatter from the monetary configuration, used for the total and per-area
            // texts below.
            NumberFormatInfo numberFormatter = DCConfiguracoesMonetarias.GetNumberFormatter(false);

            // The summary fields are cleared first, so they stay blank when no plan id was given.
            ovTXT_Total.Text = string.Empty;
            ovTXT_PorHA.Text = string.Empty;
            ovTXT_Percentual.Text = string.Empty;
            List<InsumoPlanejado> listInsumoPlanejado = new List<InsumoPlanejado>();
            ConsultaInsumoAdapter adapter = null;

            if (idPlanoInsumo.HasValue)
            {
                // Takes the list of the first cached plan whose id matches. The list is null when
                // that plan exists but its items were never loaded.
                listInsumoPlanejado = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == idPlanoInsumo).Select(s => s.listInsumoPlanejado).FirstOrDefault();
                if (listInsumoPlanejado == null)
                {
                    // The loaded list is stored back on the matching cached plan, so later refills
                    // and other screens that read the attendance see the same list instance.
                    listInsumoPlanejado = planoDao.findInsumoPlanejadoDoPlano((long)idPlanoInsumo);
                    RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == idPlanoInsumo).FirstOrDefault()
                        .listInsumoPlanejado = listInsumoPlanejado;
                }

                decimal total = 0;
                // Items marked excluido are left out, and a missing item total counts as 0.
                foreach (var item in listInsumoPlanejado.Where(s => !s.excluido))
                {
                    total += item.planoinsumo_valortotal.GetValueOrDefault();
                }
                
                ovTXT_Total.Text = String.Format(numberFormatter, "{0:C}", total);
                ovTXT_PorHA.Text = null;
                ovTXT_Percentual.Text = null;
                // The division runs only when the area is nonzero. For example, a total of 1200
                // over an area of 40 shows 30 per area unit.
                if ((total > 0 || areaPlano > 0) && areaPlano != 0)
                {
                    ovTXT_PorHA.Text = String.Format(numberFormatter, "{0:C}", total / areaPlano);
                }
                // This works the same way as the per-area check. For example, a total of 1200
                // against a potential of 6000 gives 20, which ToPercentual then formats.
                if ((total > 0 || potencialTotal > 0) && potencialTotal != 0)
                {
                    ovTXT_Percentual.Text = ((total / potencialTotal) * 100).ToPercentual();
                }

                // The adapter gets a new filtered list, so the excluded items kept in the cached
                // list never appear on screen.
                adapter = new ConsultaInsumoAdapter(this, listInsumoPlanejado.Where(s => !s.excluido).ToList());
            }

            // The old adapter is detached first. The empty message is shown when there is no plan
            // id or no visible items.
            ovLV_Insumos.Adapter = null;

            if (adapter != null && adapter.Count != 0)
            {
                ovLV_Insumos.Adapter = adapter;
                ovEmptyMessage.Visibility = ViewStates.Gone;
            }
            else
            {
                ovEmptyMessage.Visibility = ViewStates.Visible;
            }
        }

        /// <summary>
        /// Only an Ok result refreshes the screen. preencheListInsumos re-reads the list cached on
        /// the attendance, so the refreshed values come from that list.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                preencheListInsumos();
            }
        }
    }
}
