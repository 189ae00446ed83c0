/*
 * Shows the most recent livestock potential survey of one property on Android and lets the user
 * pick another animal type to see that type's figures. OnCreate reads the property IDs from the
 * intent's string extras, wires the type selector and the two list views, then calls PreencheTela.
 * PreencheTela loads the latest survey and its type row, fills the header with date, head count
 * and value, and binds a per-breed list and a per-classification list. Picking a type in the popup
 * repeats the same load, filtered to the chosen type. The IDs, the selected type and the header
 * figures are fields both paths write, and the view properties look views up on every access, so
 * they only work after SetContentView.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using CRM_Mobile.Domain.com.pelnedex.cm.domain.rebanhopotencial;

using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters.rebanhopotencial;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.activities.rebanhopotencial
{
    /// <summary>
    /// Listing these configuration changes means rotation, screen size and keyboard changes don't
    /// recreate the activity, so the loaded fields and bound lists survive them.
    /// </summary>
    [Activity(Label = "ConsultaRebanhoPotencialDetalhamentoActivity",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden)]
    public class ConsultaRebanhoPotencialDetalhamentoActivity : CRMActivity, View.IOnTouchListener
    {
        /// <summary>
        /// Set only by PreencheTela from the latest survey's type row; the popup path keeps the
        /// chosen type in tipoAnimalSelecionado and leaves this field as it was.
        /// </summary>
        private long IDTipoAnimal;
        /// <summary>
        /// Header figures; whichever path ran last overwrites them.
        /// </summary>
        private decimal NumeroAnimaisRebanho;
        private decimal ValorPotencialTotalRebanho;
        private DateTime DataLevantamento;

        #region -- filtros --
        private PropriedadeRepository propriedadeDAO
        {
            get { return PropriedadeRepository.Instance; }
        }

        private ParceiroRepository parceiroDAO
        {
            get { return ParceiroRepository.Instance; }
        }

        private List<Raca> racaDisponiveis;

        private Raca racaSelecionado;

        private RacaRepository racaDAO
        {
            get { return RacaRepository.Instance; }
        }

        private List<Talhao> talhaoFisicoDisponiveis;

        private Talhao talhaoFisicoSelecionado;

        private PropriedadeRepository propriedadeTalhaoDAO
        {
            get { return PropriedadeRepository.Instance; }
        }

        private TipoAnimal tipoAnimalSelecionado;

        private TipoAnimalRepository tipoAnimalDAO
        {
            get { return TipoAnimalRepository.Instance; }
        }

        private Propriedade propriedadeSelecionada;
        #endregion

        #region -- Objetos --

        /// <summary>
        /// These stay -1 when the intent carries no IDPropriedade, and PreencheTela then queries
        /// with -1.
        /// </summary>
        private long IDVinculoImobiliario = -1;
        private long IDParceiro = -1;
        private long IDPropriedade = -1;

        private RebanhoPotencial rebanhoPotencialCategoria;

        private CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial.RebanhoPotencialRepository rebanhoPotencialRepository
        {
            get { return CRM_Mobile.Data.com.pelnedex.arquitetura.repository.rebanhopotencial.RebanhoPotencialRepository.Instance; }
        }

        private long? IDRebanhoPotencial { get; set; }

        #endregion

        #region -- configuração --
        /// <summary>
        /// Read once, when the activity object is constructed; either entry may be null, so readers
        /// use a null check or ?. with a fallback.
        /// </summary>
        Configuracao NOMENCLATURA_TIPOANIMAL = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_TIPOANIMAL);
        Configuracao NOMENCLATURA_RACA = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_RACA);
        #endregion

        public ConsultaRebanhoPotencialDetalhamentoActivity()
            : base(Resource.String.rebanhopotencial_detalhamento, "", true, false)
        { }

        /// <summary>
        /// Scanned in OnCreate to build the form elements used for validation.
        /// </summary>
        private TableLayout formulario
        {
            get { return FindViewById<TableLayout>(Resource.Id.formulario); }
        }

        private List<TipoAnimal> tiposAnimaisDisponiveis;

        /// <summary>
        /// Placeholder for the per-breed list; ovEmpty1 does the same for the classification list.
        /// </summary>
        private LinearLayout ovEmpty
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovEmpty); }
        }

        private LinearLayout ovEmpty1
        {
            get { return FindViewById<LinearLayout>(Resource.Id.ovEmpty1); }
        }

        TextView ovLBL_TipoAnimal { get { return FindViewById<TextView>(Resource.Id.ovLBL_TipoAnimal); } }

        TextView ovLBL_TipoAnimalSeletor { get { return FindViewById<TextView>(Resource.Id.ovLBL_TipoAnimalSeletor); } }

        CustomFormEditText ovTXT_TipoAnimalSeletor { get { return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoAnimalSeletor); } }
        TextView ovTXT_DataLevantamento { get { return FindViewById<TextView>(Resource.Id.ovTXT_DataLevantamento); } }

        TextView ovTXT_Rebanho_NumeroAnimaisValor { get { return FindViewById<TextView>(Resource.Id.ovTXT_Rebanho_NumeroAnimaisValor); } }

        TextView ovTXT_TipoAnimalDado { get { return FindViewById<TextView>(Resource.Id.ovTXT_TipoAnimalDado); } }

        TextView ovTXT_Rebanho_ValorPotencialTotal { get { return FindViewById<TextView>(Resource.Id.ovTXT_Rebanho_ValorPotencialTotal); } }

        ListView ovLV_RebanhoPotencial_Detalhamento_Categoria { get { return FindViewById<ListView>(Resource.Id.ovLV_RebanhoPotencial_Detalhamento_Categoria); } }

        ListView ovLV_RebanhoPotencial_Detalhamento_Classificacao { get { return FindViewById<ListView>(Resource.Id.ovLV_RebanhoPotencial_Detalhamento_Classificacao); } }
        #region -- Seleção Campos --
        /// <summary>
        /// Opens the type picker and, on a pick, rebuilds the header and both lists for that type
        /// within the same property.
        /// </summary>
        private async void ovTXT_TipoAnimal_Click(object sender, System.EventArgs e1)
        {
            // The type list is loaded off the UI thread on the first click and cached in the
            // field, so later clicks reuse it without querying again.
            if (tiposAnimaisDisponiveis == null)
            {
                tiposAnimaisDisponiveis = await DroidUtils.ExecuteTask(() =>
                {
                    return tipoAnimalDAO.Select();
                });
            }
            // The popup title is the configured name for animal type, or the default spinner text
            // when that setting is absent.
            abreSeletorPopup(NOMENCLATURA_TIPOANIMAL?.valor ?? GetString(Resource.String.spinner_default), tiposAnimaisDisponiveis, (View)sender, delegate (System.Object s1, Android.Widget.AdapterView.ItemClickEventArgs e2)
            {
                tipoAnimalSelecionado = ObjectTypeHelper.Cast<TipoAnimal>(e2.Parent.GetItemAtPosition(e2.Position));
                ((TextView)sender).Text = tipoAnimalSelecionado.Descricao;
                ovTXT_TipoAnimalSeletor.Text = tipoAnimalSelecionado?.Descricao;
                ovTXT_TipoAnimalDado.Text = tipoAnimalSelecionado?.Descricao;

                // Latest survey of this property restricted to the chosen type; null when that
                // type was never surveyed.
                RebanhoPotencial rebanhoPotencial = rebanhoPotencialRepository.GetRebanhoPotencialUltimoLevantamentoPorIdTipoAnimal(IDPropriedade, Convert.ToInt64(tipoAnimalSelecionado.IDTipoAnimal.ToString()));
                // Stays at the default DateTime value when no survey exists, and the list queries
                // below still run with it.
                DateTime DataUltimoLevantamento = new DateTime();
                if (rebanhoPotencial != null)
                {
                    DataUltimoLevantamento = rebanhoPotencial.DataLevantamento;
                    var reanhoPotencialTipoAniaml = rebanhoPotencialRepository.GetRebanhoPotencialTipoAnimalUltimoRegistroPorTipoAnimal(IDPropriedade, DataUltimoLevantamento, Convert.ToInt64(tipoAnimalSelecionado.IDTipoAnimal.ToString()));
                    DataLevantamento = DataUltimoLevantamento;
                    NumeroAnimaisRebanho = Convert.ToDecimal(reanhoPotencialTipoAniaml.NumeroAnimais);
                    // In this path the per-type query gives the per-animal potential, so the total
                    // is it times the head count, e.g. 25 × 40 = 1000, shown with ToMoeda as in
                    // PreencheTela.
                    ValorPotencialTotalRebanho = reanhoPotencialTipoAniaml.Potencial * NumeroAnimaisRebanho;

                    ovTXT_DataLevantamento.Text = DataLevantamento.Date.ToString("dd/MM/yyyy");
                    ovTXT_Rebanho_NumeroAnimaisValor.Text = NumeroAnimaisRebanho.ToNumero();
                    ovTXT_Rebanho_ValorPotencialTotal.Text = ValorPotencialTotalRebanho.ToMoeda();
                }
                else
                {
                    // The no-survey branch writes plain "0" text and clears the date, while the
                    // DataLevantamento field keeps whatever value it had.
                    ovTXT_Rebanho_NumeroAnimaisValor.Text = "0";
                    ovTXT_Rebanho_ValorPotencialTotal.Text = "0";
                    ovTXT_DataLevantamento.Text = string.Empty;
                }


                //Categoria - Raça
                var rebanhoPotencialCategoria = rebanhoPotencialRepository.GetRebanhoPotencialCategoriaAnimal(IDPropriedade, Convert.ToInt64(tipoAnimalSelecionado.IDTipoAnimal.ToString()), DataUltimoLevantamento).ToList();

                var rebanhoPotencialCategoriaLista = new List<RebanhoPotencial>();
                // Rows are merged per breed into the first row of each group, which receives the
                // summed totals; e.g. two rows of one breed with 10 and 5 animals and potentials
                // 250 and 125 become one row with 15 and 375.
                foreach (var item in rebanhoPotencialCategoria.GroupBy(x => x.IDRaca))
                {
                    var itemSelecionado = item.FirstOrDefault();
                    itemSelecionado.NumeroAnimais = item.Sum(x => x.NumeroAnimais);
                    itemSelecionado.PotencialTotal = item.Sum(x => x.PotencialTotal);
                    rebanhoPotencialCategoriaLista.Add(item.FirstOrDefault());
                }

                ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter = new RebanhoPotencialDetalhamentoAdapter(this, rebanhoPotencialCategoriaLista, false, true, true);
                // The placeholder shows only when the adapter holds zero rows; a null adapter or
                // any row hides it.
                ovEmpty.Visibility = ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter == null || ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

                //Classificação
                var rebanhoPotencialClassificacao = rebanhoPotencialRepository.GetRebanhoPotencialClassificacao(IDPropriedade, Convert.ToInt64(tipoAnimalSelecionado.IDTipoAnimal.ToString()), DataUltimoLevantamento).ToList();
                var rebanhoPotencialClassificacaoLista = new List<RebanhoPotencial>(rebanhoPotencialClassificacao);

                // Classification rows are bound as returned, without grouping, and with the
                // adapter flags set the opposite way from the breed list.
                ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter = new RebanhoPotencialDetalhamentoAdapter(this, rebanhoPotencialClassificacaoLista, true, false, false);
                ovEmpty1.Visibility = ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter == null || ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                return;
            }, delegate ()
            {
                return System.DBNull.Value;
            }, null, null, null, true, false);
        }
        #endregion
        /// <summary>
        /// Fills the screen from the property's most recent survey; OnCreate calls it once and
        /// OnActivityResult calls it again on an Ok result.
        /// </summary>
        private void PreencheTela()
        {
            RebanhoPotencial rebanhoPotencial = rebanhoPotencialRepository.GetRebanhoPotencialUltimoLevantamento(IDPropriedade);
            // A property with no survey leaves the screen unfilled.
            if (rebanhoPotencial == null)
                return;
            // The type row for that survey date supplies the type, head count and potential; the
            // type ID is parsed back from its text form.
            var reanhoPotencialTipoAniaml = rebanhoPotencialRepository.GetRebanhoPotencialTipoAnimalUltimoRegistro(IDPropriedade, rebanhoPotencial.DataLevantamento);
            IDTipoAnimal = Convert.ToInt64(reanhoPotencialTipoAniaml.IDTipoAnimal.ToString());

            DataLevantamento = rebanhoPotencial.DataLevantamento;
            NumeroAnimaisRebanho = Convert.ToDecimal(reanhoPotencialTipoAniaml.NumeroAnimais);
            // This path shows Potencial directly as the total, whereas the popup path multiplies
            // it by the head count.
            ValorPotencialTotalRebanho = reanhoPotencialTipoAniaml.Potencial;

            // Without the setting, both labels keep the text they have in the layout.
            if (NOMENCLATURA_TIPOANIMAL != null)
            {
                ovLBL_TipoAnimal.Text = NOMENCLATURA_TIPOANIMAL.valor;
                ovLBL_TipoAnimalSeletor.Text = NOMENCLATURA_TIPOANIMAL.valor;
            }

            if (IDTipoAnimal.ToString() != null)
            {
                // May return null when the ID matches no type, which is why the two assignments
                // below use ?. .
                tipoAnimalSelecionado = tipoAnimalDAO.GetPorID(IDTipoAnimal);
            }

            ovTXT_TipoAnimalSeletor.Text = tipoAnimalSelecionado?.Descricao;
            ovTXT_TipoAnimalDado.Text = tipoAnimalSelecionado?.Descricao;

            ovTXT_DataLevantamento.Text = DataLevantamento.Date.ToString("dd/MM/yyyy");
            ovTXT_Rebanho_NumeroAnimaisValor.Text = NumeroAnimaisRebanho.ToNumero();
            ovTXT_Rebanho_ValorPotencialTotal.Text = ValorPotencialTotalRebanho.ToMoeda();

            //Categoria - Raça
            var rebanhoPotencialCategoria = rebanhoPotencialRepository.GetRebanhoPotencialCategoriaAnimal(IDPropriedade, IDTipoAnimal, DataLevantamento).ToList();

            var rebanhoPotencialCategoriaLista = new List<RebanhoPotencial>();
            // Same per-breed merge as in the popup handler: each group's first row carries its
            // summed animals and potential.
            foreach (var item in rebanhoPotencialCategoria.GroupBy(x => x.IDRaca))
            {
                var itemSelecionado = item.FirstOrDefault();
                itemSelecionado.NumeroAnimais = item.Sum(x => x.NumeroAnimais);
                itemSelecionado.PotencialTotal = item.Sum(x => x.PotencialTotal);
                rebanhoPotencialCategoriaLista.Add(item.FirstOrDefault());
            }

            ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter = new RebanhoPotencialDetalhamentoAdapter(this, rebanhoPotencialCategoriaLista, false, true, true);
            ovEmpty.Visibility = ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter == null || ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;

            //Classificação
            var rebanhoPotencialClassificacao = rebanhoPotencialRepository.GetRebanhoPotencialClassificacao(IDPropriedade, IDTipoAnimal, DataLevantamento).ToList();
            var rebanhoPotencialClassificacaoLista = new List<RebanhoPotencial>(rebanhoPotencialClassificacao);

            ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter = new RebanhoPotencialDetalhamentoAdapter(this, rebanhoPotencialClassificacaoLista, true, false, false);
            ovEmpty1.Visibility = ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter == null || ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
        }

        /// <summary>
        /// Attached to both list views so they can scroll inside a scrolling parent.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                // On touch down the parent is told not to intercept, so the gesture stays with the
                // list; on touch up interception is allowed again.
                case MotionEventActions.Down:
                    v.Parent.RequestDisallowInterceptTouchEvent(true);
                    break;
                case MotionEventActions.Up:
                    v.Parent.RequestDisallowInterceptTouchEvent(false);
                    break;
                default:
                    break;
            }

            // The event is still passed to the list itself, and returning true marks it as
            // consumed here.
            v.OnTouchEvent(e);
            return true;
        }
        #region -- Override Methods --

        /// <summary>
        /// A child screen that ends with Ok means the data may have changed, so the screen is
        /// refilled before the base handler runs.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok)
            {
                PreencheTela();
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Setup order matters: the layout must be set before any view property is read, and the
        /// listeners must be attached before PreencheTela binds data.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // When the base activity reports it is closing, setup stops here and no data is
                // loaded.
                if (FechandoActivity())
                    return;

                SetContentView(Resource.Layout.rebanhopotencial_consulta_detalhamento);

                // The IDs arrive as strings; a missing IDParceiro or IDVinculoImobiliario converts
                // to 0, and non-numeric text throws and is handled by the catch below.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDPropriedade")))
                {
                    this.IDPropriedade = Convert.ToInt64(Intent.GetStringExtra("IDPropriedade"));
                    this.IDParceiro = Convert.ToInt64(Intent.GetStringExtra("IDParceiro"));
                    this.IDVinculoImobiliario = Convert.ToInt64(Intent.GetStringExtra("IDVinculoImobiliario"));

                    propriedadeSelecionada = propriedadeDAO.GetPorID(IDPropriedade);
                }

                // The form elements and their validation setup are kept in static members of
                // CRMActivity, so this replaces whatever an earlier screen left there.
                CRMActivity.FormElements = el.ItensMenu(formulario, false, false, false);
                CRMActivity.fv.PrepareValidation(CRMActivity.FormElements);

                // Tapping the type field opens the popup handled by ovTXT_TipoAnimal_Click.
                ovTXT_TipoAnimalSeletor.Click += new System.EventHandler(ovTXT_TipoAnimal_Click);

                ovLV_RebanhoPotencial_Detalhamento_Categoria.SetOnTouchListener(this);
                ovLV_RebanhoPotencial_Detalhamento_Classificacao.SetOnTouchListener(this);

                // Runs last, once the property ID, layout and listeners are in place.
                PreencheTela();
            }
            catch (Exception e)
            {
                // Any setup failure is reported through EnviaInsights and shown to the user as a
                // message, and the activity stays open.
                e.EnviaInsights();
                DCUtils.MostraMensagem(String.Empty, "ex.Message: " + e.Message);
            }
        }

        /// <summary>
        /// No menu is created while the activity is closing; otherwise the base class builds it.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            return base.OnCreateOptionsMenu(menu);
        }
        #endregion
    }
}
