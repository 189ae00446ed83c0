/*
 * Edits one product line of the current request held in RegraSolicitacao.solicitacao. The record
 * id comes from the intent, with -1 meaning a new line. OnCreate loads any stored line, applies
 * the request's required-field rules and wires the product picker and the quantity buttons. The
 * confirm item runs Salvar: AssociaValoresCampos validates and copies the fields into
 * solicitacaoProduto, the parent request is stored first if it does not exist yet, then the line
 * itself. The produto field must be set, from the picker or from the stored line, before the
 * quantity buttons or saving can work.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.solicitacao;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.solicitacaoproduto;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.solicitacaoproduto;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.activities.sincronizacao.solicitacao
{
    [Activity(Label = "SolicitacaoProdutoActivity", ConfigurationChanges = (ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize))]
    public class SolicitacaoProdutoActivity : CRMActivity, RadioGroup.IOnCheckedChangeListener
    {
        #region Varíaveis
        /// <summary>
        /// Record being edited; PreencheTela replaces it with the stored copy, and
        /// AssociaValoresCampos writes the screen values back into it before saving.
        /// </summary>
        private SolicitacaoProduto solicitacaoProduto;

        /// <summary>
        /// Currently chosen product; null until the picker is used or a stored line is loaded, and
        /// the quantity buttons refuse to act while it is null.
        /// </summary>
        private Produto produto;

        private List<Produto> listSeletorProduto;
        #endregion

        #region Campos da interface
        /// <summary>
        /// Each of these properties calls FindViewById on every access, so the view is looked up
        /// again each time rather than cached.
        /// </summary>
        private TableLayout LayoutParent => FindViewById<TableLayout>(Resource.Id.ovTLPrincipal);
        private EditText ovTXT_Produto => FindViewById<EditText>(Resource.Id.ovTXT_Produto);
        private EditText ovTXT_Embagem => FindViewById<EditText>(Resource.Id.ovTXT_Embalagem);
        private CustomFormEditText ovTXT_Lote => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Lote);
        private CustomFormEditText ovTXT_NumeroNotaFiscal => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_NumeroNotaFiscal);
        private EditText ovTXT_DataDeFabricacao => FindViewById<EditText>(Resource.Id.ovTXT_DataDeFabricacao);
        private CustomFormEditText ovTXT_Quantidade => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Quantidade);
        private EditText ovTXT_DescricaoDisposicaoImediata => FindViewById<EditText>(Resource.Id.ovTXT_DescricaoDisposicaoImediata);
        private Button ovBT_Menos => FindViewById<Button>(Resource.Id.ovBT_Menos);
        private Button ovBT_Mais => FindViewById<Button>(Resource.Id.ovBT_Mais);
        private RadioGroup ovRG_DisposicaoImediata => FindViewById<RadioGroup>(Resource.Id.ovRG_DisposicaoImediata);
        private TableRow ovTR_DescricaoDisposicaoImediata => FindViewById<TableRow>(Resource.Id.ovTR_DisposicaoImediata);

        #endregion

        #region Constructor
        /// <summary>
        /// The label resource becomes the screen title; the remaining arguments are passed straight
        /// to CRMActivity.
        /// </summary>
        public SolicitacaoProdutoActivity() : base(Resource.String.label_produto, string.Empty, false, false) { }
        #endregion

        #region Methods

        #region Override
        async protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Setup stops here whenever FechandoActivity reports true, so no layout is set.
            if (FechandoActivity()) { return; }

            SetContentView(Resource.Layout.solicitacao_produto_editar_fragment);

            // The id arrives as a string extra and Convert.ToInt64 parses it, so a non-numeric
            // value throws; a missing or empty extra marks a new line with id -1, which
            // PreencheTela skips.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDSolicitacaoProduto")))
            {
                solicitacaoProduto = new SolicitacaoProduto()
                {
                    IDSolicitacaoProduto = Convert.ToInt64(Intent.GetStringExtra("IDSolicitacaoProduto"))
                };
            }
            else
            {
                solicitacaoProduto = new SolicitacaoProduto()
                {
                    IDSolicitacaoProduto = -1
                };
            }

            // The listener is registered before PreencheTela checks a stored radio button, so that
            // change also reaches OnCheckedChanged.
            ovRG_DisposicaoImediata.SetOnCheckedChangeListener(this);
            // Awaited before the required flags and validation setup, so the stored values are
            // already in the fields when FormElements is collected.
            await PreencheTela();

            // Required flags come from the parent request's rules; the quantity label gets a
            // trailing " *" only when quantity is required.
            ovTXT_Lote.attr_isRequired = RegraSolicitacao.solicitacao.RequerLote;
            if (RegraSolicitacao.solicitacao.RequerProdutoQtd)
            {
                FindViewById<TextView>(Resource.Id.ovTXT_QuantidadeLabel).Text += " *";
                ovTXT_Quantidade.attr_isRequired = true;
            }
            ovTXT_NumeroNotaFiscal.attr_isRequired = RegraSolicitacao.solicitacao.RequerNfPedido;

            // FormElements is built from the whole table layout, and both validation and the edit
            // lock in VerificaSeBloqueiaEdicao act on this list.
            FormElements = el.ItensMenu(LayoutParent, false, false, true);
            fv.PrepareValidation(FormElements, false, true);

            ovTXT_Produto.Click += OvTXT_Produto_Click;
            ovBT_Menos.Click += OvBT_Menos_Click;
            ovBT_Mais.Click += OvBT_Mais_Click;

            // VerificaSeBloqueiaEdicao reads menuOption, so it is handed to executeAfterLoadMenu
            // instead of being called here.
            this.executeAfterLoadMenu = new Action(() =>
            {
                VerificaSeBloqueiaEdicao();
            });
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) { return false; }

            MenuInflater.Inflate(Resource.Menu.layout_confirm, menu);
            menu.FindItem(Resource.Id.ic_confirm).SetVisible(true);
            menu.FindItem(Resource.Id.ic_discard).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.ic_discard:
                    {
                        // On confirmation the line is deleted by its id and the screen closes only
                        // when the delete reports success; the second handler does nothing.
                        this.abreConfirmacao(Resource.String.confirmacao_atencao, Resource.String.msg_deletar, async (s1, e1) =>
                        {
                            if (await RegraSolicitacaoProduto.ExcluirSolicitacaoProduto(solicitacaoProduto.IDSolicitacaoProduto))
                            {
                                Finish();
                            }
                        }, (s1, e1) =>
                        {
                        });
                        break;
                    }
                case Resource.Id.ic_confirm:
                    // The screen closes only when Salvar reports true, so on a validation or save
                    // failure the user stays on the form.
                    Salvar((salvou) =>
                    {
                        if (salvou) { Finish(); }
                    });
                    break;
            }
            // Every item, handled or not, is still passed to the base implementation.
            return base.OnOptionsItemSelected(item);
        }
        #endregion

        #region Preenche Tela
        /// <summary>
        /// New lines (-1) skip loading. If the stored record is missing, a message is shown and the
        /// screen closes.
        /// </summary>
        private async Task PreencheTela()
        {
            if (solicitacaoProduto.IDSolicitacaoProduto != -1)
            {
                // The local id is swapped for the full stored record, so a null result means the
                // id no longer exists.
                solicitacaoProduto = await SolicitacaoProdutoRepository.Instance.GetSolicitacaoProdutoAsync(solicitacaoProduto.IDSolicitacaoProduto);

                if (solicitacaoProduto == null)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.msg_registro_nao_encontrado));
                    // Finish is followed by return so that no field is filled from a null record.
                    Finish();
                    return;
                }

                ovTXT_Produto.Text = solicitacaoProduto.NomeProduto;
                ovTXT_Embagem.Text = solicitacaoProduto.Embalagem;
                ovTXT_Lote.Text = solicitacaoProduto.Lote;
                // Optional date and quantity fields stay empty when null; the quantity shows at
                // most three decimal places.
                ovTXT_DataDeFabricacao.Text = solicitacaoProduto.DataFabricacao != null ? ((DateTime)solicitacaoProduto.DataFabricacao).ToShortDateString() : null;
                ovTXT_Quantidade.Text = solicitacaoProduto.Quantidade != null ? ((decimal)solicitacaoProduto.Quantidade).ToNumero(maximumFractionDigits: 3) : null;
                ovTXT_NumeroNotaFiscal.Text = solicitacaoProduto.NumeroNotaFiscal;
                // Selects the radio button whose text equals the stored value, falling back to the
                // last button; the stored value is also copied into the free-text description.
                SetRadioButtonDisposicaoImediata(solicitacaoProduto.DisposicaoImediata).Checked = true;
                ovTXT_DescricaoDisposicaoImediata.Text = solicitacaoProduto.DisposicaoImediata;

                // Rebuilds produto from the stored line, so the quantity buttons and saving work
                // without opening the picker again.
                InicializaSeletores();
            }
        }
        /// <summary>
        /// Builds a Produto from the fields stored on the line, including quantidadeFracao, so the
        /// quantity rules have the data they use.
        /// </summary>
        private void InicializaSeletores()
        {
            produto = new Produto
            {
                idProduto = solicitacaoProduto.IDProduto,
                descricao = solicitacaoProduto.NomeProduto,
                Embalagem = solicitacaoProduto.Embalagem,
                quantidadeFracao = solicitacaoProduto.QuantidadeFracao
            };
        }
        #endregion

        #region Salvar
        /// <summary>
        /// Reports the outcome through callback: false when validation fails, otherwise the result
        /// of the save chain.
        /// </summary>
        async private void Salvar(Action<bool> callback = null)
        {
            if (AssociaValoresCampos())
            {
                // Disables the confirm and discard items and shows the progress indicator while
                // saving, so a second tap cannot start another save.
                ControlesDaTela(false);
                bool sucesso = true;

                // The parent request must exist before its lines; if storing it fails, sucesso is
                // false and the line is not saved.
                if (!RegraSolicitacao.ExisteSolicitacao(RegraSolicitacao.solicitacao.IDSolicitacao))
                {
                    sucesso = await Task.Run(() => RegraSolicitacao.SalvarSolicitacao(RegraSolicitacao.solicitacao));
                }

                if (sucesso)
                {
                    // The repository save runs on a worker thread through Task.Run and the result
                    // is awaited back here before the controls are re-enabled.
                    sucesso = await Task.Run(() => SolicitacaoProdutoRepository.Instance.Salvar(solicitacaoProduto));
                }

                ControlesDaTela(true);
                callback?.Invoke(sucesso);
            }
            else { callback?.Invoke(false); }
        }
        #endregion

        #region Seletores
        async private void OvTXT_Produto_Click(object sender, EventArgs e)
        {

            // The first list loads every product (null filter, offset 0, int.MaxValue items);
            // searches typed in the popup load at most 200 matches per name.
            listSeletorProduto = await DroidUtils.EditTextTask(() => { return ProdutoRepository.Instance.GetProdutoPorUsuarioEDescricaoSemFilialAsync(null, 0, int.MaxValue); }, sender);

            await abreSeletorPopupLimitadoAsync(GetString(Resource.String.label_produto), listSeletorProduto, (View)sender, async (s1, e1) =>
            {
                Java.Lang.Object objeto = e1.Parent.GetItemAtPosition(e1.Position);
                var selecionado = ObjectTypeHelper.Cast<Produto>(objeto);
                // A product may appear only once per request. A duplicate is rejected before
                // produto is reassigned, so produto keeps the earlier choice.
                if (await SolicitacaoProdutoRepository.Instance.GetProdutoSolicitacaoAsync(RegraSolicitacao.solicitacao.IDSolicitacao, selecionado.idProduto) != null)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.msg_erro_produto_indisponivel2));
                    return;
                }
                // The packaging field is refreshed from the chosen product, and the picker text
                // shows its ToString value.
                produto = selecionado;
                ((TextView)sender).Text = produto.ToString();
                ovTXT_Embagem.Text = produto.Embalagem;
            }, async (nome) =>
            {
                return await ProdutoRepository.Instance.GetProdutoPorUsuarioEDescricaoSemFilialAsync(nome, 0, 200);
            });
        }
        /// <summary>
        /// The new quantity comes from RegraSolicitacaoProduto, based on the chosen product and the
        /// current text parsed with ToDecimal, and is shown with at most three decimals.
        /// </summary>
        private void OvBT_Mais_Click(object sender, EventArgs e)
        {
            if (produto == null)
            {
                DCUtils.MostraMensagem(GetString(Resource.String.msg_anterior_nao_selecionado, GetString(Resource.String.label_produto)));
                return;
            }

            ovTXT_Quantidade.Text = RegraSolicitacaoProduto.MaisQuantidade(produto, ovTXT_Quantidade.Text.ToDecimal()).ToNumero(maximumFractionDigits: 3);
        }
        private void OvBT_Menos_Click(object sender, EventArgs e)
        {
            if (produto == null)
            {
                DCUtils.MostraMensagem(GetString(Resource.String.msg_anterior_nao_selecionado, GetString(Resource.String.label_produto)));
                return;
            }
            ovTXT_Quantidade.Text = RegraSolicitacaoProduto.MenosQuantidade(produto, ovTXT_Quantidade.Text.ToDecimal()).ToNumero(maximumFractionDigits: 3);
        }
        #endregion

        /// <summary>
        /// Returns false at the first failing check, and by then solicitacaoProduto may already
        /// hold the new screen values.
        /// </summary>
        private bool AssociaValoresCampos()
        {
            // Moving focus to the layout takes it off the field being edited before fv.Validate
            // checks FormElements.
            LayoutParent.RequestFocus();
            if (!fv.Validate(FormElements)) { return false; }

            solicitacaoProduto.IDSolicitacao = RegraSolicitacao.solicitacao.IDSolicitacao;
            // Reads produto.idProduto, so a product has to be chosen or loaded first.
            solicitacaoProduto.IDProduto = produto.idProduto;
            solicitacaoProduto.Lote = ovTXT_Lote.Text?.Trim();
            solicitacaoProduto.Quantidade = ovTXT_Quantidade.Text.ToDecimal();
            solicitacaoProduto.NumeroNotaFiscal = ovTXT_NumeroNotaFiscal.Text?.Trim();
            solicitacaoProduto.DataFabricacao = ovTXT_DataDeFabricacao.Text.ParseDateTime();
            solicitacaoProduto.DisposicaoImediata = GetDisposicaoImediataSelecionada()?.Trim();

            // GetDisposicaoImediataSelecionada returns "" when no radio button is checked, and a
            // free-text value made only of spaces also trims to "", so both cases show this
            // message.
            if (solicitacaoProduto.DisposicaoImediata == string.Empty)
            {
                DCUtils.MostraMensagem(GetString(Resource.String.msg_item_nao_selecionado, GetString(Resource.String.label_disposicao_imediata)));
                return false;
            }

            // When quantity is required, zero or a negative value is rejected here without a
            // message of its own; for example, a text of "0" parses to 0 and fails.
            if (ovTXT_Quantidade.attr_isRequired && solicitacaoProduto.Quantidade <= 0) { return false; }

            if (!RegraSolicitacaoProduto.ValidarSolicitacaoProduto(solicitacaoProduto)) { return false; }

            return true;
        }

        /// <summary>
        /// Locks every form field and hides the confirm, attachment and discard items when the
        /// parent request forbids editing.
        /// </summary>
        private void VerificaSeBloqueiaEdicao()
        {
            if (RegraSolicitacao.DeveBloquearEdicao(RegraSolicitacao.solicitacao))
            {
                fv.BloquearCampos(FormElements, true);
                menuOption.FindItem(Resource.Id.ic_confirm).SetVisible(false);
                menuOption.FindItem(Resource.Id.ic_attachment).SetVisible(false);
                menuOption.FindItem(Resource.Id.ic_discard).SetVisible(false);
            }
        }

        #region Métodos Comuns

        /// <summary>
        /// menuOption?. skips the menu when it has not been created yet; the progress indicator is
        /// shown exactly while the controls are locked.
        /// </summary>
        void ControlesDaTela(bool liberarControles)
        {
            SetProgressBarIndeterminateVisibility(!liberarControles);
            menuOption?.FindItem(Resource.Id.ic_confirm).SetEnabled(liberarControles);
            menuOption?.FindItem(Resource.Id.ic_discard).SetEnabled(liberarControles);
        }
        #endregion

        #region RadioGroup

        /// <summary>
        /// Compares the text against every child except the last, so the last child is the default.
        /// For example, with 4 children qtdRadios is 3, indices 0 to 2 are checked, and child 3 is
        /// returned when none of them match.
        /// </summary>
        private RadioButton SetRadioButtonDisposicaoImediata(string DisposicaoImediata)
        {
            var qtdRadios = ovRG_DisposicaoImediata.ChildCount - 1;
            for (var i = 0; i < qtdRadios; i++)
            {
                var radio = (RadioButton)ovRG_DisposicaoImediata.GetChildAt(i);
                if (radio.Text == DisposicaoImediata) { return radio; }
            }
            return (RadioButton)ovRG_DisposicaoImediata.GetChildAt(qtdRadios);
        }
        private string SetDisposicaoImediataSelecionada()
        {
            var radioButton = (RadioButton)ovRG_DisposicaoImediata.FindViewById(ovRG_DisposicaoImediata.CheckedRadioButtonId);
            int idx = ovRG_DisposicaoImediata.IndexOfChild(radioButton);
            var r = (RadioButton)ovRG_DisposicaoImediata.GetChildAt(idx);
            if (r.Text == GetString(Resource.String.solicitacao_disposicao_imediata_outro))
            {
                return ovTXT_DescricaoDisposicaoImediata.Text;
            }
            return r.Text;
        }
        /// <summary>
        /// When the checked button's text equals the "outro" string resource, the free-text
        /// description is returned in place of the button text.
        /// </summary>
        private string GetDisposicaoImediataSelecionada()
        {
            var radioButton = (RadioButton)ovRG_DisposicaoImediata.FindViewById(ovRG_DisposicaoImediata.CheckedRadioButtonId);
            if (radioButton == null) { return ""; }
            int idx = ovRG_DisposicaoImediata.IndexOfChild(radioButton);
            var r = (RadioButton)ovRG_DisposicaoImediata.GetChildAt(idx);
            if (r.Text == GetString(Resource.String.solicitacao_disposicao_imediata_outro))
            {
                return ovTXT_DescricaoDisposicaoImediata.Text;
            }
            return r.Text;
        }

        public void OnCheckedChanged(RadioGroup group, int checkedId)
        {

        }
        #endregion
        #endregion
    }
}
