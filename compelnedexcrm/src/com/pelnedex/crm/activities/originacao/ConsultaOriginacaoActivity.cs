/*
 * Android screen that lists the origination entries of one input plan, sums their quantity and
 * percentage to deliver, shows those sums next to the plan's forecast total production, and opens
 * the editing screen to add or change an entry. OnCreate reads the intent extras (plan id, action
 * mode, crop id, crop abbreviation), loads the crop and fills the list. The list comes from the
 * plans held in the in-memory service record and is fetched from the repository only when that
 * plan has none cached. The action mode gates changes: "consultar" hides the add button and
 * ignores taps, and "editar" is refused unless the crop allows origination per silo. When a screen
 * started for a result returns Ok, the list and totals are rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.contracts.planodeinsumo;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.planodeinsumo;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao;
using Originacao = CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao.Originacao;
using com.pelnedex.crm.com.pelnedex.crm.adapters.originacao;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.originacao
{
    
    [Activity(ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, Label = "ConsultaOriginacaoActivity")]
    public class ConsultaOriginacaoActivity : CRMActivity
    {
        /// <summary>
        /// Repository for the input plan; used only to load a plan's origination entries when the
        /// in-memory plan has no list yet.
        /// </summary>
        private IPlanoDeInsumoRepository planoDao = PlanoDeInsumoRepository.Instance;
        /// <summary>
        /// Action mode from the "acao" extra; stays empty when the extra is missing, which allows
        /// both adding and editing.
        /// </summary>
        private string acao = "";
        public ConsultaOriginacaoActivity() : base("Originação", "", false, false) { }
        private long? idPlanoInsumo;
        /// <summary>
        /// Stays -1 and Safra stays unloaded when the "IDSafra" extra is absent.
        /// </summary>
        private long IDSafra = -1;
        /// <summary>
        /// Forecast total production of the plan, set by preencheListOriginacao and passed to the
        /// editing screen as the "total" extra; stays 0 while no plan id was given.
        /// </summary>
        decimal Total;
        CRM.Entidades.entidades.Safra Safra;

        #region [ Controles ]
        /// <summary>
        /// Each control property looks its view up again on every access, so they only resolve
        /// after SetContentView has run.
        /// </summary>
        ListView ovLV_Originacoes => FindViewById<ListView>(Resource.Id.ovLV_Originacoes);
        LinearLayout ovEmptyMessage => FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage);
        CustomFormEditText ovTXT_ProducaoTotal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ProducaoTotal);
        CustomFormEditText ovTXT_QuantidadeaEntregar => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_QuantidadeaEntregar);
        CustomFormEditText ovTXT_PercentualaEntregar => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PercentualaEntregar);
        TableLayout ovParent => FindViewById<TableLayout>(Resource.Id.ovParent);
        TextView ovLBL_QuantidadeaEntrega => FindViewById<TextView>(Resource.Id.ovLBL_QuantidadeaEntrega);
        TextView ovLBL_ProducaoTotal => FindViewById<TextView>(Resource.Id.ovLBL_ProducaoTotal);

        #endregion [ Controles ]


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.consulta_originacao);
            // The plan id arrives as a string extra; when it is missing, idPlanoInsumo stays null
            // and the list is shown as empty.
            if (!this.Intent.GetStringExtra("idPlanoInsumo").IsNullOrEmpty())
                 idPlanoInsumo = Convert.ToInt64(this.Intent.GetStringExtra("idPlanoInsumo"));

            if (!String.IsNullOrEmpty(this.Intent.GetStringExtra("acao")))
                acao = this.Intent.GetStringExtra("acao");
            
            if (!this.Intent.GetStringExtra("IDSafra").IsNullOrEmpty())
            {
                IDSafra = Convert.ToInt64(this.Intent.GetStringExtra("IDSafra"));
                Safra = new SafraBO(null, null).Get(IDSafra, false, true);
            }

            ovLV_Originacoes.ItemClick += ovLV_Originacao_ItemClick;
            // Both labels append the crop abbreviation from the "siglasafra" extra to show the
            // unit of the quantities.
            ovLBL_QuantidadeaEntrega.Text = "Qtde. a Entregar (" + Intent.GetStringExtra("siglasafra") + ")";
            ovLBL_ProducaoTotal.Text = "Prod. Total (" + Intent.GetStringExtra("siglasafra") + ")";
            preencheListOriginacao();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            this.MenuInflater.Inflate(Resource.Menu.add_item_menu, menu);
            // The add button is hidden in "consultar" mode, matching the item click that does
            // nothing in that mode.
            menu.FindItem(Resource.Id.menu_adicionar).SetVisible(!"consultar".Equals(acao));
            return base.OnCreateOptionsMenu(menu);
        }
        private void ovLV_Originacao_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            if ("consultar".Equals(acao))
                return;
            // In "editar" mode, changing an entry is only allowed when the loaded crop has
            // OriginacaoPorSilo set; otherwise a message is shown and nothing opens.
            if ("editar".Equals(acao) && !Safra.OriginacaoPorSilo)
            {
                DCUtils.MostraMensagem(string.Empty, Drarator.Commom.TZ.MSG_NAO_E_PERMITIDO_EDITAR_CONSULTE_ADMINISTRADOR());
                return;
            }
            // The tapped entry's values are passed as strings; "percentualaentregartotal" carries
            // the formatted text of the percentage field, not the raw sum.
            var item = ObjectTypeHelper.Cast<Originacao>(e.Parent.GetItemAtPosition(e.Position));
            Intent addOriginacaoIntent = new Intent(this, typeof(EditarOriginacaoActivity));
            addOriginacaoIntent.PutExtra("idoriginacao", item.IDOriginacao.ToString());
            addOriginacaoIntent.PutExtra("idplanoinsumo", item.IDPlanoInsumo.ToString());
            addOriginacaoIntent.PutExtra("idsilo", item.IDSilo.ToString());
            addOriginacaoIntent.PutExtra("descricaosilo", item.DescricaoSilo);
            addOriginacaoIntent.PutExtra("quantidadeaentregar", item.QuantidadeaEntregar.ToString());
            addOriginacaoIntent.PutExtra("percentualaentregar", item.PercentualaEntregar.ToString());
            addOriginacaoIntent.PutExtra("siglasafra", Intent.GetStringExtra("siglasafra"));
            addOriginacaoIntent.PutExtra("total", Total.ToString());
            addOriginacaoIntent.PutExtra("percentualaentregartotal", ovTXT_PercentualaEntregar.Text);
            addOriginacaoIntent.PutExtra("IDSafra", Intent.GetStringExtra("IDSafra"));

            DroidUtils.AbreActivity(addOriginacaoIntent, 0, null);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_adicionar)
            {
                // Same rule as for tapping an entry: in "editar" mode, adding needs a crop that
                // allows origination per silo.
                if ("editar".Equals(acao) && !Safra.OriginacaoPorSilo)
                {
                    DCUtils.MostraMensagem(string.Empty, Drarator.Commom.TZ.MSG_NAO_E_PERMITIDO_EDITAR_CONSULTE_ADMINISTRADOR());
                    return base.OnOptionsItemSelected(item);
                }

                Intent addOriginacaoIntent = new Intent(this, typeof(EditarOriginacaoActivity));
                addOriginacaoIntent.PutExtra("idplanoinsumo", idPlanoInsumo.ToString());
                addOriginacaoIntent.PutExtra("total", Total.ToString());
                addOriginacaoIntent.PutExtra("siglasafra", Intent.GetStringExtra("siglasafra"));
                addOriginacaoIntent.PutExtra("percentualaentregartotal", ovTXT_PercentualaEntregar.Text);
                addOriginacaoIntent.PutExtra("IDSafra", Intent.GetStringExtra("IDSafra"));
                // Request code 0; a result of Ok makes OnActivityResult rebuild the list.
                StartActivityForResult(addOriginacaoIntent, 0);
            }

            return base.OnOptionsItemSelected(item);
        }

        private void preencheListOriginacao()
        {
            // The fields are cleared first, so they stay blank rather than showing stale totals
            // when there is no plan id or the plan is not found.
            ovTXT_ProducaoTotal.Text = string.Empty;
            ovTXT_QuantidadeaEntregar.Text = string.Empty;
            ovTXT_PercentualaEntregar.Text = string.Empty;

            List<Originacao> _list = new List<Originacao>();
            ConsultaOriginacaoAdapter adapter = null;
            decimal QuantidadeaEntregarTotal = 0;
            decimal PercentualaEntregarTotal = 0;




            if (idPlanoInsumo != null)
            {
                // FirstOrDefault yields null both when no plan has this id and when the plan's
                // list has not been loaded yet.
                _list = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == idPlanoInsumo).Select(s => s.listOriginacao).FirstOrDefault();
                PlanoDeInsumo PlanoDeInsumo = RegraAtendimento.atendimento.listPlanoDeInsumo.Where(s => s.idPlanoDeInsumo == idPlanoInsumo).FirstOrDefault();
                if (PlanoDeInsumo == null)
                {
                    ovLV_Originacoes.Adapter = null;
                    ovEmptyMessage.Visibility = ViewStates.Visible;
                    return;
                }


                // Loads the entries once and stores them on the in-memory plan, so later refreshes
                // read the cached list instead of the repository.
                if (_list == null)
                {
                    _list = planoDao.findOriginacaoDoPlano(idPlanoInsumo.Value);
                    PlanoDeInsumo.listOriginacao = _list;
                }

                // Entries marked excluido are left out of both the sums and the list. Example:
                // kept entries of 120.5 and 79.5 with 30% and 20% give 200 and 50%, while an
                // excluded entry of 40 with 10% adds nothing.
                foreach (var item in _list.Where(s => !s.excluido))
                {
                    QuantidadeaEntregarTotal += item.QuantidadeaEntregar;
                    PercentualaEntregarTotal += item.PercentualaEntregar;
                }

                // A plan with no forecast production shows a total of 0.
                Total = PlanoDeInsumo.produtividadePrevistaTotal.GetValueOrDefault();
                ovTXT_ProducaoTotal.Text = Total.ToNumero(3, false, false, false);
                ovTXT_QuantidadeaEntregar.Text = QuantidadeaEntregarTotal.ToNumero(3, false, true, false);
                ovTXT_PercentualaEntregar.Text = PercentualaEntregarTotal.ToPercentual(2, true);
                adapter = new ConsultaOriginacaoAdapter(this, _list.Where(s => !s.excluido).ToList());
            }
            // The adapter is detached first; the empty message shows when no plan id was given or
            // every entry is excluded.
            ovLV_Originacoes.Adapter = null;
            if (adapter == null || adapter.Count == 0)
            {
                ovEmptyMessage.Visibility = ViewStates.Visible;
                return;
            }
            else
                ovLV_Originacoes.Adapter = adapter;

            ovEmptyMessage.Visibility = ViewStates.Gone;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only an Ok result refreshes; a cancelled editor leaves the list and totals as they
            // were.
            if (resultCode == Result.Ok)
            {
                preencheListOriginacao();
            }
        }
    }
}
