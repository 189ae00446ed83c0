using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.plantio;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.domain.estadio;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.domain.parametro;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.tipoplantio;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Exception = System.Exception;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using CRM.Entidades.container;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM.Regras.regras;
using System.Diagnostics;
using Drarator.Commom;

namespace com.pelnedex.crm.activities.plantio
{
    public partial class PlantioActivity : CRMActivity
    {
        /// <summary>
        /// Copies the screen selections and text fields into plantio. Must run before validation
        /// and saving, since both read plantio rather than the controls.
        /// </summary>
        private void AssociaValoresCampos()
        {
            // Adopts the planting's attendance only when the activity has none of its own.
            if ((this.plantio.idAtendimento ?? 0L) != 0 && IDAtendimento == 0)
            {
                IDAtendimento = this.plantio.idAtendimento ?? 0;
            }

            // -1 marks the absence of a workflow tracking; only then is the attendance id written
            // back.
            if (IDFluxoDeAtividadeAcompanhamento == -1)
            {
                this.plantio.idAtendimento = IDAtendimento;
            }

            this.plantio.idParceiro = IDParceiro;

            // Area unit resolution order: stored configuration, then the "AREA" parameter, then
            // the context default. Empty or null at one level falls through to the next.
            var unidadeDeMedidaId = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.AREA)?.valor;

            if (string.IsNullOrEmpty(unidadeDeMedidaId))
            {
                var parametroDeMedidaId = DCParametro.getParameterValue("AREA");
                if (string.IsNullOrEmpty(parametroDeMedidaId))
                {
                    unidadeDeMedidaId = MobileContext.Instance.getUnidadeDeMedidaArea().idUnidadeDeMedida.ToString();
                }
                else
                {
                    unidadeDeMedidaId = parametroDeMedidaId;
                }
            }

            // Convert.ToInt64 throws if the resolved value is not numeric text.
            this.plantio.idUnidadeDeMedidaArea = Convert.ToInt64(unidadeDeMedidaId);
            this.plantio.unidademedidaarea_descricao = MobileContext.Instance.getUnidadeMedidaAreaConfig();
            // safraSelecionado must be non-null here; only plan, level, type, cultivar, property
            // and plot are null-tolerant.
            this.plantio.idUnidadeDeMedidaProd = this.safraSelecionado.idUnidMedProdutividade;
            this.plantio.unidademedidaprod_descricao = this.safraSelecionado.siglaUnidMedProdutividade;
            this.plantio.idSafra = this.safraSelecionado.idSafra;
            this.plantio.safra_descricao = this.safraSelecionado.descricao;
            this.plantio.idPlanoCultivo = this.planoCultivoSelecionado?.idPlanoPlantio;
            this.plantio.PlanoCultivo_descricao = this.planoCultivoSelecionado?.descricao;
            this.plantio.observacao = !ovTXT_Observacao.Text.IsNullOrEmpty() ? ovTXT_Observacao.Text.Trim() : null;
            this.plantio.dataInicial = ovTXT_DataInicial.Text.ParseDateTime();
            this.plantio.dataFinal = ovTXT_DataFinal.Text.ParseDateTime();
            this.plantio.PrevisaoColheita = ovTXT_PrevisaoColheita.Text.ParseDateTime();
            this.plantio.area = ovTXT_AreaPlantio.Text.ToDecimal();
            this.plantio.idNivelTecnologico = this.nivelTecnologicoSelecionado?.idNivelTecnologico;
            this.plantio.nivelTecnologico_descricao = this.nivelTecnologicoSelecionado?.descricao;
            this.plantio.produtividadePrevista = ovTXT_ProdutividadePrevista.Text.ToDecimal();
            // An empty purchase-potential field leaves the previous potencialCompra untouched
            // instead of clearing it.
            if (!string.IsNullOrEmpty(ovTXT_PotencialDeCompra.Text))
            {
                this.plantio.potencialCompra = DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialDeCompra.Text, configMonetaria);
            }

            this.plantio.idTipoPlantio = this.tipoPlantioSelecionado?.idTipoPlantio;
            this.plantio.tipoPlantio_descricao = this.tipoPlantioSelecionado?.descricao;
            this.plantio.idVariedade = this.cultivarSelecionado?.idCultivar;
            this.plantio.variedade_descricao = this.cultivarSelecionado?.descricao;
            this.plantio.idVinculoImobiliario = this.propriedadeSelecionado?.idVinculoImobiliario;
            this.plantio.propriedade_descricao = this.propriedadeSelecionado?.propriedade_descricao;
            this.plantio.IDTalhaoFisico = this.talhaoFisicoSelecionado?.IDTalhaoFisico;
            this.plantio.TalhaoFisico_Descricao = this.talhaoFisicoSelecionado?.Nome;

            if (IDFluxoDeAtividadeAcompanhamento != -1)
            {
                this.plantio.IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento;
            }

            AssociaValoresDecendios();
        }

        /// <summary>
        /// Entry point for both insert and update. Results are reported through callBack(true) only
        /// on success; every validation failure returns early without calling it, so callers must
        /// not wait on a false value.
        /// </summary>
        private async void SalvarAsync(Action<bool> callBack, bool ValidaImagens = false)
        {
            // Computed before any field is copied into plantio, so it compares the screen against
            // the values loaded before this save.
            RegistroAlterado = AlterouRegistro();

            if (IDPlantio == null)
            {

                // A null IDPlantio means the record has never been saved; the branch runs the
                // duplicate check, links the IMEI and inserts the workflow link, none of which
                // repeat on edits.
                var plantioBO = new PlantioBO(null);
                // Selecionei um plano de plantio para alterar os dados do plantio?
                if (this.planoCultivoSelecionado != null)
                {
                    // Atualiza os dados do plantio com base nos dados de plano de plantio selecionado
                    this.plantio = plantioBO.AtualizarPorPlanoDeCultivo(this.plantio, this.planoCultivoSelecionado, null);
                }
                else if (this.propriedadeSelecionado?.idVinculoImobiliario != null && this.cultivarSelecionado?.idCultivar != null)
                {
                    // Valida se já existe um plantio cadastrado com os dados informados.
                    List<Plantio> existePlantioParaSalvar =
                             plantioBO.BuscarPlantioPorPropriedadeTalhaoCultivarSafra(idVinculoImobiliario: propriedadeSelecionado.idVinculoImobiliario,
                                                                                      idTalhaoFisico: this.talhaoFisicoSelecionado?.IDTalhaoFisico,
                                                                                      idCultivar: cultivarSelecionado.idCultivar,
                                                                                      idSafra: safraSelecionado.idSafra);
                    // Any existing planting with the same property, plot, cultivar and season
                    // blocks the insert. The check is skipped when a cultivation plan is selected.
                    if (existePlantioParaSalvar.Count > 0)
                    {
                        DCUtils.MostraMensagem(string.Empty, Drarator.Commom.TZ.MSG_PLANTIO_EXISTE_PLANTIO_COM_PROPRIEDADE_TALHAO_CULTURA_SAFRA(), DCMessagePosition.BOTTOM);
                        return;
                    }
                }

                //Vinculando plantio com um imei.
                this.plantio = new PlantioBO(null).AtualizarPorImeiSafra(this.plantio, null);
                
                // Runs after AtualizarPorPlanoDeCultivo and AtualizarPorImeiSafra, so the screen
                // values overwrite whatever those calls filled in for the same fields.
                this.AssociaValoresCampos();

                // Set after AssociaValoresCampos so the device key is not replaced by the field
                // mapping.
                plantio.idRfidDevice = ConfiguracaoRepository.Usuario.DSKey;

                if (!new PlantioColheitaBO(null).Validar(plantio, out var message))
                {
                    DCUtils.MostraMensagem(string.Empty, message, DCMessagePosition.BOTTOM);
                    return;
                }

                // The complement is saved before the planting so its generated ID can be stored in
                // plantio.IDPlantioColheitaComplemento ahead of the planting save.
                SalvarPlantioColheitaComplemento();

                new PlantioColheitaBO(null).Salvar(plantio, null);
                // IDPlantio must be set from the saved record before the workflow link and history
                // below, which read IDPlantio.Value and idPlantio.Value.
                IDPlantio = plantio.idPlantio;

                if (this.plantio.IDFluxoDeAtividadeAcompanhamento != null)
                    new FluxoDeAtividadeAcompanhamentoAtividadeBO(null).InserirVinculo(idFluxoDeAtividade: this.plantio.IDFluxoDeAtividadeAcompanhamento.Value,
                                                                                       idVinculo: this.plantio.idPlantio.Value,
                                                                                       Tabela: "FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO",
                                                                                       ColunaIDVinculo: "IDPLANTIO");

                // History is recorded as INCLUSAO on insert and EDICAO on update; both run only
                // after a successful Salvar call.
                new FluxoDeAtividadeAcompanhamentoHistoricoBO(null).SalvarHistoricoFluxo(IDPlantio.Value, FluxoDeAtividadeEtapaAtividadeAtividade.PLANTIO, FluxoDeAtividadeAcompanhamentoHistoricoOperacao.INCLUSAO);
            }
            else
            {
                this.AssociaValoresCampos();

                if (!new PlantioColheitaBO(null).Validar(plantio, out var message))
                {
                    DCUtils.MostraMensagem(string.Empty, message, DCMessagePosition.BOTTOM);
                    return;
                }

                SalvarPlantioColheitaComplemento();

                new PlantioColheitaBO(null).Salvar(plantio, null);

                new FluxoDeAtividadeAcompanhamentoHistoricoBO(null).SalvarHistoricoFluxo(IDPlantio.Value, FluxoDeAtividadeEtapaAtividadeAtividade.PLANTIO, FluxoDeAtividadeAcompanhamentoHistoricoOperacao.EDICAO);
            }

#if PLANTIO_IMAGENS_PLANO_DE_VOO
            // Left out: flight plans (their table, entity, images) are held by no part of the tree.
            if (ValidaImagens)
            {
                // Images from another flight plan are copied only when the attendance has no
                // persisted id but a positive local id.
                if (!dadosAtendimento.idAtendimento.HasValue && dadosAtendimento._idAtendimento > 0)
                {
                    await Task.Run(() => new ImagemBO(null, null).SalvarImagensDeOutroPlanoDeVoo(dadosAtendimento.IDPlanoDeVooReferenciaRM));
                }
            }
#endif

            callBack(true);
        }

        /// <summary>
        /// Creates or updates the complement only if any extra sowing field is filled or a
        /// complement already exists, so clearing every field of an existing complement still saves
        /// it with nulls.
        /// </summary>
        private void SalvarPlantioColheitaComplemento()
        {
            if (standSelecionado != null
                || !string.IsNullOrEmpty(ovTXT_DataSemeadura.Text)
                || estadioSelecionado != null
                || !string.IsNullOrEmpty(ovTXT_SementesPorMetro.Text)
                || !string.IsNullOrEmpty(ovTXT_PlantasPorMetro.Text)
                || !string.IsNullOrEmpty(ovTXT_Espacamento.Text)
                || !string.IsNullOrEmpty(ovTXT_DataFlorada.Text)
                || !string.IsNullOrEmpty(ovTXT_Semeadura.Text)
                || plantio.IDPlantioColheitaComplemento != null)
            {
                // A fresh object is built each time; the existing id is copied in so the save
                // updates rather than inserts.
                plantioColheitaComplemento = new PlantioColheitaComplemento();

                if (plantio.IDPlantioColheitaComplemento != null)
                    plantioColheitaComplemento.IDPlantioColheitaComplemento = (long)plantio.IDPlantioColheitaComplemento;
                
                // For a new planting IDPlantio is still null at this point, so the id falls back
                // to plantio.idPlantioColheita.
                plantioColheitaComplemento.IDPlantioColheita = IDPlantio != null ? (long)IDPlantio : plantio.idPlantioColheita;
                plantioColheitaComplemento.IDStand = standSelecionado?.idStand;
                plantioColheitaComplemento.DataSemeadura = ovTXT_DataSemeadura.Text.ParseDateTime();
                plantioColheitaComplemento.IDEstagio = estadioSelecionado?.idEstadio;
                plantioColheitaComplemento.SementesPorMetro = ovTXT_SementesPorMetro.Text.ToDecimal();
                plantioColheitaComplemento.PlantasPorMetro = ovTXT_PlantasPorMetro.Text.ToDecimal();
                plantioColheitaComplemento.DataFlorada = ovTXT_DataFlorada.Text.ParseDateTime();
                plantioColheitaComplemento.Semeadura = ovTXT_Semeadura.Text.ToDecimal();
                plantioColheitaComplemento.EspacamentoLinha = ovTXT_Espacamento.Text.ToDecimal();
                plantioColheitaComplemento.Irrigado = IrrigadoSelecionado.ID;
                plantioColheitaComplemento.PossuiSeguro = PossuiSeguroSelecionado.ID;

                new PlantioColheitaComplementoBO(null).Salvar(plantioColheitaComplemento, null);
                // Keeps the link on plantio so the following planting save persists it.
                plantio.IDPlantioColheitaComplemento = plantioColheitaComplemento.IDPlantioColheitaComplemento;
            }
        }

        /// <summary>
        /// Deletion is refused when any later activity exists for the same season, partner,
        /// property and plot key. Errors are reported to the user and telemetry and yield false.
        /// </summary>
        private bool Excluir()
        {
            var idSafra = safraSelecionado.idSafra;
            var idParceiro = IDParceiro;
            var idPropriedade = propriedadeSelecionado.idVinculoImobiliario;
            // -1 stands for "no plot" in the activity lookup.
            var idTalhao = talhaoFisicoSelecionado != null ? talhaoFisicoSelecionado.IDTalhaoFisico : -1;

            var lstAtividades = new FluxoDeAtividadeAcompanhamentoBO(null).GetTodasAtividadesDaChaveAsync(idSafra, idParceiro, idPropriedade, idTalhao);
            try
            {
                // Valida se existem registros de atividades posteriores realizadas
                if (lstAtividades.Count > 0)
                {
                    throw new Exception($"{TZ.MSG_PLANTIO_EXISTEM_REGISTROS_POSTERIORES()}");
                }

                // Verifica se o registro de Plantio possui vinculo com o fluxo de atividade de acompanhamento
                if (new FluxoDeAtividadeAcompanhamentoAtividadeBO(null).GetVinculoPorAtividade("FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO", "IDPLANTIO", (long)IDPlantio) != null)
                {
                    // Salva histórico de deleção do plantio
                    new FluxoDeAtividadeAcompanhamentoHistoricoBO(null).SalvarHistoricoFluxo((long)IDPlantio, FluxoDeAtividadeEtapaAtividadeAtividade.PLANTIO, FluxoDeAtividadeAcompanhamentoHistoricoOperacao.DELECAO);
                }

                // Deleta registro de plantio
                var resultado = RegraPlantio.Excluir((long)IDPlantio);
                // The deletion message is shown whether it succeeded or not.
                DCUtils.MostraMensagem(String.Empty, resultado.Item2, DCMessagePosition.BOTTOM);
                // Valida se deletou o registro de plantio
                if (!resultado.Item1) return false;

                // Restores the id on the in-memory record after deletion so callers can still
                // identify which planting was removed.
                this.plantio.idPlantio = (long)IDPlantio;
                return true;
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex);

                DCUtils.MostraMensagem(String.Empty, $"ex.Message: {ex.Message}", DCMessagePosition.BOTTOM);
                return false;
            }
        }

        /// <summary>
        /// Returns true when no link exists, so a missing link counts as success.
        /// </summary>
        private bool ExcluirVinculoComFluxoDeAtividade()
        {
            var vinculoInfo = new FluxoDeAtividadeAcompanhamentoAtividadeBO(null).GetVinculo(IDFluxoDeAtividadeAcompanhamento, "FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO", "IDPLANTIO", (long)IDPlantio);

            if (vinculoInfo != null)
            {
                return new FluxoDeAtividadeAcompanhamentoAtividadeBO(null).ExcluirVinculo(vinculoInfo.ID, "FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO");
            }

            return true;
        }

        /// <summary>
        /// Returns true on the first differing field and sets RegistroAlterado accordingly. Fields
        /// not listed here, such as the complement, plot and harvest forecast, do not mark the
        /// record as changed.
        /// </summary>
        private bool AlterouRegistro()
        {
            if (this.plantio == null)
            {
                return false;
            }
            RegistroAlterado = false;

            //Area Plantada
            decimal? area = ovTXT_AreaPlantio.Text.ToDecimal();
            // The area is compared with maxValorArea, not with plantio.area.
            if (!area.Equals(maxValorArea))
            {
                RegistroAlterado = true;
                return true;
            }

            //Observacao
            if (!ovTXT_Observacao.Text.Equals(this.plantio.observacao ?? string.Empty))
            {
                RegistroAlterado = true;
                return true;
            }

            //cultivar
            if (!(cultivarSelecionado != null ? (decimal?)cultivarSelecionado.idCultivar : default(decimal?)).Equals(this.plantio.idVariedade))
            {
                RegistroAlterado = true;
                return true;
            }

            //Plano de cultivo
            if (!(planoCultivoSelecionado != null ? (decimal?)planoCultivoSelecionado.idPlanoPlantio : default(decimal?)).Equals(this.plantio.idPlanoCultivo))
            {
                RegistroAlterado = true;
                return true;
            }

            //Propriedade
            if (!(propriedadeSelecionado != null ? (decimal?)propriedadeSelecionado.idVinculoImobiliario : default(decimal?)).Equals(this.plantio.idVinculoImobiliario))
            {
                RegistroAlterado = true;
                return true;
            }

            // Without a selected season this comparison is skipped rather than treated as a
            // change.
            if (safraSelecionado != null)
            {
                //Safra
                if (!safraSelecionado.idSafra.Equals(this.plantio.idSafra))
                {
                    RegistroAlterado = true;
                    return true;
                }
            }

            //PotencialDeCompra
            if (!string.IsNullOrEmpty(ovTXT_PotencialDeCompra.Text))
            {
                // An empty field is not compared, matching AssociaValoresCampos, which leaves
                // potencialCompra unchanged in that case.
                if (!DCConfiguracoesMonetarias.ParseCurrency(ovTXT_PotencialDeCompra.Text, configMonetaria).Equals(this.plantio.potencialCompra))
                {
                    RegistroAlterado = true;
                    return true;
                }
            }

            //ProdutividadePrevista
            decimal? produtividadePrevista = ovTXT_ProdutividadePrevista.Text.ToDecimal();
            if (!produtividadePrevista.Equals(this.plantio.produtividadePrevista))
            {
                RegistroAlterado = true;
                return true;
            }

            //NivelTecnologico
            if (!(nivelTecnologicoSelecionado != null ? (decimal?)nivelTecnologicoSelecionado.idNivelTecnologico : default(decimal?)).Equals(this.plantio.idNivelTecnologico))
            {
                RegistroAlterado = true;
                return true;
            }

            //TipoPlantio
            if (!(tipoPlantioSelecionado != null ? (decimal?)tipoPlantioSelecionado.idTipoPlantio : default(decimal?)).Equals(this.plantio.idTipoPlantio))
            {
                RegistroAlterado = true;
                return true;
            }

            if (!(ovTXT_DataInicial.Text.ParseDateTime().Equals(this.plantio.dataInicial)))
            {
                RegistroAlterado = true;
                return true;
            }

            if (!(ovTXT_DataFinal.Text.ParseDateTime().Equals(this.plantio.dataFinal)))
            {
                RegistroAlterado = true;
                return true;
            }

            return false;
        }


        /// <summary>
        /// Only one report thread runs at a time; a request while one is alive just shows a wait
        /// message.
        /// </summary>
        private void GerarSOLMERA()
        {
            var DadosPlantioSOLMERA = new PlantioColheitaBO(null).GetSOLMERAPlantio((long)IDPlantio);
            if (DadosPlantioSOLMERA == null)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.sem_dados_parar_gerar_SOLMERA), DCMessagePosition.BOTTOM);
                return;
            }
            else if (ThreadRelatorio != null && ThreadRelatorio.IsAlive)
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.aguarde_geracao_relatorio), DCMessagePosition.BOTTOM);
            }
            else
            {
                // Prefers the partner name from the current attendance over the one stored on the
                // planting.
                var nomeParceiro = RegraAtendimento.atendimento.parceiro_nome ?? plantio.parceiro_nome;
                ThreadRelatorio = new Thread(async () => await ExibeRelatorio(nomeParceiro, DadosPlantioSOLMERA));
                ThreadRelatorio.Start();
            }
        }

        public async Task<string> EnviarRelatorioEmail(string NomeRelatorio, List<ContainerSOLMERAPlantio> lista)
        {
            return await CriaRelatorio(NomeRelatorio, lista);
        }

        /// <summary>
        /// If report creation fails, _filePath stays empty and opening the PDF is still attempted;
        /// that failure then shows the no-PDF-viewer message.
        /// </summary>
        private async Task ExibeRelatorio(string Produtor, List<ContainerSOLMERAPlantio> lista)
        {
            string _filePath = string.Empty;
            try
            {
                _filePath = await CriaRelatorio(Produtor, lista);
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, $"{ex.Message} {ex.StackTrace}", DCMessagePosition.BOTTOM);
            }
            try
            {
                StartActivity(GetIntentPDF(_filePath));
            }
            catch (Exception)
            {
                DCUtils.MostraMensagem(String.Empty, this.GetString(Resource.String.sem_aplicativo_visualizacao_pdf), DCMessagePosition.BOTTOM);
            }
        }

        /// <summary>
        /// Pads a label with dots up to tamanho and appends a colon; longer labels get only the
        /// colon. For example, ("Area", 8) gives "AREA....:".
        /// </summary>
        static string InserePontosParaRelatorio(string texto, int tamanho, bool Upper = true)
        {
            if (texto.Length > tamanho)
            {
                texto += ":";
            }
            else
            {
                while (texto.Length < tamanho)
                {
                    texto += ".";
                }

                texto += ":";
            }
            if (Upper)
            {
                texto = texto.ToUpper();
            }
            return texto;
        }
    }
}
