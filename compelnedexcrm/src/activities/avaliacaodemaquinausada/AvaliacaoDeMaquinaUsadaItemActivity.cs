/*
 * Android screen for adding, editing or viewing one product line of a used-machine evaluation: the
 * user picks a product or types a description, sets a quantity and unit price, and the line total
 * is kept in step. OnCreate wires the handlers and reads the intent extras, then PreencheTela
 * loads an existing line when an id was passed. Picking a product fetches the full product, looks
 * up its price in the price tables through BuscarValorUnitario and fills the quantity and price
 * fields. The quantity and unit-price text watchers and the +/- buttons all end in
 * CalculaValorTotal, which multiplies the shared Quantidade and ValorUnitario fields. Saving
 * copies the fields into the shared static item and writes it inside its own database transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Content.PM;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using CRM.Regras.regras;
using AvaliacaoDeMaquinaUsadaAplicada = CRM.Entidades.entidades.AvaliacaoDeMaquinaUsadaAplicada;
using AvaliacaoTecnicaItemProdutoAplicado = CRM.Entidades.entidades.AvaliacaoTecnicaItemProdutoAplicado;
using Result = Android.App.Result;


namespace com.pelnedex.crm.activities.avaliacaodemaquinausada
{
    [Activity(Label = "AvaliacaoDeMaquinaUsadaItemActivity", ConfigurationChanges = ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard)]
    public class AvaliacaoDeMaquinaUsadaItemActivity : CRMActivity
    {
        /// <summary>
        /// Starts at "0" so CalculaValorTotal can parse it before any price has been set or found.
        /// </summary>
        private string _valorUnitario = "0";
        /// <summary>
        /// Last total from CalculaValorTotal; PreencheDadosProduto copies it into the total field.
        /// </summary>
        private Decimal? ValorTotal = new Decimal?(0);
        /// <summary>
        /// Current quantity. It stays non-null in the code shown, since it is only set from parsed
        /// numbers, arithmetic on non-null values or Convert.ToDecimal; CalculaValorTotal reads
        /// .Value and relies on this.
        /// </summary>
        private Decimal? Quantidade = new Decimal?(0);
        /// <summary>
        /// Static, so one item is shared by every instance of this activity; OnCreate replaces it
        /// with a new empty item each time the screen opens, and PreencheTela then replaces that
        /// with the stored line when editing.
        /// </summary>
        internal static AvaliacaoTecnicaItemProdutoAplicado AvaliacaoTecnicaItemProdutoAplicado;
        private Produto2 ProdutoSelecionado;
        private CRM.Entidades.entidades.Produto produto;
        /// <summary>
        /// -1 (the intent default) means a new line; any other value makes PreencheTela load that
        /// line.
        /// </summary>
        private long IDAvaliacaoTecnicaItemProdutoAplicado;
        /// <summary>
        /// Parent item id from the intent, copied onto the line before saving.
        /// </summary>
        private long IDAvaliacaoTecnicaItemAplicado;
        /// <summary>
        /// Defaults to true when the extra is missing; false turns the screen read-only and hides
        /// the save menu item.
        /// </summary>
        private bool PermiteEditar;

        private TableLayout ovTL_Parent => base.FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private CustomFormEditText ovTXT_Produto => base.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Produto);
        private ImageButton ovBTN_LimparProduto => base.FindViewById<ImageButton>(Resource.Id.ovBTN_LimparProduto);
        private ImageButton ovBTN_SelecionarProduto => base.FindViewById<ImageButton>(Resource.Id.ovBTN_SelecionarProduto);
        private EditText ovTXT_Quantidade => base.FindViewById<EditText>(Resource.Id.ovTXT_Quantidade);
        private EditText ovTXT_ValorUnitarioItem => base.FindViewById<EditText>(Resource.Id.ovTXT_ValorUnitarioItem);
        private EditText ovTXT_ValorTotalItem => base.FindViewById<EditText>(Resource.Id.ovTXT_ValorTotalItem);
        private Button ovBT_Menos => base.FindViewById<Button>(Resource.Id.ovBT_Menos);
        private Button ovBT_Mais => base.FindViewById<Button>(Resource.Id.ovBT_Mais);
        private LinearLayout ovLL_Quantidade => base.FindViewById<LinearLayout>(Resource.Id.ovLL_Quantidade);

        public AvaliacaoDeMaquinaUsadaItemActivity() : base(2131558809, "", true, false)
        {
        }
        private string ValorUnitario
        {
            get { return _valorUnitario; }
            // Every assignment passes through decimal.Parse and then ToNumero(2), so a string that
            // decimal.Parse rejects throws FormatException here.
            set { _valorUnitario = (decimal.Parse(value)).ToNumero(2); }
        }

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            // The handlers are attached only after SetContentView, because the view properties
            // look the controls up in the inflated layout each time they are read.
            base.OnCreate(savedInstanceState);
            this.SetContentView(Resource.Layout.avaliacaodemaquinausadaitem_activity);

            ovBT_Menos.Click += OvBT_Menos_Click;
            ovBT_Mais.Click += OvBT_Mais_Click;
            ovBTN_LimparProduto.Click += OvBTN_LimparProduto_Click;
            ovBTN_SelecionarProduto.Click += OvBTN_SelecionarProduto_Click;

            ovTXT_Quantidade.AfterTextChanged += OvTXT_Quantidade_AfterTextChanged;
            ovTXT_ValorUnitarioItem.AfterTextChanged += OvTXT_ValorUnitarioItem_AfterTextChanged;

            ovTXT_ValorUnitarioItem.FocusChange += OvTXT_ValorUnitarioItem_FocusChange;

            FormElements = el.ItensMenu(ovTL_Parent);
            fv.PrepareValidation(FormElements, false, true);
            // Reset before the intent is read so a line left over from an earlier instance is not
            // carried into a new one.
            AvaliacaoTecnicaItemProdutoAplicado = new AvaliacaoTecnicaItemProdutoAplicado();
            IDAvaliacaoTecnicaItemProdutoAplicado = this.Intent.GetLongExtra("IdAvaliacaoTecnicaItemProdutoAplicado", -1);
            IDAvaliacaoTecnicaItemAplicado = this.Intent.GetLongExtra("IDAvaliacaoTecnicaItemAplicado", -1);
            PermiteEditar = this.Intent.GetBooleanExtra("PermiteEditar", true);
            // PreencheTela is async void and is not awaited, so OnCreate returns while the stored
            // line may still be loading.
            PreencheTela();
        }
        /// <summary>
        /// Runs both when the field gains focus and when it loses it. A value that does not parse
        /// becomes 0, so the text is rewritten as "0", and that rewrite fires the text watcher,
        /// which recalculates the total.
        /// </summary>
        private void OvTXT_ValorUnitarioItem_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            decimal value;
            decimal.TryParse(ovTXT_ValorUnitarioItem.Text, out value);
            ovTXT_ValorUnitarioItem.Text = value.ToString();

        }

        private void OvTXT_ValorUnitarioItem_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            if (!ovTXT_ValorUnitarioItem.Text.IsNullOrEmpty())
            {
                // decimal.TryParse uses the current culture, so a value typed with the other
                // decimal separator can be ignored or read differently. The result is rounded to two
                // places before it becomes the unit price.
                decimal data;
                if (decimal.TryParse(ovTXT_ValorUnitarioItem.Text, out data))
                    ValorUnitario = data.ToNumero(2);
            }
            CalculaValorTotal();
        }

        private void OvTXT_Quantidade_AfterTextChanged(object sender, AfterTextChangedEventArgs e)
        {
            // An empty or unparsable quantity leaves Quantidade at its last value, yet the total
            // is still recalculated from it.
            if (!ovTXT_Quantidade.Text.IsNullOrEmpty())
            {
                decimal qtd;
                if (decimal.TryParse(ovTXT_Quantidade.Text, out qtd))
                    Quantidade = qtd;
            }
            CalculaValorTotal();
        }

        /// <summary>
        /// Returns the line to free-text mode: clears the chosen product in both the screen and the
        /// shared item, zeroes the price fields and re-enables the product, quantity and price
        /// inputs so a description can be typed.
        /// </summary>
        private void OvBTN_LimparProduto_Click(object sender, EventArgs e)
        {
            ProdutoSelecionado = null;
            ovTXT_Produto.Text = null;
            ovTXT_Produto.Enabled = true;
            ovTXT_Quantidade.Enabled = true;
            ovTXT_ValorUnitarioItem.Enabled = true;
            produto = null;
            AvaliacaoTecnicaItemProdutoAplicado.ValorUnitario = 0m;
            AvaliacaoTecnicaItemProdutoAplicado.ValorTotal = 0m;
            ovTXT_ValorUnitarioItem.Text = "0,00";
            ovTXT_ValorTotalItem.Text = "0,00";
            AvaliacaoTecnicaItemProdutoAplicado.ProdutoEntidade = null;
            AvaliacaoTecnicaItemProdutoAplicado.DescricaoProduto = null;
            if (AvaliacaoTecnicaItemProdutoAplicado.IDProduto.HasValue)
            {
                AvaliacaoTecnicaItemProdutoAplicado.IDProduto = null;
                produto = null;
            }
            else
            {
                AvaliacaoTecnicaItemProdutoAplicado.DescricaoProduto = null;
            }
        }

        private async void OvBTN_SelecionarProduto_Click(object sender, EventArgs e)
        {
            // The price and total fields are reset before the list is shown, so they read zero
            // even if the user then cancels the picker.
            ovTXT_ValorUnitarioItem.Text = "0,00";
            ovTXT_ValorTotalItem.Text = "0,00";
            if (!ovTXT_Produto.Enabled)
            {
                ovTXT_Produto.Enabled = true;
            }
            // The first page is at most 30 active products. When the configurator flag is set,
            // each description is prefixed with the code, e.g. code "A12" and description "Trator"
            // display as "A12 - Trator".
            List<Produto2> listaProdutos = await DroidUtils.EditText(async () =>
            {
                var resultado = await new ProdutoBO().GetProdutosAtivosAsync(null, 30);
                var produtos = new List<Produto2>();
                foreach (var item in resultado)
                {
                    produtos.Add(new Produto2(item));
                }
                if (AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.ConfiguradorAvaliacaoEntidade.ExibirCodigoNaDescricaoDaMaquina)
                {
                    foreach (var produto in produtos)
                    {
                        produto.Descricao = produto.Codigo + " - " + produto.Descricao;
                    }
                }
                return produtos;
            }, ovTXT_Produto, true);
            int i = listaProdutos.Count;
            abreSeletorPopupLimitadoAsync( GetString(Resource.String.ProdutoPatrimonio2), listaProdutos, sender as Android.Views.View, new EventHandler<AdapterView.ItemClickEventArgs>(async (s1, e1) =>
            {
                var arg = e1;
                // Produto2 carries only id, code and description, so the full product is fetched
                // by id before its price and quantity fraction are used.
                ProdutoSelecionado = ObjectTypeHelper.Cast<Produto2>(arg.Parent.GetItemAtPosition(arg.Position));
                produto = await new ProdutoBO().GetAsync(ProdutoSelecionado.IDProduto, false, true);
                ovTXT_Produto.Text = ProdutoSelecionado.Descricao;
                // PreencheDadosProduto is async void and is not awaited, so the two fields below
                // are disabled before its price lookup finishes.
                PreencheDadosProduto(ProdutoSelecionado.IDProduto);
                ovTXT_Produto.Enabled = false;
                ovTXT_ValorUnitarioItem.Enabled = false;
                
            }),
           async (descricao) =>
           {
               var produtos = new List<Produto2>();
               if (AvaliacaoDeMaquinaUsadaController.avaliacaoMaquinaAplicada.ConfiguradorAvaliacaoEntidade.ExibirCodigoNaDescricaoDaMaquina)
               {
                   var resultado = await new ProdutoBO().GetProdutosAtivosAsync(descricao, 30, null, descricao);
                   foreach (var item in resultado)
                   {
                       produtos.Add(new Produto2(item));
                   }
                   foreach (var item in produtos)
                   {
                       item.Descricao = item.Codigo + " - " + item.Descricao;
                   }
               }
               else
               {
                   var resultado = await new ProdutoBO().GetProdutosAtivosAsync(descricao, 30);
                   foreach (var item in resultado)
                   {
                       produtos.Add(new Produto2(item));
                   }
               }
               return produtos;
           },
           new EventHandler<DialogClickEventArgs>((ev, ar) =>
           {
               ovTXT_Produto.Enabled = false;
           }),
           new EventHandler<DialogClickEventArgs>((ev, ar) =>
           {
               // This handler drops the selection both here and in the product field and leaves
               // the field disabled, while the handler above only disables the field.
               ProdutoSelecionado = null;
               produto = null;
               ovTXT_Produto.Text = null;
               ovTXT_Produto.Enabled = false;
           }));
        }

        /// <summary>
        /// Shows a spinner while loading. For a new line it only defaults the price text; for an
        /// existing line it loads the stored item and fills the product, quantity, price and total
        /// fields. The finally block then applies the enabled state, whether or not loading failed.
        /// </summary>
        private async void PreencheTela()
        {
            var tpd = new TransparentProgressDialog(this, Resource.Drawable.spinner_48_outer_holo);
            tpd.Show();

            try
            {
                if (ovTXT_ValorUnitarioItem.Text.IsNullOrEmpty())
                    ovTXT_ValorUnitarioItem.Text = "0,00";
                if (IDAvaliacaoTecnicaItemProdutoAplicado != -1)
                {
                    ovTXT_Produto.Enabled = true;
                    ovTXT_Quantidade.Enabled = true;
                    // Synchronous load on the UI thread; only the product lookup after it is
                    // awaited.
                    AvaliacaoTecnicaItemProdutoAplicado = new AvaliacaoTecnicaItemProdutoAplicadoBO().Get(IDAvaliacaoTecnicaItemProdutoAplicado);
                    if (AvaliacaoTecnicaItemProdutoAplicado.IDProduto.HasValue)
                    {
                        // A stored line has either a product id, whose current description is
                        // shown, or only the free-text DescricaoProduto typed when it was saved.
                        produto = await new ProdutoBO().GetAsync(AvaliacaoTecnicaItemProdutoAplicado.IDProduto.Value, false, true);
                        ovTXT_Produto.Text = produto.Descricao.IsNullOrEmpty() ? string.Empty : produto.Descricao;
                    }
                    else
                        ovTXT_Produto.Text = AvaliacaoTecnicaItemProdutoAplicado.DescricaoProduto;
                    ovTXT_Quantidade.Text = AvaliacaoTecnicaItemProdutoAplicado.Quantidade.ToNumero();
                    ovTXT_ValorUnitarioItem.Text = AvaliacaoTecnicaItemProdutoAplicado.ValorUnitario.ToNumero(2);
                    ovTXT_ValorTotalItem.Text = AvaliacaoTecnicaItemProdutoAplicado.ValorTotal.ToNumero(2);
                }
            }
            catch (RegraNegocioException e)
            {
                DCUtils.MostraMensagem(e.Message);
            }
            finally
            {
                // The unit price is editable exactly when the product field is; choosing a product
                // disables both, so a catalogue price cannot be overwritten by hand.
                if (ovTXT_Produto.Enabled)
                {
                    ovTXT_ValorUnitarioItem.Enabled = true;
                }
                else
                {
                    ovTXT_ValorUnitarioItem.Enabled = false;
                }

                // Read-only mode overrides the rule above and locks every input and button.
                if (!PermiteEditar)
                {
                    ovTXT_ValorUnitarioItem.Enabled = false;
                    ovTXT_Quantidade.Enabled = false;
                    ovTXT_ValorUnitarioItem.Enabled = false;
                    ovTXT_ValorTotalItem.Enabled = false;

                    ovBTN_LimparProduto.Visibility = ViewStates.Gone;
                    ovBTN_SelecionarProduto.Visibility = ViewStates.Gone;
                    ovTXT_Produto.Enabled = false;
                    ovBT_Menos.Visibility = ViewStates.Gone;
                    ovBT_Mais.Visibility = ViewStates.Gone;
                }

                tpd.Dismiss();
            }
        }

        private void LimparCampos()
        {
            ovTXT_Produto.Text = string.Empty;
            ovTXT_Quantidade.Text = string.Empty;
            ovTXT_ValorUnitarioItem.Text = string.Empty;
            ovTXT_ValorTotalItem.Text = string.Empty;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // When the activity is closing no menu is created.
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.itens_menu, menu);
            menu.FindItem(Resource.Id.itensMenu_salvar).SetVisible(PermiteEditar);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.itensMenu_salvar:
                    // The save item is disabled until the callback runs, so a second tap cannot
                    // start a second save. Salvar runs synchronously, so the callback has already
                    // run by the time the switch ends.
                    item.SetEnabled(false);

                    this.Salvar(salvou =>
                    {
                        if (salvou)
                            Finish();
                        item.SetEnabled(true);
                    });
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        private void OvBT_Mais_Click(object sender, EventArgs e)
        {
            var maisUm = 1;
            try
            {
                // Quantidade is rounded with Convert.ToInt32 (ties to even) for display, and the
                // text watcher then reads that text back. For example, 1.5 + 1 = 2.5 is shown as
                // "2", and Quantidade becomes 2.
                Quantidade += maisUm;
                ovTXT_Quantidade.Text = Convert.ToInt32(Quantidade).ToString();
                if (produto != null)
                    BuscarValorUnitario(produto.IDProduto);
                CalculaValorTotal();
            }
            catch (Exception Ex)
            {
                DCUtils.MostraMensagem(Ex.Message);
            }
        }
        private void OvBT_Menos_Click(object sender, EventArgs e)
        {
            var maisUm = 1;
            try
            {
                Quantidade -= maisUm;
                // The quantity never goes below zero; at 0, pressing minus keeps it at 0.
                if (Quantidade < 0)
                    Quantidade = 0;
                ovTXT_Quantidade.Text = Convert.ToInt32(Quantidade).ToString();
                if (produto != null)
                    BuscarValorUnitario(produto.IDProduto);
                CalculaValorTotal();
            }
            catch (Exception Ex)
            {
                DCUtils.MostraMensagem(Ex.Message);
            }
        }

        /// <summary>
        /// Validates and copies the fields first. The write then runs in a new transaction that is
        /// committed on success and rolled back on any error. The callback gets false for a
        /// validation failure, a save failure or an earlier exception, and true only after the
        /// commit. The spinner is dismissed in every case.
        /// </summary>
        private void Salvar(Action<bool> callBack)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.spinner_48_outer_holo);
            tpd.Show();
            try
            {
                if (!AssociaValoresCampos())
                {
                    callBack(false);
                    return;
                }
                using (var tdb = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
                {
                    try
                    {
                        tdb.BeginTransaction();
                        // The parent id is set again here as well as in AssociaValoresCampos, so
                        // the saved line always points to the intent's parent item.
                        AvaliacaoTecnicaItemProdutoAplicado.IDAvaliacaoTecnicaItemAplicado = IDAvaliacaoTecnicaItemAplicado;
                        new AvaliacaoTecnicaItemProdutoAplicadoBO(tdb).Salvar(AvaliacaoTecnicaItemProdutoAplicado);
                        tdb.Commit();
                        callBack(true);
                    }
                    catch (Exception ex)
                    {
                        tdb.Rollback();
                        DroidUtils.MostraMensagem(ex.Message);
                        callBack(false);
                    }
                }
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
                callBack(false);
            }
            finally
            {
                tpd.Dismiss();
            }
        }
        /// <summary>
        /// Deletes the current line by its id inside its own transaction. Failures inside the
        /// transaction are rolled back and reported through the callback, and the fields are
        /// cleared after the using block whether the delete succeeded or not.
        /// </summary>
        private void Excluir(Action<bool> callBack)
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.spinner_48_outer_holo);
            tpd.Show();
            try
            {
                using (var tdb = CRM.DAO.Contexto.Util.TransactionDBNewInstance())
                {
                    try
                    {
                        tdb.BeginTransaction();
                        new AvaliacaoTecnicaItemProdutoAplicadoBO(tdb).Excluir(AvaliacaoTecnicaItemProdutoAplicado.IDAvaliacaoTecnicaItemProdutoAplicado);
                        tdb.Commit();
                        callBack(true);
                    }
                    catch (Exception ex)
                    {
                        tdb.Rollback();
                        DroidUtils.MostraMensagem(ex.Message);
                        callBack(false);
                    }
                }
                LimparCampos();
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
                callBack(false);
            }
            finally
            {
                tpd.Dismiss();
            }
        }
        /// <summary>
        /// Returns false when validation fails or any exception occurs (after showing its message).
        /// Otherwise it writes quantity, prices and either the product or the free-text description
        /// into the shared item and returns true.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            try
            {
                using (CRM.DAO.Contexto.Util.TransactionDBNewInstance())
                {
                    // Focus moves to the parent layout first, so a field being edited loses focus
                    // and its focus-change handler (for the unit price, rewriting its text as a
                    // parsed number) runs before the values are read.
                    ovTL_Parent.RequestFocus();
                    if (!fv.Validate(FormElements))
                        return false;
                    AvaliacaoTecnicaItemProdutoAplicado = AvaliacaoTecnicaItemProdutoAplicado ?? new AvaliacaoTecnicaItemProdutoAplicado();
                    AvaliacaoTecnicaItemProdutoAplicado.IDAvaliacaoTecnicaItemAplicado = IDAvaliacaoTecnicaItemAplicado;
                    // .Value throws when the quantity text does not convert; the outer catch then
                    // reports it and the save stops.
                    AvaliacaoTecnicaItemProdutoAplicado.Quantidade = ovTXT_Quantidade.Text.ToDecimal().Value;
                    try
                    {
                        AvaliacaoTecnicaItemProdutoAplicado.ValorUnitario = ovTXT_ValorUnitarioItem.Text.ToDecimal().Value;
                        AvaliacaoTecnicaItemProdutoAplicado.ValorTotal = ovTXT_ValorTotalItem.Text.ToDecimal().Value;
                    }
                    catch (Exception)
                    {
                        // If either price does not convert, both fields fall back to "0,00" and
                        // are read again, so a bad price is saved as zero instead of stopping the
                        // save.
                        ovTXT_ValorUnitarioItem.Text = "0,00";
                        ovTXT_ValorTotalItem.Text = "0,00";
                        AvaliacaoTecnicaItemProdutoAplicado.ValorUnitario = ovTXT_ValorUnitarioItem.Text.ToDecimal().Value;
                        AvaliacaoTecnicaItemProdutoAplicado.ValorTotal = ovTXT_ValorTotalItem.Text.ToDecimal().Value;
                    }                    
                    // A chosen product stores its id and entity; without one, the typed product
                    // text becomes the description.
                    if (produto != null)
                    {
                        AvaliacaoTecnicaItemProdutoAplicado.IDProduto = produto.IDProduto;
                        AvaliacaoTecnicaItemProdutoAplicado.ProdutoEntidade = produto;
                    }
                    else
                    {
                        AvaliacaoTecnicaItemProdutoAplicado.DescricaoProduto = ovTXT_Produto.Text;
                    }
                }
            }
            catch (Exception e)
            {
                DroidUtils.MostraMensagem(e.Message);
                return false;
            }

            return true;
        }

        //Método para quando selecionar o produto
        private async void PreencheDadosProduto(long IDProduto) 
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.spinner_48_outer_holo);
            tpd.Show();
            // A null QuantidadeFracao counts as 1. A zero or negative fraction skips the price
            // lookup, sets the quantity to "0" and shows a message.
            if ((produto.QuantidadeFracao ?? 1) > 0)
            {
                ovTXT_Quantidade.Text = Quantidade != null ? Quantidade.ToNumero() : (produto.QuantidadeFracao.ToNumero(3));// Quantidade padrao do produto
                // BuscarValorUnitario runs on a thread-pool thread. It returns true whenever it
                // completes without throwing, so this branch runs unless it throws.
                if (await Task.Run(() => BuscarValorUnitario(produto.IDProduto)))
                {
                    ovTXT_ValorUnitarioItem.Text = !ValorUnitario.IsNullOrEmpty() ? ValorUnitario.ToString() : "0,00";
                    // The quantity is replaced by the product's fraction (or 1) formatted with no
                    // decimals. For example, a null QuantidadeFracao gives a quantity of 1, and
                    // the total becomes 1 times the unit price found.
                    Quantidade = Convert.ToDecimal((produto.QuantidadeFracao ?? 1).ToNumero(0));
                    ovTXT_Quantidade.Text = Convert.ToInt32(Quantidade).ToString();
                    CalculaValorTotal();
                    ovTXT_ValorTotalItem.Text = ValorTotal.ToString();
                }
                
            }
            else
            {
                ovTXT_Quantidade.Text = "0";
                DroidUtils.MostraMensagem(produto.Descricao + " " + this.GetString(Resource.String.QuantidadeFracao3));
            }         
            tpd.Dismiss();
            
            fv.PrepareValidation(FormElements, false, true);
        }

        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // FormElements is rebuilt from the table layout before the base class handles the
            // result.
            FormElements = el.ItensMenu(ovTL_Parent);
            base.OnActivityResult(requestCode, resultCode, data);
        }

        // Método para pegar Valor Unitario
        private bool BuscarValorUnitario(long IDProduto)
        {
            var configMoeda = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.CONFIG_MONETARIA_MOEDA);
            // A configured value of 0 gives currency id 0; a value that is not numeric throws
            // here, before the try block.
            long moeda = Convert.ToInt64(configMoeda.valor) != 0 ? Convert.ToInt64(configMoeda.valor) : 0;
            try
            {
                ContainerBuscaPrecoParametro parametro = new ContainerBuscaPrecoParametro
                {
                    IDMoeda = moeda,
                    IDFilialCadastro = CRM.DAO.Contexto.Instance.IDFilial,
                    IDProduto = IDProduto,
                    IDUsuarioVendedor = CRM.DAO.Contexto.Instance.IDUsuario,
                    SolicitacaoOrigem = CRM.Entidades.container.SolicitanteOrigem.WebAgendaSimples
                };
                var tabelaPreco = new BuscaPrecoBO().BuscaPrecoAvaliacaoMaquinaUsada(parametro);
                if (tabelaPreco.Count > 0)
                {
                    if (tabelaPreco.Count == 1)
                    {
                        var pvTabelaPrecoItem = tabelaPreco.FirstOrDefault().ListPVTabelaPrecoItem.Where(x => x.IDProduto == IDProduto).FirstOrDefault();
                        if (pvTabelaPrecoItem != null)
                        {
                            var cPreco = pvTabelaPrecoItem.Preco;
                            ValorUnitario = cPreco.ToString();
                        }
                        return true;
                    }
                    else
                    {
                        foreach (var item in tabelaPreco)
                        {
                            if (item.ListPVTabelaPrecoItem.Count > 0)
                            {
                                if (item.ListPVTabelaPrecoItem.Any(x => x.IDProduto == IDProduto))
                                {
                                    var pvTabelaPrecoItem = item.ListPVTabelaPrecoItem.Where(x => x.IDProduto == IDProduto).FirstOrDefault();
                                    var cPreco = pvTabelaPrecoItem.Preco;
                                    ValorUnitario = cPreco.ToString();
                                    return true;
                                }
                            }
                        }
                    }                    
                }                
            }
            catch (RegraNegocioException e)
            {
                DroidUtils.MostraMensagem(e.Message);
            }
            return true;
        }
        /// <summary>
        /// Total = quantity × unit price, e.g. Quantidade 3 with a ValorUnitario that parses to
        /// 12.5 gives 37.5. The result is written with plain decimal ToString, not ToNumero.
        /// </summary>
        private void CalculaValorTotal()
        {
            ValorTotal = Quantidade.Value * decimal.Parse(ValorUnitario);
            ovTXT_ValorTotalItem.Text = ValorTotal.ToString();
        }

        /// <summary>
        /// Lightweight copy of id, code and description for the picker list; ToString returns the
        /// description so the list shows it. Every other Produto field keeps its default.
        /// </summary>
        public class Produto2 : CRM.Entidades.entidades.Produto
        {
            public override string ToString()
            {
                return Descricao;
            }
            public Produto2(CRM.Entidades.entidades.Produto Produto)
            {
                IDProduto = Produto.IDProduto;
                Codigo = Produto.Codigo;
                Descricao = Produto.Descricao;
            }
        }

        /// <summary>
        /// Forwards each selected page index to the action bar as the selected navigation item.
        /// </summary>
        public class ViewPageListenerForActionBar : ViewPager.SimpleOnPageChangeListener
        {
            private ActionBar _bar;

            public ViewPageListenerForActionBar(ActionBar bar)
            {
                _bar = bar;
            }
            public override void OnPageSelected(int position)
            {
                _bar.SetSelectedNavigationItem(position);
            }
        }
    }
}
