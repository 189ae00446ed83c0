/*
 * Edits one pasture-product record linked to a dairy herd inspection, together with the list of
 * manual pasture entries that belong to it. OnCreate loads the record from the "IDPastagemProduto"
 * extra or starts a new one, reads the inspection id, fills the form through PreencheTela and
 * attaches the handlers. The product, index and allocation-area pickers load their lists on first
 * click and keep the chosen object in a field. AssociaValoresCampos validates the form and copies
 * those fields and the text inputs into pastagemProduto, and SalvarOuAtualizar then passes it to
 * RegraPastagemProduto. Opening or adding a manual entry saves the record first, so the child
 * screen receives a stored IDPastagemProduto. Changing either date, or deleting the record,
 * removes the manual entries and their diet rows for the same product and year.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.adapters.produto;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.talhao;
using CRM.Entidades.entidades;
using com.pelnedex.crm.services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Debug = System.Diagnostics.Debug;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using static com.pelnedex.crm.utils.componentes.CustomFormEditText;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.indiceprodutpastagem;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using CRM.Regras.regras;
using com.pelnedex.crm.domain.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.regras.rebanholeiteiro;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.com.pelnedex.crm.adapters.rebanholeiteiro;
using com.pelnedex.crm.com.pelnedex.crm.activities.rebanholeiteiro;
using Produto = com.pelnedex.crm.domain.produto.Produto;

namespace com.pelnedex.crm.activities.rebanholeiteiro
{
    /// <summary>
    /// The activity handles keyboard, orientation and screen-size changes itself instead of being
    /// recreated, so the selected product, index and area held in fields survive rotation.
    /// </summary>
    [Activity(Label = "PlanoPastagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class PastagemProdutoActivity : CRMActivity, RebanhoPastagemManualListenerAdapter.EventListener, View.IOnTouchListener
    {
        /// <summary>
        /// These view properties call FindViewById on every access and do not cache the result, so
        /// they only work after SetContentView in OnCreate.
        /// </summary>
        private TableLayout formulario => FindViewById<TableLayout>(Resource.Id.FormProdutoPlanoPastagem);

        private CustomFormEditText ovTXT_Produto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produto);
        private CustomFormEditText ovTXT_IndiceProdutPastagem => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_IndiceProdutPastagem);
        private CustomFormEditText ovTXT_DataPlantio => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataPlantio);
        private CustomFormEditText ovTXT_Area => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Area);
        private CustomFormEditText ovTXT_DataTermino => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataTermino);
        private CustomFormEditText ovTXT_AreaAlocacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_AreaAlocacao);
        private TableRow ovTR_AreaAlocacao => FindViewById<TableRow>(Resource.Id.ovTR_AreaAlocacao);
        private TextView ovTXT_AddPastagemManual => FindViewById<TextView>(Resource.Id.ovTXT_AddPastagemManual);

        private ListView ovLV_PastagemManual => FindViewById<ListView>(Resource.Id.ovLV_PastagemManual);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        /// <summary>
        /// Filled the first time the product picker is clicked and reused on later clicks; it stays
        /// null until then.
        /// </summary>
        private List<Produto> listProduto;
        /// <summary>
        /// The current product. PreencheTela sets it from the stored IDProduto and the picker
        /// replaces it; AssociaValoresCampos reads its idProduto.
        /// </summary>
        private Produto produto;
        ProdutoRepository produtoDAO = ProdutoRepository.Instance;
        private VistoriaRebanhoLeiteiro vistoriaRebanho;
        private List<IndiceProdutPastagem> listIndiceProdutPastagem;
        IndiceProdutPastagemRepository indiceProdutPastagemDAO = IndiceProdutPastagemRepository.Instance;
        /// <summary>
        /// The current index, set by PreencheTela from the stored id or by the picker, and read by
        /// AssociaValoresCampos.
        /// </summary>
        private IndiceProdutPastagem indiceProdutPastagem;
        PastagemProdutoRepository pastagemProdutoDAO = PastagemProdutoRepository.Instance;
        /// <summary>
        /// The record being edited. An IDPastagemProduto of -1 is treated by PreencheTela and
        /// PreencheListPastagemManual as a record that has not been stored yet.
        /// </summary>
        private PastagemProduto pastagemProduto;
        /// <summary>
        /// Read from the intent extra and then used with .Value when loading the inspection, when
        /// saving and when deleting manual entries.
        /// </summary>
        private long? IDVistoriaRebanhoLeiteiro;
        /// <summary>
        /// Evaluated once, when the activity object is built. It decides whether the form is locked
        /// and whether the delete and save menu items are shown.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        private List<TalhaoFisico> ListTalhao;
        /// <summary>
        /// The chosen allocation area. PreencheTela rebuilds it from the stored id and name, and
        /// the picker replaces it; null means no area, and AssociaValoresCampos then stores null.
        /// </summary>
        private TalhaoFisico TalhaoFisico;

        /// <summary>
        /// Set when a product is picked. It only decides whether the planting date is required.
        /// </summary>
        private bool _PossuiSazonalidadeContinua = false;

        /// <summary>
        /// Rebuilt by PreencheListPastagemManual. Its count triggers the confirmation on a date
        /// change, and deletion walks its items.
        /// </summary>
        private List<PastagemProdutoPastagemManual> listpastagemManual;

        public PastagemProdutoActivity() : base(Resource.Layout.activity_plano_pastagem, "")
        {
        }


        protected override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);

                // When the base reports that the activity is closing, setup is skipped entirely.
                if (FechandoActivity())
                {
                    return;
                }

                SetContentView(Resource.Layout.activity_plano_pastagem);

                pastagemProduto = new PastagemProduto();

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDPastagemProduto")))
                {
                    // A non-numeric extra makes Convert.ToInt64 throw, and the outer catch reports
                    // it.
                    pastagemProduto = pastagemProdutoDAO.GetPorID(Convert.ToInt64(Intent.GetStringExtra("IDPastagemProduto")));

                    // No stored row for the id falls back to a blank record, so PreencheTela still
                    // has something to read.
                    if (pastagemProduto == null)
                    {
                        pastagemProduto = new PastagemProduto();
                    }
                }

                if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro")))
                {
                    IDVistoriaRebanhoLeiteiro = Convert.ToInt64(Intent.GetStringExtra("IDVistoriaRebanhoLeiteiro"));
                }

                //Adapter vazio
                ovLV_PastagemManual.EmptyView = ovEmpty;

                //Icones 
                ovTXT_AddPastagemManual.Text = FAUtil.GetCheatSheet(FAUtil.FA_SoftwareIcones.fa_plus_square);
                // Shows the add button as a FontAwesome glyph, in green and at 11 pt.
                ovTXT_AddPastagemManual.SetTypeface(Typefaces.get(this, "fonts/fontawesome-webfont.ttf"), Android.Graphics.TypefaceStyle.Normal);
                ovTXT_AddPastagemManual.SetTextColor(Android.Graphics.Color.ParseColor("#4f853d"));
                ovTXT_AddPastagemManual.SetTextSize(Android.Util.ComplexUnitType.Pt, 11f);

                //Adicionando o evento OnTouch ao Adapter
                ovLV_PastagemManual.SetOnTouchListener(this);

                // The form is filled before the elements are collected and validation is prepared,
                // and before the date handlers are attached below.
                PreencheTela();

                // Collects the form inputs. PrepareValidation locks them when retroactive editing
                // of the attendance is not allowed.
                FormElements = el.ItensMenu(formulario, false, false, false);
                fv.PrepareValidation(FormElements, bloqueia: !permiteEditarAtendimentoRetroativo, bloqueiaBotoes: true);

                ovTXT_Produto.Click += ovTXT_Produto_Click;
                ovTXT_IndiceProdutPastagem.Click += ovTXT_IndiceProdutPastagem_Click;
                ovTXT_AreaAlocacao.Click += OvTXT_AreaAlocacao_Click;

                ovTXT_AddPastagemManual.Click += OvTXT_AddPastagemManual;

                ovLV_PastagemManual.ItemClick += OvLV_PastagemManual_ItemClick;


                ovTXT_DataPlantio.OnDateChange += RemovePastagensManuaiasQuandoAlteraData;
                ovTXT_DataTermino.OnDateChange += RemovePastagensManuaiasQuandoAlteraData;

                // The inspection supplies IDVinculoImobiliario. When that property has no
                // allocation areas, or the query returns null, the area row and its field are
                // hidden.
                vistoriaRebanho = VistoriaRebanhoLeiteiroRepository.Instance.GetPorID(IDVistoriaRebanhoLeiteiro.Value);
                var listTalhaoFisico = PropriedadeRepository.Instance.GetTipoAreaAlocacaoRebanho(vistoriaRebanho.IDVinculoImobiliario);

                if (listTalhaoFisico == null || listTalhaoFisico.Count <= 0)
                {
                    ovTR_AreaAlocacao.Visibility = ViewStates.Gone;
                    ovTXT_AreaAlocacao.Visibility = ViewStates.Gone;
                }
            }
            catch (Exception ex)
            {
                // The error is reported and shown at the top; the screen stays open in whatever
                // state setup reached.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Top);
            }
        }

        private void RemovePastagensManuaiasQuandoAlteraData(bool Limpou)
        {
            // The prompt only appears when manual entries exist; with none, a date change goes
            // through with no prompt.
            if (listpastagemManual != null && listpastagemManual.Count() > 0)
            {
                try
                {
                    // On confirmation, each manual entry is deleted along with its diet rows,
                    // matched by inspection, the stored product and the entry's year, and the list
                    // is then reloaded from the store.
                    abreConfirmacao(Resource.Layout.generic_alert, GetString(Resource.String.AlertaAlteraPastagemManual),
                      (s1, e1) =>
                      {
                          foreach (var item in listpastagemManual)
                          {
                              new PastagemManualBO().Excluir(item.IdPastagemProdutoPastagemManual);
                              new DietaPastagemManualBO().ExcluiPorIdVistoriaProdutoEAno(IDVistoriaRebanhoLeiteiro.Value, pastagemProduto.IDProduto, item.Ano);
                          }

                          PreencheListPastagemManual();
                      },
                      (s1, e1) =>
                      {
                            //Volta os valores Anteriores
                            ovTXT_DataPlantio.Text = pastagemProduto.DataPlantio.HasValue ? pastagemProduto.DataPlantio.Value.ToShortDateString() : null;
                            // Cancelling puts back both dates from the stored record, so the
                            // screen again matches the dates the manual entries were built on.
                            ovTXT_DataTermino.Text = pastagemProduto.DataTermino.HasValue ? pastagemProduto.DataTermino.Value.ToShortDateString() : null;
                        },
                    false, false, null,null);
                }
                catch (Exception ex)
                {
                    DroidUtils.MostraMensagem(ex.Message);
                }
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            // Previous and Next are always hidden. Delete and save follow the retroactive-editing
            // permission.
            MenuInflater.Inflate(Resource.Menu.menu_padrao_save_delete, menu);
            menu.FindItem(Resource.Id.menuPrevious).SetVisible(false);
            menu.FindItem(Resource.Id.menuDelete).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.menuGD).SetVisible(permiteEditarAtendimentoRetroativo);
            menu.FindItem(Resource.Id.menuNext).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // After confirmation the manual entries and their diet rows are deleted first and
                // the record itself last. An Ok result then lets the calling screen refresh.
                case Resource.Id.menuDelete:
                    var style = Resource.Layout.generic_yes_no_confirmation;
                    abreConfirmacao(style, Resource.String.DeseaExcluir,
                        (s1, e1) =>
                        {
                            try
                            {
                            //Deleta o Registros de Planos manuais do Pastagem
                            foreach (var item in listpastagemManual)
                            {
                                new PastagemManualBO().Excluir(item.IdPastagemProdutoPastagemManual);
                                new DietaPastagemManualBO().ExcluiPorIdVistoriaProdutoEAno(IDVistoriaRebanhoLeiteiro.Value, pastagemProduto.IDProduto, item.Ano);
                            }

                            //Deleta o  Plano de Pastagem Corrente
                            var result = RegraPastagemProduto.Excluir(pastagemProduto.IDPastagemProduto);

                            // Item2 of the rule's result is the message shown to the user.
                            DCUtils.MostraMensagem(string.Empty, result.Item2, DCMessagePosition.Top);

                                SetResult(Android.App.Result.Ok);
                                Finish();
                            }
                            catch (Exception ex)
                            {
                                DroidUtils.MostraMensagem(ex.Message);
                            }

                        },
                        (s1, e1) =>
                        {

                        },
                        false, false);
                    break;
                // Saves and closes with Ok only when SalvarOuAtualizar returns true; on failure
                // the screen stays open with its message.
                case Resource.Id.menuGD:
                    RunOnUiThread(async () =>
                    {
                        if (await SalvarOuAtualizar())
                        {
                            SetResult(Android.App.Result.Ok);
                            Finish();
                        }
                    });
                    break;
            }

            // The base handler still runs for every item, including the two handled above.
            return base.OnOptionsItemSelected(item);
        }

        private void PreencheTela()
        {
            // Scans the full product list for a matching idProduto. When nothing matches, for
            // example on a new record, produto is null and the field is left empty.
            produto = produtoDAO.findProdutosComComposicaoProdutoESazonalidade("").Where(p => p.idProduto == pastagemProduto.IDProduto).FirstOrDefault();
            ovTXT_Produto.Text = (produto == null ? null : produto.descricao);

            indiceProdutPastagem = indiceProdutPastagemDAO.GetPorID(pastagemProduto.IDIndiceProdutPastagem);
            ovTXT_IndiceProdutPastagem.Text = (indiceProdutPastagem == null ? null : indiceProdutPastagem.Descricao);

            // For a stored record the product field is disabled and the dates and area come from
            // the record; a new record starts with all of them empty.
            if (pastagemProduto.IDPastagemProduto != -1)
            {
                ovTXT_Produto.Enabled = false;
                ovTXT_DataPlantio.Text = pastagemProduto.DataPlantio.HasValue ? pastagemProduto.DataPlantio.Value.ToShortDateString() : null;
                ovTXT_Area.Text = pastagemProduto.Area.ToNumero();
                ovTXT_DataTermino.Text = pastagemProduto.DataTermino.HasValue ? pastagemProduto.DataTermino.Value.ToShortDateString() : null;
            }
            else
            {
                ovTXT_Produto.Enabled = true;
                ovTXT_DataPlantio.Text = null;
                ovTXT_Area.Text = null;
                ovTXT_DataTermino.Text = null;
            }

            if (pastagemProduto.IDTalhaoFisico.HasValue)
            {
                // The area is rebuilt from the stored id and Descricao_Talhao without querying the
                // area list.
                TalhaoFisico = new TalhaoFisico { IDTalhaoFisico = pastagemProduto.IDTalhaoFisico.Value, Nome = pastagemProduto.Descricao_Talhao };
                ovTXT_AreaAlocacao.Text = TalhaoFisico.Nome;
            }

            

            PreencheListPastagemManual();
        }

        private void PreencheListPastagemManual()
        {
            // A new record (id -1) keeps this empty list, so it shows the empty view without
            // querying the store.
            listpastagemManual = new List<PastagemProdutoPastagemManual>();

            if (pastagemProduto.IDPastagemProduto != -1)
            {
                listpastagemManual = new PastagemManualBO().GetListPastagemManualPorIdPastagemProduto(pastagemProduto.IDPastagemProduto);
            }

            // When the store returns null, the current adapter is left as it is.
            if (listpastagemManual != null)
            {
                var adapter = (IListAdapter)new RebanhoPastagemManualListenerAdapter(this, listpastagemManual, this);

                // Lists longer than 40 rows are wrapped in the async endless adapter: 41 rows get
                // the wrapper, 40 do not.
                if (listpastagemManual != null && listpastagemManual.Count > 40)
                {
                    adapter = new InfinitoAdapterAsync<PastagemProdutoPastagemManual>(adapter);
                }

                RunOnUiThread(() =>
                {
                    ovLV_PastagemManual.Adapter = adapter;
                    // The empty view is visible only when the adapter exists and has zero rows.
                    ovEmpty.Visibility = ovLV_PastagemManual.Adapter == null || ovLV_PastagemManual.Adapter.Count > 0 ? ViewStates.Gone : ViewStates.Visible;
                });
                DroidUtils.ExpandListViewDieta(ovLV_PastagemManual);
            }
        }

        private void OvTXT_AddPastagemManual(object sender, EventArgs e)
        {
            // Saving first means a new record gets its id before the child screen opens; if
            // validation or saving fails, nothing opens.
            RunOnUiThread(async () =>
            {
                if (await SalvarOuAtualizar())
                {
                    var it = new Intent(this, typeof(RebanhoPastagemManualActivity));
                    it.PutExtra("IDPASTAGEMPRODUTO", pastagemProduto.IDPastagemProduto.ToString());
                    DroidUtils.AbreActivity(it);
                }
            });
            
        }

        private void OvLV_PastagemManual_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The tapped entry is read before the async save, so its id is fixed at the moment of
            // the tap.
            var _pastagem = ObjectTypeHelper.Cast<PastagemProdutoPastagemManual>(e.Parent.GetItemAtPosition(e.Position));
            RunOnUiThread(async () =>
            {
                if (await SalvarOuAtualizar())
                {
                    var it = new Intent(this, typeof(RebanhoPastagemManualActivity));
                    it.PutExtra("IDPASTAGEMPRODUTO", pastagemProduto.IDPastagemProduto.ToString());
                    it.PutExtra("IDPASTAGEMPRODUTOPASTAGEMMANUAL", _pastagem.IdPastagemProdutoPastagemManual.ToString());
                    DroidUtils.AbreActivity(it);
                }
            });
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The form elements are collected again on every return. The manual list is reloaded
            // only when the child screen reports Ok.
            FormElements = el.ItensMenu(formulario, false, false, false);

            if (resultCode == Result.Ok)
            {
                PreencheListPastagemManual();
            }

            base.OnActivityResult(requestCode, resultCode, data);
        }

        private async void OvTXT_AreaAlocacao_Click(object sender, EventArgs e)
        {
            if (ListTalhao == null)
            {
                // The area list is loaded through ExecuteTask on the first click and reused
                // afterwards.
                ListTalhao = await DroidUtils.ExecuteTask<List<TalhaoFisico>>(delegate ()
                {
                    return PropriedadeRepository.Instance.GetTipoAreaAlocacaoRebanho(vistoriaRebanho.IDVinculoImobiliario);
                });
            }

            abreSeletorPopup(Resource.Layout.generic_list_simple, ListTalhao,
                (View)sender,
                    (s1, e1) =>
                    {
                        var itemSelecionado = e1.Parent.GetItemAtPosition(e1.Position);
                        // The picked row is cast back to TalhaoFisico and kept for
                        // AssociaValoresCampos; the field only shows its name.
                        TalhaoFisico = ObjectTypeHelper.Cast<TalhaoFisico>(itemSelecionado);

                        ((TextView)sender).Text = TalhaoFisico.Nome;
                    });
        }

        private async void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            if (listProduto == null)
            {
                // The product list is loaded through ExecuteTask on the first click and reused by
                // later clicks.
                listProduto = await DroidUtils.ExecuteTask<List<Produto>>(delegate ()
                {
                    return produtoDAO.findProdutosComComposicaoProdutoESazonalidade("");
                });
            }

            abreSeletorPopup(Resource.Layout.generic_list_popup_grouped, listProduto,
                (View)sender,
                    (s1, e1) =>
                    {
                        var itemSelecionado = e1.Parent.GetItemAtPosition(e1.Position);
                        produto = ObjectTypeHelper.Cast<Produto>(itemSelecionado);

                        ((TextView)sender).Text = produto.descricao;
                        
                         // A product with continuous seasonality makes the planting date optional;
                         // otherwise it is required. The elements are collected again and
                         // validation is prepared again so that the new rule applies.
                         _PossuiSazonalidadeContinua = new PastagemManualBO().PossuiSazonalidadeContinuaPorProduto(produto.idProduto);

                        if(_PossuiSazonalidadeContinua == true)
                        {
                            ovTXT_DataPlantio.attr_isRequired = false;
                        }
                        else
                        {
                            ovTXT_DataPlantio.attr_isRequired = true;
                        }

                        FormElements = el.ItensMenu(formulario, false, false, false);
                        fv.PrepareValidation(FormElements, false, true);
                    });
        }

        private async void ovTXT_IndiceProdutPastagem_Click(object sender, EventArgs e)
        {
            if (listIndiceProdutPastagem == null)
            {
                // The full index list is loaded through Select on the first click and then cached.
                listIndiceProdutPastagem = await DroidUtils.ExecuteTask<List<IndiceProdutPastagem>>(delegate ()
                {
                    return indiceProdutPastagemDAO.Select();
                });
            }

            abreSeletorPopup(Resource.Layout.generic_list_popup_grouped, listIndiceProdutPastagem,
                (View)sender,
                    (s1, e1) =>
                    {
                        var itemSelecionado = e1.Parent.GetItemAtPosition(e1.Position);
                        indiceProdutPastagem = ObjectTypeHelper.Cast<IndiceProdutPastagem>(itemSelecionado);

                        ((TextView)sender).Text = indiceProdutPastagem.Descricao;
                    });
        }

        /// <summary>
        /// Returns false with no message of its own when validation fails. Otherwise the rule
        /// returns a pair of success flag and message; the message is shown and the flag returned.
        /// An exception is shown and gives false.
        /// </summary>
        async Task<bool> SalvarOuAtualizar()
        {
            if (!AssociaValoresCampos())
            {
                return false;
            }

            try
            {
                var acao = RegraPastagemProduto.SalvarOuAtualizar(pastagemProduto);

                DCUtils.MostraMensagem(string.Empty, acao.Item2, DCMessagePosition.Top);

                return acao.Item1;
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// All callers shown use the default, so validation always runs before the values are
        /// copied.
        /// </summary>
        private bool AssociaValoresCampos(bool validar = true)
        {
            if (validar && !fv.Validate(FormElements))
            {
                return false;
            }

            formulario.RequestFocus();

            // Every field of pastagemProduto is overwritten from the screen state, so an edited
            // record keeps its id but takes the current values.
            pastagemProduto.IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro.Value;
            pastagemProduto.IDProduto = produto.idProduto;
            pastagemProduto.IDIndiceProdutPastagem = indiceProdutPastagem.IDIndiceProdutPastagem;
            // Empty date text stores null; otherwise the text is parsed, so "" gives null and a
            // filled date gives that day.
            pastagemProduto.DataPlantio = ovTXT_DataPlantio.Text.IsNullOrEmpty() ? (DateTime?)null : ovTXT_DataPlantio.Text.ParseDateTime().Value;
            pastagemProduto.Area = ovTXT_Area.Text.ToDecimal().Value;
            pastagemProduto.DataTermino = ovTXT_DataTermino.Text.IsNullOrEmpty() ? (DateTime?)null : ovTXT_DataTermino.Text.ParseDateTime().Value;

            // Cleared first so that a record with no area selected stores null and not a previous
            // id.
            pastagemProduto.IDTalhaoFisico = null;

            if (TalhaoFisico != null)
            {
                pastagemProduto.IDTalhaoFisico = TalhaoFisico.IDTalhaoFisico;
            }
            return true;
        }

        /// <summary>
        /// Called back by the adapter rows. The argument is ignored and the list is reloaded from
        /// the store.
        /// </summary>
        public async Task onEvent(int data)
        {
            PreencheListPastagemManual();
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // On Down the parents are told not to intercept, so the list scrolls by itself inside
            // the form; on Up control goes back to the parents.
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    v.Parent.RequestDisallowInterceptTouchEvent(true);
                    break;
                case MotionEventActions.Up:
                    v.Parent.RequestDisallowInterceptTouchEvent(false);
                    break;
                default:
                    break;
            }
            // The event is still handed to the view, so the list keeps its own scrolling and item
            // clicks.
            v.OnTouchEvent(e);

            //Essa String tem que ser TRUE ou seja, consumida para o Evento OnTouch funcionar, caso mudar o retorno, o RecyclerView(ListView) 
            //vai iterar somente 1 vez e vai scrollar somente para Cima e Sair fora do RecyclerView 
            return true;
        }
    }
}
