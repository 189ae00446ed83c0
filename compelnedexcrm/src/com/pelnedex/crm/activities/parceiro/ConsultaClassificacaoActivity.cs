/*
 * Lists the current partner's classifications and lets the user filter them, open one, or add a
 * new one. OnCreate seeds the shared filter container with the partner ID and today's date as the
 * start of validity. preencheListClassificacao then queries the business layer with that container
 * and either binds the sorted rows or shows the empty view. The filter menu opens a dialog whose
 * TaskCompletionSource result replaces the container; after that the filter icon is recoloured and
 * the list is reloaded. Returning from another activity also reloads the list, and leaving with
 * Back is held while the configuration demands a principal classification that no row has.
 */
#region Using

using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using Android.Content;
using CRM.Entidades.container;
using MultiClassificacaoParceiro = CRM.Entidades.container.MultiClassificacaoParceiro;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.com.pelnedex.crm.adapters.parceiro;
using Android.Views;

#endregion
namespace com.pelnedex.crm.com.pelnedex.crm.activities.parceiro
{
    /// <summary>
    /// Because orientation, keyboard and screen-size changes are listed here, Android does not
    /// recreate the activity on rotation, so the filter container and the loaded list survive it.
    /// </summary>
    [Activity(Label = "ConsultaClassificacaoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaClassificacaoActivity : CRMActivity
    {
        #region Globals
        public SearchView searchView = null;
        public IMenu iMenu;
        List<ParceiroClassificacao> listParceiroClassificacaos;
        /// <summary>
        /// Each access runs FindViewById again, so this property and ovEmpty only work after
        /// SetContentView in OnCreate.
        /// </summary>
        private ListView ovLV_Classificacao => FindViewById<ListView>(Resource.Id.ovLV_Classificacao);

        private LinearLayout ovEmpty => FindViewById<LinearLayout>(Resource.Id.ovEmpty);

        /// <summary>
        /// The single filter state for this screen. preencheListClassificacao reads it,
        /// AtualizarIconeFiltro inspects it, and AbrirFiltros replaces it with the dialog's result.
        /// An ID of -1 means "no filter" and a null date means an open bound.
        /// </summary>
        internal ContainerFiltroParceiroClassificacao ContainerFiltroParceiroClassificacao = new ContainerFiltroParceiroClassificacao();
        /// <summary>
        /// Assigned in AbrirFiltros to the very container the dialog edits, and handed back as the
        /// result on Cancel.
        /// </summary>
        internal ContainerFiltroParceiroClassificacao ContainerFiltroParceiroClassificacaoOLD = new ContainerFiltroParceiroClassificacao();




        #endregion
        #region Construtor
        /// <summary>
        /// Passes the localized classification label to the base activity constructor.
        /// </summary>
        public ConsultaClassificacaoActivity() : base(Drarator.Commom.TZ.TXT_CLASSIFICACAO())
        {

        }
        #endregion
        #region Activity Lifecycle
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When FechandoActivity reports true, OnCreate returns before the layout is set, so
            // nothing below may run; the view properties would find no views.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.ClassificacaoSeletorLayout);


            // Restricts the query to the partner currently held by RegraParceiro.
            this.ContainerFiltroParceiroClassificacao.IDParceiro = RegraParceiro.parceiro.idParceiro;
            // Opens the screen already filtered to rows valid from today. This is also why the
            // filter icon starts yellow.
            this.ContainerFiltroParceiroClassificacao.DataInicioVigencia = DateTime.Now.Date;


            ovLV_Classificacao.ItemClick += OvLV_Classificacao_ItemClick;
            // Not awaited, so OnCreate returns while the query runs and the list is bound when the
            // task resumes.
            preencheListClassificacao();

        }

        private void OvLV_Classificacao_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Recovers the entity bound to the tapped row from the adapter.
            ParceiroClassificacao item = e.Parent.GetItemAtPosition(e.Position).Cast<ParceiroClassificacao>();
            Intent intent = new Intent(this, typeof(ClassificacaoActivity));
            // The ID travels as a string extra, so the receiving activity has to parse it. The Add
            // menu opens the same activity without this extra.
            intent.PutExtra("IDParceiroClassificacao", item.IDParceiroClassificacao.ToString());

            DroidUtils.AbreActivity(intent);


        }

        /// <summary>
        /// Fetches the filtered classifications, sorts them and binds them, toggling the empty view
        /// against the list. The callers in OnCreate and OnActivityResult do not await it; only the
        /// filter path does.
        /// </summary>
        public async Task preencheListClassificacao()
        {

            // preenche a Lista Classificacao
            ParceiroClassificacaoParceiro colecaoParceiroClassificacaoParceiro = await new ParceiroClassificacaoParceiroBO().GetParceiroClassificacaoAndroidAsync(this.ContainerFiltroParceiroClassificacao, true);

            //Verfica se foi preenchido a Lista Classificacao
            if (colecaoParceiroClassificacaoParceiro!=null && colecaoParceiroClassificacaoParceiro.ListParceiroClassificacao.Count()>0)
            {

                // Sort order is item description, then classification description, then start
                // date, then end date. For example, two rows under item "A" with classifications
                // "Y" and "X" show as X before Y, and rows sharing both descriptions fall back to
                // the earlier validity start.
                colecaoParceiroClassificacaoParceiro.ListParceiroClassificacao = colecaoParceiroClassificacaoParceiro.ListParceiroClassificacao.OrderBy(x => x.ItemClassificacaoParceiroEntidade.Descricao).ThenBy(x => x.ClassificacaoParceiroEntidade.Descricao).ThenBy(x => x.DataInicioVigencia).ThenBy(x => x.DataFimVigencia).ToList();

                this.ovEmpty.Visibility = ViewStates.Gone;

                // The adapter is replaced when rows exist; with an empty result the adapter is
                // cleared and the empty view is shown.
                ovLV_Classificacao.Adapter = new ParceiroClassificacaoAdapter(this, colecaoParceiroClassificacaoParceiro.ListParceiroClassificacao);

            }
            else
            {
                // Clearing the adapter stops rows from a previous filter from staying visible
                // behind the empty view.
                ovLV_Classificacao.Adapter = null;
                this.ovEmpty.Visibility = ViewStates.Visible;
            }
        }
        #endregion

        #region Menu
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Must be stored before AtualizarIconeFiltro runs, because that method reads the
            // filter item through this field.
            this.iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.FiltroAdicionarMenu, menu);
            // Colours the icon for the filter state that OnCreate already set.
            AtualizarIconeFiltro();
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {

            switch (item.ItemId)
            {
                case Resource.Id.action_Filtro:
                    AbrirFiltros();
                    break;
                case Resource.Id.action_Adicionar:
                    // No extra is added, which the target activity receives as a new record rather
                    // than an existing one.
                    Intent intent = new Intent(this, typeof(ClassificacaoActivity));

                    DroidUtils.AbreActivity(intent);
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Reloads on any return, whatever requestCode or resultCode arrive, so edits and
            // additions made in ClassificacaoActivity appear in the list.
            preencheListClassificacao();

        }
        #endregion

        #region Metodos e Funções

        /// <summary>
        /// Tints the filter icon yellow when any filter is active, and white otherwise. It requires
        /// iMenu, so it only works after OnCreateOptionsMenu.
        /// </summary>
        void AtualizarIconeFiltro()
        {
            var filtro_icon = iMenu.FindItem(Resource.Id.action_Filtro).Icon;
            // Mutate gives this menu item its own drawable state, so the colour filter does not
            // spread to other users of the same icon resource.
            filtro_icon.Mutate();
            bool temFiltro = false;
            // Each check uses the container's "unset" marker: -1 for the two IDs and null for the
            // two dates. With today's start date from OnCreate, temFiltro is true even before the
            // user filters anything.
            if (this.ContainerFiltroParceiroClassificacao.IDClassificacaoParceiro != -1)
                temFiltro = true;
            if (this.ContainerFiltroParceiroClassificacao.IDItemClassificacaoParceiro != -1)
                temFiltro = true;
            if (this.ContainerFiltroParceiroClassificacao.DataInicioVigencia != null)
                temFiltro = true;
            if (this.ContainerFiltroParceiroClassificacao.DataFimVigencia != null)
                temFiltro = true;
            if (temFiltro)
                filtro_icon.SetColorFilter(Android.Graphics.Color.Yellow, Android.Graphics.PorterDuff.Mode.SrcIn);
            else
                filtro_icon.SetColorFilter(Android.Graphics.Color.White, Android.Graphics.PorterDuff.Mode.SrcIn);

        }

        async void AbrirFiltros()
        {
            // Waits until a dialog button completes the task. Only then is the icon recoloured and
            // the list reloaded with the returned container.
            ContainerFiltroParceiroClassificacao = await AbrirFiltros(ContainerFiltroParceiroClassificacao);
            AtualizarIconeFiltro();
            await preencheListClassificacao();
        }

        #region PopUpFiltros

        /// <summary>
        /// Shows the filter dialog and returns a task that completes with the container to use. The
        /// pickers edit the passed container in place, and the task completes only from the Apply
        /// or Cancel button.
        /// </summary>
        public Task<ContainerFiltroParceiroClassificacao> AbrirFiltros(ContainerFiltroParceiroClassificacao ContainerFiltroParceiroClassificacao)
        {

            // Bridges the button callbacks to an awaitable result; each button calls SetResult
            // once.
            var tcs = new TaskCompletionSource<ContainerFiltroParceiroClassificacao>();
            View popupView = null;
            // A null argument is replaced by a fresh container, so the pickers and text fields
            // always have an instance to read and write.
            ContainerFiltroParceiroClassificacao = ContainerFiltroParceiroClassificacao ?? new ContainerFiltroParceiroClassificacao();
            
            // The old-filter field holds the same instance that the pickers mutate, so the values
            // the pickers change are saved here and restored on Cancel.
            this.ContainerFiltroParceiroClassificacaoOLD = ContainerFiltroParceiroClassificacao;
            // These four locals capture the item and classification before any picker changes
            // them; the Cancel button writes them back.
            var idItemAnterior = ContainerFiltroParceiroClassificacao.IDItemClassificacaoParceiro;
            var itemAnterior = ContainerFiltroParceiroClassificacao.ItemClassificacaoParceiroEntidade;
            var idClassificacaoAnterior = ContainerFiltroParceiroClassificacao.IDClassificacaoParceiro;
            var classificacaoAnterior = ContainerFiltroParceiroClassificacao.ClassificacaoParceiroEntidade;

            try
            {
                using (var inflater = LayoutInflater)
                {
                    using (popupView = inflater.Inflate(Resource.Layout.ClassificacaoSeletorFiltro, null))
                    {

                        
                        var pop_txtItensClassificacao = popupView.FindViewById<TextView>(Resource.Id.txtItensClassificacao);
                        var ovTXT_ItemClassificacaoFiltro = popupView.FindViewById<TextView>(Resource.Id.ovTXT_ItemClassificacaoFiltro);
                        var pop_txtClassificacao = popupView.FindViewById<TextView>(Resource.Id.pop_txtClassificacao);
                        var ovTXT_ClassificacaoFiltro = popupView.FindViewById<TextView>(Resource.Id.ovTXT_ClassificacaoFiltro);
                        var pop_txtDataInicioVigencia = popupView.FindViewById<TextView>(Resource.Id.pop_txtDataInicioVigencia);
                        var ovTXT_DataInicioVigenciaFiltro = popupView.FindViewById<TextView>(Resource.Id.ovTXT_DataInicioVigenciaFiltro);
                        var pop_txtDataFimVigencia = popupView.FindViewById<TextView>(Resource.Id.pop_txtDataFimVigencia);
                        var ovTXT_DataFimVigenciaFiltro = popupView.FindViewById<TextView>(Resource.Id.ovTXT_DataFimVigenciaFiltro);
                        

                        pop_txtItensClassificacao.Text = Drarator.Commom.TZ.TXT_ITEM_DE_CLASSIFICACAO();
                        pop_txtClassificacao.Text = Drarator.Commom.TZ.TXT_CLASSIFICACAO();
                        pop_txtDataInicioVigencia.Text = Drarator.Commom.TZ.TXT_DATAINICIOVIGENCIA();
                        pop_txtDataFimVigencia.Text = Drarator.Commom.TZ.TXT_DATAFIMVIGENCIA();

                        



                        // Loads the active classification items and opens a selector anchored to
                        // the tapped text view.
                        ovTXT_ItemClassificacaoFiltro.Click += async (sender, e) =>
                        {
                            try
                            {

                                var recebe = new ItemClassificacaoParceiroBO().GetItemClassificacaoParceiroAtivas(new List<MultiClassificacaoParceiro.ConteinerItemEVigenciaClassificao>());
                                this.abreSeletorPopup<DBNull>(Drarator.Commom.TZ.TXT_ITEM_DE_CLASSIFICACAO(), recebe.ToList<ItemClassificacaoParceiro>(), sender as View, new EventHandler<AdapterView.ItemClickEventArgs>((s1, e1) =>
                                {

                                    var item = e1.Parent.GetItemAtPosition(e1.Position).Cast<ItemClassificacaoParceiro>();
                                    ovTXT_ItemClassificacaoFiltro.Text = item.Descricao; 

                                    // Choosing an item clears the classification below. The
                                    // classification list depends on the item ID, so a
                                    // classification from a previous item would no longer match.
                                    ContainerFiltroParceiroClassificacao.IDItemClassificacaoParceiro = item.IDItemClassificacaoParceiro;
                                    ContainerFiltroParceiroClassificacao.ItemClassificacaoParceiroEntidade = item;

                                    ContainerFiltroParceiroClassificacao.IDClassificacaoParceiro = -1;
                                    ContainerFiltroParceiroClassificacao.ClassificacaoParceiroEntidade = null;

                                    ovTXT_ClassificacaoFiltro.Text = "";

                                    return;

                                }), new Func<DBNull>(() =>
                                {
                                    return DBNull.Value;
                                }), null, new EventHandler<DialogClickEventArgs>((s1, e1) =>
                                {

                                    // This dialog handler clears both the item and the
                                    // classification back to their unset values (-1 and null).
                                    ContainerFiltroParceiroClassificacao.ItemClassificacaoParceiroEntidade = null;
                                    ContainerFiltroParceiroClassificacao.ClassificacaoParceiroEntidade = null;

                                    ContainerFiltroParceiroClassificacao.IDItemClassificacaoParceiro = -1;
                                    ContainerFiltroParceiroClassificacao.IDClassificacaoParceiro = -1;

                                    ovTXT_ClassificacaoFiltro.Text = "";

                                    return;
                                }), null, true);

                            }
                            catch (Exception ex)
                            {
                                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                                DCUtils.EnviaInsights(ex);
                            }
                        };


                        ovTXT_ClassificacaoFiltro.Click += async (sender, e) =>
                        {
                            try
                            {

                                // The classification list is loaded per item, so without an item
                                // there is nothing to offer and the user is prompted instead.
                                if (ContainerFiltroParceiroClassificacao.IDItemClassificacaoParceiro == -1)
                                {
                                    DCUtils.MostraMensagem(string.Empty, Drarator.Commom.TZ.MSG_PREENCHA_O_ITEM_DE_CLASSIFICACAO());
                                    return;
                                }


                                // Only classifications belonging to the selected item are offered.
                                var recebe = new ClassificacaoParceiroBO().CarregarListClassificacaoParceiro(ContainerFiltroParceiroClassificacao.IDItemClassificacaoParceiro);


                                this.abreSeletorPopup<DBNull>(Drarator.Commom.TZ.TXT_ITEM_DE_CLASSIFICACAO(), recebe.ToList<ClassificacaoParceiro>(), sender as View, new EventHandler<AdapterView.ItemClickEventArgs>((s1, e1) =>
                                {

                                    var item = e1.Parent.GetItemAtPosition(e1.Position).Cast<ClassificacaoParceiro>();
                                    ovTXT_ClassificacaoFiltro.Text = item.Descricao;

                                    ContainerFiltroParceiroClassificacao.IDClassificacaoParceiro = item.IDClassificacaoParceiro;
                                    ContainerFiltroParceiroClassificacao.ClassificacaoParceiroEntidade = item;

                                    return;

                                }), new Func<DBNull>(() =>
                                {
                                    return DBNull.Value;
                                }), null, new EventHandler<DialogClickEventArgs>((s1, e1) =>
                                {
                                    // This dialog handler clears only the classification, and the
                                    // selected item stays as it is.
                                    ContainerFiltroParceiroClassificacao.ClassificacaoParceiroEntidade = null;


                                    ContainerFiltroParceiroClassificacao.IDClassificacaoParceiro = -1;


                                    return;
                                }), null, true);

                            }
                            catch (Exception ex)
                            {
                                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
                                DCUtils.EnviaInsights(ex);
                            }
                        };

                        // Prefills the fields from the container. The null-conditional operators
                        // leave a field empty when its entity or date is unset.
                        ovTXT_ItemClassificacaoFiltro.Text = ContainerFiltroParceiroClassificacao.ItemClassificacaoParceiroEntidade?.Descricao;
                        ovTXT_ClassificacaoFiltro.Text = ContainerFiltroParceiroClassificacao.ClassificacaoParceiroEntidade?.Descricao;
                        ovTXT_DataInicioVigenciaFiltro.Text = ContainerFiltroParceiroClassificacao.DataInicioVigencia?.ToShortDateString();
                        ovTXT_DataFimVigenciaFiltro.Text = ContainerFiltroParceiroClassificacao.DataFimVigencia?.ToShortDateString();
                     

                        var builder = new AlertDialog.Builder(this);
                        builder.SetView(popupView);
                        builder.SetTitle(Resource.String.Filtro);
                        // With cancelable off, Back and touches outside the dialog do not close
                        // it, so a button is the only path that completes the task.
                        builder.SetCancelable(false);

                        var alertDialog = builder.Create();
                        alertDialog.SetButton(GetString(Resource.String.Aplicar_Filtro), ((s, args) =>
                        {
                            // Dates are re-read from the text fields only on Apply; the pickers
                            // above never touch them.
                            ContainerFiltroParceiroClassificacao.DataInicioVigencia = ovTXT_DataInicioVigenciaFiltro.Text.Trim().ParseDateTime();
                            ContainerFiltroParceiroClassificacao.DataFimVigencia = ovTXT_DataFimVigenciaFiltro.Text.Trim().ParseDateTime();

                            // Hands the edited container to the awaiting AbrirFiltros. The
                            // container is the same instance that was passed in.
                            tcs.SetResult(ContainerFiltroParceiroClassificacao);

                            ((AlertDialog)s).Dismiss();
                        }));
                        alertDialog.SetButton2(GetString(Resource.String.Cancelar), ((sender, args) =>
                        {
                            // Restores the item and classification saved before the dialog opened,
                            // so picks made before Cancel are discarded, and the typed dates are not
                            // re-read.
                            ContainerFiltroParceiroClassificacao.IDItemClassificacaoParceiro = idItemAnterior;
                            ContainerFiltroParceiroClassificacao.ItemClassificacaoParceiroEntidade = itemAnterior;
                            ContainerFiltroParceiroClassificacao.IDClassificacaoParceiro = idClassificacaoAnterior;
                            ContainerFiltroParceiroClassificacao.ClassificacaoParceiroEntidade = classificacaoAnterior;
                            // Returns the restored container, which is the same instance held in
                            // the old-filter field.
                            tcs.SetResult(this.ContainerFiltroParceiroClassificacaoOLD);

                            ((AlertDialog)sender).Dismiss();
                        }));
                        alertDialog.Show();

                    }
                }

                // Returned straight after Show, while the dialog is still open; the caller's await
                // resumes when a button sets the result.
                return tcs.Task;
            }
            catch
            {
                // If building the dialog throws, a null task is returned in place of a pending
                // one.
                return null;
            }
        }


        #endregion







        /// <summary>
        /// Before closing, reloads this partner's classifications and the classification
        /// configuration from the business layer.
        /// </summary>
        public override void OnBackPressed()
        {
            var colecaoParceiroClassificacaoParceiro = new ParceiroClassificacaoParceiroBO().GetPorParceiro(RegraParceiro.parceiro.idParceiro, true);


            var ConfiguradorClassificacaoDeParceiro = new ConfiguradorClassificacaoDeParceiroBO().GetConfiguracaoPorContexto();

            // True when at least one of the partner's rows is flagged as the principal
            // classification.
            var temPrincipal = colecaoParceiroClassificacaoParceiro.ListParceiroClassificacao.Any(x => x.Principal == true);

            // Back is blocked only when a configuration exists, its principal-selector setting has
            // key 2, and no principal row exists. In that case the user sees a message and stays
            // on the screen; in every other case the base class handles Back.
            if (ConfiguradorClassificacaoDeParceiro != null && ConfiguradorClassificacaoDeParceiro.ExigirConfiguracaoPrincipalSeletor.ChaveInt == 2 && temPrincipal == false)
            {
                DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_INFORMEITEMCLASSIFICACAOPRINCIPAL(), DCMessagePosition.Top);

            }
            else
            {
                base.OnBackPressed();
            }

            // Runs in both branches, so a Canceled result is set even when Back was blocked and
            // the activity stays open.
            SetResult(Result.Canceled);
        }


        #endregion
    }
}
