/*
 * Drives a form for adding, viewing or removing one supplier link of the partner held in
 * RegraParceiro.parceiro. OnCreate loads an existing link from the partner's in-memory list or the
 * repository and reads four settings that hide the type, season and product-class fields or make
 * them required. Each picker fills a *Selecionado field, and SalvarOuAtualizar reads those fields,
 * not the text boxes, when it builds the record. ValidarPercentualParticipacao subtracts the
 * shares of overlapping links from 100 and runs both when the percentage box gains focus and on
 * save.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using com.pelnedex.crm.arquitetura.repository.parceirofornecedor;
using com.pelnedex.crm.arquitetura.regras.parceirofornecedor;
using com.pelnedex.crm.domain.parceirofornecedor;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using ParceiroFornecedor = com.pelnedex.crm.domain.parceirofornecedor.ParceiroFornecedor;
using CRM.Regras.regras;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.parceiro
{
    [Activity(Label = "FornecedorActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.ScreenLayout | ConfigChanges.ScreenSize)]
    public class FornecedorActivity : CRMActivity
    {
        /// <summary>
        /// Null while a new link is being entered; SalvarOuAtualizar creates it on first save.
        /// </summary>
        private ParceiroFornecedor ParceiroFornecedor;

        /// <summary>
        /// Holds -1 when the intent carries no id, which marks a new link.
        /// </summary>
        private long IDParceiroFornecedor;
        TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);
        private TipoFornecedorBO TipoFornecedorBO = new TipoFornecedorBO();
        CustomFormEditText ovTXT_TipoFornecedor => this.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TipoFornecedor);
        /// <summary>
        /// The picked items below are the values saved; the text boxes only display their
        /// Descricao.
        /// </summary>
        TipoFornecedor TipoFornecedorSelecionado = null;
        private FornecedorBO FornecedorBO = new FornecedorBO();

        CustomFormEditText ovTXT_Fornecedor => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Fornecedor);
        Fornecedor FornecedorSelecionado = null;

        private ClasseDeProdutoBO ClasseDeProdutoBO = new ClasseDeProdutoBO();
        CustomFormEditText ovTXT_ClasseDeProduto => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ClasseDeProdutoFornecedor);
        ClasseDeProduto ClasseDeProdutoSelecionada = null;

        private SafraBO SafraBO = new SafraBO();
        CustomFormEditText ovTXT_Safra => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_SafraFornecedor);
        Safra SafraSelecionada = null;

        CustomFormEditText ovTXT_DataInicioVigencia => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataInicioVigencia);
        CustomFormEditText ovTXT_DataFimVigencia => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_DataFimVigencia);

        CustomFormEditText ovTXT_PercentualParticipacao => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PercentualParticipacao);

        ParceiroFornecedorRepository ParceiroFornecedorDAO = ParceiroFornecedorRepository.Instance;

        /// <summary>
        /// Settings from ConfiguracoesBO; the initial values match the fallbacks OnCreate uses when
        /// a setting is missing, so by default type, season and product class are all hidden.
        /// </summary>
        string FORNECEDOR_EXIBIRTIPOFORNECEDOR = "0";
        string FORNECEDOR_EXIBIRSAFRA = "0";
        string FORNECEDOR_EXIBIRCLASSEDEPRODUTO = "0";
        string FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO = "2";

        private ConfiguracoesBO ConfiguracoesBO;

        /// <summary>
        /// True when an existing link was opened; the form is then read-only and only removal is
        /// offered.
        /// </summary>
        bool apenasVisualizacaoERemocao = false;

        public FornecedorActivity() : base(2131560525, "", false, false) { ConfiguracoesBO = new ConfiguracoesBO(); }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.cadastro_parceiro_fornecedor);

            ParceiroFornecedor = null;

            // An id that is not found in the partner's list is loaded through the repository
            // instead, so links not yet in memory still open.
            IDParceiroFornecedor = Intent.GetLongExtra("IDParceiroFornecedor", -1);

            if (IDParceiroFornecedor != -1)
            {
                ParceiroFornecedor = RegraParceiro.parceiro.listFornecedor.Where(f => f.IDParceiroFornecedor.Equals(IDParceiroFornecedor)).FirstOrDefault()
                                                                           ?? ParceiroFornecedorDAO.GetPorID(IDParceiroFornecedor);
                apenasVisualizacaoERemocao = true;
            }

            // Settings are read before PreencheTela and ControlaComponentes, which both depend on
            // them.
            FORNECEDOR_EXIBIRTIPOFORNECEDOR = ConfiguracoesBO.GetValorConfiguracao(DCConfiguracao.FORNECEDOR_EXIBIRTIPOFORNECEDOR) ?? "0";
            FORNECEDOR_EXIBIRSAFRA = ConfiguracoesBO.GetValorConfiguracao(DCConfiguracao.FORNECEDOR_EXIBIRSAFRA) ?? "0";
            FORNECEDOR_EXIBIRCLASSEDEPRODUTO = ConfiguracoesBO.GetValorConfiguracao(DCConfiguracao.FORNECEDOR_EXIBIRCLASSEDEPRODUTO) ?? "0";
            FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO = ConfiguracoesBO.GetValorConfiguracao(DCConfiguracao.FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO) ?? "2";

            PreencheTela();

            ControlaComponentes();

            ovTXT_TipoFornecedor.Click += OvTXT_TipoFornecedor_Click;
            ovTXT_Fornecedor.Click += OvTXT_Fornecedor_Click;
            ovTXT_ClasseDeProduto.Click += OvTXT_ClasseDeProdutoFornecedor_Click;
            ovTXT_Safra.Click += OvTXT_SafraFornecedor_Click;
            ovTXT_PercentualParticipacao.FocusChange += OvTXT_PercentualParticipacao_FocusChange;

            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
            // Fields are prepared as read-only when the partner is locked for editing or an
            // existing link is shown.
            fv.PrepareValidation(FormElements, RegraParceiro.parceiro.bloquearEdicao || apenasVisualizacaoERemocao);
        }

        private void OvTXT_PercentualParticipacao_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Only gaining focus triggers the check; it may overwrite the box with the largest
            // share still allowed.
            if (e.HasFocus)
            {
                string ovTXT_PercentualParticipacao = this.ovTXT_PercentualParticipacao.Text;

                // Text is parsed with the current culture, the same culture ToShortDateString and
                // ToNumero used to write it.
                decimal PercentualParticipacao = string.IsNullOrEmpty(ovTXT_PercentualParticipacao) ? 0 : Convert.ToDecimal(ovTXT_PercentualParticipacao);

                DateTime? DataInicio = string.IsNullOrEmpty(this.ovTXT_DataInicioVigencia.Text) ? null as DateTime? : Convert.ToDateTime(this.ovTXT_DataInicioVigencia.Text);
                DateTime? DataFim = string.IsNullOrEmpty(this.ovTXT_DataFimVigencia.Text) ? null as DateTime? : Convert.ToDateTime(this.ovTXT_DataFimVigencia.Text);

                ValidarPercentualParticipacao(ClasseDeProdutoSelecionada?.IDClasseDeProduto, PercentualParticipacao, DataInicio, DataFim, SafraSelecionada?.IDSafra);
            }
        }

        private void ControlaComponentes()
        {
            // "0" hides the whole row (the field's grandparent TableRow), "1" makes the field
            // required, "2" shows it as optional; any other value leaves the layout as is.
            switch (FORNECEDOR_EXIBIRTIPOFORNECEDOR)
            {
                case "0":
                    ((TableRow)ovTXT_TipoFornecedor.Parent.Parent).Visibility = ViewStates.Gone;
                    break;
                case "1":
                    ovTXT_TipoFornecedor.attr_isRequired = true;
                    break;
                case "2":
                    ovTXT_TipoFornecedor.attr_isRequired = false;
                    break;
            }
            switch (FORNECEDOR_EXIBIRSAFRA)
            {
                case "0":
                    ((TableRow)ovTXT_Safra.Parent.Parent).Visibility = ViewStates.Gone;
                    break;
                case "1":
                    ovTXT_Safra.attr_isRequired = true;
                    break;
                case "2":
                    ovTXT_Safra.attr_isRequired = false;
                    break;
            }
            // This setting uses a different mapping: "0" optional, "1" required, "2" hidden.
            switch (FORNECEDOR_EXIBICAO_CLASSEDEPRODUTO)
            {
                case "0":
                    ovTXT_ClasseDeProduto.attr_isRequired = false;
                    break;
                case "1":
                    ovTXT_ClasseDeProduto.attr_isRequired = true;
                    break;
                case "2":
                    ((TableRow)ovTXT_ClasseDeProduto.Parent.Parent).Visibility = ViewStates.Gone;
                    break;
            }
        }

        private void PreencheTela()
        {
            // New links have nothing to show.
            if (ParceiroFornecedor == null)
                return;

            // The type, class and season are loaded only when their id is set, so the matching
            // *Selecionado stays null and its box empty otherwise.
            if (ParceiroFornecedor.IDTipoFornecedor != null)
                TipoFornecedorSelecionado = TipoFornecedorBO.Get((long)ParceiroFornecedor.IDTipoFornecedor);
            ovTXT_TipoFornecedor.Text = TipoFornecedorSelecionado?.Descricao;
            FornecedorSelecionado = FornecedorBO.Get(ParceiroFornecedor.IDFornecedor);
            ovTXT_Fornecedor.Text = FornecedorSelecionado?.Descricao;

            if (ParceiroFornecedor.IDClasseDeProduto != null)
                ClasseDeProdutoSelecionada = ClasseDeProdutoBO.Get((long)ParceiroFornecedor.IDClasseDeProduto);
            ovTXT_ClasseDeProduto.Text = ClasseDeProdutoSelecionada?.Descricao;

            if (ParceiroFornecedor.IDSafra != null)
                SafraSelecionada = SafraBO.Get((long)ParceiroFornecedor.IDSafra);
            ovTXT_Safra.Text = SafraSelecionada?.Descricao;

            ovTXT_DataInicioVigencia.Text = ParceiroFornecedor.DataInicioVigencia?.ToShortDateString();
            ovTXT_DataFimVigencia.Text = ParceiroFornecedor.DataFimVigencia?.ToShortDateString();
            ovTXT_PercentualParticipacao.Text = ParceiroFornecedor.PercentualParticipacao.ToNumero(0, false);
            // The percentage can be edited only when a product class is set, matching the picker's
            // select and clear callbacks.
            ovTXT_PercentualParticipacao.Enabled = ParceiroFornecedor.IDClasseDeProduto != null;
        }

        private async void OvTXT_ClasseDeProdutoFornecedor_Click(object sender, EventArgs e)
        {
            var lista = await DroidUtils.EditText(() => ClasseDeProdutoBO.GetList(WhereFilter: null, default(int?), null, false, true), sender, true);

            // With setting "1", only classes whose ListarEmFornecedorDoParceiro flag is true are
            // offered; a null flag counts as false.
            switch (FORNECEDOR_EXIBIRCLASSEDEPRODUTO)
            {
                case "1":
                    lista = lista.Where(i => i.ListarEmFornecedorDoParceiro.GetValueOrDefault()).ToList();

                    break;
            }

            abreSeletorPopupLimitado(GetString(Resource.String.Selecione_o_classedeproduto), lista, (View)sender,
                (s1, e1) =>
                {
                    ClasseDeProdutoSelecionada = ObjectTypeHelper.Cast<ClasseDeProduto>(e1.Parent.GetItemAtPosition(e1.Position));
                    // A new class resets the percentage and makes it required and editable;
                    // PrepareValidation runs again so the changed required flag is applied.
                    ovTXT_PercentualParticipacao.Text = "";
                    ovTXT_PercentualParticipacao.attr_isRequired = true;
                    ovTXT_PercentualParticipacao.Enabled = true;
                    ((EditText)sender).Text = ClasseDeProdutoSelecionada.Descricao;
                    fv.PrepareValidation(FormElements);
                },
                 (string descricao) => lista?.Where(f => (f.Descricao.ToUpperInvariant().Contains(descricao.ToUpperInvariant()) || f.Codigo.ToString().Contains(descricao.ToUpperInvariant()))).OrderBy(f => f.Descricao).ToList(),
            null,
                (ev, ar) =>
                {
                    // Clearing undoes the select callback: the percentage is emptied, made
                    // optional and locked.
                    ClasseDeProdutoSelecionada = null;
                    ovTXT_PercentualParticipacao.Text = "";
                    ovTXT_PercentualParticipacao.attr_isRequired = false;
                    ovTXT_PercentualParticipacao.Enabled = false;
                    ovTXT_ClasseDeProduto.Text = "";
                    fv.PrepareValidation(FormElements);
                });
        }

        private async void OvTXT_SafraFornecedor_Click(object sender, EventArgs e)
        {
            // A hidden season row should never be clicked; this guards it anyway.
            if (FORNECEDOR_EXIBIRSAFRA == "0")
                return;

            var lista = await DroidUtils.EditText(() => SafraBO.GetListTodasSafrasAtivas(), sender, true);

            abreSeletorPopupLimitado(GetString(Resource.String.Safra_selecionar), lista, (View)sender,
                (s1, e1) =>
                {
                    SafraSelecionada = ObjectTypeHelper.Cast<Safra>(e1.Parent.GetItemAtPosition(e1.Position));
                    // A season's own start and end dates are copied into the validity fields, and
                    // each date the season defines is locked; a season with no end date leaves the
                    // end field editable.
                    ovTXT_DataInicioVigencia.Text = SafraSelecionada?.DataInicio?.ToShortDateString() ?? "";
                    ovTXT_DataInicioVigencia.Enabled = SafraSelecionada?.DataInicio == null;
                    ovTXT_DataFimVigencia.Text = SafraSelecionada?.DataFim?.ToShortDateString() ?? "";
                    ovTXT_DataFimVigencia.Enabled = SafraSelecionada?.DataFim == null;
                    ((EditText)sender).Text = SafraSelecionada?.Descricao;
                },
                descricao => lista?.Where(f => (f.Descricao.ToUpperInvariant().Contains(descricao.ToUpperInvariant()) || f.Codigo.ToString().Contains(descricao.ToUpperInvariant()))).OrderBy(f => f.Descricao).ToList(),
                null,
                (ev, ar) =>
                {
                    // Clearing the season unlocks and empties both dates.
                    SafraSelecionada = null;
                    ovTXT_Safra.Text = "";
                    ovTXT_DataInicioVigencia.Text = "";
                    ovTXT_DataInicioVigencia.Enabled = true;
                    ovTXT_DataFimVigencia.Text = "";
                    ovTXT_DataFimVigencia.Enabled = true;
                });
        }

        private async void OvTXT_Fornecedor_Click(object sender, EventArgs e)
        {
            // With a supplier type picked, only suppliers of that type are listed; otherwise
            // GetList("") supplies the list.
            var lista = await DroidUtils.EditText(() => TipoFornecedorSelecionado != null ? FornecedorBO.GetListPorTipoFornecedor(TipoFornecedorSelecionado.IDTipoFornecedor) : FornecedorBO.GetList(""), sender, true);

            abreSeletorPopupLimitado(GetString(Resource.String.Fornecedor_selecionar), lista, (View)sender,
                (s1, e1) =>
                {
                    FornecedorSelecionado = ObjectTypeHelper.Cast<Fornecedor>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = FornecedorSelecionado.Descricao;
                },
                descricao => lista?.Where(f => (f.Descricao.ToUpperInvariant().Contains(descricao.ToUpperInvariant()) || f.Codigo.ToString().Contains(descricao.ToUpperInvariant()))).OrderBy(f => f.Descricao).ToList(),
                null,
                (ev, ar) =>
                {
                    FornecedorSelecionado = null;
                    ovTXT_Fornecedor.Text = "";
                });
        }

        private async void OvTXT_TipoFornecedor_Click(object sender, EventArgs e)
        {
            // Same guard as the season picker, for a hidden type row.
            if (FORNECEDOR_EXIBIRTIPOFORNECEDOR == "0")
                return;

            var lista = await DroidUtils.EditText(() => TipoFornecedorBO.GetListAtivos(), sender, true);

            abreSeletorPopupLimitado(GetString(Resource.String.Selecione_o_tipodefornecedor), lista, (View)sender,
                (s1, e1) =>
                {
                    TipoFornecedorSelecionado = ObjectTypeHelper.Cast<TipoFornecedor>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = TipoFornecedorSelecionado.Descricao;
                },
                descricao => lista?.Where(f => (f.Descricao.ToUpperInvariant().Contains(descricao.ToUpperInvariant()) || f.Codigo.ToString().Contains(descricao.ToUpperInvariant()))).OrderBy(f => f.Descricao).ToList(),
                null,
                (ev, ar) =>
                {
                    TipoFornecedorSelecionado = null;
                    ovTXT_TipoFornecedor.Text = "";
                });
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.normal_action_bar_salvar_padrao_remover, menu);

            // Save is offered only for new links on an unlocked partner; remove only for existing
            // links on an unlocked partner.
            menu.FindItem(Resource.Id.action_Salvar_Submenu_Salvar_Padrao).SetVisible(!(apenasVisualizacaoERemocao || RegraParceiro.parceiro.bloquearEdicao));
            menu.FindItem(Resource.Id.action_Remover_item).SetVisible(apenasVisualizacaoERemocao && !RegraParceiro.parceiro.bloquearEdicao);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_Remover_item:
                    abreConfirmacao(Resource.String.Excluir_item, Resource.String.Tem_certeza_Excluir, (s1, e1) =>
                    {
                        // The message from Excluir is shown and the screen closes with Ok whatever
                        // the first item of the result.
                        Tuple<bool, string> retorno = RegraParceiroFornecedor.Excluir(ParceiroFornecedor.IDParceiroFornecedor, true);
                        DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.Bottom);
                        SetResult(Result.Ok);
                        Finish();
                    });
                    break;
                case Resource.Id.action_Salvar_Submenu_Salvar_Padrao:
                    // The screen closes only when the save succeeds; otherwise the user stays on
                    // the form with the message shown.
                    if (SalvarOuAtualizar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        public bool SalvarOuAtualizar()
        {
            // Required-field validation runs first; nothing is written to ParceiroFornecedor when
            // it fails.
            if (!fv.Validate(FormElements))
                return false;

            if (ParceiroFornecedor == null)
                ParceiroFornecedor = new ParceiroFornecedor();

            // The link is always tied to the partner currently held by RegraParceiro.
            ParceiroFornecedor.IDParceiro = RegraParceiro.parceiro.idParceiro;

            ParceiroFornecedor.IDTipoFornecedor = TipoFornecedorSelecionado?.IDTipoFornecedor;
            ParceiroFornecedor.TipoFornecedor = TipoFornecedorSelecionado?.Descricao;

            // FornecedorSelecionado is dereferenced without a null check, so it must be set by
            // this point.
            ParceiroFornecedor.IDFornecedor = FornecedorSelecionado.idfornecedor;
            ParceiroFornecedor.Descricao = FornecedorSelecionado.Descricao;

            ParceiroFornecedor.IDClasseDeProduto = ClasseDeProdutoSelecionada?.IDClasseDeProduto;
            ParceiroFornecedor.ClasseDeProduto = ClasseDeProdutoSelecionada?.Descricao;

            ParceiroFornecedor.IDSafra = SafraSelecionada?.IDSafra;
            ParceiroFornecedor.Safra = SafraSelecionada?.Descricao;

            // Rejects a second active link with the same class, supplier and season; the check is
            // skipped when no class is picked. Two null season ids compare equal, so two links
            // without a season count as the same.
            if (ParceiroFornecedor.IDClasseDeProduto != null && RegraParceiro.parceiro.listFornecedor.Where(a => !a.excluido
                                                                                                                && ParceiroFornecedor.IDClasseDeProduto.Equals(a.IDClasseDeProduto)
                                                                                                                && ParceiroFornecedor.IDFornecedor.Equals(a.IDFornecedor)
                                                                                                                && ParceiroFornecedor.IDSafra.Equals(a.IDSafra)).Count() > 0)
            {
                DCUtils.MostraMensagem(string.Empty, TZ.MSG_FORNECEDORVINCULADOCOMCLASSEPRODUTO(), DCMessagePosition.Bottom);
                return false;
            }

            string ovTXT_DataInicioVigencia = this.ovTXT_DataInicioVigencia.Text;
            ParceiroFornecedor.DataInicioVigencia = string.IsNullOrEmpty(ovTXT_DataInicioVigencia) ? null as DateTime? : Convert.ToDateTime(ovTXT_DataInicioVigencia);

            string ovTXT_DataFimVigencia = this.ovTXT_DataFimVigencia.Text;
            ParceiroFornecedor.DataFimVigencia = string.IsNullOrEmpty(ovTXT_DataFimVigencia) ? null as DateTime? : Convert.ToDateTime(ovTXT_DataFimVigencia);

            // Cleared first so that emptying the box stores null rather than keeping an old value.
            ParceiroFornecedor.PercentualParticipacao = null;
            if (!string.IsNullOrEmpty(this.ovTXT_PercentualParticipacao.Text))
                ParceiroFornecedor.PercentualParticipacao = Convert.ToDecimal(this.ovTXT_PercentualParticipacao.Text);

            // The share check runs only when a percentage was entered.
            if (ParceiroFornecedor.PercentualParticipacao != null &&
                !ValidarPercentualParticipacao(ClasseDeProdutoSelecionada?.IDClasseDeProduto,
                                           (decimal)ParceiroFornecedor.PercentualParticipacao,
                                           ParceiroFornecedor.DataInicioVigencia,
                                           ParceiroFornecedor.DataFimVigencia,
                                           SafraSelecionada?.IDSafra))
                return false;

            // The rule call does the storing; its message is shown only on failure.
            var retorno = RegraParceiroFornecedor.SalvarOuAtualizar(ParceiroFornecedor, true);
            if (!retorno.Item1)
            {
                DCUtils.MostraMensagem(string.Empty, retorno.Item2, DCMessagePosition.Bottom);
                return retorno.Item1;
            }

            return retorno.Item1;
        }

        /// <summary>
        /// Tests whether Data lies between DataInicio and DataFim; a null DataFim means no upper
        /// limit. Inclusivo decides whether the endpoints count; for example 10 lies inside 10..20
        /// only when inclusive.
        /// </summary>
        public static bool Between(DateTime Data, DateTime DataInicio, DateTime? DataFim, bool Inclusivo = true)
        {
            if (Inclusivo) // true = inclusivo
                return Data >= DataInicio && (!DataFim.HasValue || Data <= DataFim.Value);
            else
                return Data > DataInicio && (!DataFim.HasValue || Data < DataFim.Value);
        }

        /// <summary>
        /// Starts from 100 and subtracts, truncated to whole units by Convert.ToInt32 rounding (a
        /// null share counts as zero), the share of every active link with the same class and
        /// season whose validity overlaps the given period. Null ids widen the match to all classes
        /// or all seasons. Example: existing 30% from January to June and a new period March to
        /// December overlap, leaving 70; entering 80 shows a message, writes 70 into the box and
        /// returns false.
        /// </summary>
        public bool ValidarPercentualParticipacao(long? IDClasseDeProduto, decimal Valor, DateTime? InicioVigencia, DateTime? FimVigencia, long? IDSafra)
        {
            decimal PercentualParticipacao = 100;

            List<ParceiroFornecedor> ListaFornecedor = RegraParceiro.parceiro.listFornecedor.Where(x => x.excluido == false).ToList();

            if (IDClasseDeProduto.HasValue)
                ListaFornecedor = ListaFornecedor.Where(x => x.IDClasseDeProduto == IDClasseDeProduto).ToList();

            if (IDSafra.HasValue)
                ListaFornecedor = ListaFornecedor.Where(x => x.IDSafra == IDSafra).ToList();

            foreach (var item in ListaFornecedor)
            {
                DateTime? ProdutoInicioVigencia = null;
                if (item.DataInicioVigencia != null)
                    ProdutoInicioVigencia = Convert.ToDateTime(item.DataInicioVigencia);

                DateTime? ProdutoFimVigencia = null;
                if (item.DataFimVigencia != null)
                    ProdutoFimVigencia = Convert.ToDateTime(item.DataFimVigencia);

                // Missing dates mean open-ended periods, so they are widened to the minimum and
                // maximum DateTime before comparing.
                if (ProdutoInicioVigencia == null)
                    ProdutoInicioVigencia = DateTime.MinValue;

                if (ProdutoFimVigencia == null)
                    ProdutoFimVigencia = DateTime.MaxValue;

                // The parameters are widened once, on the first pass; later passes see the already
                // set values.
                if (InicioVigencia == null)
                    InicioVigencia = DateTime.MinValue;

                if (FimVigencia == null)
                    FimVigencia = DateTime.MaxValue;

                // Two periods overlap when any endpoint of one falls inside the other; the four
                // Between calls test each endpoint in turn, inclusively.
                if (Between((DateTime)ProdutoInicioVigencia, (DateTime)InicioVigencia, FimVigencia) ||
                    Between((DateTime)ProdutoFimVigencia, (DateTime)InicioVigencia, FimVigencia) ||
                    Between((DateTime)InicioVigencia, (DateTime)ProdutoInicioVigencia, ProdutoFimVigencia) ||
                    Between((DateTime)FimVigencia, (DateTime)ProdutoInicioVigencia, ProdutoFimVigencia))
                {
                    Int32 a = Convert.ToInt32(item.PercentualParticipacao);
                    PercentualParticipacao = PercentualParticipacao - a;
                }
            }

            // When the overlapping links already reach or exceed 100, no share is left: the box is
            // set to "0" and any value is rejected.
            if (PercentualParticipacao <= 0)
            {
                DCUtils.MostraMensagem(string.Empty, TZ.MSG_CLASSEPRODUTOEXEDEVALORTOTALDEPARTICIPACAO(), DCMessagePosition.Bottom);
                ovTXT_PercentualParticipacao.Text = "0";
                return false;
            }

            // Equal to the remainder is allowed; only values above it fail, and the box is reset
            // to the remainder.
            if (Valor > PercentualParticipacao)
            {
                DCUtils.MostraMensagem(string.Empty, TZ.MSG_PERCENTUALDEPARTICIPACAONAOPODESERMAIORQUE() + string.Format(" {0}%", PercentualParticipacao), DCMessagePosition.Bottom);
                ovTXT_PercentualParticipacao.Text = PercentualParticipacao.ToNumero(0, false);
                return false;
            }

            return true;
        }
    }
}
