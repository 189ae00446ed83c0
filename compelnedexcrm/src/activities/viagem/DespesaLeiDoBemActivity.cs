/*
 * Android screen for creating, editing or deleting one Lei do Bem entry of a travel expense, which
 * ties a partner and a service to a percentage and a value. OnCreate reads the intent extras,
 * loads the expense and its current entry list, then either finds the entry being edited or starts
 * a new one, fills the fields and wires the events. Popup pickers set the selected partner and
 * service, which Salvar later copies into the entry. Leaving the percentage or value field
 * recomputes the other from the expense total. The save menu item validates and saves only when
 * something changed; the delete item asks for confirmation first.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.despesaviagem;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Drarator.Commom;
using static CRM.DAO.Contexto;
using static Drarator.Commom.TZ;
using DespesaLeiDoBemEnt = CRM.Entidades.entidades.DespesaLeiDoBem;
namespace com.pelnedex.crm.activities.viagem
{
    /// <summary>
    /// Rotation and screen-size changes do not recreate the activity, so in-memory state such as
    /// the selected partner and service survives them.
    /// </summary>
    [Activity(Label = "DespesaLeiDoBemActivity", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class DespesaLeiDoBemActivity : CRMActivity
    {
        /* Intent /out Parameters */
        private long IDDespesaViagem;
        /// <summary>
        /// Set only when the IDDespesaViagem extra is present; its valor is the base for the
        /// percentage and value conversions.
        /// </summary>
        private DespesaViagem despesa;

        /* Global Variables */
        private string valorAtualValor { get; set; }
        /// <summary>
        /// This field and valorAtualValor hold the field text captured when the field gained focus;
        /// CalcularValor compares against them on focus loss so it recomputes only when the text
        /// was edited.
        /// </summary>
        private string valorAtualPercentual { get; set; }
        /// <summary>
        /// Set from the existing entry in OnCreate or by the service picker; cleared when a
        /// different partner is picked.
        /// </summary>
        private ServicoAtendimento servicoSelecionado { get; set; }
        /// <summary>
        /// Set from the existing entry in OnCreate or by the partner picker; the service picker
        /// refuses to open while this is null.
        /// </summary>
        private Parceiro parceiroSelecionado { get; set; }

        /// <summary>
        /// Null means a new entry: the delete menu item stays hidden and AssociaValoresCampos
        /// stores 0 as the ID.
        /// </summary>
        private long? IDDespesaLeiDoBem;
        private decimal? valorPendente;
        private decimal? PercentualPendente;
        /// <summary>
        /// The entry being edited, either taken from the expense's list or created new with ID 0
        /// and novo set.
        /// </summary>
        private LeiDoBemDespesaViagem LeiDoBemDespesaViagem;

        /// <summary>
        /// Label for the partner field and the picker title, taken from MobileContext with the
        /// supplier resource string as argument.
        /// </summary>
        string nomenclaturaParceiro => MobileContext.Instance.getNomenclaturaProdutor(GetString(Resource.String.text_fornecedor));

        /* Elementos de Tela */
        private TableLayout ovTLParent => FindViewById<TableLayout>(Resource.Id.ovTLParent);
        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they only work after
        /// SetContentView has run.
        /// </summary>
        private CustomFormEditText ovTXT_Parceiro => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Parceiro);
        private CustomFormEditText ovTXT_Servico => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Servico);
        private CustomFormEditText ovTXT_Percentual => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Percentual);
        private CustomFormEditText ovTXT_Valor => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Valor);
        private TextView ovLBL_Valor => FindViewById<TextView>(Resource.Id.ovLBL_Valor);
        private TextView ovLB_ParceiroDescricao => FindViewById<TextView>(Resource.Id.ovLB_ParceiroDescricao);

        //Lib Calculos e Operações
        NumberFormatInfo configMonetariaSemPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.VALOR_TOTAL);
        /// <summary>
        /// The prefixed format is used only for its currency symbol; the format without a prefix
        /// both displays and parses the value field.
        /// </summary>
        NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(), TipoMonetario.VALOR_TOTAL);

        /*Controller*/
        ViagemRepository viagemDAO = ViagemRepository.Instance;

        /// <summary>
        /// The base class receives the screen title text.
        /// </summary>
        public DespesaLeiDoBemActivity() : base(TZ.TXT_LEIDOBEM()) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Setup stops here when FechandoActivity reports true.
            if (FechandoActivity()) return;

            // Setar View
            SetContentView(Resource.Layout.DespesaLeiDoBem);

            // Leitura dos Parametros
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDDespesaViagem")))
            {
                IDDespesaViagem = Convert.ToInt64(Intent.GetStringExtra("IDDespesaViagem"));
                // Item1 of the returned tuple is the expense itself.
                despesa = RegraDespesaViagem.FindDespesaViagem(IDDespesaViagem, false).Item1;

                // The entry list is reloaded from the repository so the lookup by
                // IDDespesaLeiDoBem below works on current rows.
                despesa.listLeiDoBemDespesaViagem = viagemDAO.GetListLeiDoBemPorDespesaViagem(IDDespesaViagem);
            }

            ovLB_ParceiroDescricao.Text = nomenclaturaParceiro;
            // Disabled, so it cannot take focus; the value is normally filled from the percentage
            // through CalcularValor.
            ovTXT_Valor.Enabled = false;

            // The same element list drives the read-only lock below and the validation in Salvar.
            FormElements = el.ItensMenu(ovTLParent, false, false, false);

            // The form is read-only while the trip awaits approval and does not allow changes.
            if (RegraViagem.viagem_aguardando_aprovacao && RegraViagem.viagem.permitirAlteracao == false)
            {
                //Tela apenas Leitura
                foreach (var item in FormElements)
                {
                    item.Input.Enabled = false;
                    item.Input.Focusable = false;
                    item.Input.ClearFocus();
                }

                DroidUtils.ClearFocus();
            }

            // Runs once here because the label text is appended to, not replaced.
            PreparaSiglaMoeda();
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("PercentualPendente")))
                PercentualPendente = Convert.ToDecimal(Intent.GetStringExtra("PercentualPendente"));

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("valorPendente")))
                valorPendente = Convert.ToDecimal(Intent.GetStringExtra("valorPendente"));

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("IDDespesaLeiDoBem")))
            {
                IDDespesaLeiDoBem = Convert.ToInt64(Intent.GetStringExtra("IDDespesaLeiDoBem"));
                // Matches the entry in the freshly loaded list by its ID.
                LeiDoBemDespesaViagem = despesa.listLeiDoBemDespesaViagem.Where(c => c.IDDespesaLeiDoBem == IDDespesaLeiDoBem).FirstOrDefault();

                // Partner and service selections are rebuilt from the stored entry so the form can
                // be saved without reopening the pickers; the partner name comes from the
                // repository, not from the entry.
                parceiroSelecionado = new Parceiro();
                var parceiro = ParceiroRepository.Instance.GetPorID(LeiDoBemDespesaViagem.IDParceiro);
                parceiroSelecionado.idParceiro = parceiro.idParceiro;
                parceiroSelecionado.nome = parceiro.nome;

                servicoSelecionado = new ServicoAtendimento();
                servicoSelecionado.idServicoAtendimento = LeiDoBemDespesaViagem.IDServicoAtendimento;
                servicoSelecionado.servico_descricao = LeiDoBemDespesaViagem.Servico;
            }
            else
            {
                // A new entry has ID 0, which AlterouRegistro treats as changed, so a new entry is
                // always saved.
                LeiDoBemDespesaViagem = new LeiDoBemDespesaViagem();
                LeiDoBemDespesaViagem.novo = true;
                LeiDoBemDespesaViagem.IDDespesaLeiDoBem = 0;
            }

            // Links the entry to the expense; this stays 0 when the IDDespesaViagem extra was
            // missing.
            LeiDoBemDespesaViagem.IDDespesaViagem = IDDespesaViagem;

            /*Iniciar Controles de Tela*/
            PreencherTela();

            /*Eventos*/
            ovTXT_Parceiro.Click += ovTXT_Parceiro_Click;
            ovTXT_Servico.Click += ovTXT_Servico_Click;
            ovTXT_Percentual.FocusChange += ovTXT_Percentual_FocusChange;
            // Both fields go through CalcularValor, each in its own mode.
            ovTXT_Valor.FocusChange += ovTXT_Valor_FocusChange;

            // Validation is prepared last, over the same FormElements used by Salvar.
            fv.PrepareValidation(FormElements);
        }

        private void PreencherTela()
        {
            // Empty when no partner is selected, as for a new entry.
            ovTXT_Parceiro.Text = parceiroSelecionado?.ToString() ?? "";
            ovTXT_Servico.Text = LeiDoBemDespesaViagem.Servico ?? "";
            // Shows the percentage with two decimals.
            ovTXT_Percentual.Text = LeiDoBemDespesaViagem.Percentual.ToNumero(2,false, false) ?? "";
            // Shows the value in currency format without the currency prefix, matching what
            // AssociaValoresCampos parses back.
            ovTXT_Valor.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", LeiDoBemDespesaViagem.Valor);
        }

        private void PreparaSiglaMoeda()
        {
            string simboloMonetarioDespesa = configMonetariaComPrefixo.CurrencySymbol;
            // Appends " (symbol)" to the label text, so the currency appears next to the value
            // caption.
            ovLBL_Valor.Text += " (" + simboloMonetarioDespesa + ")";
        }

        /// <summary>
        /// On focus gain it stores the current text; on focus loss, if the text changed, it clears
        /// the other field and fills it again from the expense total. Example: percentage 25 on an
        /// expense of 200 gives 0.25 × 200 = 50; value 50 on 200 gives 50 / 200 × 100 = 25.00.
        /// </summary>
        private void CalcularValor(object sender, View.FocusChangeEventArgs e, EnumModoLeiDoBemDespesa Modo)
        {
            string ValorAtual = null;
            decimal? valor = null;
            decimal valornumerico = 0;
            switch (Modo)
            {
                case EnumModoLeiDoBemDespesa.PERCENTUAL:

                    ValorAtual = ((EditText)sender).Text;

                    if (e.HasFocus)
                    {
                        valorAtualPercentual = ValorAtual;
                        return;
                    }

                    if (valorAtualPercentual.Equals(ValorAtual))
                        return;

                    valorAtualPercentual = ValorAtual;
                    // Cleared before parsing, so an emptied percentage also leaves the value
                    // blank.
                    ovTXT_Valor.Text = string.Empty;

                    if (string.IsNullOrEmpty(valorAtualPercentual))
                        return;

                    // Convert.ToDecimal parses with the current culture.
                    valornumerico = Convert.ToDecimal(valorAtualPercentual);
                    valor = (valornumerico / 100) * despesa.valor;
                    ovTXT_Valor.Text = string.Format(configMonetariaSemPrefixo, "{0:C}", valor);

                    break;
                case EnumModoLeiDoBemDespesa.VALOR:

                    ValorAtual = ((EditText)sender).Text;

                    if (e.HasFocus)
                    {
                        valorAtualValor = ValorAtual;
                        return;
                    }

                    if (valorAtualValor.Equals(ValorAtual))
                        return;

                    valorAtualValor = ValorAtual;
                    // The percentage is cleared before being refilled from the new value.
                    ovTXT_Percentual.Text = string.Empty;

                    // An empty value counts as 0, which gives a percentage of 0.
                    valor = string.IsNullOrEmpty(valorAtualValor) ? 0 : Convert.ToDecimal(valorAtualValor);
                    if (!valor.HasValue)
                        return;

                    valornumerico =((decimal)valor / despesa.valor) * 100;

                    // Written with two decimals, in the same format PreencherTela uses.
                    ovTXT_Percentual.Text = valornumerico.ToNumero(2,false, false);

                    break;
            }

        }


        #region Menu
        /// <summary>
        /// When the trip does not allow changes both items are hidden; otherwise save (menu5) is
        /// shown and delete only for an existing entry.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;

            MenuInflater.Inflate(Resource.Menu.MenuDespesaLeiDoBem, menu);

            if (RegraViagem.viagem != null && RegraViagem.viagem.permitirAlteracao == false)
            {
                menu.FindItem(Resource.Id.mnu_excluirLeiDoBem).SetVisible(false);
                menu.FindItem(Resource.Id.menu5).SetVisible(false);
            }
            else
            {
                menu.FindItem(Resource.Id.mnu_excluirLeiDoBem).SetVisible(IDDespesaLeiDoBem != null);
                menu.FindItem(Resource.Id.menu5).SetVisible(true);
            }

            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.mnu_excluirLeiDoBem:
                    // On confirmation the entry is deleted by its ID and the screen closes with
                    // Result.Ok; cancelling does nothing.
                    abreConfirmacao(R_strings.tituloMensagemConfirmacao, R_strings.msg_exclui, (s1, e1) =>
                    {
                        new CRM.Regras.regras.DespesaLeiDoBemBO(null, null).Excluir(LeiDoBemDespesaViagem.IDDespesaLeiDoBem);

                        SetResult(Result.Ok);
                        Finish();
                    },
                    (s1, e1) =>
                    {

                    });

                    break;
                case Resource.Id.menu5:
                    // The screen closes only when Salvar returns true, which includes the case
                    // where nothing changed and nothing was written.
                    if (Salvar())
                    {
                        SetResult(Result.Ok);
                        Finish();
                    }
                    break;
            }

            // The base handler runs for every item, including the two handled above.
            return base.OnOptionsItemSelected(item);
        }
        #endregion

        #region Submit
        /// <summary>
        /// Order: clear focus, form validation, range check, change check, copy of screen values
        /// into the entry, then the save call. Any exception is shown as a centred message and
        /// returns false, so the screen stays open.
        /// </summary>
        private bool Salvar()
        {
            try
            {
                DroidUtils.ClearFocus();
                if (!fv.Validate(FormElements))
                    return false;

                if (!ValidaLeiDoBem())
                    return false;

                if (!AlterouRegistro())
                    return true;

                AssociaValoresCampos();
                // The entity is built from the entry after AssociaValoresCampos, so it carries the
                // current screen values.
                new CRM.Regras.regras.DespesaLeiDoBemBO(null, null).Salvar(new DespesaLeiDoBemEnt()
                {
                    IDDespesaLeiDoBem = LeiDoBemDespesaViagem.IDDespesaLeiDoBem,
                    IDDespesaViagem = LeiDoBemDespesaViagem.IDDespesaViagem,
                    IDParceiro = LeiDoBemDespesaViagem.IDParceiro,
                    IDServicoAtendimento = LeiDoBemDespesaViagem.IDServicoAtendimento,
                    Percentual = LeiDoBemDespesaViagem.Percentual,
                    Valor = LeiDoBemDespesaViagem.Valor
                }, null);

                return true;
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                return false;
            }
        }

        /// <summary>
        /// The percentage must be above 0 and at most 100: 0 and 100.5 are rejected, 100 is
        /// accepted. A failure shows the message at the bottom and returns false.
        /// </summary>
        private bool ValidaLeiDoBem()
        {
            try
            {
                if (ovTXT_Percentual.Text.ToDecimal().Value==0 || ovTXT_Percentual.Text.ToDecimal().Value>100)
                    throw new Exception(TXT_PERCENTUAL_ZERO_100());

                return true;
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, ex.Message, DCMessagePosition.BOTTOM);
                return false;
            }
        }

        /// <summary>
        /// For a new entry IDDespesaLeiDoBem is null, so the stored ID stays 0.
        /// </summary>
        private void AssociaValoresCampos()
        {
            LeiDoBemDespesaViagem.IDDespesaLeiDoBem = IDDespesaLeiDoBem ?? 0;
            LeiDoBemDespesaViagem.IDDespesaViagem = IDDespesaViagem;
            LeiDoBemDespesaViagem.IDParceiro = parceiroSelecionado.idParceiro;
            LeiDoBemDespesaViagem.Parceiro = parceiroSelecionado.nome;
            // The service ID goes through Convert.ToInt64 before being stored.
            LeiDoBemDespesaViagem.IDServicoAtendimento = Convert.ToInt64(servicoSelecionado.idServicoAtendimento);
            LeiDoBemDespesaViagem.Servico = servicoSelecionado.servico_descricao;
            LeiDoBemDespesaViagem.Percentual = ovTXT_Percentual.Text.ToDecimal().Value;
            // Parsed with the same prefix-free format used to display it.
            LeiDoBemDespesaViagem.Valor = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Valor.Text, configMonetariaSemPrefixo);
        }

        /// <summary>
        /// A new entry, or one with ID 0, always counts as changed. Otherwise each field is
        /// compared with the stored entry, and the first difference returns true.
        /// </summary>
        private bool AlterouRegistro()
        {
            if (LeiDoBemDespesaViagem == null || LeiDoBemDespesaViagem.IDDespesaLeiDoBem == 0)
                return true;

            if (!IDDespesaViagem.Equals(LeiDoBemDespesaViagem.IDDespesaViagem))
                return true;

            if (!ovTXT_Parceiro.Text.Equals(LeiDoBemDespesaViagem.Parceiro ?? string.Empty))
                return true;

            if (!ovTXT_Servico.Text.Equals(LeiDoBemDespesaViagem.Servico ?? string.Empty))
                return true;

            if (!ovTXT_Percentual.Text.ToDecimal().Equals(LeiDoBemDespesaViagem.Percentual))
                return true;

            // The value is compared only when the field has text; an empty value field counts as
            // unchanged.
            if (!string.IsNullOrEmpty(ovTXT_Valor.Text))
                if (!ovTXT_Valor.Text.ToDecimal().Value.Equals(LeiDoBemDespesaViagem.Valor))
                    return true;

            return false;
        }
        #endregion

        #region Eventos
        /// <summary>
        /// Lists the partners for the current user over the trip's dates, using today's date as the
        /// end when the trip has no arrival date. Picking a different partner clears the service,
        /// since the service choices depend on the partner; cancelling clears the selected partner.
        /// </summary>
        private async void ovTXT_Parceiro_Click(object sender, EventArgs e)
        {
            if (!ovTXT_Parceiro.Enabled)
                return;

            long IDUsuario = CRM.DAO.Contexto.Instance.IDUsuario;
            DateTime dataSaida = Convert.ToDateTime(RegraViagem.viagem.dataSaida);
            DateTime dataChegada = RegraViagem.viagem.dataChegada != null ? Convert.ToDateTime(RegraViagem.viagem.dataChegada) : Instance.DataHoraAtual.Date;

            var lstParceiro = await new CRM.Regras.regras.ParceiroBO(null, null).BuscaParceiroServicoLeiDoBemAsync(IDUsuario, dataSaida, dataChegada, string.Empty);

            abreSeletorPopup(nomenclaturaParceiro, lstParceiro.Select(x => new Parceiro()
            {
                idParceiro = x.IDParceiro,
                descricao = x.Descricao,
                nome = x.nome
            }).ToList(), (View)sender,
                  (object s1, AdapterView.ItemClickEventArgs e1) =>
                  {
                      var idParceiroAnterior = parceiroSelecionado?.idParceiro;
                      parceiroSelecionado = ((AdapterView)s1).GetItemAtPosition(e1.Position).Cast<Parceiro>();
                      ovTXT_Parceiro.Text = parceiroSelecionado.nome;
                      // Re-picking the same partner keeps the current service.
                      if (idParceiroAnterior != parceiroSelecionado.idParceiro)
                      {
                          servicoSelecionado = null;
                          ovTXT_Servico.Text = string.Empty;
                      }
                  }, () => { return DBNull.Value; }, null, (object s1, DialogClickEventArgs e1) =>
                  {
                      parceiroSelecionado = null;
                  });
        }

        /// <summary>
        /// Needs a selected partner. It offers that partner's services for the trip dates, minus
        /// those already used with the same partner in other entries of this expense.
        /// </summary>
        private void ovTXT_Servico_Click(object sender, EventArgs e)
        {
            if (!ovTXT_Servico.Enabled)
                return;

            if (parceiroSelecionado == null)
            {
                DCUtils.MostraMensagem(TXT_SELECIONE_PARCEIRO(), DCMessagePosition.BOTTOM);
                return;
            }

            // Reloaded here so services saved in other entries since OnCreate are excluded too.
            despesa.listLeiDoBemDespesaViagem = viagemDAO.GetListLeiDoBemPorDespesaViagem(IDDespesaViagem);

            // The entry being edited is skipped by its ID, so its own service stays selectable.
            // Example: if another entry for this partner uses service 2, a list of 1, 2 and 3
            // becomes 1 and 3.
            var IDsServicosJaInseridos = despesa.listLeiDoBemDespesaViagem?.Where(x => x.IDParceiro == parceiroSelecionado.idParceiro && x.IDDespesaLeiDoBem != LeiDoBemDespesaViagem.IDDespesaLeiDoBem)?.Select(x => x.IDServicoAtendimento).ToList() ?? new List<long>();

            long IDFornecedor = parceiroSelecionado.idParceiro;
            DateTime dataSaida = Convert.ToDateTime(RegraViagem.viagem.dataSaida);
            DateTime dataChegada = RegraViagem.viagem.dataChegada != null ? Convert.ToDateTime(RegraViagem.viagem.dataChegada) : Instance.DataHoraAtual.Date;

            var listaServicos = new CRM.Regras.regras.ServicoBO(null, null).GetSeletorServicoLeiDoBemAsync(string.Empty, IDFornecedor, dataSaida, dataChegada).ToList();

            listaServicos = listaServicos.Where(x => !IDsServicosJaInseridos.Any(y => y == x.IDServicoAtendimento)).ToList();

            abreSeletorPopup(R_strings.lbServico, listaServicos.Select(x => new ServicoAtendimento()
            {
                idServicoAtendimento = x.IDServicoAtendimento,
                servico_descricao = x.Descricao
            }).ToList(), (View)sender,
                   (object s1, AdapterView.ItemClickEventArgs e1) =>
                   {
                       // Selecting a service sets both the selection and the field text;
                       // cancelling clears only the selection.
                       servicoSelecionado = ((AdapterView)s1).GetItemAtPosition(e1.Position).Cast<ServicoAtendimento>();
                       ovTXT_Servico.Text = servicoSelecionado.servico_descricao;
                   }, () => { return DBNull.Value; }, null, (object s1, DialogClickEventArgs e1) =>
                   {
                       servicoSelecionado = null;
                   });


        }

        private void ovTXT_Valor_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Value-field focus changes recompute the percentage.
            CalcularValor(sender, e, EnumModoLeiDoBemDespesa.VALOR);
        }

        private void ovTXT_Percentual_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Percentage-field focus changes recompute the value.
            CalcularValor(sender, e, EnumModoLeiDoBemDespesa.PERCENTUAL);
        }
        #endregion
    }
}
