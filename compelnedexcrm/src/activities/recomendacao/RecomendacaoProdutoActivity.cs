/*
 * Android screen that adds, edits or deletes one product recommendation inside a customer
 * attendance. OnCreate reads ids from the intent and decides whether the screen is read-only. It
 * then fills the fields from a stored recommendation or from the shared template in
 * RegraRecomendacao, and applies context from an identified occurrence. The class and product
 * lists load asynchronously. Focus changes recompute the total, and in per-tank mode also the tank
 * figures. Saving copies the screen into the recommendation object and checks area, dosage,
 * duplicate product and planting or inspection, then stores it directly or through an activity
 * flow with a history entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.Res;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras;
using com.pelnedex.crm.domain.classeproduto;
using com.pelnedex.crm.domain.recomendacao;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.recomendacao;
using com.pelnedex.crm.arquitetura.repository.ocorrenciaidentificada;
using com.pelnedex.crm.arquitetura.repository.classeproduto;
using CRM.Entidades.enums;
using com.pelnedex.crm.domain.ocorrenciaidentificada;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.variaveisparaplanoinsumo;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.arquitetura.repository.plantiocolheitaplanosafra;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.arquitetura.regras.recomendacao;
using Recomendacao = com.pelnedex.crm.domain.recomendacao.Recomendacao;

namespace com.pelnedex.crm.activities.recomendacao
{
    [Activity(Label = "RecomendacaoActivity", ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation))]
    public partial class RecomendacaoProdutoActivity : CRMActivity
    {
        /// <summary>
        /// Recommendation being edited or the template for a new one. AssociaValoresCampos writes
        /// the screen into it, and ValidaDados restores its area and quantity on rejection.
        /// </summary>
        Recomendacao recomendacao;
        /// <summary>
        /// Current selections, built from the stored recommendation or the identified occurrence.
        /// They are copied back into the recommendation on save, and null means nothing is chosen
        /// for that level.
        /// </summary>
        domain.safra.Safra safraSelecionado;
        VinculoImobiliario propriedadeSelecionado;
        domain.planoplantio.PlanoPlantio planoCultivoSelecionado;
        Talhaofisico talhaoFisicoSelecionado;
        Variedade variedadeSelecionada;
        ClasseProduto classeProdutoSelecionado;
        domain.produto.Produto produtoSelecionado;
        /// <summary>
        /// Area unit configured on the device. It is placed into labels, messages and the flow
        /// label.
        /// </summary>
        string vsUnidadeDeMedidaArea;

        /// <summary>
        /// Each view property calls FindViewById on every access, so it is only valid after
        /// SetContentView in OnCreate.
        /// </summary>
        TableLayout ovTBL_Parent => FindViewById<TableLayout>(Resource.Id.recomendacaoProduto_campos);
        TextView ovLBL_Dosagem => FindViewById<TextView>(Resource.Id.label_recomendacaoProduto_dosagem);
        TextView ovLBL_Total => FindViewById<TextView>(Resource.Id.label_recomendacaoProduto_total);
        EditText ovTXT_ClasseProduto => FindViewById<EditText>(Resource.Id.txt_recomendacaoProduto_classeProduto);
        EditText ovTXT_Produto => FindViewById<EditText>(Resource.Id.txt_recomendacaoProduto_produto);
        EditText ovTXT_Area => FindViewById<EditText>(Resource.Id.txt_recomendacaoProduto_area);
        EditText ovTXT_Dosagem => FindViewById<EditText>(Resource.Id.txt_recomendacaoProduto_dosagem);
        EditText ovTXT_Total => FindViewById<EditText>(Resource.Id.txt_recomendacaoProduto_total);
        EditText ovTXT_Observacao => FindViewById<EditText>(Resource.Id.txt_recomendacaoProduto_observacao);
        EditText ovTXT_ModoAplicacao => FindViewById<EditText>(Resource.Id.txt_recomendacaoProduto_modoAplicacao);
        TextView ovLBL_CapacidadeTanque => FindViewById<TextView>(Resource.Id.label_recomendacaoProduto_capacidadeTanque);
        TextView ovLBL_Vazao => FindViewById<TextView>(Resource.Id.label_recomendacaoProduto_vazao);
        TextView ovLBL_AreaPorTanque => FindViewById<TextView>(Resource.Id.label_recomendacaoProduto_areaPorTanque);
        TextView ovLBL_NecessarioArea => FindViewById<TextView>(Resource.Id.label_recomendacaoProduto_necessarioArea);
        /// <summary>
        /// Tank fields use the custom form control, so ControlaComponentesPorTanque can switch
        /// their required flag.
        /// </summary>
        utils.componentes.CustomFormEditText ovTXT_CapacidadeTanque => FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.txt_recomendacaoProduto_capacidadeTanque);
        utils.componentes.CustomFormEditText ovTXT_Vazao => FindViewById<utils.componentes.CustomFormEditText>(Resource.Id.txt_recomendacaoProduto_vazao);
        EditText ovTXT_AreaPorTanque => FindViewById<EditText>(Resource.Id.txt_recomendacaoProduto_areaPorTanque);
        EditText ovTXT_NecessarioArea => FindViewById<EditText>(Resource.Id.txt_recomendacaoProduto_necessarioArea);
        TableRow ovTR_InfoTanque => FindViewById<TableRow>(Resource.Id.recomendacaoProduto_rowTanqueInfo);
        TableRow ovTR_TotalTanque => FindViewById<TableRow>(Resource.Id.recomendacaoProduto_rowTanqueTotal);

        /// <summary>
        /// Shared repository instances, used for lookups and for the duplicate-product check.
        /// </summary>
        RecomendacaoRepository recomendacaoRep = RecomendacaoRepository.Instance;
        ClasseProdutoRepository classeProdutoRep = ClasseProdutoRepository.Instance;
        OcorrenciaIdentificadaRepository ocorrenciaIdentificadaRep = OcorrenciaIdentificadaRepository.Instance;
        PlantioColheitaRepository _repPlantioColheita = PlantioColheitaRepository.Instance;
        /// <summary>
        /// Evaluated when the activity object is created, from the attendance currently held in
        /// RegraAtendimento. OnCreate can turn it on later but never off.
        /// </summary>
        Boolean SomenteLeitura = !RegraAtendimento.PermiteEditarAtendimentoRetroativo(RegraAtendimento.atendimento);
        /// <summary>
        /// 1 marks a perennial crop, which makes saving require an inspection instead of a
        /// planting. A missing extra converts to 0.
        /// </summary>
        Int32 culturaPerene;
        /// <summary>
        /// Area passed in by the caller for the key. When set, it prefills a new recommendation and
        /// is the upper limit if no planting plan id was given.
        /// </summary>
        decimal? areaByChave;
        /// <summary>
        /// Area of the plot read for IDPlanoPlantio. It is 0 when no plan id was passed.
        /// </summary>
        decimal areaTalhao = 0;

        /// <summary>
        /// True when the group configuration says recommendations are per tank. This shows the tank
        /// rows, makes capacity and flow required, and changes the total label.
        /// </summary>
        Boolean RecomendacaoPorTanque = false;
        /// <summary>
        /// Selector sources filled by CarregarListas. They stay null until that load finishes.
        /// </summary>
        List<domain.classeproduto.ClasseProduto> listSelectorClasseProduto;
        List<domain.produto.Produto> listSelectorProduto;

        /// <summary>
        /// Ids from the intent. String extras missing from the intent convert to 0, while
        /// IDPlanoPlantio keeps 0 when its extra is absent, which later code treats as no plan.
        /// </summary>
        long IDAtendimento;
        long IDParceiro;
        long IDPlanoPlantio;
        Int64? IDOcorrenciaIdentificada = null;
        Int64? IDRecomendacao = null;
        /// <summary>
        /// -1 means no activity flow. Any other value makes saving go through the flow and makes
        /// idAtendimento 0.
        /// </summary>
        Int64 IDFluxoDeAtividadeAcompanhamento = -1;
        Int64 IDFluxoDeAtividadeEtapa = -1;
        Int64? IDPlantio = null;
        FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento = null;

        /// <summary>
        /// The base receives the layout used as the product selector title as well. OnCreate then
        /// sets the activity layout itself.
        /// </summary>
        public RecomendacaoProdutoActivity() : base(Resource.Layout.Recomendacao_LancamentoProduto, "", false, false) { }

        override protected async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Stops setup when the base class reports the activity is closing.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.Activity_RecomendacaoProduto);

            // Convert.ToInt64 of a missing string extra gives 0 rather than throwing.
            IDAtendimento = Convert.ToInt64(this.Intent.GetStringExtra("idAtendimento"));
            IDParceiro = Convert.ToInt64(this.Intent.GetStringExtra("idParceiro"));

            // The optional ids stay null, or 0 for the plan, when their extras are absent or
            // empty. A present recommendation id means edit mode.
            if (!Intent.GetStringExtra("idRecomendacao").IsNullOrEmpty())
                IDRecomendacao = Convert.ToInt64(this.Intent.GetStringExtra("idRecomendacao"));

            if (!Intent.GetStringExtra("idOcorrenciaIdentificada").IsNullOrEmpty())
                IDOcorrenciaIdentificada = Convert.ToInt64(this.Intent.GetStringExtra("idOcorrenciaIdentificada"));

            if (!Intent.GetStringExtra("idPlanoPlantio").IsNullOrEmpty())
                IDPlanoPlantio = Convert.ToInt64(this.Intent.GetStringExtra("idPlanoPlantio"));

            if (!Intent.GetStringExtra("areaByChave").IsNullOrEmpty())
                areaByChave = Convert.ToDecimal(this.Intent.GetStringExtra("areaByChave"));

            IDFluxoDeAtividadeAcompanhamento = Intent.GetLongExtra("IDFluxoDeAtividadeAcompanhamento", -1);
            IDFluxoDeAtividadeEtapa = Intent.GetLongExtra("IDFluxoDeAtividadeEtapa", -1);
            // The long extra uses -1 as its default, so -1 is mapped back to null to mean no
            // planting was passed.
            IDPlantio = new Int64?(Intent.GetLongExtra("IDPlantio", -1));
            if (IDPlantio == -1)
                IDPlantio = null;

            culturaPerene = Convert.ToInt32(this.Intent.GetStringExtra("CulturaPerene"));

            // Only an editable existing recommendation looks up its flow. The lookup is keyed by
            // the Recomendar activity and this recommendation's id.
            if (IDRecomendacao != null && SomenteLeitura == false)
            {
                FluxoDeAtividadeAcompanhamento = await RecuperaFluxoDeAtividadeAcompanhamentoAsync(IDFluxoDeAtividadeAcompanhamento, new FluxoDeAtividadeAcompanhamentoAtividade() { Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.Recomendar, IDChave = IDRecomendacao.Value });

                // This block only runs while the screen is editable, so the assignment can only
                // make it read-only, when the flow is closed.
                if (FluxoDeAtividadeAcompanhamento != null)
                    SomenteLeitura = FluxoDeAtividadeAcompanhamento?.Situacao == FluxoDeAtividadeAcompanhamentoSituacao.Encerrado;
            }


            // A missing configuration yields null, which does not equal PorTanque, so per-tank
            // mode stays off.
            RecomendacaoPorTanque = new CRM.Regras.regras.ConfiguradorDeRecomendacaoBO().GetByIDGrupoEmpresarial()?.TipoRecomendacao == TipoDeRecomendacaoEnum.PorTanque;

            ovTXT_ClasseProduto.Click += ovTXT_ClasseProduto_Click;
            ovTXT_Produto.Click += ovTXT_Produto_Click;
            // Area, dosage and both tank fields share one handler, so leaving any of them
            // recomputes the totals.
            ovTXT_Area.FocusChange += ovTXT_Area_FocusChange;
            ovTXT_Dosagem.FocusChange += ovTXT_Area_FocusChange;
            ovTXT_CapacidadeTanque.FocusChange += ovTXT_Area_FocusChange;
            ovTXT_Vazao.FocusChange += ovTXT_Area_FocusChange;

            vsUnidadeDeMedidaArea = MobileContext.Instance.getUnidadeMedidaAreaConfig();
            string vsUnidadeDeMedidaProdut = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;

            // FormElements must be built before the label loop below, which replaces the
            // MEDIDA_AREA and MEDIDA_PRODUTIVIDADE placeholders with the configured units.
            PreparaValidacao();

            foreach (var item in FormElements)
            {
                item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_AREA", vsUnidadeDeMedidaArea);
                item.Label.Text = item.Label.Text.ReplaceDC("MEDIDA_PRODUTIVIDADE", vsUnidadeDeMedidaProdut);
            }

            // Order matters here. PreencheDados sets the selections and area first, and
            // ControlaComponentes may then override them from the occurrence. CarregarListas runs
            // until its first await before BloqueiaCamposTanqueSeExisteProdutos runs.
            PreencheDados();
            ControlaComponentes();
            CarregarListas();
            BloqueiaCamposTanqueSeExisteProdutos();
        }

        /// <summary>
        /// Keeps tank capacity and flow consistent across the recommendations of the attendance. A
        /// new one copies both values from the first existing recommendation and locks them. An
        /// edit locks them only when more than one recommendation exists.
        /// </summary>
        private void BloqueiaCamposTanqueSeExisteProdutos()
        {
            if (IDRecomendacao == null)
            {
                if (RegraAtendimento.atendimento.listRecomendacoes != null && RegraAtendimento.atendimento.listRecomendacoes.Count > 0)
                {
                    var recomendacao = RegraAtendimento.atendimento.listRecomendacoes.FirstOrDefault();

                    ovTXT_CapacidadeTanque.Text = recomendacao.capacidadeTanque.ToNumero(2);
                    ovTXT_CapacidadeTanque.Enabled = false;
                    ovTXT_Vazao.Text = recomendacao.vazaoTanque.ToNumero(2);
                    ovTXT_Vazao.Enabled = false;
                }
            }
            else
            {
                if (RegraAtendimento.atendimento.listRecomendacoes != null)
                {
                    if (RegraAtendimento.atendimento.listRecomendacoes.Count > 1)
                    {
                        ovTXT_CapacidadeTanque.Enabled = false;
                        ovTXT_Vazao.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Edit mode loads the recommendation and fills every field, including the computed total
        /// and, per tank, the area per tank and tanks needed. New mode prefills only the area and
        /// takes the template from RegraRecomendacao.
        /// </summary>
        public void PreencheDados()
        {
            if (IDRecomendacao != null)
            {
                Tuple<Recomendacao, Boolean, String> fluxo = RegraRecomendacao.FindRecomendacao((Int64)IDRecomendacao);
                // The lookup message is shown before the success flag is checked. On failure the
                // method returns with no fields filled.
                DCUtils.MostraMensagem(string.Empty, fluxo.Item3);
                if (!fluxo.Item2)
                    return;

                recomendacao = fluxo.Item1;
                InicializaSeletores();
                ovTXT_Area.Text = recomendacao.area.ToMetros();
                ovTXT_Dosagem.Text = recomendacao.quantidade.ToString();
                ovTXT_Observacao.Text = recomendacao.observacao;
                ovTXT_ModoAplicacao.Text = recomendacao.modoAplicacao;
                ovTXT_CapacidadeTanque.Text = recomendacao.capacidadeTanque.ToNumero(2);
                ovTXT_Vazao.Text = recomendacao.vazaoTanque.ToNumero(2);
                // The total is computed from the already formatted field texts, with unparsable
                // text counted as 0.
                ovTXT_Total.Text = RegraRecomendacao.CalculaTotal(ovTXT_Area.Text.ToDecimal().GetValueOrDefault(), ovTXT_Dosagem.Text.ToDecimal().GetValueOrDefault(), RecomendacaoPorTanque, ovTXT_CapacidadeTanque.Text.ToDecimal().GetValueOrDefault(), ovTXT_Vazao.Text.ToDecimal().GetValueOrDefault()).ToMoeda();

                if (RecomendacaoPorTanque)
                {
                    ovTXT_AreaPorTanque.Text = RegraRecomendacao.CalculaAreaPorTanque(ovTXT_CapacidadeTanque.Text.ToDecimal().GetValueOrDefault(), ovTXT_Vazao.Text.ToDecimal().GetValueOrDefault()).ToNumero(2);
                    ovTXT_NecessarioArea.Text = RegraRecomendacao.CalculaTanquesNecessarios(ovTXT_CapacidadeTanque.Text.ToDecimal().GetValueOrDefault(), ovTXT_Vazao.Text.ToDecimal().GetValueOrDefault(), ovTXT_Area.Text.ToDecimal().GetValueOrDefault()).ToNumero(2);
                }
            }
            else
            {
                // A plan id of 0 means none was passed, so the plot area stays 0.
                if (IDPlanoPlantio != 0)
                    areaTalhao = this._repPlantioColheita.findAreaTalhao(IDPlanoPlantio);

                // The caller's area wins over the plot area, and 0 in either leaves the field
                // empty. For example, areaByChave null and plot area 0 gives an empty area, which
                // the positive-area check rejects on save.
                if (areaByChave != null)
                    ovTXT_Area.Text = areaByChave == 0 ? string.Empty : ((decimal)areaByChave).ToMetros();
                else
                    ovTXT_Area.Text = areaTalhao == default(decimal) ? string.Empty : areaTalhao.ToMetros();

                ovTXT_Dosagem.Text = string.Empty;
                ovTXT_Observacao.Text = string.Empty;
                ovTXT_ModoAplicacao.Text = string.Empty;
                // New recommendations start from the shared template, which must carry idSafra
                // because InicializaSeletores reads its value.
                recomendacao = RegraRecomendacao.recomendacao;
                InicializaSeletores();
            }
        }

        /// <summary>
        /// Rebuilds the selection objects from the ids and descriptions stored on the
        /// recommendation, so saving writes the same key back. idSafra must have a value, or the
        /// Value access throws. Levels with null ids keep their previous selection.
        /// </summary>
        private void InicializaSeletores()
        {
            recomendacao = recomendacao ?? recomendacao;

            safraSelecionado = new domain.safra.Safra()
            {
                idSafra = recomendacao.idSafra.Value,
                descricao = recomendacao.safra_descricao
            };

            if (recomendacao.idPropriedade != null)
                propriedadeSelecionado = new VinculoImobiliario()
                {
                    idPropriedade = (Int64)recomendacao.idPropriedade,
                    idVinculoImobiliario = (Int64)recomendacao.idVinculoImobiliario,
                    propriedade_descricao = recomendacao.propriedade_descricao
                };

            if (recomendacao.idTalhao != null)
                planoCultivoSelecionado = new domain.planoplantio.PlanoPlantio()
                {
                    idPlanoPlantio = (Int64)recomendacao.idTalhao,
                    descricao = recomendacao.talhao_descricao
                };

            if (recomendacao.idTalhaoFisico != null)
                talhaoFisicoSelecionado = new Talhaofisico()
                {
                    idtalhaofisico = (Int64)recomendacao.idTalhaoFisico,
                    Nome = recomendacao.talhaoFisico_descricao
                };

            if (recomendacao.idVariedade != null)
                variedadeSelecionada = new Variedade()
                {
                    IDVariedade = (Int64)recomendacao.idVariedade,
                    Descricao = recomendacao.variedade_descricao
                };

            // Class and product are restored only when editing. A new recommendation starts with
            // both empty.
            if (IDRecomendacao != null)
            {
                if (recomendacao.idClasseProduto != null)
                {
                    ovTXT_ClasseProduto.Text = recomendacao.classeProduto_descricao;
                    classeProdutoSelecionado = new domain.classeproduto.ClasseProduto()
                    {
                        idClasseProduto = (Int64)recomendacao.idClasseProduto,
                        descricao = recomendacao.classeProduto_descricao
                    };

                    AtualizaVariaveisRecomendacao();
                }

                if (recomendacao.idProduto != null)
                {
                    ovTXT_Produto.Text = recomendacao.produto_descricao;
                    produtoSelecionado = new domain.produto.Produto()
                    {
                        idProduto = (Int64)recomendacao.idProduto,
                        descricao = recomendacao.produto_descricao,
                        um_sigla = recomendacao.unidadeMedida_descricaoQtDest,
                        idUnidadeDeMedida = recomendacao.idUnidadeMedidaQtDest
                    };

                    // Shows the stored unit of the product in the dosage and total labels.
                    AtualizaUnidadeMedidaProduto();
                }
            }
        }

        /// <summary>
        /// When the screen was opened from an identified occurrence, the occurrence's property,
        /// season and plan replace the selections taken from the recommendation. The available area
        /// is then looked up again for that key. Per-tank layout is applied in every case.
        /// </summary>
        private void ControlaComponentes()
        {
            if (IDOcorrenciaIdentificada != null)
            {
                domain.ocorrenciaidentificada.OcorrenciaIdentificada ocorrencia =
                    ocorrenciaIdentificadaRep.findOcorrenciaIdentificada((Int64)IDOcorrenciaIdentificada);

                if (ocorrencia.idVinculoImobiliario != null)
                    propriedadeSelecionado = new VinculoImobiliario()
                    {
                        idVinculoImobiliario = (Int64)ocorrencia.idVinculoImobiliario,
                        propriedade_descricao = ocorrencia.propriedade_descricao,
                        idPropriedade = ocorrencia.idPropriedade ?? -1
                    };

                safraSelecionado = new domain.safra.Safra()
                {
                    idSafra = ocorrencia.idSafra,
                    descricao = ocorrencia.safra_descricao
                };

                if (ocorrencia.idPlanoPlantio != null)
                    planoCultivoSelecionado = new domain.planoplantio.PlanoPlantio()
                    {
                        idPlanoPlantio = (Int64)ocorrencia.idPlanoPlantio,
                        descricao = ocorrencia.planoPlantio_descricao
                    };

                AtualizaVariaveisRecomendacao();
            }

            ControlaComponentesPorTanque();
        }

        /// <summary>
        /// Per-tank rows are shown and the tank fields are required only in per-tank mode. Labels
        /// always get their units: liters for capacity, liters per configured area unit for flow,
        /// and tanks for the two results.
        /// </summary>
        private void ControlaComponentesPorTanque()
        {
            ovTR_InfoTanque.Visibility = RecomendacaoPorTanque ? ViewStates.Visible : ViewStates.Gone;
            ovTR_TotalTanque.Visibility = RecomendacaoPorTanque ? ViewStates.Visible : ViewStates.Gone;

            ovTXT_CapacidadeTanque.attr_isRequired = RecomendacaoPorTanque;
            ovTXT_Vazao.attr_isRequired = RecomendacaoPorTanque;

            ovLBL_CapacidadeTanque.Text = $"{Drarator.Commom.TZ.TXT_CAPACIDADE_TANQUE()} ({Drarator.Commom.TZ.TXT_LITROS()})";
            ovLBL_Vazao.Text = $"{Drarator.Commom.TZ.TXT_VAZAO_GERAL()} ({Drarator.Commom.TZ.TXT_LITROS()}/{vsUnidadeDeMedidaArea})";
            ovLBL_AreaPorTanque.Text = $"{Drarator.Commom.TZ.TXT_AREA_POR_TANQUE()} ({Drarator.Commom.TZ.TXT_TANQUES()})";
            ovLBL_NecessarioArea.Text = $"{Drarator.Commom.TZ.TXT_NECESSARIO_AREA()} ({Drarator.Commom.TZ.TXT_TANQUES()})";
        }

        /// <summary>
        /// The total is refreshed only when a field loses focus. The tank results are recomputed on
        /// every focus change in per-tank mode, from the current capacity, flow and area texts,
        /// with empty text counted as 0.
        /// </summary>
        private void ovTXT_Area_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (!e.HasFocus)
                ovTXT_Total.Text = RegraRecomendacao.CalculaTotal(ovTXT_Area.Text.ToDecimal().GetValueOrDefault(), ovTXT_Dosagem.Text.ToDecimal().GetValueOrDefault(), RecomendacaoPorTanque, ovTXT_CapacidadeTanque.Text.ToDecimal().GetValueOrDefault(), ovTXT_Vazao.Text.ToDecimal().GetValueOrDefault()).ToMoeda();

            if (RecomendacaoPorTanque)
            {
                ovTXT_AreaPorTanque.Text = RegraRecomendacao.CalculaAreaPorTanque(ovTXT_CapacidadeTanque.Text.ToDecimal().GetValueOrDefault(), ovTXT_Vazao.Text.ToDecimal().GetValueOrDefault()).ToNumero(2);
                ovTXT_NecessarioArea.Text = RegraRecomendacao.CalculaTanquesNecessarios(ovTXT_CapacidadeTanque.Text.ToDecimal().GetValueOrDefault(), ovTXT_Vazao.Text.ToDecimal().GetValueOrDefault(), ovTXT_Area.Text.ToDecimal().GetValueOrDefault()).ToNumero(2);
            }
        }

        /// <summary>
        /// Confirm is hidden when read-only. Delete is also shown only for an existing
        /// recommendation, since a new one has nothing to remove.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(Resource.Menu.Padrao_ConfirmarExcluir, menu);

            menu.FindItem(Resource.Id.action_recomendacaoProduto_confirmar).SetVisible(!SomenteLeitura);
            menu.FindItem(Resource.Id.action_recomendacaoProduto_excluir).SetVisible((IDRecomendacao != null && !SomenteLeitura));

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_recomendacaoProduto_excluir:

                    // Deletion runs only after the user confirms, and the screen closes only if
                    // Excluir reports success.
                    abreConfirmacao(Resource.String.tit_excluir, Resource.String.msg_excluirRecomendacao, (s1, e1) =>
                    {
                        if (this.Excluir())
                            this.Finish();
                    }, (s1, e1) => { });

                    break;
                case Resource.Id.action_recomendacaoProduto_confirmar:

                    // SalvarAsync returns before the save finishes, so closing happens in the
                    // callback. The plan id is first stored in a static field of the list
                    // activity.
                    SalvarAsync(salvou =>
                    {
                        if (salvou)
                        {
                            ConsultaRecomendacaoProdutoActivity.idPlanoPlantio = IDPlanoPlantio;
                            this.Finish();
                        }
                    });

                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Collects the validated fields from the form table. The read-only flag is passed along
        /// with them.
        /// </summary>
        private void PreparaValidacao()
        {
            FormElements = el.ItensMenu(ovTBL_Parent);
            fv.PrepareValidation(FormElements, SomenteLeitura);
        }

        /// <summary>
        /// Disables both selectors and shows an italic loading text while the lists are fetched.
        /// Both lists are awaited in sequence.
        /// </summary>
        [Obsolete]
        private async void CarregarListas()
        {
            SetProgressBarIndeterminateVisibility(true);

            ovTXT_ClasseProduto.Enabled = false;
            ovTXT_ClasseProduto.TextFormatted = Android.Text.Html.FromHtml(string.Format("<i>{0}</i>", GetString(Resource.String.lbl_carregando)));
            ovTXT_Produto.Enabled = false;
            ovTXT_Produto.TextFormatted = Android.Text.Html.FromHtml(string.Format("<i>{0}</i>", GetString(Resource.String.lbl_carregando)));

            try
            {
                listSelectorClasseProduto = await classeProdutoRep.findClasseProdutoPorUsuarioAsync();
                listSelectorProduto = await recomendacaoRep.findProdutosSync2();
            }
            finally
            {
                ovTXT_ClasseProduto.Text = classeProdutoSelecionado != null ? classeProdutoSelecionado.descricao : string.Empty;
                ovTXT_ClasseProduto.Enabled = true;
                ovTXT_Produto.Text = produtoSelecionado != null ? produtoSelecionado.descricao : string.Empty;
                ovTXT_Produto.Enabled = true;

                SetProgressBarIndeterminateVisibility(false);
            }
        }

        /// <summary>
        /// Opens the class selector. Picking a class, or clearing it with the delete button, also
        /// clears the product and resets the dosage and total labels, since the product is filtered
        /// by class.
        /// </summary>
        private void ovTXT_ClasseProduto_Click(object sender, EventArgs e)
        {
            abreSeletorPopup(Resource.String.lbl_selecionarClasseProduto, listSelectorClasseProduto, (View)sender,
                evento: delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    classeProdutoSelecionado = ObjectTypeHelper.Cast<domain.classeproduto.ClasseProduto>(item);
                    ((EditText)sender).Text = classeProdutoSelecionado.descricao;
                    produtoSelecionado = null;
                    ovTXT_Produto.Text = null;
                    AtualizaUnidadeMedidaProduto(true);
                },
                function: () => DBNull.Value,
                eventoFechar: (EventHandler<Android.Content.DialogClickEventArgs>)null,
                buttonDelete: delegate (object s1, Android.Content.DialogClickEventArgs e1)
                {
                    classeProdutoSelecionado = null;
                    produtoSelecionado = null;
                    ovTXT_Produto.Text = null;
                    AtualizaUnidadeMedidaProduto(true);
                }
                );
        }

        private void ovTXT_Produto_Click(object sender, EventArgs e)
        {
            // With a class chosen, only products of that class are offered. Otherwise the full
            // list is shown.
            abreSeletorPopup(Resource.Layout.Recomendacao_LancamentoProduto, classeProdutoSelecionado != null ? listSelectorProduto.Where(p => p.idClasseProduto == classeProdutoSelecionado.idClasseProduto).ToList() : listSelectorProduto, (View)sender,
                evento: delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    produtoSelecionado = ObjectTypeHelper.Cast<domain.produto.Produto>(item);
                    ((EditText)sender).Text = produtoSelecionado.descricao;
                    // Puts the chosen product's unit into the dosage and total labels.
                    AtualizaUnidadeMedidaProduto();
                },
                function: () => DBNull.Value);
        }

        /// <summary>
        /// Copies the selections and fields into the recommendation, creating one if none is
        /// loaded. It expects a selected product and area and dosage text that parse, because the
        /// casts throw on null.
        /// </summary>
        private void AssociaValoresCampos()
        {
            recomendacao = recomendacao ?? new Recomendacao();

            recomendacao.idRecomendacao = IDRecomendacao ?? default(long);
            // Inside an activity flow the attendance id is stored as 0. Otherwise the current
            // attendance id is used.
            recomendacao.idAtendimento = (IDFluxoDeAtividadeAcompanhamento != -1 ? 0 : (Int64?)RegraAtendimento.atendimento.idAtendimento);
            recomendacao.idSafra = safraSelecionado.idSafra;
            recomendacao.safra_descricao = safraSelecionado.descricao;
            recomendacao.idPropriedade = propriedadeSelecionado?.idPropriedade;
            recomendacao.idVinculoImobiliario = propriedadeSelecionado?.idVinculoImobiliario;
            recomendacao.propriedade_descricao = propriedadeSelecionado?.propriedade_descricao;
            // A missing plan or plan id 0 is stored as no plot.
            recomendacao.idTalhao = (planoCultivoSelecionado == null || planoCultivoSelecionado?.idPlanoPlantio == 0) ? null : (Int64?)planoCultivoSelecionado.idPlanoPlantio;
            recomendacao.talhao_descricao = planoCultivoSelecionado?.descricao;
            recomendacao.idUnidadeMedidaQtDest = produtoSelecionado.idUnidadeDeMedida;
            recomendacao.idUnidadeMedida = produtoSelecionado.idUnidadeDeMedida;
            recomendacao.idProduto = produtoSelecionado.idProduto;
            recomendacao.unidadeMedida_descricao = produtoSelecionado.um_sigla;
            recomendacao.produto_descricao = produtoSelecionado.descricao;
            recomendacao.idClasseProduto = classeProdutoSelecionado?.idClasseProduto;
            recomendacao.area = (decimal)ovTXT_Area.Text.ToDecimal();
            recomendacao.quantidade = (decimal)ovTXT_Dosagem.Text.ToDecimal();
            recomendacao.idTalhaoFisico = talhaoFisicoSelecionado?.idtalhaofisico;
            recomendacao.idVariedade = variedadeSelecionada?.IDVariedade;
            recomendacao.observacao = ovTXT_Observacao.Text.Trim();
            recomendacao.modoAplicacao = ovTXT_ModoAplicacao.Text.Trim();
            recomendacao.capacidadeTanque = ovTXT_CapacidadeTanque.Text.ToDecimal();
            recomendacao.vazaoTanque = ovTXT_Vazao.Text.ToDecimal();

            // Area unit id comes from the AREA configuration, then from the AREA parameter, and
            // finally from the device's area unit.
            var stringAreaMedida = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;
            var idUnidadeMedidaAreaConfig = string.IsNullOrEmpty(stringAreaMedida) ? DCParametro.getParameterValue("AREA") : stringAreaMedida;
            recomendacao.idUnidadeMedidaArea = string.IsNullOrEmpty(idUnidadeMedidaAreaConfig) ? MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida : Convert.ToInt64(idUnidadeMedidaAreaConfig);
            // Descriptions already on the recommendation are kept. Only empty ones are filled from
            // the configuration or the product unit.
            recomendacao.unidadeMedidaArea_descricao = recomendacao.unidadeMedidaArea_descricao.IsNullOrEmpty() ? MobileContext.Instance.getUnidadeMedidaAreaConfig() : recomendacao.unidadeMedidaArea_descricao;
            recomendacao.unidadeMedida_descricaoQtDest = recomendacao.unidadeMedida_descricaoQtDest.IsNullOrEmpty() ? produtoSelecionado.um_sigla : recomendacao.unidadeMedida_descricaoQtDest;
            recomendacao.idOcorrenciaIdentificada = IDOcorrenciaIdentificada;
            recomendacao.dataRecomendacao = RegraAtendimento.atendimento.dataInicio;
        }

        /// <summary>
        /// For a new recommendation, fills the area with what is still available for planting under
        /// the current parceiro, season, property and plot, using -1 for any missing level. Without
        /// a plot, or when nothing is found, the area is cleared. For example, with no plan
        /// selected IdTalhao is -1 and the area becomes empty.
        /// </summary>
        protected void AtualizaVariaveisRecomendacao()
        {
            if (IDRecomendacao == null)
            {
                Int64 idsafra = safraSelecionado == null ? -1 : safraSelecionado.idSafra;
                Int64 idpropriedade = propriedadeSelecionado == null ? -1 : propriedadeSelecionado.idPropriedade;
                Int64 idVinculoImobiliario = propriedadeSelecionado == null ? -1 : propriedadeSelecionado.idVinculoImobiliario;
                var IdTalhao = new Int64?(planoCultivoSelecionado == null || planoCultivoSelecionado.idPlanoPlantio == default(long) ? -1 : planoCultivoSelecionado.idPlanoPlantio);
                VariaveisParaPlanoInsumo parametrosParaPlaninsumo = PlantioColheitaPlanoSafraRepository.Instance.findVariaveisParaPlanoInsumo(TipoPlantioColheita.Plantio, IDParceiro, idsafra, idpropriedade, idVinculoImobiliario, (Int64)IdTalhao);

                if (parametrosParaPlaninsumo != null && IdTalhao != -1)
                    ovTXT_Area.Text = parametrosParaPlaninsumo.areaDisponivel.ToMetros();
                else
                    ovTXT_Area.Text = string.Empty;
            }

        }

        /// <summary>
        /// Validates the screen, copies it into the recommendation and saves it to the database
        /// (inside an activity flow, with the flow's history), where the list and the recommendation
        /// screen's save read it, as the delete removes it from there. An
        /// annual crop needs a planting for the key, a perennial one an inspection. The callback
        /// gets whether it was saved.
        /// </summary>
        private async void SalvarAsync(Action<bool> aoSalvar)
        {
            bool salvou = false;
            try
            {
                if (fv.Validate(FormElements))
                {
                    // AssociaValoresCampos overwrites area and quantity with the screen values, so
                    // the previous ones are kept here for ValidaDados to restore when it rejects
                    // them.
                    decimal recomendacaoAreaTemp = recomendacao?.area ?? 0;
                    decimal recomendacaoQuantidadeTemp = recomendacao?.quantidade ?? 0;
                    AssociaValoresCampos();

                    // Checks run in this order: area and dosage, then the duplicate product, then
                    // the planting or inspection for the key. Only one message is shown per
                    // attempt.
                    if (ValidaDados(recomendacaoAreaTemp, recomendacaoQuantidadeTemp) && ValidaProduto(recomendacao))
                    {
                        if (culturaPerene == 1 && !VerificaExistenciaVistoriaCultPerene())
                        {
                            DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_VISTORIA_NECESSARIA_CULTURAPERENE(), DCMessagePosition.CENTER);
                        }
                        else if (culturaPerene != 1 && !VerificaExistenciaPlantio())
                        {
                            DCUtils.MostraMensagem(Drarator.Commom.TZ.MSG_ATIVIDADE_NECESSITA_PLANTIO(), DCMessagePosition.CENTER);
                        }
                        else if (IDFluxoDeAtividadeAcompanhamento != -1)
                        {
                            // Taken before saving, because a new recommendation is decided by the
                            // missing intent id and not by the stored id.
                            bool novo = IDRecomendacao == null;
                            // The flow save runs on a worker thread. The history then reads the
                            // recommendation id after the save, so for a new recommendation it
                            // relies on the save having filled it in.
                            salvou = await System.Threading.Tasks.Task.Run(() => RegraRecomendacao.SalvarOuAtualizarViaFluxoDeAtividade(recomendacao, novo));
                            if (salvou)
                                new FluxoDeAtividadeAcompanhamentoHistoricoBO().SalvarHistoricoFluxo(recomendacao.idRecomendacao.Value, FluxoDeAtividadeEtapaAtividadeAtividade.Recomendar,
                                    novo ? FluxoDeAtividadeAcompanhamentoHistoricoOperacao.INCLUSAO : FluxoDeAtividadeAcompanhamentoHistoricoOperacao.EDICAO);
                        }
                        else
                        {
                            // A failed direct save is turned into an exception, so it reaches the
                            // same logging and message path as other errors.
                            Tuple<bool, string> resultado = RegraRecomendacao.SalvarOuAtualizar(recomendacao);
                            if (!resultado.Item1)
                                throw new Exception(resultado.Item2);
                            salvou = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message);
            }
            aoSalvar(salvou);
        }

        /// <summary>
        /// True when at least one planting exists for the parceiro with the recommendation's
        /// property, season, physical plot and variety. Property and season must have values, or
        /// the Value access throws.
        /// </summary>
        private bool VerificaExistenciaPlantio()
        {
            return new ContainerChavePlantioBO().GetListIdPlantioByChavePlantio(new CRM.Entidades.container.ContainerChavePlantio()
            {
                IdParceiro = this.IDParceiro,
                IdPropriedade = this.recomendacao.idPropriedade.Value,
                IdSafra = this.recomendacao.idSafra.Value,
                IdTalhaoFisico = this.recomendacao.idTalhaoFisico,
                IdVariedade = this.recomendacao.idVariedade
            }, false).Count > 0;
        }

        /// <summary>
        /// Asks whether an inspection exists for the season, link and physical plot of the
        /// recommendation.
        /// </summary>
        private bool VerificaExistenciaVistoriaCultPerene()
        {
            return new VistoriaBO().ChecarVistoria(this.recomendacao.idSafra.Value, this.recomendacao.idVinculoImobiliario, this.recomendacao.idTalhaoFisico);
        }

        /// <summary>
        /// Rejects a product already recommended in the same attendance for the same season,
        /// property, plot, occurrence, physical plot and variety. The recommendation's own id is
        /// excluded, so re-saving an edit without changing the product passes.
        /// </summary>
        private bool ValidaProduto(Recomendacao recomendacao)
        {
            if (recomendacaoRep.findRecomendacoes_ConsultaRecomendacoesAtendimentoAgrupado(RegraAtendimento.atendimento.idAtendimento, recomendacao?.idSafra, recomendacao?.idVinculoImobiliario, recomendacao?.idTalhao, IDOcorrenciaIdentificada, recomendacao?.idTalhaoFisico, recomendacao?.idVariedade).Any(x => x.idProduto == recomendacao.idProduto && x.idRecomendacao != recomendacao.idRecomendacao))
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.msg_produtoDuplicado, DCMessagePosition.CENTER);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rejects a non-positive area or dosage and an area above the limit, restoring the old
        /// value before returning false. The limit is the plot area when a plan id was passed and a
        /// plot is set, or otherwise areaByChave. For example, with a plot of 50 and 60 entered,
        /// the message shows 50 and the unit.
        /// </summary>
        private bool ValidaDados(decimal recomendacaoAreaTemp, decimal recomendacaoQuantidadeTemp)
        {
            if (recomendacao.area <= decimal.Zero)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.msg_areaPositiva, DCMessagePosition.CENTER);

                recomendacao.area = recomendacaoAreaTemp;

                return false;
            }

            if (IDPlanoPlantio != 0)
            {
                if (recomendacao.idTalhao != null)
                {
                    // The plot area is read again here, so the limit follows the stored data at
                    // save time.
                    areaTalhao = _repPlantioColheita.findAreaTalhao(IDPlanoPlantio);
                    if (recomendacao.area > areaTalhao)
                    {
                        DCUtils.MostraMensagem(string.Empty, $"{Resources.GetString(Resource.String.msg_maxProdutividade)} {areaTalhao} {vsUnidadeDeMedidaArea}.", DCMessagePosition.CENTER);

                        recomendacao.area = recomendacaoAreaTemp;

                        return false;
                    }
                }
            }
            else
            {
                if (areaByChave != null)
                    if (recomendacao.area > (decimal)areaByChave)
                    {
                        DCUtils.MostraMensagem(string.Empty, $"{Resources.GetString(Resource.String.msg_maxProdutividade)} {areaByChave} {vsUnidadeDeMedidaArea}.", DCMessagePosition.CENTER);

                        recomendacao.area = recomendacaoAreaTemp;

                        return false;
                    }
            }

            if (recomendacao.quantidade <= decimal.Zero)
            {
                DCUtils.MostraMensagem(string.Empty, Resource.String.msg_dosagemPositiva, DCMessagePosition.CENTER);

                recomendacao.quantidade = recomendacaoQuantidadeTemp;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes the loaded recommendation and records an Excluir entry in the flow history. Any
        /// failure, including one reported by the delete rule, is logged and returns false without
        /// a message.
        /// </summary>
        private Boolean Excluir()
        {
            try
            {
                Tuple<Boolean, String> recomendacaoExcluirResult;

                if(IDRecomendacao != null)
                    recomendacaoExcluirResult = RegraRecomendacao.Excluir_PelaOcorrenciaIdentificada((long)recomendacao.idRecomendacao, false);
                else
                    recomendacaoExcluirResult = RegraRecomendacao.Excluir((long)recomendacao.idRecomendacao);

                if (!recomendacaoExcluirResult.Item1)
                    throw new Exception(recomendacaoExcluirResult.Item2);

                new FluxoDeAtividadeAcompanhamentoHistoricoBO().SalvarHistoricoFluxo(recomendacao.idRecomendacao.Value, FluxoDeAtividadeEtapaAtividadeAtividade.Recomendar, FluxoDeAtividadeAcompanhamentoHistoricoOperacao.Excluir);

                return true;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);
                return false;
            }
        }

        /// <summary>
        /// Compares each selection and field against the loaded recommendation and returns true at
        /// the first difference, or when none is loaded. Text fields treat a null stored value as
        /// empty, and tank values are compared in their two-decimal text form.
        /// </summary>
        private bool AlterouRegistro()
        {
            if (recomendacao == null)
                return true;

            if (!safraSelecionado.idSafra.Equals(recomendacao.idSafra))
                return true;

            if (!(propriedadeSelecionado != null ? (decimal?)propriedadeSelecionado.idPropriedade : default(decimal?)).Equals(recomendacao.idPropriedade))
                return true;

            if (!(planoCultivoSelecionado != null ? (decimal?)planoCultivoSelecionado.idPlanoPlantio : default(decimal?)).Equals(recomendacao.idTalhao))
                return true;

            if (!(classeProdutoSelecionado != null ? (decimal?)classeProdutoSelecionado.idClasseProduto : default(decimal?)).Equals(recomendacao.idClasseProduto))
                return true;

            if (!(produtoSelecionado != null ? (decimal?)produtoSelecionado.idProduto : default(decimal?)).Equals(recomendacao.idProduto))
                return true;

            if (!((decimal)ovTXT_Area.Text.ToDecimal()).Equals(recomendacao.area))
                return true;

            if (!((decimal)ovTXT_Dosagem.Text.ToDecimal()).Equals(recomendacao.quantidade))
                return true;

            if (!ovTXT_Observacao.Text.Equals(recomendacao.observacao ?? string.Empty))
                return true;

            if (!ovTXT_ModoAplicacao.Text.Equals(recomendacao.modoAplicacao ?? string.Empty))
                return true;

            if (!ovTXT_CapacidadeTanque.Text.Equals(recomendacao.capacidadeTanque.ToNumero(2) ?? string.Empty))
                return true;

            if (!ovTXT_Vazao.Text.Equals(recomendacao.vazaoTanque.ToNumero(2) ?? string.Empty))
                return true;

            return false;
        }

        /// <summary>
        /// With padrao the dosage and total labels go back to their plain text. Otherwise they show
        /// the product unit per area unit for the dosage, and either per tank or the bare unit for
        /// the total. For example, unit kg and area unit ha give the dosage label suffix (kg/ha).
        /// Validation is prepared again afterwards on the same form elements.
        /// </summary>
        private void AtualizaUnidadeMedidaProduto(bool padrao = false)
        {
            if (padrao)
            {
                ovLBL_Dosagem.Text = GetString(Resource.String.lbl_dosagem);
                ovLBL_Total.Text = GetString(Resource.String.lbl_total);
            }
            else
            {
                ovLBL_Dosagem.Text = $"{GetString(Resource.String.lbl_dosagem)} ({produtoSelecionado.um_sigla}/{vsUnidadeDeMedidaArea})";

                if (RecomendacaoPorTanque)
                    ovLBL_Total.Text = GetString(Resource.String.lbl_total) + " (" + produtoSelecionado.um_sigla + "/" + Drarator.Commom.TZ.TXT_TANQUE() + ")";
                else
                    ovLBL_Total.Text = $"{GetString(Resource.String.lbl_total)} ({produtoSelecionado.um_sigla})";
            }

            fv.PrepareValidation(FormElements);
        }
    }
}
