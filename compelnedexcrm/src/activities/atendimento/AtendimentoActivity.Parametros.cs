/*
 * Reads per-branch parameters into validation flags and required-field marks, and restores the
 * visit type when the screen comes back. It also asks about pending schedule entries before saving
 * and paints the partner's buying-behaviour segment. Other members pick the open trip that covers
 * a visit's times, stop a new visit while others are open, and open the sales order for billable
 * services. They share the visit held in RegraAtendimento.atendimento and fields such as
 * parceiroSelecionado and idAgenda with the other parts of the activity. VerificaParametros has to
 * run before anything reads the flags it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.atendimento;
using com.pelnedex.crm.activities.insumo;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.pedidovenda;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.arquitetura.repository.tipoatendimento;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.repository.viagem;
using com.pelnedex.crm.arquitetura.repository.vistoria;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.cultura;
using com.pelnedex.crm.domain.insumoaplicado;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.planodeinsumo;
using com.pelnedex.crm.domain.point;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.recomendacao;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.segmentacao2;
using com.pelnedex.crm.domain.servicoagenda;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.vistoria;
using com.pelnedex.crm.utils;
using HtmlAgilityPack;
using Android.Views.InputMethods;
using com.pelnedex.crm.activities.propriedade;
using com.pelnedex.crm.domain.viagem;
using CRM.Entidades.enums;
using Android.Provider;
using Android.Graphics.Drawables;
using Parceiro = com.pelnedex.crm.domain.parceiro.Parceiro;
using Configuracao = com.pelnedex.crm.domain.configuracao.Configuracao;
using Agenda = com.pelnedex.crm.domain.agenda.Agenda;
using com.pelnedex.crm.arquitetura.repository.agenda;

namespace com.pelnedex.crm.activities.atendimento
{
    public partial class AtendimentoActivity : CRMActivity
    {
        #region Atributos

        /// <summary>
        /// Dialog listener that dismisses the dialog whatever button was pressed; the which
        /// argument is ignored.
        /// </summary>
        private class DialogClickListener : Java.Lang.Object, IDialogInterfaceOnClickListener
        {
            public void OnClick(IDialogInterface dialog, int which)
            {
                dialog.Dismiss();
            }
        }

        // Repositorio
        private static PlantioColheitaRepository plantioRep = PlantioColheitaRepository.Instance;

        /// <summary>
        /// Static fields belong to the class rather than to a screen instance, so their values
        /// carry over between instances of this activity for the life of the process.
        /// </summary>
        private static List<ItemSeletorAcao> acoes = null;
        private static bool _fromAgenda = false;

        /// <summary>
        /// Public and static, so any class can read or reset this flag, and it is not cleared when
        /// a new instance of the screen is created.
        /// </summary>
        public static bool _gerouPedido = false;

        public static bool _gerouPlanoDeInsumo = false;

        #endregion

        // Handed to the funnel picker inside a Bundle, so it is a parcelable Java object.
        public class OportunidadeFunilFiltros : Java.Lang.Object, Android.OS.IParcelable
        {
            public Oportunidade_Funil Funil { get; set; }
        }

        /// <summary>
        /// What the funnel dialog's "sim" answers: the filters when a funnel was picked, else null
        /// (no opportunity is opened without a funnel).
        /// </summary>
        private OportunidadeFunilFiltros DefinirRetornoSelecao(OportunidadeFunilFiltros filtros)
        {
            return filtros?.Funil != null ? filtros : null;
        }

        #region Metodos

        /// <summary>
        /// Verifica os parametros acerca do Atendimento
        /// </summary>
        public void VerificaParametros(bool completo = true)
        {
            // Each parameter is looked up for the current branch and is true only when the stored
            // value is exactly "1"; any other value gives false. These first two reads sit outside
            // any try block, so a failure here leaves the method and skips every later parameter.
            RegraAtendimento.atendimentoRequerAtividade = DataUtils.GetParameterValue(
                "ATENDIMENTO_REQUER_ATIVIDADE", MobileContext.Instance.getIdFilial(), false) == "1";

            RegraAtendimento.atendimentoRequerServicoComImagem = DataUtils.GetParameterValue(
                "ATENDIMENTO_REQUER_SERVICOIMAGEM", MobileContext.Instance.getIdFilial(), false) == "1";

            // Writes the two visit rules just read to the log, as one line of the form "Name =
            // value | Name = value".
            Log("" +
                "AtendimentoRequerAtividade = " + RegraAtendimento.atendimentoRequerAtividade +
                " | AtendimentoRequerServicoComImagem = " + RegraAtendimento.atendimentoRequerServicoComImagem);

            // From here on, each read is wrapped in its own empty catch, so a failing lookup keeps
            // that field's previous value and the remaining parameters are still read.
            try
            {
                restringirUmAtendimentoPorDia = DataUtils.GetParameterValue(
                    "RESTRINGIR_UM_ATENDIMENTO_DIA", MobileContext.Instance.getIdFilial(), true) == "1";
            }
            catch { }

            try
            {
                // The trip date/time display flag is read only when the visit belongs to a trip;
                // without a trip the field keeps whatever value it already held.
                if (idViagem != null)
                {
                    exibirDataHoraAtendimentoDaViagem = DataUtils.GetParameterValue(
                        "EXIBIR_DATAHORA_ATENDIMENTO_DA_VIAGEM", MobileContext.Instance.getIdFilial(), true) == "1";
                }
            }
            catch { }

            try
            {
                coletaPonto = DataUtils.GetParameterValue(
                    "COLETA_PONTO_ATENDIMENTO", MobileContext.Instance.getIdFilial(), true) == "1";
            }
            catch { }

            try
            {
                removerImagensDaGaleria = DataUtils.GetParameterValue(
                    "SMART_REMOVER_IMAGENS_GALERIA", MobileContext.Instance.getIdFilial(), true) == "1";
            }
            catch { }

            // Requer tipo atendimento
            try
            {
                ovTXT_TipoAtendimento.attr_isRequired = DataUtils.GetParameterValue(
                    "REQUER_TIPODEATENDIMENTO", MobileContext.Instance.getIdFilial(), true) == "1";
            }
            catch { }

            // Local de atendimento ou endereco deve ser obrigatorio
            try
            {
                ovTXT_Local.attr_isRequired = DataUtils.GetParameterValue(
                    "LOCAL_ATENDIMENTO_OBRIGATORIO", MobileContext.Instance.getIdFilial(), true) == "1";

                // The address field's required mark always matches the location's, so either both
                // fields are mandatory or neither is.
                ovTXT_Endereco.attr_isRequired = ovTXT_Local.attr_isRequired;
            }
            catch { }

            // Propriedade obrigatoria na coleta de pontos
            try
            {
                coletaPontoPropriedadeObrigatorio = DataUtils.GetParameterValue(
                    "COLETA_PONTO_PROPRIEDADE_OBRIGATORIO", MobileContext.Instance.getIdFilial(), true) == "1";
            }
            catch { }

            // Local obrigatorio na coleta de pontos
            try
            {
                coletaPontoLocalObrigatorio = DataUtils.GetParameterValue(
                    "COLETA_PONTO_LOCAL_OBRIGATORIO", MobileContext.Instance.getIdFilial(), true) == "1";
            }
            catch { }

            // Hora Atendimento
            ovTXT_Hora.Text = "";
            try
            {
                // Kept as the raw string rather than a bool. If the value is null, Equals throws,
                // the empty catch swallows it and the layout is left unchanged.
                EXIBIR_HORA = DataUtils.GetParameterValue("EXIBIR_HORA", MobileContext.Instance.getIdFilial(), true);

                // With hours turned off ("0"), both time rows are hidden and the date block moves
                // into another row, with its right margin set to zero.
                if (EXIBIR_HORA.Equals("0"))
                {
                    ovLinearLayout_Hora_Inicio.Visibility = ViewStates.Gone;
                    ovLinearLayout_Hora_Termino.Visibility = ViewStates.Gone;

                    var tableRow = FindViewById<TableRow>(Resource.Id.TableRow5);
                    var linearLayout = FindViewById<LinearLayout>(Resource.Id.LL_DataAtendimento);
                    // The view has to be removed from its current parent before AddView below,
                    // because an Android view can have only one parent and adding it again while
                    // attached throws.
                    tableRow.RemoveView(linearLayout);
                    ((ViewGroup.MarginLayoutParams)linearLayout.LayoutParameters).RightMargin = 0;

                    var linearLayoutRow = FindViewById<LinearLayout>(Resource.Id.LinearLayoutRow);
                    linearLayoutRow.AddView(linearLayout);
                }
            }
            catch { }

            // Solicitar encerramento atendimento
            try
            {
                solicitarEncerramentoAtendimento = DataUtils.GetParameterValue(
                    "SOLICITAR_ENCERRAMENTO_ATENDIMENTO", MobileContext.Instance.getIdFilial(), false) == "1";
            }
            catch { }
        }

        /// <summary>
        /// Método chamado quando o usuario pressiona a tecla retornar do Android
        /// </summary>
        protected override void OnRestart()
        {
            base.OnRestart();
            // A missing configuration gives a null string. Convert.ToInt64 turns that null into 0,
            // so the lookup below then runs with id 0.
            string tipoAtendimentoPadraoPedidoVenda = configuracaoDAO.GetConfiguracao(DCConfiguracao.TIPO_DE_ATENDIMENTO_PADRAO_PEDIDO_VENDA)?.valor;
            tipoAtendimentoSelecionadoPedidoVenda = TipoAtendimentoRepository.Instance.GetPorID(Convert.ToInt64(tipoAtendimentoPadraoPedidoVenda));
            // RegraAtendimento.atendimento is dereferenced only after the null check below.
            if (RegraAtendimento.atendimento != null)
            {
                // If a sales order already exists for this visit, the field shows the default
                // order visit type; otherwise it shows the type the user chose earlier. Nothing
                // changes when the visit is null or when the chosen type is null.
                atendimentoTemPedidoVenda = new PedidoVendaRepository().ExistePedidoVendaPorAtendimento(RegraAtendimento.atendimento.idAtendimento);
                if (atendimentoTemPedidoVenda)
                {
                    if (tipoAtendimentoSelecionadoPedidoVenda != null)
                        ovTXT_TipoAtendimento.Text = tipoAtendimentoSelecionadoPedidoVenda.descricao;
                }
                else
                {
                    if (tipoAtendimentoSelecionado != null)
                        ovTXT_TipoAtendimento.Text = tipoAtendimentoSelecionado.descricao;
                }
            }
        }

        /// <summary>
        /// Finds the partner's pending schedule entries near the visit date and lets the user link
        /// one to the visit. The save carries on asynchronously through ValidaMensagemNovaAgenda,
        /// called from the dialog handlers or directly, so the tuple returned is always (false, the
        /// same message) whichever branch ran.
        /// </summary>
        private Tuple<bool, string> RealizaVerificacaoMensagemAgenda(bool salvandoAntecipado)
        {
            Configuracao configDiasVincularAtendimento = configuracaoDAO.GetConfiguracao(DCConfiguracao.AGENDA_LIMITEDIASVINCULARATENDIMENTO);
            // The day window comes from configuration and falls back to 30 when the setting is
            // missing or empty. For example, "15" searches 15 days; a non-numeric value throws
            // here.
            int diasVincularAtendimento = configDiasVincularAtendimento != null && !String.IsNullOrEmpty(configDiasVincularAtendimento.valor) ? Convert.ToInt32(configDiasVincularAtendimento.valor) : 30;
            List<Agenda> agendas = AgendaRepository.Instance.GetAgendasPendentesPorDias(parceiroSelecionado.idParceiro, diasVincularAtendimento, DateTime.Parse(ovTXT_Data.Text), parceiroSelecionado.IDLead);
            string result = "Sim";

            // The "came from schedule" flag is read once and then reset, so it affects only this
            // one check.
            bool aux = VemDaAgenda;
            VemDaAgenda = false;
            // Zero entries continues unlinked. One entry asks for confirmation and, on yes, links
            // that entry. Several entries ask first and then open a picker. The lambdas capture
            // result as a variable, so assignments made inside them are seen by the later calls.
            switch (agendas.Count)
            {
                case 0:
                    result = "Não";
                    ValidaMensagemNovaAgenda(salvandoAntecipado, result);
                    break;
                case 1:
                    result = "Não";
                    EventHandler<DialogClickEventArgs> yesEvents = (s, e) =>
                    {
                        // Sets the link both on the visit entity and on the activity's idAgenda
                        // field, so both stay in step.
                        RegraAtendimento.atendimento.idAgenda = idAgenda = agendas[0].idAgenda;

                        ValidaMensagemNovaAgenda(salvandoAntecipado, result);
                    };
                    EventHandler<DialogClickEventArgs> noEvents = (s, e) =>
                    {
                        result = "Não";

                        ValidaMensagemNovaAgenda(salvandoAntecipado, result);
                    };
                    if (!aux)
                    {
                        // On either answer the flow goes on to ValidaMensagemNovaAgenda with
                        // "Não". A yes also links the single entry first.
                        abreConfirmacao(Resource.String.atencao, Resource.String.agendaEncontradaMesmaData, yesEvents, noEvents);
                    }
                    else
                    {
                        result = "Não";
                        ValidaMensagemNovaAgenda(salvandoAntecipado, result);
                    }
                    break;
                default:
                    EventHandler<DialogClickEventArgs> yesEvents3 = (s, e) =>
                    {
                        EventHandler<AdapterView.ItemClickEventArgs> yesEvents2 = (s1, e1) =>
                        {
                            // The picked list item is cast back to Agenda to read its id. Unlike
                            // the other paths, this one passes result while it still holds "Sim".
                            RegraAtendimento.atendimento.idAgenda = idAgenda = ObjectTypeHelper.Cast<Agenda>(e1.Parent.GetItemAtPosition(e1.Position)).idAgenda;
                            ValidaMensagemNovaAgenda(salvandoAntecipado, result);
                            // The picker window is cleared after either choice, once
                            // ValidaMensagemNovaAgenda has already been called.
                            limpaJanela();
                        };

                        EventHandler<DialogClickEventArgs> noEvents2 = (s1, e1) =>
                        {
                            result = "Não";

                            ValidaMensagemNovaAgenda(salvandoAntecipado, result);
                            limpaJanela();
                        };

                        // The popup lists the pending entries. Clicking an item links it, and its
                        // negative action continues unlinked.
                        abreSeletorPopup<DBNull>(
                          Resource.String.selecionar_agenda,
                          agendas,
                          null,
                          yesEvents2,
                          () => DBNull.Value,
                          noEvents2);
                    };

                    EventHandler<DialogClickEventArgs> noEvents3 = (s, e) =>
                    {
                        result = "Não";

                        ValidaMensagemNovaAgenda(salvandoAntecipado, result);
                    };

                    // When the visit came from the schedule and several entries exist, no dialog
                    // opens and no entry is linked.
                    if (!aux)
                    {
                        abreConfirmacao(Resource.String.atencao, Resource.String.varias_agendas_mesma_data, yesEvents3, noEvents3);
                    }
                    else
                    {
                        result = "Não";
                        ValidaMensagemNovaAgenda(salvandoAntecipado, result);
                    }

                    break;

            }

            return new Tuple<bool, string>(false, "Chamada do método SalvarOuAtualizar com flag verificarAgendasPendentes = true");
        }

        /// <summary>
        /// For a lead (IDLead set and not -1), the panel is hidden and its text cleared. Otherwise
        /// the panel is shown only when the user's segmentation allows it, but it is not hidden
        /// when the answer is no. The colour button and segment name are then filled in, and any
        /// exception only clears the text.
        /// </summary>
        private void PopulaComportamentoCompra()
        {
            try
            {
                if (parceiroSelecionado != null && parceiroSelecionado.IDLead != null && parceiroSelecionado.IDLead != -1)
                {
                    ovDIV_ComportamentoCompra.Visibility = ViewStates.Gone;

                    ovTXT_ComportamentoCompra.Enabled = false;
                    ovTXT_ComportamentoCompra.Text = "";

                    return;
                }

                bool exibirComportamentoCliente = Segmentacao2DAO.MostrarComportamento(MobileContext.Instance.getIdUsuario());
                if (exibirComportamentoCliente)
                    ovDIV_ComportamentoCompra.Visibility = ViewStates.Visible;

                var cor = GetColor();
                // GetColor never throws and falls back to white, so the colour button is always
                // painted even when no segment exists.
                ovIB_Cor.SetBackgroundColor(Color.Rgb(cor[0], cor[1], cor[2]));

                var segmentacao = Segmentacao2DAO.GetPorIDParceiro(parceiroSelecionado.idParceiro);

                // Looks up the segment a second time, separately from GetColor. A missing segment
                // or a null name gives an empty text.
                ovTXT_ComportamentoCompra.Text = segmentacao?.Segmento ?? string.Empty;
            }
            catch (Exception)
            {
                ovTXT_ComportamentoCompra.Text = "";
            }
        }

        /// <summary>
        /// Turns the segment colour "#RRGGBB" into {R,G,B} by parsing pairs of hex digits. For
        /// example, "#1A2B3C" gives {26,43,60}. Characters after the sixth are ignored. A missing
        /// segment, a null colour, fewer than six characters or non-hex digits give white
        /// {255,255,255}.
        /// </summary>
        private int[] GetColor()
        {
            try
            {
                var segmentacao = Segmentacao2DAO.GetPorIDParceiro(parceiroSelecionado.idParceiro);
                if (segmentacao == null)
                    return new int[] { 255, 255, 255 };

                // Strips every "#" and writes the stripped value back onto the segment object.
                segmentacao.Cor = segmentacao.Cor.Replace("#", "");
                var red = int.Parse(segmentacao.Cor.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                var green = int.Parse(segmentacao.Cor.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                var blue = int.Parse(segmentacao.Cor.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                return new int[] { red, green, blue };
            }
            catch (Exception)
            {
                return new int[] { 255, 255, 255 };
            }
        }

        #endregion


        /// <summary>
        /// Returns the id of the open trip that contains the visit. A trip's departure must be at
        /// or before the start, and its arrival, when set, at or after it. When an end is given,
        /// departure must be before the end and arrival after it. For example, a trip from 08:00 to
        /// 18:00 keeps a 09:00–10:00 visit.
        /// </summary>
        public async static Task<long?> GetViagensEmAberto(DateTime? DataInicioAtendimento, DateTime? DataFimAtendimento, DateTime DataCadastro)
        {
            var viagemRep = new ViagemRepository();

            var viagens = await viagemRep.GetViagensEmAberto();

            // Comparisons with a null DateTime? are false, so a null start, or a trip with no
            // departure date, drops that trip from the list.
            viagens = viagens.Where(v => ConverDataHora(v.dataSaida, v.horaSaida) <= DataInicioAtendimento && (v.dataChegada == null ? true : ConverDataHora(v.dataChegada, v.horaChegada) >= DataInicioAtendimento)).ToList();
            viagens = viagens.Where(v => DataFimAtendimento != null ? (ConverDataHora(v.dataSaida, v.horaSaida) < DataFimAtendimento && (v.dataChegada == null ? true : ConverDataHora(v.dataChegada, v.horaChegada) > DataFimAtendimento)) : true).ToList();

            // Exactly one match returns its id directly. With several, the most recently
            // registered trip at or before DataCadastro wins. No match, or no trip registered by
            // then, returns null.
            if (viagens.Count == 1)
            {
                return viagens[0].idViagem.Value;
            }
            else if (viagens.Count > 1)
            {
                // Reading .Value throws when a trip has no registration date.
                var viagem = viagens.Where(r => r.dataCadastro.Value <= DataCadastro).OrderByDescending(r => r.dataCadastro).FirstOrDefault();
                if (viagem != null)
                    return viagem.idViagem;
            }

            return null;
        }

        /// <summary>
        /// Combines a date with a "HH:mm"-style time string. For example, midnight plus "14:30"
        /// gives 14:30 that day. A null date gives null, an empty time leaves the date as it is,
        /// and an unparseable time throws.
        /// </summary>
        private static DateTime? ConverDataHora(DateTime? data, string hora)
        {
            if (data == null)
                return null;

            var retorno = data.Value;
            if (!string.IsNullOrEmpty(hora))
                retorno += TimeSpan.Parse(hora);

            return retorno;
        }

        #region [Verificações]
        /// <summary>
        /// Visits that already exist always pass. For a new visit, when the user already has open
        /// visits, a dialog opens and false is returned at once, without waiting for the answer.
        /// </summary>
        private bool ValidarQuantidadeAtendimentosAberto()
        {
            if (!RegraAtendimento.atendimento.novo)
                return true;

            var atendimentoBO = new AtendimentoBO();
            Tuple<bool, Atendimento> verificador = atendimentoBO.VerificaQuantidadeAtendimentoUsuario(CRM.DAO.Contexto.Instance.IDUsuario);
            if (verificador.Item1)
            {
                abreConfirmacao(
                    Resource.String.atencao,
                    Drarator.Commom.TZ.MSG_EXISTEMATENDIMENTOSEMABERTO(),
                    eventoSim: (s1, e1) =>
                    {
                        // "Yes" opens the open visit returned by the check in a new instance of
                        // this activity, with request code 595. "No" only marks the screen to go
                        // back to the main menu.
                        var intentAtendimentos = new Intent(this, typeof(AtendimentoActivity));
                        intentAtendimentos.PutExtra("idAtendimento", verificador.Item2.IDAtendimento.ToString());
                        StartActivityForResult(intentAtendimentos, 595);
                    },
                    eventoNao: (s1, e1) =>
                    {
                        SomenteVoltarAoMenuInicial = true;
                    },
                    false,
                    false,
                    GetString(Resource.String.string_voltar),
                    GetString(Resource.String.novo_atendimento));

                return false;
            }
            return true;
        }
        #endregion

        #region Pedido
        /// <summary>
        /// Async void, so callers cannot await it. Every failure is caught here and shown as a
        /// message, including the case of no billable service and a null idAtendimento, where the
        /// cast throws.
        /// </summary>
        private async void GerarPedido()
        {
            try
            {
                var servicoAtendimentoBO = new ServicoAtendimentoBO();
                List<global::CRM.Entidades.entidades.Servicoatendimento> servicoAtendimentoParaCobranca = servicoAtendimentoBO.GetServicosComCobrancaPorAtendimento((long)idAtendimento);
                if (servicoAtendimentoParaCobranca == null || servicoAtendimentoParaCobranca.Count == 0)
                    throw new Exception(Drarator.Commom.TZ.MSG_NAOENCONTRADO_SERVICOCOBRANCA());

                var pVPedidoBO = new PVPedidoBO();
                // Only the first billable service is used. The order is loaded for it before the
                // order screen starts, and the screen receives the same service id as a string,
                // with request code 2.
                await pVPedidoBO.CarregaPVPedidoPorServicoAtendimento(servicoAtendimentoParaCobranca.FirstOrDefault().idservicoatendimento, (long)idAtendimento);

                Intent intentPedido = new Intent(this, typeof(pvpedido.PVPedidoPrincipalActivity));
                intentPedido.PutExtra("IDServicoAtendimento", servicoAtendimentoParaCobranca.FirstOrDefault().idservicoatendimento.ToString());
                StartActivityForResult(intentPedido, 2);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
            }
        }
        #endregion

        #region Métodos de Suporte
        /// <summary>
        /// Has a dialog-click signature so it can be used directly as a button handler. It runs the
        /// three point checks for the selected partner in order: properties, locations, then
        /// irregular reservoirs.
        /// </summary>
        private void VerificarPontosDoParceiro(object x, DialogClickEventArgs y) { VerificaPropriedadesSemPontos(parceiroSelecionado.idParceiro); VerificaLocaisSemPontos(parceiroSelecionado.idParceiro); VerificaPropriedadesComReservatorioIrregular(parceiroSelecionado.idParceiro); }
        /// <summary>
        /// Returns the first matching partner's name, or null when the list is empty.
        /// </summary>
        private string GetNomeParceiroDoUsuario() { return parceiroDAO.findParceirosDoUsuario(idParceiro).Select(s => s.nome).FirstOrDefault(); }
        /// <summary>
        /// Uses First, so an empty result throws InvalidOperationException instead of returning
        /// null.
        /// </summary>
        private Parceiro GetParceiroDoUsuario() { return parceiroDAO.findParceirosDoUsuario(idParceiro).Select(s => s).First(); }
        #endregion

    }
}
