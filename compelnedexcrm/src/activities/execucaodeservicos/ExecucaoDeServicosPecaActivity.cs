/*
 * Edits one part line of a service request: when the intent carries a non-zero id the record is
 * loaded and shown, the user picks a product from a searchable popup and types a quantity, and the
 * confirm menu item validates, copies the fields into the entity and saves it. The quantity is
 * checked against the product's fraction each time the field loses focus with a changed value.
 * valorAtual is shared by that check and the save: it holds the quantity text from focus gain
 * until the check accepts or the value is unchanged, and a save is refused while it is non-empty.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.activities.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.com.pelnedex.crm.activities.execucaodeservicos;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.DAO;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Java.Lang;
using Java.Util;
using Drarator.Commom;
using String = System.String;

namespace com.pelnedex.crm.activities.execucaodeservicos
{
    [Activity(Label = "ExecucaoDeServicosPecaActivity",
       ConfigurationChanges = ConfigChanges.Orientation
            | ConfigChanges.ScreenSize)]
    public class ExecucaoDeServicosPecaActivity : CRMActivity
    {
        /// <summary>
        /// -1 means no record to load; OnCreate treats 0 the same way.
        /// </summary>
        private long IDSSProduto = -1;
        private CRM.Entidades.entidades.SSProduto _SSProduto;
        public Produto ProdutoSelecionado;
        /// <summary>
        /// Stays null until OnCreate reads it; it decides whether form validation is switched on.
        /// </summary>
        public SSSolicitacao_Situacao? Situacao;
        public IMenu iMenu;
        public List<ItemForm> formElements { get; set; } = new List<ItemForm>();

        /// <summary>
        /// Quantity text captured on focus gain; cleared once the fraction check accepts or nothing
        /// changed, so a leftover value signals a rejected quantity.
        /// </summary>
        private string valorAtual = String.Empty;

        public ExecucaoDeServicosPecaActivity() : base(TZ.TXT_PECAS(), "", true) { }

        TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        TextView ovTXT_Produto => FindViewById<TextView>(Resource.Id.ovTXT_Produto);
        TextView ovTXT_UnidadeMedida => FindViewById<TextView>(Resource.Id.ovTXT_UnidadeMedida);
        TextView ovTXT_Quantidade => FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);

        /// <summary>
        /// async void: any exception, including one from the awaited load, is caught below and
        /// reported instead of escaping.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // Returns before reading extras or inflating the layout, so no view lookup runs on
                // a closing activity.
                if (FechandoActivity())
                {
                    return;
                }
                // Convert.ToInt64 on a missing (null) extra yields 0, which the check below treats
                // as a new record.
                IDSSProduto = System.Convert.ToInt64(Intent.GetStringExtra("IDSSProduto"));
                // A missing extra converts to 0 and becomes the enum value 0.
                Situacao = (SSSolicitacao_Situacao)System.Convert.ToInt64(Intent.GetStringExtra("Situacao"));
                if (IDSSProduto != -1 && IDSSProduto != 0)
                {
                    _SSProduto = await new SSProdutoBO().GetAsync(IDSSProduto, true);
                }


                // The layout is set only after the await, so the view properties above must not be
                // used before this point.
                SetContentView(Resource.Layout.execucaoservicopeca);



                ovTXT_Produto.Click += OvTXT_Produto_Click;
                ovTXT_Quantidade.FocusChange += OvTXT_Quantidade_FocusChanged;
                // Fills the fields before ItensMenu collects them, so validation sees the loaded
                // values.
                PreencheTela();

                this.formElements = el.ItensMenu(ovTL_Parent);
                // Validation is active only while the request is neither Encerrada nor Cancelada.
                fv.PrepareValidation(formElements, Situacao != SSSolicitacao_Situacao.Encerrada && Situacao != SSSolicitacao_Situacao.Cancelada);

            }
            catch (System.Exception ex)
            {
                ex.EnviaInsights();
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }

        }
        /// <summary>
        /// Example: gaining focus with "3" stores "3"; leaving with "2.5" differs, so the fraction
        /// check runs; leaving with "3" clears the stored value.
        /// </summary>
        private void OvTXT_Quantidade_FocusChanged(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                valorAtual = ((TextView)(EditText)sender).Text;
            }

            if (!string.Equals(valorAtual, ((TextView)(EditText)sender).Text) && !e.HasFocus)
            {
                VerificaQuantidadeFracao();
            }
            else if (!e.HasFocus)
            {
                valorAtual = null;
            }
        }

        /// <summary>
        /// Example: with QuantidadeFracao 0.5, a quantity of 1.25 gives 1.25 % 0.5 = 0.25 &gt; 0,
        /// so the text reverts to valorAtual and a message shows; 1.5 gives 0 and is accepted. With
        /// no product or no fraction, any quantity is accepted.
        /// </summary>
        private void VerificaQuantidadeFracao()
        {
            if (ProdutoSelecionado != null && ProdutoSelecionado.QuantidadeFracao != null)
            {
                if ((ovTXT_Quantidade.Text.ToDecimalOrDefault() % (decimal)ProdutoSelecionado.QuantidadeFracao) > 0)
                {
                    ovTXT_Quantidade.Text = valorAtual;
                    DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PEDIDO_QUANTIDADEDEVESERMULTIPLAFRACAO(ProdutoSelecionado.Descricao, ((decimal)ProdutoSelecionado.QuantidadeFracao).ToString("F2")));

                }
                else
                    valorAtual = null;
            }
            else
                valorAtual = null;
        }

        private async void OvTXT_Produto_Click(object sender, EventArgs e)
        {
            // Clears any pending rejection so a new product choice starts fresh.
            valorAtual = null;
            var ContainerBuscaProdutoParametro = new ContainerBuscaProdutoParametro
            {
                IDFilial = Contexto.Instance.IDFilial,
                IdGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial,
                IDUsuario = Contexto.Instance.IDUsuario,
                BuscaProdutoSemPreco = true,
                Ativo = true
            };


            // First list is fetched before ChaveBusca is set, so it is not narrowed by a search
            // key.
            var produtos = await DroidUtils.EditText(async () =>
            {
                var produtoBO = new ProdutoBO();
                return await produtoBO.GetListAtivosVigentesByUsuarioFilialAsync(ContainerBuscaProdutoParametro);
            }, sender, true);
            // Callbacks in order: item picked, search text typed, none, and clear, which drops the
            // selected product.
            await abreSeletorPopupLimitadoAsync(Resource.String.pick_product,
                produtos,
                (View)sender,
                async (s1, e1) =>
                {
                    ProdutoSelecionado = e1.Parent.GetItemAtPosition(e1.Position).Cast<Produto>();
                    // Rechecks the current quantity against the new product's fraction.
                    VerificaQuantidadeFracao();

                    // Without a unit id the unit field keeps its previous text.
                    if (ProdutoSelecionado.IDUnidadeDeMedida.HasValue)
                    {
                        UnidadeDeMedida unidadeMedida = await new UnidadeDeMedidaBO().GetAsync(ProdutoSelecionado.IDUnidadeDeMedida.Value);
                        ovTXT_UnidadeMedida.Text = unidadeMedida.Descricao;
                    }
                    ((EditText)sender).Text = ProdutoSelecionado.Descricao;
                },
                async descricao =>
                {
                    // Writes the key into the shared container, so it stays set for later fetches
                    // through it.
                    ContainerBuscaProdutoParametro.ChaveBusca = descricao;
                    var produtoBO = new ProdutoBO();
                    return await produtoBO.GetListAtivosVigentesByUsuarioFilialAsync(ContainerBuscaProdutoParametro);
                },
                null,
                (s1, e1) =>
                {
                    ProdutoSelecionado = null;
                }
            );
        }


        /// <summary>
        /// Does nothing for a new record; quantity is shown with two decimals.
        /// </summary>
        public void PreencheTela()
        {
            if (_SSProduto != null)
            {
                ovTXT_Produto.Text = _SSProduto.ProdutoEntidade?.Descricao;
                ProdutoSelecionado = _SSProduto.ProdutoEntidade;
                ovTXT_Quantidade.Text = _SSProduto.Quantidade.ToString("F2");
                ovTXT_UnidadeMedida.Text = _SSProduto.UnidadeDeMedidaVenda_Descricao;
            }
        }

        /// <summary>
        /// The save runs asynchronously, so base is called right away; Finish happens later, only
        /// on success.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.itemConfirmar)
            {
                SalvarSSProduto(salvou =>
                {
                    if (salvou)
                    {
                        DroidUtils.MostraMensagem(GetString(Resource.String.mensagem_salvarsucesso));
                        Finish();
                    }

                });
            }
            return base.OnOptionsItemSelected(item);
        }


        /// <summary>
        /// Taking focus away from the quantity field fires its focus handler first, so a rejected
        /// quantity leaves valorAtual set and the save stops here.
        /// </summary>
        private async void SalvarSSProduto(Action<bool> callback)
        {
            ovTL_Parent.RequestFocus();
            if (!string.IsNullOrEmpty(valorAtual))
            {
                // Cleared so the next confirm is not blocked by the same value.
                valorAtual = null;
                callback(false);
                return;
            }

            // Dismissed in finally on every path after this point.
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.progressdialog);
            tpd.Show();

            try
            {
                if (!AssociaValores())
                {
                    callback(false);
                    return;
                }

                // Inserts or updates depending on whether AssociaValores had to create the entity.
                await new SSProdutoBO().SalvarAsync(_SSProduto);
                callback(true);
            }
            catch (System.Exception ex)
            {
                // Reports failure before showing the message; the activity stays open.
                callback(false);
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
        }
        /// <summary>
        /// Returns false only when form validation fails; a non-numeric quantity makes
        /// Convert.ToDecimal throw, which SalvarSSProduto catches.
        /// </summary>
        private bool AssociaValores()
        {

            if (!fv.Validate(formElements))
                return false;

            if (_SSProduto == null)
            {
                // No record was loaded, so a new one is built for insertion.
                _SSProduto = new CRM.Entidades.entidades.SSProduto();
            }
            _SSProduto.ProdutoEntidade = ProdutoSelecionado;
            _SSProduto.IDProduto = ProdutoSelecionado.IDProduto;
            _SSProduto.Quantidade = Convert.ToDecimal(ovTXT_Quantidade.Text);
            // The request id comes from the static SSSolicitacao held by
            // ControladorTimerExecucaoDeServicos, not from the intent.
            _SSProduto.IDSSSolicitacao = ControladorTimerExecucaoDeServicos.SSSolicitacao.IDSSSolicitacao;

            return true;
        }
    }
}
