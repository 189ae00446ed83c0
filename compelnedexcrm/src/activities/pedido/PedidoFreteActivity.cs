/*
 * Lets the user edit the freight of a group of orders that share one grouping id, chosen through
 * the intent, inside the order held by RegraPedido. The grouping properties merge the group:
 * shared fields come from its first order, and weight, volume, item value and freight are sums. On
 * create, settings are read, the screen is filled, a price range (faixa) is looked up for the
 * chosen freight table and its price is turned into a total. Focus changes and the table picker
 * redo that lookup and spread the total over the orders by weight, item value or volume. Saving
 * writes distance, table and range to every order in the group and persists each one.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using System;
using System.Linq;
using com.pelnedex.crm.arquitetura.repository.faixaprecofrete;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.faixaprecofrete;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.repository.vendedor;
using com.pelnedex.crm.arquitetura.regras.geral;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.vinculolocalfilial;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.arquitetura.repository.condicaotabelapreco;
using com.pelnedex.crm.arquitetura.repository.tabelaprecofrete;
using com.pelnedex.crm.domain.tabelaprecofrete;
using System.Globalization;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.adapters.pedido;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.domain.consulta;

namespace com.pelnedex.crm.activities.pedido
{
    /// <summary>
    /// The handled configuration changes keep the activity alive on rotation, keyboard and
    /// screen-size changes, so the fields and the edited freight values stay in memory.
    /// </summary>
    [Activity(Label = "FreteActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class PedidoFreteActivity : CRMActivity
    {
        #region BOs

        readonly ConfiguracoesBO ConfiguracoesBO = new ConfiguracoesBO();

        #endregion

        #region Properties

        /// <summary>
        /// Currency format used for every value shown and for the decimal count passed to rounding.
        /// </summary>
        NumberFormatInfo configMonetaria = DCConfiguracoesMonetarias.GetNumberFormatter();

        PedidoFreteRepository pedidoFreteRep = PedidoFreteRepository.Instance;
        FaixaPrecoFreteRepository faixaPrecoFreteRep = FaixaPrecoFreteRepository.Instance;
        VendedorRepository vendedorRep = VendedorRepository.Instance;

        VinculoLocalFilialRepository vinculoLocalFilialRep = VinculoLocalFilialRepository.Instance;

        /// <summary>
        /// Computed once, when the activity is built, from the current atendimento; it hides the
        /// save item and is passed to form validation.
        /// </summary>
        bool permiteEditarAtendimentoRetroativo = RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);

        /// <summary>
        /// These flags are static, so all instances share them; CarregaConfiguradores sets them
        /// again on every create.
        /// </summary>
        static bool AdicionarInfoFreteCalculado = false;
        static bool AlterarNomenclaturasFrete = false;
        static bool AjustarCalculosFrete = false;
        static bool HabilitarCampoValorParaEdicaoNaAbaFrete = false;

        /// <summary>
        /// Tables offered by the picker; InicializaSeletores fills it when no table is stored, and
        /// PreencheTela uses its count to preselect one.
        /// </summary>
        List<TabelaPrecoFrete> listSeletorTabelasDePrecosFrete = new List<TabelaPrecoFrete>();

        /// <summary>
        /// Label for the value field; it keeps the SIMBOLO_MONETARIO token, which OnCreate replaces
        /// after PreencheTela has set the label.
        /// </summary>
        static string NomenclaturaValorFrete = null;
        /// <summary>
        /// Captured from the layout only the first time; as a static field it then holds that first
        /// text for every later instance.
        /// </summary>
        static string LabelDefaultValorFrete = null;

        #region Componentes
        /// <summary>
        /// Each of these properties calls FindViewById on every access, so they work only after
        /// SetContentView.
        /// </summary>
        TableLayout ovTL_Parent => FindViewById<TableLayout>(Resource.Id.ovTL_Parent);

        EditText ovTXT_FilialFrete => FindViewById<EditText>(Resource.Id.ovTXT_FilialFrete);
        EditText ovTXT_LocalEntrega => FindViewById<EditText>(Resource.Id.ovTXT_LocalEntrega);
        EditText ovTXT_DataEntrega => FindViewById<EditText>(Resource.Id.ovTXT_DataEntrega);
        CustomFormEditText ovTXT_Distancia => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Distancia);
        TextView ovTXT_TipoFrete => FindViewById<TextView>(Resource.Id.ovTXT_TipoFrete);
        CustomFormEditText ovTXT_TabelaPrecoFrete => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_TabelaPrecoFrete);
        EditText ovTXT_PesoFrete => FindViewById<EditText>(Resource.Id.ovTXT_PesoFrete);
        EditText ovTXT_VolumeFrete => FindViewById<EditText>(Resource.Id.ovTXT_VolumeFrete);
        LinearLayout ovLL_FreteCalculado => FindViewById<LinearLayout>(Resource.Id.ovLL_FreteCalculado);
        TextView ovLBL_FreteCalculado => FindViewById<TextView>(Resource.Id.ovLBL_FreteCalculado);
        CustomFormEditText ovTXT_FreteCalculado => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_FreteCalculado);
        LinearLayout ovLL_ValorFrete => FindViewById<LinearLayout>(Resource.Id.ovLL_ValorFrete);
        TextView ovLBL_ValorFrete => FindViewById<TextView>(Resource.Id.ovLBL_ValorFrete);
        CustomFormEditText ovTXT_ValorFrete => FindViewById<CustomFormEditText>(Resource.Id.ovTXT_ValorFrete);
        ListView ovLV_FreteDetalhado => FindViewById<ListView>(Resource.Id.ovLV_FreteDetalhado);
        #endregion Componentes

        #endregion Properties

        /// <summary>
        /// Both come from string extras that are parsed with Convert.ToInt64.
        /// </summary>
        long IDAgrupamento { get; set; }
        long IDPedidoFrete { get; set; }

        TabelaPrecoFrete tabelaPrecoFrete { get; set; }
        /// <summary>
        /// Range found by RecuperaValorFrete; its id is written to each order on save, and picking
        /// or clearing a table sets it back to null.
        /// </summary>
        FaixaPrecoFrete faixa { get; set; }

        /// <summary>
        /// Set when a stored distance between the delivery place and the branch is found; with it,
        /// the distance field stays locked unless the freight may be altered.
        /// </summary>
        bool localizouDistanciaLocalFilial = false;
        bool localizouFaixaPrecoFrete = false;
        /// <summary>
        /// Output channel of CalcularFretes: when it is set, RecuperaValorFrete takes it over its
        /// own value.
        /// </summary>
        decimal? valorFreteFaixaCalculado = null;


        #region Agrupamento de Pedidos

        /// <summary>
        /// Freight type of the group, read from its first order; -1 when the group is empty, and
        /// CalcularRateioFrete also treats -1 as a type of its own.
        /// </summary>
        int TipoFrete
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return -1;

                return listPedidoFrete
                    .First()
                    .TipoFrete;
            }
        }

        string TipoFrete_Descricao
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return String.Empty;

                return ((DCTipoFrete)listPedidoFrete
                     .First()
                     .TipoFrete)
                    .ToDescription();
            }
        }

        long? IDFilial
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return null;

                return listPedidoFrete
                    .First()
                    .IDFilial;
            }
        }

        string Filial
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return String.Empty;

                return listPedidoFrete
                    .First()
                    .Filial;
            }
        }

        decimal? Distancia
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return null;

                return listPedidoFrete
                    .First()
                    .Distancia;
            }
        }

        DateTime? DataEntrega
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return null;

                return listPedidoFrete
                    .First()
                    .DataEntrega;
            }
        }

        long? IDTabelaPrecoFrete
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return null;

                return listPedidoFrete
                    .First()
                    .IDTabelaPrecoFrete;
            }
        }

        string TabelaPrecoFrete
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return String.Empty;

                return listPedidoFrete
                    .First()
                    .TabelaPrecoFrete;
            }
        }

        /// <summary>
        /// Weight in kilograms summed over the group, 0 when empty; RecuperaValorFrete divides it
        /// by 1000 to get tons.
        /// </summary>
        decimal Peso
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return 0;

                return listPedidoFrete
                    .Sum(pf => pf.Peso);
            }
        }

        /// <summary>
        /// Missing volumes count as 0, so the sum is null only when the group is empty.
        /// </summary>
        decimal? Volume
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return null;

                return listPedidoFrete
                    .Sum(pf => pf.Volume ?? 0);
            }
        }

        decimal? ValorItem
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return null;

                return listPedidoFrete
                    .Sum(pf => pf.ValorItem ?? 0);
            }
        }

        /// <summary>
        /// Sum of the orders' stored freight values, with missing ones counted as 0.
        /// </summary>
        decimal? ValorFrete
        {
            get
            {
                if (listPedidoFrete == null || listPedidoFrete.Count == 0) return null;

                return listPedidoFrete
                    .Sum(pf => pf.Valor ?? 0);
            }
        }

        List<PedidoFrete> listPedidoFrete { get; set; }
        #endregion

        public PedidoFreteActivity() : base(Resource.String.Activity_Pedido_Frete_Reformulada)
        {
        }

        /// <summary>
        /// The order of steps matters: settings must be read before PreencheTela uses the flags and
        /// the label, and FormElements is built after the screen is filled, so its labels already
        /// hold the currency token.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.Tela_Frete_Reformulada);

            // A missing extra gives null, which Convert.ToInt64 turns into 0.
            IDAgrupamento = Convert.ToInt64(Intent.GetStringExtra("IDAgrupamento"));
            IDPedidoFrete = Convert.ToInt64(Intent.GetStringExtra("IDPedidoFrete"));

            // Works on the same PedidoFrete objects that the order holds, so edits reach the order
            // before Salvar runs.
            listPedidoFrete = RegraPedido.pedido.listPedidoFrete.Where(pf => pf.IDAgrupamento == IDAgrupamento).ToList();

            CarregaConfiguradores();

            PreencheTela();

            FormElements = el.ItensMenu(ovTL_Parent, false, false, false);

            string simbolo = DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol;

            // Replaces the SIMBOLO_MONETARIO token in each field label with the trimmed currency
            // symbol.
            foreach (ItemForm i in FormElements)
                i.Label.Text = i.Label.Text.ReplaceDC("SIMBOLO_MONETARIO", simbolo.Trim());

            fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);

            // The handlers are attached after PreencheTela, so the focus requests made while
            // filling the screen are not routed to them.
            ovTXT_TabelaPrecoFrete.Click += ovTXT_TabelaPrecoFrete_Click;
            ovTXT_TabelaPrecoFrete.FocusChange += ovTXT_TabelaPrecoFrete_FocusChange;
            ovTXT_Distancia.FocusChange += ovTXT_Distancia_FocusChange;
            ovTXT_ValorFrete.FocusChange += ovTxt_ValorFrete_FocusChange;
        }

        void ovTxt_ValorFrete_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // The rateio runs when the field loses focus, so a value typed by hand is spread over
            // the orders.
            if (e.HasFocus == false)
                CalcularRateioFrete();
        }

        /// <summary>
        /// Spreads the value in the field over the group by each order's share. For example, 100.00
        /// over orders weighing 300 and 700 kg gives 30.00 and 70.00. An empty field clears every
        /// order's value. Type -1 gives each order the whole value, and a type that no case matches
        /// keeps its old value. A zero total weight, item value or volume gives 0.
        /// </summary>
        void CalcularRateioFrete()
        {
            decimal? valorFretePedido = null;
            if (!string.IsNullOrEmpty(ovTXT_ValorFrete.Text))
                valorFretePedido = ovTXT_ValorFrete.Text.ToDecimal();

            // Only the weight-based NFe and Produto_KG cases add to this sum. When it is positive,
            // the field is rewritten with the sum of the rounded shares, so 100.00 split over
            // three equal weights shows 99.99.
            decimal fretAtualiza = 0;

            foreach (PedidoFrete pf in listPedidoFrete)
            {
                if (valorFretePedido == null)
                {
                    pf.Valor = null;
                    continue;
                }

                if (pf.TipoFrete == -1)
                {
                    pf.Valor = RegraGeral.ajustaValor(valorFretePedido, configMonetaria.CurrencyDecimalDigits);
                    continue;
                }

                switch ((DCTipoFrete)pf.TipoFrete)
                {
                    case DCTipoFrete.NFe:
                    case DCTipoFrete.NFe_To_NFe:
                    case DCTipoFrete.Produto_KG:
                    case DCTipoFrete.Produto_KG_To_Produto_KG:
                        if (Peso == 0)
                        {
                            pf.Valor = RegraGeral.ajustaValor(0, configMonetaria.CurrencyDecimalDigits);
                        }
                        else
                        {
                            pf.Valor = RegraGeral.ajustaValor(valorFretePedido.Value * (pf.Peso / Peso), configMonetaria.CurrencyDecimalDigits);
                            fretAtualiza += pf.Valor.GetValueOrDefault();
                        }
                        break;

                    case DCTipoFrete.Percentual_NFe:
                        if (ValorItem == 0)
                        {
                            pf.Valor = RegraGeral.ajustaValor(0, configMonetaria.CurrencyDecimalDigits);
                        }
                        else
                        {
                            // The share is the order's item value over the group's item value; a
                            // missing item value counts as 0.
                            pf.Valor = RegraGeral.ajustaValor(valorFretePedido.Value * (pf.ValorItem.GetValueOrDefault() / ValorItem.Value), configMonetaria.CurrencyDecimalDigits);
                        }
                        break;

                    case DCTipoFrete.Produto_Volume:
                        if (Volume == 0)
                        {
                            pf.Valor = RegraGeral.ajustaValor(0, configMonetaria.CurrencyDecimalDigits);
                        }
                        else
                        {
                            pf.Valor = RegraGeral.ajustaValor(valorFretePedido.Value * (pf.Volume.GetValueOrDefault() / Volume.Value), configMonetaria.CurrencyDecimalDigits);
                        }
                        break;

                    case DCTipoFrete.Personalizado:
                        if (Peso == 0)
                        {
                            pf.Valor = RegraGeral.ajustaValor(0, configMonetaria.CurrencyDecimalDigits);
                        }
                        else
                        {
                            pf.Valor = RegraGeral.ajustaValor(valorFretePedido.Value * (pf.Peso / Peso), configMonetaria.CurrencyDecimalDigits);
                        }
                        break;
                }

            }

            if (fretAtualiza > 0)
            {
                ovTXT_ValorFrete.Text = String.Format(configMonetaria, "{0:C}", RegraGeral.ajustaValor(fretAtualiza, configMonetaria.CurrencyDecimalDigits));
            }

            ((FreteDetalhadoAdapter)ovLV_FreteDetalhado.Adapter).NotifyDataSetChanged();
        }

        /// <summary>
        /// Leaving the distance field redoes the range lookup for the new distance, then spreads
        /// the result.
        /// </summary>
        void ovTXT_Distancia_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus == false)
            {
                RecuperaValorFrete();

                CalcularRateioFrete();
            }
        }

        void ovTXT_TabelaPrecoFrete_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (e.HasFocus == false)
            {
                // Validation is prepared again after the lookup, because RecuperaValorFrete can
                // change the distance field's attr_isRequired.
                RecuperaValorFrete();

                CalcularRateioFrete();

                fv.PrepareValidation(FormElements, !permiteEditarAtendimentoRetroativo);
            }
        }

        /// <summary>
        /// Loads the tables for the order's delivery place, payment condition and freight type off
        /// the UI thread, then opens the picker with them.
        /// </summary>
        async void ovTXT_TabelaPrecoFrete_Click(object sender, EventArgs e)
        {
            listSeletorTabelasDePrecosFrete = await DroidUtils.ExecuteTask(() => SeletorRepository.TabelaPrecoFretePorVendedorLocalCondicaoDePagamentoETipoFrete(
                RegraPedido.pedido.idLocalEntrega,
                RegraPedido.pedido.idCondicaoPagamento,
                TipoFrete));

            abreSeletorPopup(Resource.String.tabelaprecofrete, listSeletorTabelasDePrecosFrete, (View)sender, (s1, e1) =>
            {
                // On a pick, the range is cleared and looked up again from the new table; the
                // freight is then spread over the orders.
                tabelaPrecoFrete = ObjectTypeHelper.Cast<TabelaPrecoFrete>(e1.Parent.GetItemAtPosition(e1.Position));
                faixa = null;

                ((EditText)sender).Text = tabelaPrecoFrete.descricao;

                RecuperaValorFrete();

                CalcularRateioFrete();
            }, () => DBNull.Value, null, (s1, e1) =>
            {
                // The clear callback removes the table and range but leaves the freight values as
                // they are.
                tabelaPrecoFrete = null;
                faixa = null;

                ((EditText)sender).Text = "";
            }, null, true, false);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.menu_Fechar_Sanalvar, menu);

            // Save is shown only when the order can still be edited and the retroactive edit check
            // passed.
            menu.FindItem(Resource.Id.ovMI_Salvar).SetVisible(RegraPedido.PedidoPodeSerEditado() && permiteEditarAtendimentoRetroativo);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.ovMI_Salvar)
                Salvar();

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Focusing the parent first makes a field that still has focus fire its FocusChange, so
        /// its recalculation runs before validation. The method returns false, and changes nothing,
        /// when validation fails or the value field is empty.
        /// </summary>
        bool AssociaValoresCampos()
        {
            ovTL_Parent.RequestFocus();

            if (!fv.Validate(FormElements))
                return false;

            if (String.IsNullOrEmpty(ovTXT_ValorFrete.Text))
            {
                DCUtils.MostraMensagem(string.Empty, "Preencha o campo Valor.");
                return false;
            }

            foreach (PedidoFrete pf in listPedidoFrete)
            {
                // Every order in the group gets the same distance, table id and range id; with no
                // table or no range, the id becomes null.
                pf.Distancia = ovTXT_Distancia.Text.ToDecimal();
                pf.IDTabelaPrecoFrete = tabelaPrecoFrete?.idTabelaPrecoFrete;
                pf.IDFaixaPrecoFrete = faixa?.idFaixaPrecoFrete;
            }

            return true;
        }

        void ControlaComponentes()
        {
            // The distance is editable when no stored distance was found or the freight may be
            // altered. It is then locked for every table type outside the five distance-based
            // ones, such as NFe and Personalizado.
            bool isDistanciaEnabled = localizouDistanciaLocalFilial == false || RegraPedido.PodeAlterarFrete();
            if (tabelaPrecoFrete != null && tabelaPrecoFrete.tipoFrete != (int)DCTipoFrete.Produto_KG &&
                    tabelaPrecoFrete.tipoFrete != (int)DCTipoFrete.Produto_KG_To_Produto_KG &&
                    tabelaPrecoFrete.tipoFrete != (int)DCTipoFrete.Percentual_NFe &&
                    tabelaPrecoFrete.tipoFrete != (int)DCTipoFrete.NFe_To_NFe &&
                    tabelaPrecoFrete.tipoFrete != (int)DCTipoFrete.Produto_Volume
                )
                isDistanciaEnabled = false;
            ovTXT_Distancia.Enabled = isDistanciaEnabled;

            // With the edit setting on, the value field is always enabled. Otherwise it is enabled
            // only when no range was found or no value was computed.
            ovTXT_ValorFrete.Enabled = HabilitarCampoValorParaEdicaoNaAbaFrete ? HabilitarCampoValorParaEdicaoNaAbaFrete :
                (localizouFaixaPrecoFrete == false || String.IsNullOrEmpty(ovTXT_ValorFrete.Text));

            ovLL_FreteCalculado.Visibility = AdicionarInfoFreteCalculado == true ? ViewStates.Visible : ViewStates.Gone;


            // A non-editable order locks the whole form, whatever was set above.
            if (RegraPedido.PedidoPodeSerEditado() == false)
                el.SetEnableAll(ovTL_Parent, false);
        }

        /// <summary>
        /// Each setting is true only for the exact value "1"; a missing setting or an exception
        /// leaves it false.
        /// </summary>
        void CarregaConfiguradores()
        {
            try
            {
                AdicionarInfoFreteCalculado = ConfiguracoesBO.GetConfiguracao(DCConfiguracao.PEDIDO_ADICIONARINFOVALORCALCULADO)?.Valor == "1";
            }
            catch
            {
                AdicionarInfoFreteCalculado = false;
            }

            try
            {
                AlterarNomenclaturasFrete = ConfiguracoesBO.GetConfiguracao(DCConfiguracao.PARAM_ALTERAR_NOMENCLATURA_FRETE)?.Valor == "1";
            }
            catch
            {
                AlterarNomenclaturasFrete = false;
            }

            try
            {
                AjustarCalculosFrete = ConfiguracoesBO.GetConfiguracao(DCConfiguracao.PARAM_AJUSTAR_CALCULOS_FRETE)?.Valor == "1";
            }
            catch
            {
                AjustarCalculosFrete = false;
            }

            try
            {
                HabilitarCampoValorParaEdicaoNaAbaFrete = ConfiguracoesBO.GetConfiguracao(DCConfiguracao.PEDIDO_HABILITAROCAMPOVALORPARAEDICAONAABAFRETE)?.Valor == "1";
            }
            catch
            {
                HabilitarCampoValorParaEdicaoNaAbaFrete = false;
            }

            try
            {
                if (LabelDefaultValorFrete == null)
                    LabelDefaultValorFrete = ovLBL_ValorFrete.Text;

                if (AlterarNomenclaturasFrete)
                {
                    // The configured name gets the currency token appended; a missing setting
                    // yields only the token part.
                    NomenclaturaValorFrete = ConfiguracoesBO.GetConfiguracao(DCConfiguracao.PARAM_NOMENCLATURA_VALOR_FRETE)?.Valor + " (SIMBOLO_MONETARIO)";
                }
                else
                {
                    NomenclaturaValorFrete = LabelDefaultValorFrete;
                }
            }
            catch
            {
                NomenclaturaValorFrete = LabelDefaultValorFrete;
            }
        }

        void PreencheTela()
        {
            InicializaSeletores();

            CondicaoTabelaPrecoRepository.Instance.findCondicaoTabelaPreco(-1, -1, -1, -1);

            ovTXT_FilialFrete.Text = Filial;
            ovTXT_LocalEntrega.Text = RegraPedido.pedido.localEntrega_descricao;
            ovTXT_DataEntrega.Enabled = false;
            ovTXT_DataEntrega.Text = DataEntrega?.ToShortDateString();
            ovTXT_PesoFrete.Text = Peso.ToNumero(3);
            ovTXT_VolumeFrete.Text = Volume?.ToNumero(3);
            ovLBL_ValorFrete.Text = NomenclaturaValorFrete;

            RecuperaDistanciaLocalFilial();

            // A stored distance, shown with 3 decimals, replaces the one
            // RecuperaDistanciaLocalFilial has just filled.
            if (Distancia != null) ovTXT_Distancia.Text = Distancia.Value.ToNumero(3);
            RecuperaValorFrete();

            ovTXT_TipoFrete.Text = TipoFrete_Descricao;
            if (IDTabelaPrecoFrete != null)
            {
                tabelaPrecoFrete = TabelaPrecoFreteRepository.Instance.GetPorID(IDTabelaPrecoFrete.Value);
                ovTXT_TabelaPrecoFrete.Text = tabelaPrecoFrete.descricao;
            }
            else if (listSeletorTabelasDePrecosFrete != null)
            {
                if (listSeletorTabelasDePrecosFrete.Count == 1)
                {
                    tabelaPrecoFrete = listSeletorTabelasDePrecosFrete.FirstOrDefault();
                    ovTXT_TabelaPrecoFrete.Text = tabelaPrecoFrete.descricao;
                }
                else
                {
                    tabelaPrecoFrete = null;
                    ovTXT_TabelaPrecoFrete.Text = "";
                }
            }
            else
            {
                tabelaPrecoFrete = null;
                ovTXT_TabelaPrecoFrete.Text = "";
            }

            ovLV_FreteDetalhado.Adapter = new FreteDetalhadoAdapter(this, listPedidoFrete);

            // Fixes the list height so it sits inside the outer layout at full length.
            AjustaAlturaDoListView(ovLV_FreteDetalhado);

            // Runs last, because it reads the table, the lookup flags and the computed value.
            ControlaComponentes();
        }

        void InicializaSeletores()
        {
            tabelaPrecoFrete = new TabelaPrecoFrete();

            if (IDTabelaPrecoFrete == null)
            {
                listSeletorTabelasDePrecosFrete = SeletorRepository.TabelaPrecoFretePorVendedorLocalCondicaoDePagamentoETipoFrete(
                    RegraPedido.pedido.idLocalEntrega,
                    RegraPedido.pedido.idCondicaoPagamento,
                    TipoFrete);

                // With no stored table, a table is preselected only when exactly one is offered,
                // and null otherwise.
                tabelaPrecoFrete = listSeletorTabelasDePrecosFrete.Count == 1 ? listSeletorTabelasDePrecosFrete.First() : null;
                return;
            }

            tabelaPrecoFrete.idTabelaPrecoFrete = IDTabelaPrecoFrete ?? -1;
            tabelaPrecoFrete.descricao = TabelaPrecoFrete;
            tabelaPrecoFrete.tipoFrete = TipoFrete;
        }

        /// <summary>
        /// Finds the price range for the current table and shows the resulting freight in the value
        /// field. A non-editable order keeps what is shown. With no table, the field is left empty,
        /// and the finally block then enables it.
        /// </summary>
        void RecuperaValorFrete()
        {
            if (RegraPedido.PedidoPodeSerEditado() == false)
                return;

            ovTXT_ValorFrete.Text = "";

            try
            {
                if (tabelaPrecoFrete == null)
                    return;

                // Weight is turned into tons for the range lookup and the multiplications; for
                // example, 2500 kg gives 2.5.
                decimal pesoTON = Peso / 1000;
                decimal volume = Volume ?? 0;
                long? idFilial = null;
                long? idLocalEntrega = null;

                // The text is parsed with Convert.ToDecimal in the current culture, and an empty
                // field counts as 0.
                decimal distancia = Convert.ToDecimal(String.IsNullOrEmpty(ovTXT_Distancia.Text) ? "0" : ovTXT_Distancia.Text);

                decimal parametroDeEntradaNaBuscaDeFrete = pesoTON;

                // The table's type chooses the lookup input: tons for NFe and distance for the
                // five distance-based types. Personalizado uses the order's branch and delivery
                // place. Each case also sets whether the distance field is enabled and required.
                switch ((DCTipoFrete)tabelaPrecoFrete.tipoFrete)
                {
                    case DCTipoFrete.NFe:
                        parametroDeEntradaNaBuscaDeFrete = pesoTON;
                        ovTXT_Distancia.Enabled = false;

                        ovTXT_Distancia.attr_isRequired = false;

                        break;

                    case DCTipoFrete.NFe_To_NFe:
                    case DCTipoFrete.Produto_KG:
                    case DCTipoFrete.Produto_KG_To_Produto_KG:
                    case DCTipoFrete.Percentual_NFe:
                    case DCTipoFrete.Produto_Volume:
                        parametroDeEntradaNaBuscaDeFrete = distancia;
                        ovTXT_Distancia.Enabled = localizouDistanciaLocalFilial == false || RegraPedido.PodeAlterarFrete();

                        ovTXT_Distancia.attr_isRequired = true;

                        break;

                    case DCTipoFrete.Personalizado:
                        idFilial = RegraPedido.pedido.idFilial;
                        idLocalEntrega = RegraPedido.pedido.idLocalEntrega;

                        ovTXT_Distancia.Enabled = false;

                        ovTXT_Distancia.attr_isRequired = false;

                        break;
                }

                faixa = null;
                // For group type 7, the range is looked up by branch and delivery place with no
                // numeric input; every other type looks it up by the chosen input.
                if (TipoFrete == 7)
                {
                    faixa = faixaPrecoFreteRep.findFaixaPrecoFretePorTabelaPrecoFrete(tabelaPrecoFrete.idTabelaPrecoFrete, null, idFilial, idLocalEntrega);
                }
                else
                {
                    faixa = faixaPrecoFreteRep.findFaixaPrecoFretePorTabelaPrecoFrete(tabelaPrecoFrete.idTabelaPrecoFrete, parametroDeEntradaNaBuscaDeFrete, null, null);
                }

                localizouFaixaPrecoFrete = faixa != null;

                decimal? valorFrete = null;
                if (faixa != null)
                {
                    valorFrete = faixa.preco;

                    if (!AjustarCalculosFrete)
                    {
                        // Without the adjusted calculation, a Produto_KG_To_Produto_KG price is
                        // per ton; for example, 40 × 2.5 t gives 100.
                        if (tabelaPrecoFrete.tipoFrete == (int)DCTipoFrete.Produto_KG_To_Produto_KG)
                        {
                            valorFrete = valorFrete * pesoTON;
                        }

                        // It is reset before each call, so a value left from an earlier lookup is
                        // never reused.
                        valorFreteFaixaCalculado = null;
                        CalcularFretes(pesoTON, volume, valorFrete);
                        valorFrete = valorFreteFaixaCalculado ?? valorFrete;
                    }
                    else
                    {
                        // With the adjusted calculation, the total is the sum of the per-order
                        // values from NovoCalcularFretes; each value is also stored as the
                        // calculated value when that setting is on.
                        valorFrete = 0;

                        if (faixa != null || faixa.preco != 0)
                        {
                            foreach (PedidoFrete pf in listPedidoFrete)
                            {
                                NovoCalcularFretes(faixa.preco, pf);

                                pf.ValorCalculado = AdicionarInfoFreteCalculado ? pf.Valor : null;

                                valorFrete += pf.Valor;
                            }
                        }
                    }

                    // Rounded to the currency's decimals and formatted as currency; the calculated
                    // field shows the same text only when that setting is on.
                    ovTXT_ValorFrete.Text = String.Format(configMonetaria, "{0:C}", RegraGeral.ajustaValor(valorFrete.Value, configMonetaria.CurrencyDecimalDigits));
                    ovTXT_FreteCalculado.Text = AdicionarInfoFreteCalculado == true ? ovTXT_ValorFrete.Text : null;
                }
                else
                {
                    // With no range found, the field shows the sum of the orders' stored values
                    // instead.
                    ovTXT_ValorFrete.Text = String.Format(configMonetaria, "{0:C}", RegraGeral.ajustaValor(listPedidoFrete.Sum(i => i.Valor) ?? 0, configMonetaria.CurrencyDecimalDigits));
                    ovTXT_FreteCalculado.Text = null;
                }

            }
            finally
            {
                // Runs even on the early returns inside the try block, so the value field's state
                // always matches the lookup result.
                ovTXT_ValorFrete.Enabled = HabilitarCampoValorParaEdicaoNaAbaFrete ? HabilitarCampoValorParaEdicaoNaAbaFrete :
                    (localizouFaixaPrecoFrete == false || String.IsNullOrEmpty(ovTXT_ValorFrete.Text));
            }

            // Skipped by those early returns; moving focus here fires any pending FocusChange on
            // the focused field.
            ovTL_Parent.RequestFocus();
        }

        /// <summary>
        /// The caller reads the result only through valorFreteFaixaCalculado, so only the
        /// Percentual_NFe, Produto_Volume and Personalizado cases change what it shows; in the
        /// other cases it keeps its own value. For example, with a 5% range and 2000 of item value,
        /// Percentual_NFe gives 100.
        /// </summary>
        void CalcularFretes(decimal pesoTON, decimal volume, decimal? valorFrete)
        {
            switch ((DCTipoFrete)tabelaPrecoFrete.tipoFrete)
            {
                case DCTipoFrete.NFe:
                    valorFrete = faixa.preco;
                    break;
                case DCTipoFrete.NFe_To_NFe:
                    valorFrete = listPedidoFrete.Sum(i => i.Valor) ?? 0;
                    break;
                case DCTipoFrete.Produto_KG:
                    valorFrete = faixa.preco;
                    break;
                case DCTipoFrete.Produto_KG_To_Produto_KG:
                    valorFrete = listPedidoFrete.Sum(i => i.Valor) ?? 0;
                    break;
                case DCTipoFrete.Percentual_NFe:
                    decimal vlItem = listPedidoFrete.Where(pf => pf.IDAgrupamento.Equals(this.IDAgrupamento)).Sum(pf => pf.ValorItem ?? 0);
                    // The range price is a percent of the group's item value, then rounded.
                    valorFrete = valorFreteFaixaCalculado = RegraGeral.ajustaValor(faixa.preco / 100 * vlItem);
                    break;
                case DCTipoFrete.Produto_Volume:
                    valorFrete = valorFreteFaixaCalculado = RegraGeral.ajustaValor(faixa.preco * volume);
                    break;
                case DCTipoFrete.Personalizado:
                    valorFrete = valorFreteFaixaCalculado = RegraGeral.ajustaValor(faixa.preco * pesoTON);
                    break;
            }
        }

        /// <summary>
        /// Computes one order's freight from the range price, using that order's own weight, item
        /// value or volume. A weight-based price is per ton, so 50 with 2000 kg gives 50 / 1000 ×
        /// 2000 = 100. Any type not listed gets 0.
        /// </summary>
        void NovoCalcularFretes(decimal ValorFaixaFrete, PedidoFrete pf)
        {
            // An order that already holds a stored value keeps its own value.
            if ((pf.Valor ?? 0) != 0)
            {
                return;
            }

            switch ((DCTipoFrete)pf.TipoFrete)
            {
                case DCTipoFrete.NFe:
                case DCTipoFrete.NFe_To_NFe:
                    if (pf.Peso == 0)
                    {
                        pf.Valor = RegraGeral.ajustaValor(0);
                    }
                    else
                    {
                        pf.Valor = RegraGeral.ajustaValor(ValorFaixaFrete / 1000 * pf.Peso);
                    }
                    break;

                case DCTipoFrete.Produto_KG:
                    // Produto_KG gives each order the plain range price, without weighting.
                    pf.Valor = RegraGeral.ajustaValor(ValorFaixaFrete);
                    break;

                case DCTipoFrete.Produto_KG_To_Produto_KG:
                    if (pf.Peso == 0)
                    {
                        pf.Valor = RegraGeral.ajustaValor(0);
                    }
                    else
                    {
                        pf.Valor = RegraGeral.ajustaValor(ValorFaixaFrete / 1000 * pf.Peso);
                    }
                    break;

                case DCTipoFrete.Percentual_NFe:
                    if (pf.ValorItem == 0)
                    {
                        pf.Valor = RegraGeral.ajustaValor(0);
                    }
                    else
                    {
                        // The price is a percent of the order's item value; for example, 5 with
                        // 2000 gives 100.
                        pf.Valor = RegraGeral.ajustaValor(ValorFaixaFrete / 100 * pf.ValorItem);
                    }
                    break;

                case DCTipoFrete.Produto_Volume:
                    // A missing volume is treated like 0, which gives 0.
                    if (pf.Volume.IsNullOrValue(0))
                    {
                        pf.Valor = RegraGeral.ajustaValor(0);

                    }
                    else
                    {
                        pf.Valor = RegraGeral.ajustaValor(ValorFaixaFrete * pf.Volume);
                    }
                    break;

                case DCTipoFrete.Personalizado:
                    if (pf.Peso == 0)
                    {
                        pf.Valor = RegraGeral.ajustaValor(0);
                    }
                    else
                    {
                        pf.Valor = RegraGeral.ajustaValor(ValorFaixaFrete / 1000 * pf.Peso);
                    }
                    break;

                default:
                    pf.Valor = RegraGeral.ajustaValor(0);
                    break;
            }
        }

        /// <summary>
        /// Fills the distance from the link between the delivery place and the order's branch. With
        /// no branch, no delivery place (-1) or a non-editable order, the field is left empty and
        /// no lookup runs.
        /// </summary>
        void RecuperaDistanciaLocalFilial()
        {
            ovTXT_Distancia.Text = "";
            if (IDFilial == null)
                return;

            if (RegraPedido.pedido.idLocalEntrega == -1)
                return;

            if (RegraPedido.PedidoPodeSerEditado() == false)
                return;

            decimal? distancia = vinculoLocalFilialRep.findDistanciaLocalFilial(RegraPedido.pedido.idLocalEntrega, IDFilial.Value);

            // This flag later locks the distance field in ControlaComponentes and
            // RecuperaValorFrete, unless the freight may be altered.
            localizouDistanciaLocalFilial = distancia != null;

            ovTXT_Distancia.Text = distancia?.ToNumero(3);

            if (ovTXT_Distancia.Enabled == true) // Foca no campo distância para chamar a FocusChange que irá calcular o frete ja com base na seleção da tabela de prêço
            {
                ovTXT_Distancia.RequestFocus();
                return;
            }

            RecuperaValorFrete(); // Pois não irá rolar o evento da FocusChange

            ovTL_Parent.RequestFocus();
        }

        /// <summary>
        /// Puts each order of the group back into the order's list by IDPedidoFrete, marks it as
        /// changed and persists it. On the first failure, messages are shown and the screen stays
        /// open; orders handled before it stay replaced and saved.
        /// </summary>
        void Salvar()
        {
            if (!AssociaValoresCampos()) //verifica os campos obrigatórios e atribui os valores aos campos da PedidoFrete
                return;

            foreach (PedidoFrete pedidoFrete in listPedidoFrete)
            {
                RegraPedido.pedido.listPedidoFrete.Remove(RegraPedido.pedido.listPedidoFrete.Where(s => s.IDPedidoFrete == pedidoFrete.IDPedidoFrete).FirstOrDefault());

                pedidoFrete.alterado = true;

                RegraPedido.pedido.listPedidoFrete.Add(pedidoFrete);

                if (RegraPedido.SalvarOuAtualizarPedidoFrete(pedidoFrete) == false)
                {
                    MostrarMensagens(GravityFlags.Center);
                    return;
                }
            }

            Finish();
        }

        /// <summary>
        /// Sizes the list so every row shows, using a fixed 224 per row instead of measuring rows.
        /// For example, 3 rows with 2 as divider height give 672 + 4 = 676.
        /// </summary>
        public static void AjustaAlturaDoListView(ListView listView)
        {
            IListAdapter listAdapter = listView.Adapter;
            // A list with no adapter keeps its height.
            if (listAdapter == null)
                return;

            int numberOfItems = listAdapter.Count;

            // Get total height of all items.
            int totalItemsHeight = 0;
            for (int itemPos = 0; itemPos < numberOfItems; itemPos++)
            {
                totalItemsHeight += 224;
            }

            // Get total height of all item dividers.
            int totalDividersHeight = listView.DividerHeight * (numberOfItems - 1);

            // Set list height.
            int height = totalItemsHeight + totalDividersHeight;
            ViewGroup.LayoutParams pars = listView.LayoutParameters;
            pars.Height = height;
            listView.LayoutParameters = pars;
            listView.RequestLayout();
        }
        private static ItemPedidoRepository itemPedidoDAO = ItemPedidoRepository.Instance;
    }
}
