/*
 * Lists the supplier entries of the partner held in RegraParceiro.parceiro and lets the user
 * narrow them with a filter dialog. PreencheTela loads the partner's list from the repository when
 * it is missing or empty, drops deleted entries, applies each active filter and binds the result
 * to the list view. The filter dialog works on a copy of the current filter set and hands its
 * outcome back through a task that AbrirFiltros awaits. That outcome becomes the activity-wide
 * filter, tints the filter icon and triggers a refresh. Returning from FornecedorActivity, opened
 * by a tap on an entry or by the add item, also refreshes the list.
 */
using Android.OS;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using System;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.parceirofornecedor;
using CRM.Entidades.entidades;
using ParceiroFornecedor = com.pelnedex.crm.domain.parceirofornecedor.ParceiroFornecedor;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using CRM.Regras.regras;
using CRM.Regras;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.adapters.parceiro;
using com.pelnedex.crm.arquitetura.regras;
using Android.Content.PM;
using Android.Graphics;
using Android.Runtime;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.parceirofornecedor;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils.componentes;
using Calendar = Java.Util.Calendar;

namespace com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// Because these configuration changes are handled by the activity itself, rotation or a
    /// keyboard change does not recreate it, so the active filter set and the loaded list survive.
    /// </summary>
    [Activity(Label = "ConsultaFornecedoresActivity",ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.KeyboardHidden | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaFornecedoresActivity : CRMActivity
    {
        TipoFornecedorBO TipoFornecedorBO = new TipoFornecedorBO();
        FornecedorBO FornecedorBO = new FornecedorBO();
        ClasseDeProdutoBO ClasseDeProdutoBO = new ClasseDeProdutoBO();
        SafraBO SafraBO = new SafraBO();
        ConfiguracoesBO ConfiguracoesBO = new ConfiguracoesBO();
        private ListView ovLV_Fornecedores => FindViewById<ListView>(Resource.Id.ovLV_Fornecedores);
        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        /// <summary>
        /// Shared repository instance, used only to load the partner's supplier entries when the
        /// cached list is absent or empty.
        /// </summary>
        private ParceiroFornecedorRepository ParceiroFornecedorDAO = ParceiroFornecedorRepository.Instance;

        public ConsultaFornecedoresActivity() : base(Resource.Layout.cadastro_lista, "", false, false) { }

        /// <summary>
        /// These three settings stay "0" until OnCreate reads them; "0" hides the matching filter
        /// row, and for the product class setting "1" narrows the picker list instead.
        /// </summary>
        string FORNECEDOR_EXIBIRTIPOFORNECEDOR = "0";
        string FORNECEDOR_EXIBIRSAFRA = "0";
        string FORNECEDOR_EXIBIRCLASSEDEPRODUTO = "0";
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity())
                return;
            SetContentView(Resource.Layout.fornecedor_lista);
            // A missing setting falls back to "0", so a field is shown only when the configuration
            // explicitly enables it.
            FORNECEDOR_EXIBIRTIPOFORNECEDOR = ConfiguracoesBO.GetValorConfiguracao(DCConfiguracao.FORNECEDOR_EXIBIRTIPOFORNECEDOR) ?? "0";
            FORNECEDOR_EXIBIRSAFRA = ConfiguracoesBO.GetValorConfiguracao(DCConfiguracao.FORNECEDOR_EXIBIRSAFRA) ?? "0";
            FORNECEDOR_EXIBIRCLASSEDEPRODUTO = ConfiguracoesBO.GetValorConfiguracao(DCConfiguracao.FORNECEDOR_EXIBIRCLASSEDEPRODUTO) ?? "0";

            // The click handler is attached before the first fill, so the list is tappable as soon
            // as it is populated.
            ovLV_Fornecedores.ItemClick += OvLV_Fornecedores_ItemClick;
            PreencheTela();
        }

        private void OvLV_Fornecedores_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The tapped row's item is the same ParceiroFornecedor object that PreencheTela placed
            // in the adapter's list.
            var fornecedor = e.Parent.GetItemAtPosition(e.Position).Cast<ParceiroFornecedor>();
            Intent i = new Intent(this, typeof(FornecedorActivity));
            // Only the entry's ID is passed; the add action sends the same activity without this
            // extra.
            i.PutExtra("IDParceiroFornecedor", fornecedor.IDParceiroFornecedor);
            DroidUtils.AbreActivity(i, 0);
        }

        /// <summary>
        /// Kept so AbrirFiltros can reach the filter item and tint its icon after the dialog
        /// closes; it is set when the options menu is created.
        /// </summary>
        public IMenu iMenu;
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            this.iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.cadastro_lista, menu);
            // The add item is hidden while the partner is locked for editing, but the filter item
            // stays available either way.
            menu.FindItem(Resource.Id.menu_cadastro_lista_adicionar).SetVisible(!RegraParceiro.parceiro.bloquearEdicao);
            menu.FindItem(Resource.Id.menu_lista_filtrar).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case (Resource.Id.menu_lista_filtrar): AbrirFiltros();
                    break;
                case (Resource.Id.menu_cadastro_lista_adicionar):
                    {
                        var intent = new Intent(this, typeof(FornecedorActivity));
                        DroidUtils.AbreActivity(intent, 0);
                        break;
                    }
            }
            // Both handled cases still fall through to the base implementation, whose result is
            // returned.
            return base.OnOptionsItemSelected(item);
        }

        public void PreencheTela()
        {
            // The partner's list is fetched once and cached on the partner; an empty list counts
            // as not loaded, so a partner without suppliers is queried again on every refresh.
            if (RegraParceiro.parceiro.listFornecedor == null || RegraParceiro.parceiro.listFornecedor.Count() == 0)
            {
                RegraParceiro.parceiro.listFornecedor = ParceiroFornecedorDAO.findFornecedoresParceiro(RegraParceiro.parceiro.idParceiro);
            }

            // Entries marked as deleted stay in the cached list but never reach the screen.
            var query = RegraParceiro.parceiro.listFornecedor.Where(s => !s.excluido).ToList();

            // Each non-null filter narrows the previous result, so filters combine with AND; an
            // entry whose compared field is null is dropped whenever that filter is set.
            if (_FornecedorFiltrosTela != null)
            {
                if (_FornecedorFiltrosTela.TipoFornecedor != null)
                    query = query.Where(f => f.IDTipoFornecedor != null && f.IDTipoFornecedor.Equals(_FornecedorFiltrosTela.TipoFornecedor.IDTipoFornecedor)).ToList();

                if (_FornecedorFiltrosTela.Fornecedor != null)
                    query = query.Where(f => f.IDFornecedor.Equals(_FornecedorFiltrosTela.Fornecedor.idfornecedor)).ToList();

                if (_FornecedorFiltrosTela.ClasseDeProduto != null)
                    query = query.Where(f => f.IDClasseDeProduto != null && f.IDClasseDeProduto.Equals(_FornecedorFiltrosTela.ClasseDeProduto.IDClasseDeProduto)).ToList();

                if (_FornecedorFiltrosTela.Safra != null)
                    query = query.Where(f => f.IDSafra != null && f.IDSafra.Equals(_FornecedorFiltrosTela.Safra.IDSafra)).ToList();

                // The validity filters test containment: with a start filter of 1 March and an end
                // filter of 30 June, an entry valid from 15 February fails the first test, and one
                // ending 31 July fails the second.
                if (_FornecedorFiltrosTela.DataInicioVigencia != null)
                    query = query.Where(f => f.DataInicioVigencia != null && f.DataInicioVigencia.Value >= _FornecedorFiltrosTela.DataInicioVigencia.Value).ToList();

                if (_FornecedorFiltrosTela.DataFimVigencia != null)
                    query = query.Where(f => f.DataFimVigencia != null && f.DataFimVigencia.Value <= _FornecedorFiltrosTela.DataFimVigencia.Value).ToList();
            }

            // The empty view is shown by default and hidden only when at least one entry matches.
            ovEmpty.Visibility = ViewStates.Visible;
            // A new adapter is built on every refresh, so the list always reflects the current
            // filters and cached entries.
            ovLV_Fornecedores.Adapter = new FornecedoresParceiroAdapter(this, query);
            if (query.Count() > 0)
            {
                ovEmpty.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// Any return from a child activity refreshes the list, whatever the request or result
        /// code, so changes made in FornecedorActivity show up here.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            PreencheTela();
        }

        #region Filtro
        /// <summary>
        /// Filter values chosen in the dialog; a null property means that criterion is not applied.
        /// </summary>
        public class FornecedorFiltrosTela
        {
            public TipoFornecedor TipoFornecedor { get; set; }
            public Fornecedor Fornecedor { get; set; }
            public ClasseDeProduto ClasseDeProduto { get; set; }
            public Safra Safra { get; set; }
            public DateTime? DataInicioVigencia { get; set; }
            public DateTime? DataFimVigencia { get; set; }
        }

        /// <summary>
        /// Null until the dialog first returns, and PreencheTela then applies no filter at all.
        /// </summary>
        FornecedorFiltrosTela _FornecedorFiltrosTela = null;
        /// <summary>
        /// Runs from the filter menu item, so iMenu is already set by then. The code after the
        /// await runs only once the dialog has been closed with one of its buttons.
        /// </summary>
        async void AbrirFiltros()
        {
            // Waits until the dialog completes with Filtrar, Limpar or Cancelar, then the returned
            // object becomes the active filter set for every later PreencheTela call.
            _FornecedorFiltrosTela = await AbrirFiltros(_FornecedorFiltrosTela);
            var item = iMenu.FindItem(Resource.Id.menu_lista_filtrar);
            var imageDrawable = item.Icon;
            // Mutate gives this menu item its own drawable state, so the tint does not spread to
            // other users of the same icon resource.
            imageDrawable.Mutate();
            // Yellow marks that at least one criterion is active; after Limpar or a filter set
            // left empty, the icon returns to white.
            imageDrawable.SetColorFilter(_FornecedorFiltrosTela?.TipoFornecedor != null
                                        || _FornecedorFiltrosTela?.Fornecedor != null
                                        || _FornecedorFiltrosTela?.ClasseDeProduto != null
                                        || _FornecedorFiltrosTela?.Safra != null
                                        || _FornecedorFiltrosTela?.DataInicioVigencia != null
                                        || _FornecedorFiltrosTela?.DataFimVigencia != null
                                        ? Color.Yellow : Color.White, PorterDuff.Mode.SrcIn);

            PreencheTela();
        }
        Task<FornecedorFiltrosTela> AbrirFiltros(FornecedorFiltrosTela FornecedorFiltrosTela)
        {
            // The dialog edits a copy of the filter set (an empty one for null). Every picker
            // selection and clear action writes straight into the copy, which Filtrar returns;
            // Cancelar returns the set it was given, unchanged.
            var filtrosAnteriores = FornecedorFiltrosTela;
            // The parameter is reassigned to the working copy, so every handler below writes into
            // the copy while filtrosAnteriores keeps the caller's set, possibly null.
            FornecedorFiltrosTela = (FornecedorFiltrosTela)CRM.DAO.DeepCopyByExpressionTrees.CloneEntity(filtrosAnteriores) ?? new FornecedorFiltrosTela();
            // The returned task stays pending while the dialog is open and completes only when a
            // button handler calls SetResult.
            TaskCompletionSource<FornecedorFiltrosTela> tcs = new TaskCompletionSource<FornecedorFiltrosTela>();
            View view = null;
            try
            {
                using (LayoutInflater Factory = this.LayoutInflater)
                using (view = Factory.Inflate(Resource.Layout.cadastro_fornecedor_filtros, null))
                {
                    TableLayout TableLayoutFiltro = view.FindViewById<TableLayout>(Resource.Id.TableLayoutFiltro);

                    var ovTXT_TipoFornecedor = view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoFornecedor);
                    var ovTXT_Fornecedor = view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Fornecedor);
                    var ovTXT_ClasseDeProduto = view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ClasseDeProduto);
                    var ovTXT_Safra = view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Safra);
                    var ovTXT_DataInicioVigencia = view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataInicioVigencia);
                    var ovTXT_DataFimVigencia = view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataFimVigencia);

                    FormElements = el.ItensMenu(TableLayoutFiltro, false, false, false);
                    fv.PrepareValidation(FormElements, false);

                    // The whole row, two levels above the field, is hidden, so no label is left
                    // behind; the supplier and product class rows are always shown.
                    if (FORNECEDOR_EXIBIRTIPOFORNECEDOR == "0")
                        ovTXT_TipoFornecedor.Parent.Parent.Visibility = ViewStates.Gone;

                    if (FORNECEDOR_EXIBIRSAFRA == "0")
                        ovTXT_Safra.Parent.Parent.Visibility = ViewStates.Gone;

                    // The handler checks the setting again, so a click on the field does nothing
                    // when the row is configured off.
                    ovTXT_TipoFornecedor.Click += async (sender, e) =>
                    {
                        if (FORNECEDOR_EXIBIRTIPOFORNECEDOR == "0")
                            return;
                        // The list of active types is loaded on each click, not when the dialog
                        // opens.
                        var lista = await DroidUtils.EditText(() => TipoFornecedorBO.GetListAtivos(), sender);
                        // The picker receives a selection callback that stores the item in the
                        // copy and shows its description, a search callback and a clear callback.
                        abreSeletorPopupLimitado(GetString(Resource.String.label_cadastro_tipo_fornecedor), lista, (View)sender, (s1, e1) =>
                        {
                            FornecedorFiltrosTela.TipoFornecedor = e1.Parent.GetItemAtPosition(e1.Position).Cast<TipoFornecedor>();
                            (sender as EditText).Text = FornecedorFiltrosTela.TipoFornecedor.Descricao;
                        }, (descricao) =>
                        {
                            // The search matches case-insensitively on the description, or as a
                            // substring of the code: typing "12" matches code 312. Results are
                            // ordered by description.
                            return lista?.Where(f => f.Descricao.ToUpperInvariant().Contains(descricao.ToUpperInvariant())
                                                     || f.Codigo.ToString().Contains(descricao.ToUpperInvariant()))
                                                  .OrderBy(f => f.Descricao)
                                                  .ToList();
                        }, eventoLimpar: delegate (object ev, DialogClickEventArgs ar)
                        {
                            FornecedorFiltrosTela.TipoFornecedor = null;
                            ovTXT_TipoFornecedor.Text = "";
                        });
                    };
                    // Prefills the field from the copy, so reopening the dialog shows the filters
                    // currently in force.
                    ovTXT_TipoFornecedor.Text = FornecedorFiltrosTela.TipoFornecedor?.Descricao;

                    ovTXT_ClasseDeProduto.Click += async (sender, e) =>
                    {
                        var lista = await DroidUtils.EditText(() => ClasseDeProdutoBO.GetList(null, null, null, false, true), sender);

                        // When the setting is "1", only classes flagged for partner suppliers are
                        // offered, unless none are flagged: with 3 of 10 flagged the picker shows
                        // 3, and with none flagged it shows all 10.
                        if (FORNECEDOR_EXIBIRCLASSEDEPRODUTO == "1")
                        {
                            var listaAux = lista.Where(i => i.ListarEmFornecedorDoParceiro == true).ToList();
                            if (listaAux.Count() > 0)
                            {
                                lista = listaAux;
                            }
                        }

                        abreSeletorPopupLimitado(GetString(Resource.String.label_classe_de_produto), lista, (View)sender, (s1, e1) =>
                        {
                            FornecedorFiltrosTela.ClasseDeProduto = e1.Parent.GetItemAtPosition(e1.Position).Cast<ClasseDeProduto>();
                            (sender as EditText).Text = FornecedorFiltrosTela.ClasseDeProduto.Descricao;
                        }, (descricao) =>
                        {
                            return lista?.Where(f => f.Descricao.ToUpperInvariant().Contains(descricao.ToUpperInvariant())
                                                     || ((object)f.Codigo).ToString().Contains(descricao.ToUpperInvariant()))
                                                  .OrderBy(f => f.Descricao)
                                                  .ToList();
                        }, eventoLimpar: delegate (object ev, DialogClickEventArgs ar)
                        {
                            FornecedorFiltrosTela.ClasseDeProduto = null;
                            ovTXT_ClasseDeProduto.Text = "";
                        });
                    };
                    ovTXT_ClasseDeProduto.Text = FornecedorFiltrosTela.ClasseDeProduto?.Descricao;

                    ovTXT_Safra.Click += async (sender, e) =>
                    {
                        if (FORNECEDOR_EXIBIRSAFRA == "0")
                            return;
                        var lista = await DroidUtils.EditText(() => SafraBO.GetListTodasSafrasAtivas(), sender);
                        abreSeletorPopupLimitado(GetString(Resource.String.label_safra), lista, (View)sender, (s1, e1) =>
                        {
                            FornecedorFiltrosTela.Safra = e1.Parent.GetItemAtPosition(e1.Position).Cast<Safra>();
                            (sender as EditText).Text = FornecedorFiltrosTela.Safra.Descricao;
                        }, (descricao) =>
                        {
                            return lista?.Where(f => f.Descricao.ToUpperInvariant().Contains(descricao.ToUpperInvariant())
                                                     || f.Codigo.ToString().Contains(descricao.ToUpperInvariant()))
                                                  .OrderBy(f => f.Descricao)
                                                  .ToList();
                        }, eventoLimpar: delegate (object ev, DialogClickEventArgs ar)
                        {
                            FornecedorFiltrosTela.Safra = null;
                            ovTXT_Safra.Text = "";
                        });
                    };
                    ovTXT_Safra.Text = FornecedorFiltrosTela.Safra?.Descricao;

                    ovTXT_Fornecedor.Click += async (sender, e) =>
                    {
                        // The supplier list depends on the type chosen in the copy at click time;
                        // picking a type afterwards does not clear a supplier already selected.
                        var lista = await DroidUtils.EditText(() => FornecedorFiltrosTela.TipoFornecedor != null ? FornecedorBO.GetListPorTipoFornecedor(FornecedorFiltrosTela.TipoFornecedor.IDTipoFornecedor) : FornecedorBO.GetList(""), sender);
                        abreSeletorPopupLimitado(GetString(Resource.String.label_cadastro_fornecedor), lista, (View)sender, (s1, e1) =>
                        {
                            FornecedorFiltrosTela.Fornecedor = e1.Parent.GetItemAtPosition(e1.Position).Cast<Fornecedor>();
                            (sender as EditText).Text = FornecedorFiltrosTela.Fornecedor.Descricao;
                        }, (descricao) =>
                        {
                            return lista?.Where(f => f.Descricao.ToUpperInvariant().Contains(descricao.ToUpperInvariant())
                                                     || ((object)f.Codigo).ToString().Contains(descricao.ToUpperInvariant()))
                                                  .OrderBy(f => f.Descricao)
                                                  .ToList();
                        }, eventoLimpar: delegate (object ev, DialogClickEventArgs ar)
                        {
                            FornecedorFiltrosTela.Fornecedor = null;
                            ovTXT_Fornecedor.Text = "";
                        });
                    };
                    ovTXT_Fornecedor.Text = FornecedorFiltrosTela.Fornecedor?.Descricao;

                    // Dates are shown in the current culture's short format and parsed back with
                    // Convert.ToDateTime when Filtrar is pressed, so the values round-trip under
                    // the same culture.
                    ovTXT_DataInicioVigencia.Text = FornecedorFiltrosTela.DataInicioVigencia?.ToShortDateString();
                    ovTXT_DataFimVigencia.Text = FornecedorFiltrosTela.DataFimVigencia?.ToShortDateString();

                    AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    alert.SetView(view);
                    alert.SetTitle(Resource.String.title_filtros);
                    // Since back press and outside touches cannot dismiss the dialog, the task is
                    // always completed by one of its buttons rather than left pending.
                    alert.SetCancelable(false);

                    var dialog = alert.Create();
                    dialog.SetButton(GetString(Resource.String.btn_filtrar), (sender, args) =>
                    {
                        // The validity dates are read from the text fields only here; an empty
                        // field clears that criterion.
                        FornecedorFiltrosTela.DataInicioVigencia = !string.IsNullOrEmpty(ovTXT_DataInicioVigencia.Text) ? Convert.ToDateTime(ovTXT_DataInicioVigencia.Text) : default(DateTime?);
                        FornecedorFiltrosTela.DataFimVigencia = !string.IsNullOrEmpty(ovTXT_DataFimVigencia.Text) ? Convert.ToDateTime(ovTXT_DataFimVigencia.Text) : default(DateTime?);

                        tcs.SetResult(FornecedorFiltrosTela);

                        ((Dialog)sender).Dismiss();
                    });
                    // Cancelar hands back the caller's original set, possibly null, so none of the
                    // edits made in the copy take effect.
                    dialog.SetButton2(GetString(Resource.String.btn_cancelar), (sender, args) =>
                    {
                        tcs.SetResult(filtrosAnteriores);

                        ((Dialog)sender).Dismiss();
                    });

                    // Limpar is offered only when the copy already held a criterion when the
                    // dialog opened; an empty filter set gets just Filtrar and Cancelar.
                    if (FornecedorFiltrosTela?.TipoFornecedor != null
                       || FornecedorFiltrosTela?.Fornecedor != null
                       || FornecedorFiltrosTela?.ClasseDeProduto != null
                       || FornecedorFiltrosTela?.Safra != null
                       || FornecedorFiltrosTela?.DataInicioVigencia != null
                       || FornecedorFiltrosTela?.DataFimVigencia != null)
                    {
                        dialog.SetButton3(GetString(Resource.String.btn_limpar), (sender, args) =>
                        {
                            // A fresh set with every property null disables all checks in
                            // PreencheTela and resets the icon tint.
                            FornecedorFiltrosTela = new FornecedorFiltrosTela();
                            tcs.SetResult(FornecedorFiltrosTela);

                            ((Dialog)sender).Dismiss();
                        });
                    }
                    dialog.Show();
                }

                // Returned immediately after the dialog is shown; the caller's await resumes when
                // a button sets the result.
                return tcs.Task;
            }
            catch
            {
                return null;
            }
        }
        #endregion
    }
}
