/*
 * Edits one billing-location record of an activity frequency, which is kept in a static controller
 * so it outlives this activity. OnCreate either starts a fresh record or loads a stored one by the
 * intent's ID, then wires the location picker, the add-product button and the product list, and
 * prepares form validation. The picker stores the chosen location in localSelecionado.
 * AssociaValoresCampos copies it, and the parent IDs from the other static controllers, into the
 * record. Salvar checks fields, products and duplicate locations, then persists; when the parent
 * frequency is new, it saves the frequency and partner rows first so their IDs exist.
 */
using Android.App;
using Android.OS;
using com.pelnedex.crm.activities;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using CRM.Entidades.entidades;
using System.Globalization;
using CRM.Regras.regras;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.adapters.endless;
using CRM.Entidades.container;
using Android.Content;
using System;
using com.pelnedex.crm.domain.consulta;
using Android.Content.PM;
using com.pelnedex.crm.com.pelnedex.crm.adapters.frequenciadeatividades;
using com.pelnedex.crm.com.pelnedex.crm.activities.frequenciadeatividadesproduto;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.frequenciaatividadeslocalfaturamento
{


    [Activity(Label = "FrequenciaDeAtividadesLocalFaturamentoActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class FrequenciaDeAtividadesLocalFaturamentoActivity : CRMActivity
    {
        //////////////
        //1. CONSTRUTORES
        //////////////
        public FrequenciaDeAtividadesLocalFaturamentoActivity() : base(Resource.String.LocalDeFaturamento, string.Empty, false, false)
        {
        }
        //////////////
        //1.FIM
        //////////////

        //////////////
        //2. OVERRIDES
        //////////////
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // When FechandoActivity reports true, setup stops here, so no layout, handlers or
            // validation are wired.
            if (FechandoActivity())
            {
                return;
            }

            SetContentView(Resource.Layout.frequenciadeatividadeslocaldefaturamento_layout);

            // A missing extra yields -1, which marks a new record. Any other value loads the
            // stored record and fills and locks the location field.
            IDFrequenciaDeAtividadesLocalFaturamentoProduto = Intent.GetLongExtra("IDFrequenciaDeAtividadesLocalFaturamentoProduto", -1);
            if (IDFrequenciaDeAtividadesLocalFaturamentoProduto == -1)
            {
                FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto = new CRM.Entidades.entidades.FrequenciaDeAtividadesLocalFaturamentoProduto();
            }
            else
            {

                FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto = new CRM.Regras.regras.FrequenciaDeAtividadesLocalFaturamentoProdutoBO().Get(IDFrequenciaDeAtividadesLocalFaturamentoProduto);

                PreencherFrequenciaDeAtividadesLocalFaturamentoProduto(FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto);
            }

            Acao_AdicionarProduto.Click += Acao_AdicionarProdutos_Click;
            ovTXT_LocalDeFaturamento.Click += OvTXT_LocalDeFaturamento_Click;

            ovLV_ListagemProduto.ItemClick += ovLV_Listagem_ItemClick;
            // PreencheTela is async void and is not awaited, so the list may still be loading when
            // the form elements are collected below.
            PreencheTela();

            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);

            fv.PrepareValidation(FormElements, false, true);
        }

        //////////////
        //2.FIM
        //////////////

        private void PreencherFrequenciaDeAtividadesLocalFaturamentoProduto(CRM.Entidades.entidades.FrequenciaDeAtividadesLocalFaturamentoProduto frequenciaDeAtividadesLocalFaturamentoProduto)
        {
            // A null description is shown as an empty string.
            ovTXT_LocalDeFaturamento.Text = frequenciaDeAtividadesLocalFaturamentoProduto.LocalEntidade.Descricao == null ? "" : frequenciaDeAtividadesLocalFaturamentoProduto.LocalEntidade.Descricao;
            // Disabling the field keeps an already saved record's location from being changed on
            // this screen.
            ovTXT_LocalDeFaturamento.Enabled = false;

        }

        private async void OvTXT_LocalDeFaturamento_Click(object sender, System.EventArgs e)
        {
            // An IDParceiro of -1 means no partner is chosen on the parent frequency, so there are
            // no locations to offer. The message uses the configured partner nomenclature.
            if (FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDParceiro == -1)
            {
                DCUtils.MostraMensagem(string.Empty, string.Format(GetString(Resource.String.NecessarioSelecionarParceiro), nomenclaturaParceiro), DCMessagePosition.Bottom);
                return;
            }

            // DroidUtils.EditText receives the loader and the clicked field. The loader asks
            // LocalBO for the locations of the parent frequency's partner.
            List<Local> l = await DroidUtils.EditText(async () =>

           {

               return await new LocalBO().GetLocaisDoParceiroFrequeciaDeAtividadesAsync(FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDParceiro);


           }, (EditText)sender);
            listDeLocalDeFaturamento = l;

            // The selection handler turns the Java list item back into a Local, keeps it in
            // localSelecionado for AssociaValoresCampos, and shows its description in the field.
            abreSeletorPopup(Resource.String.selecionefaturamento, listDeLocalDeFaturamento, (View)sender,
                (object s1, AdapterView.ItemClickEventArgs e1) =>
                {
                    Java.Lang.Object item = e1.Parent.GetItemAtPosition(e1.Position);

                    localSelecionado = item.Cast<Local>();
                    ((EditText)sender).Text = localSelecionado.Descricao;
                }, () => DBNull.Value);
        }

        private void Acao_AdicionarProdutos_Click(object sender, System.EventArgs e)
        {
            // This copies the current IDs into the shared record before the product screen opens.
            // Its validation result is ignored here.
            AssociaValoresCampos();
            Intent intent = new Intent(this, typeof(FrequenciaDeAtividadesProdutoActivity));
            // Request code 0. OnActivityResult reloads the list whatever code comes back.
            StartActivityForResult(intent, 0);
        }

        public override async void OnBackPressed()
        {
            base.OnBackPressed();

        }

        /// <summary>
        /// Returns false only when the stored row exists and its frequency, partner-frequency and
        /// local IDs all equal the given record's. A null argument, a missing row, any differing ID
        /// or any exception returns true. For example, a stored IDLocal 5 against a given 6 returns
        /// true.
        /// </summary>
        public static async Task<bool> AlterouRegistro(FrequenciaDeAtividadesLocalFaturamentoProduto FrequenciaDeAtividadesLocalFaturamentoProduto)
        {
            try
            {
                if (FrequenciaDeAtividadesLocalFaturamentoProduto == null)
                    return true;

                FrequenciaDeAtividadesLocalFaturamentoProduto FrequenciaDeAtividadesLocalFaturamentoProdutoDB = new FrequenciaDeAtividadesLocalFaturamentoProdutoBO().Get(FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto);
                if (FrequenciaDeAtividadesLocalFaturamentoProdutoDB == null)
                    return true;


                if (!FrequenciaDeAtividadesLocalFaturamentoProdutoDB.IDFrequenciaDeAtividades.Equals(FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividades))
                    return true;

                if (!FrequenciaDeAtividadesLocalFaturamentoProdutoDB.IDFrequenciaDeAtividadesDoParceiro.Equals(FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesDoParceiro))
                    return true;
                if (!FrequenciaDeAtividadesLocalFaturamentoProdutoDB.IDLocal.Equals(FrequenciaDeAtividadesLocalFaturamentoProduto.IDLocal))
                    return true;

                return false;
            }
            catch (System.Exception e)
            {
                e.Message.ToString();
                return true;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            // The menu is kept so ControlesDaTela can enable and disable the save item later.
            iMenu = menu;
            MenuInflater.Inflate(Resource.Menu.menu_padrao, menu);
            // Only save and delete are offered on this screen; "new" is hidden.
            menu.FindItem(Resource.Id.action_novo).SetVisible(false);
            menu.FindItem(Resource.Id.action_salvar).SetVisible(true);
            menu.FindItem(Resource.Id.action_excluir).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Every early exit calls callback with false. With SalvarNoBanco false, a record that
        /// passes all checks calls back true without touching the database.
        /// </summary>
        private async void Salvar(bool SalvarNoBanco = true, Action<bool> callback = null)
        {
            if (!AssociaValoresCampos())
            {
                callback?.Invoke(false);
                return;
            }

            // For a stored record, the product list is re-read from the database. It replaces the
            // list set by AssociaValoresCampos, so the next check sees what is persisted.
            if (FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto != -1) //Editor
            {
                faturamentoProduto = new FrequenciaDeAtividadesLocalFaturamentoProdutoBO().Get(FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto);
                FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.listaFrequenciaDeAtividadesProduto = faturamentoProduto.listaFrequenciaDeAtividadesProduto;
            }

            // The save stops when the record's ID is -1, or when it has an ID but its stored
            // product list is empty. An example is record 7 with zero products.
            if (FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto == -1
                || (FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto != -1
                && faturamentoProduto.listaFrequenciaDeAtividadesProduto.Count == 0)) //Novo
            {


                DCUtils.MostraMensagem("Adicione pelo menos um Produto para Prosseguir!", DCMessagePosition.Bottom);
                callback?.Invoke(false);
                return;

            }
            // VerificarDuplicidadeDoLocal looks up a partner frequency by IDLocal alone. The
            // rejection below also needs a new record, the same local and the same activity as the
            // partner controller's current one.
            FrequenciaDeAtividadesDoParceiro frequenciaDeAtividadesDoParceiro= new FrequenciaDeAtividadesLocalFaturamentoProdutoBO().VerificarDuplicidadeDoLocal(FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDLocal);

            if (frequenciaDeAtividadesDoParceiro != null
                && FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto == -1) //Novo
            { 
                if(frequenciaDeAtividadesDoParceiro.IDLocal.Equals(FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDLocal))
                 {
                   if(frequenciaDeAtividadesDoParceiro.Atividade.Equals(FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro.Atividade))
                  {
                      DCUtils.MostraMensagem("Este Local já foi usado pelo Parceiro e pela Atividade selecionados.Selecione uma outra Atividade ou um outro Local para prosseguir!", DCMessagePosition.Bottom);
                      callback?.Invoke(false);
                      return;
                   }
                 }

            }



            if (!SalvarNoBanco)
            {
                callback?.Invoke(true);
                return;
            }


            // This shows progress and disables the save item. The finally block restores both,
            // whether the save succeeds or throws.
            ControlesDaTela(false);



            try
            {
                // An ID of -1 means the parent frequency was never saved. Saving it gives it an
                // ID, which then goes to the partner row. The partner row is saved, and both IDs
                // are copied into this record before it is saved.
                if (FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDFrequenciaDeAtividades == -1)
                {
                    new FrequenciaDeAtividadesBO().Salvar(FrequenciaDeAtiviadesController.FrequenciaDeAtividades);
                    if (FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDFrequenciaDeAtividades != -1)
                    {
                        FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro.IDFrequenciaDeAtividades = FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDFrequenciaDeAtividades;
                        new FrequenciaDeAtividadesDoParceiroBO().Salvar(FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro);

                        FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividades = FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDFrequenciaDeAtividades;
                        FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesDoParceiro = FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro.IDFrequenciaDeAtividadesDoParceiro;


                        new FrequenciaDeAtividadesLocalFaturamentoProdutoBO().Salvar(FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto);
                    }
                }

                // This save runs in every case, including right after the nested save above.
                new FrequenciaDeAtividadesLocalFaturamentoProdutoBO().Salvar(FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto);
                // The callback comes before the success message. The menu handler finishes the
                // activity when the callback gets true.
                callback?.Invoke(true);

                DCUtils.MostraMensagem(string.Empty, string.Format("Registro Salvo Com Sucesso!"), DCMessagePosition.Bottom);

            }
            catch (System.Exception ex)
            {

                // On an exception, only the message is shown. The callback is not invoked, so the
                // screen stays open.
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
            }
            finally
            {
                ControlesDaTela(true);
            }
        }


        private void ControlesDaTela(bool liberarControles)
        {
            SetProgressBarIndeterminateVisibility(!liberarControles);
            // iMenu is null until OnCreateOptionsMenu runs, and the null-conditional skips the
            // call then.
            iMenu?.FindItem(Resource.Id.action_salvar).SetEnabled(liberarControles);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_excluir:
                    // On confirmation, this deletes the record by its current ID and closes the
                    // screen. The negative button does nothing.
                    this.abreConfirmacao(Resource.String.Atencao, Resource.String.MsgConfirmacaoExcluir, (object s1, DialogClickEventArgs e1) =>
                    {
                        new FrequenciaDeAtividadesLocalFaturamentoProdutoBO().Excluir(FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto);
                        this.Finish();
                    }, (object s1, DialogClickEventArgs e1) =>
                    {

                    });
                    break;

                case Resource.Id.action_salvar:
                    Salvar(true, (salvou) =>
                    {
                        if (salvou)
                            Finish();
                    });
                    break;

                default:
                    break;
            }
            // The base handler runs for every item, including the two handled above.
            return base.OnOptionsItemSelected(item);
        }

        public void LimparCampos()
        {
            ovTXT_LocalDeFaturamento.Text = "";
        }
        public bool AssociaValoresCampos()
        {
            // When validation fails, the controls are re-enabled and false is returned before any
            // value is copied.
            bool resultado = fv.Validate(FormElements);

            if (!resultado)
            {
                ControlesDaTela(true);
                return resultado;
            }

            try
            {
                // Each ID is copied only when its source is set. A missing selection, or a source
                // still at -1, leaves the record's current value in place.
                if (localSelecionado != null)
                {
                    FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDLocal = localSelecionado.IDLocal;

                }
                if(FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDFrequenciaDeAtividades !=-1)
                {
                    FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividades = FrequenciaDeAtiviadesController.FrequenciaDeAtividades.IDFrequenciaDeAtividades;
                   
                }

                if(FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro.IDFrequenciaDeAtividadesDoParceiro !=-1)
                {
                    FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesDoParceiro = FrequenciaDeAtividadesDoParceiroController.FrequenciaDeAtividadesDoParceiro.IDFrequenciaDeAtividadesDoParceiro;
                }

                // For a stored record, the product list is reloaded from the database by the
                // record's ID.
                if (FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto != -1) //Editor
                {
                    FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.listaFrequenciaDeAtividadesProduto = new FrequenciaDeAtividadesProdutoBO().GetListProdtoList(FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto);
                }

                return resultado;
            }
            catch (System.Exception e)
            {
                // Any exception while copying values makes the method return false.
                string AsdasdS = e.Message;
                return false;
            }

        }

        /// <summary>
        /// Holds the intent's ID; -1 stands for a new record.
        /// </summary>
        long IDFrequenciaDeAtividadesLocalFaturamentoProduto = -1;
        FrequenciaDeAtividadesLocalFaturamentoProduto faturamentoProduto = new FrequenciaDeAtividadesLocalFaturamentoProduto();
        Android.App.AlertDialog.Builder builder;

        /// <summary>
        /// Holds the last paging arguments passed to SelecionaRegistrosAsync. They are handed to
        /// InfinitoAdapterAsync when the list is wrapped.
        /// </summary>
        object[] parametros;
        List<Local> listDeLocalDeFaturamento;


        Local localSelecionado { get; set; }

        Android.Views.IMenu iMenu;


        /// <summary>
        /// Each view property calls FindViewById on every access. Nothing is cached.
        /// </summary>
        TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);

        TextView ovLB_LocalDeFaturamento => FindViewById<TextView>(Resource.Id.ovLB_LocalDeFaturamento);

        EditText ovTXT_LocalDeFaturamento => FindViewById<EditText>(Resource.Id.ovTXT_LocalDeFaturamento);

        Button Acao_AdicionarProduto => FindViewById<Button>(Resource.Id.ovBT_Acao_Adicionar_Produto);

        ListView ovLV_ListagemProduto => FindViewById<ListView>(Resource.Id.ovLV_ListagemProduto);

        LinearLayout ovLV_empty => FindViewById<LinearLayout>(Resource.Id.ovLV_empty);

        private NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter();

        /// <summary>
        /// The partner label is read from MobileContext, which is given the Fornecedor string.
        /// </summary>
        string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.Fornecedor));


        private void ovLV_Listagem_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {

            // The clicked row is turned back into its container, and its product ID opens the
            // product screen for editing through AbreActivity with 2.
            ContainerBuscaFrequenciaDeAtividades containerBuscaFrequenciaDeAtividades = e.Parent.GetItemAtPosition(e.Position).Cast<ContainerBuscaFrequenciaDeAtividades>();
            Intent intent = new Intent(this, typeof(FrequenciaDeAtividadesProdutoActivity));
            intent.PutExtra("IDFrequenciaDeAtividadesProduto", containerBuscaFrequenciaDeAtividades.IDFrequenciaDeAtividadesProduto);
            intent.AbreActivity(2);

        }
        public async void PreencheTela()
        {

            // The rows are loaded before the progress dialog appears, so the dialog only covers
            // building the adapter.
            var listaContainerProduto = await SelecionaRegistrosAsync();

            var progress = new TransparentProgressDialog(this, Resource.Animation.iphone_spinner);
            progress.Show();
            try
            {
                // A null result leaves the current adapter and empty view unchanged.
                if (listaContainerProduto != null)
                {
                    IListAdapter adapter = new FrequenciaDeAtividadesLocalDeFaturamentoAdapter(this, listaContainerProduto);
                    // Lists over 40 rows are wrapped in InfinitoAdapterAsync, with 50 and the same
                    // loader. A 41-row list is wrapped; a 40-row list is not.
                    if (listaContainerProduto.Count > 40)
                    {
                        adapter = new InfinitoAdapterAsync<ContainerBuscaFrequenciaDeAtividades>(adapter, 50, SelecionaRegistrosAsync, parametros);
                    }
                    ovLV_ListagemProduto.Adapter = adapter;

                    // The empty-state layout is hidden when the adapter has rows and shown when it
                    // has none.
                    if (ovLV_ListagemProduto.Adapter.Count > 0)
                        ovLV_empty.Visibility = ViewStates.Gone;
                    else
                        ovLV_empty.Visibility = ViewStates.Visible;

                }


            }
            catch (System.Exception e)
            {
                DCUtils.MostraMensagem(e.Message, DCMessagePosition.Bottom);
            }
            finally
            {
                progress.Dismiss();
            }
            return;
        }




        private async Task<List<ContainerBuscaFrequenciaDeAtividades>> SelecionaRegistrosAsync(params object[] param)
        {
            // With no arguments, paging starts from { 0 }. The arguments are only stored; the
            // query below takes just the current record's ID.
            if (param == null || param.Length == 0)
            {
                parametros = new object[] { 0 };
            }
            else
            {
                parametros = param;
            }



            return new ContainerBuscaFrequenciaDeAtividadesBO().GetListLocalDeFaturamentoPorIDFrequenciaDeAtividadesLocalFaturamentoProduto(FrequenciaDeAtividadesLocalFaturamentoProdutoController.FrequenciaDeAtividadesLocalFaturamentoProduto.IDFrequenciaDeAtividadesLocalFaturamentoProduto);
        }


        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // The list and form elements are rebuilt on every return, whatever the request and
            // result codes are.
            PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
        }

    }
}
