/*
 * Shows a detail view of one property's dairy herd for a single animal type: the latest survey
 * date, the total animal count, the total potential value, and two lists of herd records, one
 * merged by IDRaca and one not. OnCreate reads the property and animal-type IDs from string intent
 * extras, wires up the type selector and the touch handling for the lists, then calls
 * PreencheTela. PreencheTela queries RebanhoLeiteiroRepository for the last survey and the latest
 * potential records, keeps those of the type dated on or after that survey, totals them and binds
 * the adapters. Picking a type in the selector popup repeats the same query, filter, total and
 * bind sequence for the chosen type. The summary fields hold whichever totals were computed last.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.rebanholeiteiro;
using com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Xamarin.Essentials;
using String = System.String;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.repository.configuracao;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro
{
    /// <summary>
    /// Because orientation and screen-size changes are declared as handled, rotating the device
    /// does not recreate the activity, so OnCreate and PreencheTela do not run again on rotation.
    /// </summary>
    [Activity(Label = "ConsultaRebanhoDetalhamentoActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaRebanhoDetalhamentoActivity : global::com.pelnedex.crm.activities.CRMActivity,
        View.IOnTouchListener
    {

        /// <summary>
        /// Set only from the "IDTipoAnimal" intent extra in OnCreate and left at 0 when the extra
        /// is absent; PreencheTela always filters by this value, not by the type picked in the
        /// selector.
        /// </summary>
        private long IDTipoAnimal;

        private Decimal NumeroAnimaisRebanho;

        private Decimal ValorPotencialTotalRebanho;

        private DateTime DataLevantamento;

        /// <summary>
        /// Stays -1 when the "IDVinculoImobiliario" extra is missing or empty, and every repository
        /// query then runs with -1.
        /// </summary>
        private long IDVinculoImobiliario = -1;
        /// <summary>
        /// Read once when the activity object is constructed; when it is null, the labels keep
        /// their layout text and the popup title falls back to the tipoanimal string resource.
        /// </summary>
        private Configuracao NOMENCLATURA_TIPOANIMAL = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NOMENCLATURA_TIPOANIMAL);
        private TipoAnimal tipoAnimalSelecionado;
        /// <summary>
        /// Filled lazily on the first selector tap and reused for every later tap.
        /// </summary>
        private List<TipoAnimal> tiposAnimaisDisponiveis = null;

        private TipoAnimalRepository tipoAnimalDAO
        {
            get
            {
                return TipoAnimalRepository.Instance;
            }
        }
        private RebanhoLeiteiroRepository rebanhoLeiteiroRepository
        {
            get
            {
                return RebanhoLeiteiroRepository.Instance;
            }
        }

        /// <summary>
        /// These view properties call FindViewById on every access, so they only return views after
        /// SetContentView has run in OnCreate.
        /// </summary>
        private TextView ovLBL_TipoAnimalSeletor
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovLBL_TipoAnimalSeletor);
            }
        }
        private CustomFormEditText ovTXT_TipoAnimalSeletor
        {
            get
            {
                return FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoAnimalSeletor);
            }
        }

        public ConsultaRebanhoDetalhamentoActivity() : base(Resource.String.consulta_rebanho_detalhamento, "", true, false) { }

        private TableLayout formulario
        {
            get
            {
                return FindViewById<TableLayout>(Resource.Id.formulario);
            }
        }
        private LinearLayout ovEmpty
        {
            get
            {
                return FindViewById<LinearLayout>(Resource.Id.ovEmpty);
            }
        }
        private LinearLayout ovEmpty1
        {
            get
            {
                return FindViewById<LinearLayout>(Resource.Id.ovEmpty1);
            }
        }
        private TextView ovLBL_TipoAnimal
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovLBL_TipoAnimal);
            }
        }
        private TextView ovTXT_DataLevantamento
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTXT_DataLevantamento);
            }
        }
        private TextView ovTXT_Rebanho_NumeroAnimaisValor
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTXT_Rebanho_NumeroAnimaisValor);
            }
        }
        private TextView ovTXT_TipoAnimalDado
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTXT_TipoAnimalDado);
            }
        }
        private TextView ovTXT_Rebanho_ValorPotencialTotal
        {
            get
            {
                return FindViewById<TextView>(Resource.Id.ovTXT_Rebanho_ValorPotencialTotal);
            }
        }
        private ListView ovLV_RebanhoPotencial_Detalhamento_Categoria
        {
            get
            {
                return FindViewById<ListView>(Resource.Id.ovLV_RebanhoPotencial_Detalhamento_Categoria);
            }
        }
        private ListView ovLV_RebanhoPotencial_Detalhamento_Classificacao
        {
            get
            {
                return FindViewById<ListView>(Resource.Id.ovLV_RebanhoPotencial_Detalhamento_Classificacao);
            }
        }

        /// <summary>
        /// Loads the animal types through DroidUtils.ExecuteTask on the first tap only, then opens
        /// the popup; the callback recomputes the whole screen for the chosen type.
        /// </summary>
        async void ovTXT_TipoAnimal_Click(object sender, EventArgs e)
        {
            if (tiposAnimaisDisponiveis == null)
            {
                tiposAnimaisDisponiveis = await DroidUtils.ExecuteTask(() => tipoAnimalDAO.Select());
            }

            abreSeletorPopup(
                title: NOMENCLATURA_TIPOANIMAL?.valor ?? GetString(Resource.String.tipoanimal),
                objects: tiposAnimaisDisponiveis,
                view: (View)sender,
                evento: (s1, e1) => {
                    tipoAnimalSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<TipoAnimal>();

                    ((TextView)sender).Text = tipoAnimalSelecionado.Descricao;
                    ovTXT_TipoAnimalSeletor.Text = tipoAnimalSelecionado?.Descricao;
                    ovTXT_TipoAnimalDado.Text = tipoAnimalSelecionado?.Descricao;

                    RebanhoLeiteiro rebanhoLeiteiroUltimoLevantamento;
                    // Starts as DateTime.MinValue rather than null, so with no survey for this
                    // type the date filter below lets every record through and the displayed date
                    // becomes 01/01/0001.
                    DateTime? dataultimolevantamento = new DateTime();
                    // Takes the cutoff from the latest survey of the selected type, whereas
                    // PreencheTela uses the latest survey of the whole property.
                    rebanhoLeiteiroUltimoLevantamento = rebanhoLeiteiroRepository.GetRebanhoLeiteiroUltimoLevantamentoPorIDTipoAnimal(IDVinculoImobiliario, tipoAnimalSelecionado.IDTipoAnimal);

                    if (rebanhoLeiteiroUltimoLevantamento != null)
                    {
                        dataultimolevantamento = rebanhoLeiteiroUltimoLevantamento.DataLevantamento;
                    }

                    List<RebanhoLeiteiro> rebanhoLeiteiroPotencialUltimoRegistro;
                    List<RebanhoLeiteiro> rebanhoLeiteiroPotencialUltimoRegistroFiltrado;
                    List<RebanhoLeiteiro> listaRebanhoLeiteiroPotencialAnimalPorRaca;
                    List<RebanhoLeiteiro> listaRebanhoLeiteiroPotencialRaca;

                    rebanhoLeiteiroPotencialUltimoRegistro = rebanhoLeiteiroRepository.GetRebanhoPotencialTipoAnimalUltimoRegistroPorIDTipoAnimal(IDVinculoImobiliario, tipoAnimalSelecionado.IDTipoAnimal);
                    // The same query runs twice, so the totals and classification list and the
                    // merged category list each draw on a separate result.
                    rebanhoLeiteiroPotencialUltimoRegistroFiltrado = rebanhoLeiteiroRepository.GetRebanhoPotencialTipoAnimalUltimoRegistroPorIDTipoAnimal(IDVinculoImobiliario, tipoAnimalSelecionado.IDTipoAnimal);
                    listaRebanhoLeiteiroPotencialAnimalPorRaca = new List<RebanhoLeiteiro>();
                    listaRebanhoLeiteiroPotencialRaca = new List<RebanhoLeiteiro>();

                    if (rebanhoLeiteiroPotencialUltimoRegistro.Count > 0)
                    {
                        // Keeps only records of the chosen type whose survey date is on or after
                        // the cutoff.
                        listaRebanhoLeiteiroPotencialAnimalPorRaca = rebanhoLeiteiroPotencialUltimoRegistroFiltrado.Where(x => ((x.idtipoanimal == tipoAnimalSelecionado.IDTipoAnimal) && (x.DataLevantamento >= dataultimolevantamento))).ToList();
                        listaRebanhoLeiteiroPotencialRaca = rebanhoLeiteiroPotencialUltimoRegistro.Where(x => ((x.idtipoanimal == tipoAnimalSelecionado.IDTipoAnimal) && (x.DataLevantamento >= dataultimolevantamento))).ToList();

                        DataLevantamento = dataultimolevantamento.Value;
                        // Example: records with 3 and 5 animals give a count of 8.
                        NumeroAnimaisRebanho = listaRebanhoLeiteiroPotencialAnimalPorRaca.Sum(x => x.NumeroAnimais);

                        // Each record contributes potential times animal count; for records
                        // (potential 10, 3 animals) and (potential 20, 5 animals) the total is 30
                        // + 100 = 130.
                        ValorPotencialTotalRebanho = listaRebanhoLeiteiroPotencialAnimalPorRaca.Sum(x => (x.potencial * x.NumeroAnimais));

                        if (NOMENCLATURA_TIPOANIMAL != null)
                        {
                            ovLBL_TipoAnimal.Text = NOMENCLATURA_TIPOANIMAL.valor;
                            ovLBL_TipoAnimalSeletor.Text = NOMENCLATURA_TIPOANIMAL.valor;
                        }


                        if (tipoAnimalSelecionado.IDTipoAnimal.ToString() != null)
                        {
                            // Reloads the chosen type by its ID from the repository, and that
                            // record's description is then shown in both fields.
                            tipoAnimalSelecionado = tipoAnimalDAO.GetPorID(tipoAnimalSelecionado.IDTipoAnimal);
                        }

                        ovTXT_TipoAnimalSeletor.Text = tipoAnimalSelecionado?.Descricao;
                        ovTXT_TipoAnimalDado.Text = tipoAnimalSelecionado?.Descricao;

                        ovTXT_DataLevantamento.Text = DataLevantamento.Date.ToString("dd/MM/yyyy");

                        ovTXT_Rebanho_NumeroAnimaisValor.Text = NumeroAnimaisRebanho.ToNumero(null, false, false, false);
                        ovTXT_Rebanho_ValorPotencialTotal.Text = ValorPotencialTotalRebanho.ToMoeda(false);

                    }
                    else
                    {
                        // With no latest-potential records, the summary shows zero and no date,
                        // while the lists below are still bound from the empty lists.
                        ovTXT_Rebanho_NumeroAnimaisValor.Text = "0";
                        ovTXT_Rebanho_ValorPotencialTotal.Text = "0";
                        ovTXT_DataLevantamento.Text = String.Empty;
                    }
                    var ListaAgrupada = new List<RebanhoLeiteiro>();

                    // Merges records that share an IDRaca into one row for the category list.
                    foreach (var group in listaRebanhoLeiteiroPotencialRaca.GroupBy(x => x.IDRaca))
                    {
                        // Totals are written into the first record of each group rather than into
                        // a new object. For example, two records of one IDRaca with 3 and 5
                        // animals leave that first record showing 8, and its potencialtotal
                        // becomes the group's sum.
                        var itemToUpdate = group.FirstOrDefault();
                        itemToUpdate.NumeroAnimais = group.Sum(x => x.NumeroAnimais);
                        itemToUpdate.potencialtotal = group.Sum(x => x.potencialtotal);
                        ListaAgrupada.Add(itemToUpdate);
                    }

                    ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter = new RebanhoLeiteiroDetalhamentoAdapter(this, ListaAgrupada, false, true, true);
                    // The empty placeholder shows only when an adapter is set and reports zero
                    // items; a null adapter or any item hides it.
                    ovEmpty.Visibility = (ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter == null || ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible);

                    // The classification list shows the filtered records one by one, without
                    // merging by IDRaca.
                    ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter = new RebanhoLeiteiroDetalhamentoAdapter(this, listaRebanhoLeiteiroPotencialAnimalPorRaca, true);
                    ovEmpty1.Visibility = (ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter == null || ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible);
                }, limpaFiltro: () => DBNull.Value);

        }

        /// <summary>
        /// Rebuilds the screen for the type passed in the intent. It runs from OnCreate and again
        /// after a child activity returns Ok.
        /// </summary>
        private void PreencheTela()
        {
            DateTime? dataultimolevantamento;
            RebanhoLeiteiro rebanhoLeiteiroUltimoLevantamento;
            dataultimolevantamento = null;
            // Uses the property's latest survey across all animal types as the date cutoff.
            rebanhoLeiteiroUltimoLevantamento = rebanhoLeiteiroRepository.GetRebanhoLeiteiroUltimoLevantamento(IDVinculoImobiliario);

            if (rebanhoLeiteiroUltimoLevantamento != null)
            {
                dataultimolevantamento = rebanhoLeiteiroUltimoLevantamento.DataLevantamento;
            }

            var ListaFiltradaApenasTipoAnimalSelecionado = rebanhoLeiteiroRepository.GetRebanhoPotencialTipoAnimalUltimoRegistro(IDVinculoImobiliario);
            // If no survey exists, dataultimolevantamento is null, and a lifted comparison against
            // null is false, so no record passes this filter.
            var ListaTotalAgrupadaTipoAnimalSelecionado = rebanhoLeiteiroRepository.GetRebanhoPotencialTipoAnimalUltimoRegistro(IDVinculoImobiliario).Where(x => ((x.idtipoanimal == IDTipoAnimal) && (x.DataLevantamento >= dataultimolevantamento))).ToList();
            
            // Built from the first query's result and used only for the merged category list. The
            // second query's result feeds the totals and the classification list.
            var ListaPreenchimentoTela = ListaFiltradaApenasTipoAnimalSelecionado.Where(x => ((x.idtipoanimal == IDTipoAnimal) && (x.DataLevantamento >= dataultimolevantamento))).ToList();
            // Needs a last survey. With none, Value throws InvalidOperationException, which the
            // catch in OnCreate reports when the call comes from there.
            DataLevantamento = dataultimolevantamento.Value;
            NumeroAnimaisRebanho = ListaTotalAgrupadaTipoAnimalSelecionado.Sum(x => x.NumeroAnimais);

            // Same formula as in the selector callback: the sum of potencial times NumeroAnimais
            // over the filtered records.
            ValorPotencialTotalRebanho = ListaTotalAgrupadaTipoAnimalSelecionado.Sum(x => (x.potencial * x.NumeroAnimais));

            if (NOMENCLATURA_TIPOANIMAL != null)
            {
                ovLBL_TipoAnimal.Text = NOMENCLATURA_TIPOANIMAL.valor;
                ovLBL_TipoAnimalSeletor.Text = NOMENCLATURA_TIPOANIMAL.valor;
            }

            if (IDTipoAnimal.ToString() != null)
            {
                // Loads the type named by the intent so its description fills the selector and the
                // data label.
                tipoAnimalSelecionado = tipoAnimalDAO.GetPorID(IDTipoAnimal);
            }

            ovTXT_TipoAnimalSeletor.Text = tipoAnimalSelecionado?.Descricao;
            ovTXT_TipoAnimalDado.Text = tipoAnimalSelecionado?.Descricao;

            // Shown as day/month/year, for example 05/03/2024 for 5 March 2024.
            ovTXT_DataLevantamento.Text = DataLevantamento.Date.ToString("dd/MM/yyyy");

            ovTXT_Rebanho_NumeroAnimaisValor.Text = NumeroAnimaisRebanho.ToNumero(0, false, true, false);
            ovTXT_Rebanho_ValorPotencialTotal.Text = ValorPotencialTotalRebanho.ToMoeda(false);

            var ListaAgrupada = new List<RebanhoLeiteiro>();

            // The grouping writes the group sums into the first record of each IDRaca group, which
            // is then the only row shown for that race.
            foreach (var group in ListaPreenchimentoTela.GroupBy(x => x.IDRaca))
            {
                var itemToUpdate = group.FirstOrDefault();
                itemToUpdate.NumeroAnimais = group.Sum(x => x.NumeroAnimais);
                itemToUpdate.potencialtotal = group.Sum(x => x.potencialtotal);
                ListaAgrupada.Add(itemToUpdate);
            }
            ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter = new RebanhoLeiteiroDetalhamentoAdapter(this, ListaAgrupada, false, true, true);
            ovEmpty.Visibility = (ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter == null || ovLV_RebanhoPotencial_Detalhamento_Categoria.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible);

            ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter = new RebanhoLeiteiroDetalhamentoAdapter(this, ListaTotalAgrupadaTipoAnimalSelecionado, true);
            ovEmpty1.Visibility = (ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter == null || ovLV_RebanhoPotencial_Detalhamento_Classificacao.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible);
        }

        /// <summary>
        /// Lets the two ListViews scroll inside their scrolling parent: on press the parent is told
        /// not to intercept touches, and on release it may intercept again.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    v.Parent.RequestDisallowInterceptTouchEvent(true);
                    break;
                case MotionEventActions.Up:
                    v.Parent.RequestDisallowInterceptTouchEvent(false);

                    break;
            }
            // The event is passed to the list itself so it still scrolls and takes taps, and
            // returning true marks it as consumed.
            v.OnTouchEvent(e);
            return true;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // Only an Ok result reloads the screen, and the reload uses the intent's IDTipoAnimal,
            // not a type picked in the selector.
            if (resultCode == Result.Ok)
            {
                PreencheTela();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                // When FechandoActivity reports true, setup stops before any layout is set or any
                // data is loaded.
                base.OnCreate(bundle);
                if (FechandoActivity()) return;
                SetContentView(Resource.Layout.consulta_rebanho_detalhamento);

                // Both IDs arrive as string extras and are parsed with Convert.ToInt64; a
                // non-numeric value throws and lands in the catch below.
                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVinculoImobiliario")))
                    IDVinculoImobiliario = Convert.ToInt64(Intent.GetStringExtra("IDVinculoImobiliario"));

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDTipoAnimal")))
                    IDTipoAnimal = Convert.ToInt64(Intent.GetStringExtra("IDTipoAnimal"));

                // Runs after SetContentView because formulario is looked up in the inflated
                // layout.
                FormElements = el.ItensMenu(formulario, false, false, false);
                fv.PrepareValidation(FormElements);

                // Handlers are attached before PreencheTela so the screen is interactive as soon
                // as it is filled.
                ovTXT_TipoAnimalSeletor.Click += ovTXT_TipoAnimal_Click;
                ovLV_RebanhoPotencial_Detalhamento_Categoria.SetOnTouchListener(this);
                ovLV_RebanhoPotencial_Detalhamento_Classificacao.SetOnTouchListener(this);

                PreencheTela();
            }
            catch (Exception ex)
            {
                // Any failure during setup, including parsing and the first data load, is sent to
                // DCUtils.EnviaInsights and then shown as a centered message holding the exception
                // text.
                DCUtils.EnviaInsights(ex);

                DCUtils.MostraMensagem($"{string.Empty}", $"ex.Message: {ex.Message}", DCMessagePosition.CENTER, new object[] { });
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returns false while the activity is closing, before the base menu handling runs.
            if (FechandoActivity()) return false;

            return base.OnCreateOptionsMenu(menu);

        }
    }
}
