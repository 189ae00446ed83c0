using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.regras.colheita;
using CRM.DAO.dao;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using DCUtils = com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.activities.colheita
{
    public partial class ColheitaActivity
    {
        /// <summary>
        /// Validates and saves the harvest with its complement (stand, plants per metre) and its
        /// decade values; a harvest of an activity flow is saved straight to the repository, linked
        /// to the flow and recorded in the flow's history. callBack gets false when a check or the
        /// save fails (the check shows its message) and true once everything is stored.
        /// </summary>
        private async void SalvarAsync(Action<bool> callBack)
        {
            // A new harvest is checked against an empty one, so what was typed counts as a change.
            colheita ??= new global::com.pelnedex.crm.domain.colheita.Colheita { novo = true };
            if (!await ValidaColheita())
            {
                callBack(false);
                return;
            }

            AssociaValoresCampos();
            bool novo = colheita.idColheita == null;

            Tuple<bool, string> resultado;
            if (IDFluxoDeAtividadeAcompanhamento != -1)
            {
                resultado = new Tuple<bool, string>(RegraColheita.SalvarOuAtualizarViaFluxoDeAtividade(colheita, novo), null);
            }
            else
            {
                resultado = RegraColheita.SalvarOuAtualizar(colheita);
            }

            if (!resultado.Item1 || colheita.idColheita == null)
            {
                if (!string.IsNullOrEmpty(resultado.Item2))
                    DCUtils.MostraMensagem(string.Empty, resultado.Item2, DCMessagePosition.CENTER);
                callBack(false);
                return;
            }

            IDColheita = colheita.idColheita;

            // The complement needs the harvest id, so it is written after the harvest; a new
            // complement id is then stored on the harvest.
            var idComplementoAnterior = colheita.IDPlantioColheitaComplemento;
            SalvarPlantioColheitaComplemento();
            if (colheita.IDPlantioColheitaComplemento != idComplementoAnterior)
            {
                if (IDFluxoDeAtividadeAcompanhamento != -1)
                    RegraColheita.SalvarOuAtualizarViaFluxoDeAtividade(colheita, false);
                else
                    RegraColheita.SalvarOuAtualizar(colheita);
            }

            var colheitaDecendioDAO = new ColheitaDecendioDAO(null, null);
            foreach (var colheitaDecendio in ColheitaDecendioList)
            {
                colheitaDecendio.IDPlantioColheita = colheita.idColheita.Value;
                colheitaDecendioDAO.Salvar(colheitaDecendio);
            }

            if (IDFluxoDeAtividadeAcompanhamento != -1)
            {
                if (novo)
                {
                    fluxoDeAtividadeAcompanhamentoAtividadeBO.InserirVinculo(idFluxoDeAtividade: IDFluxoDeAtividadeAcompanhamento,
                                                                            idVinculo: colheita.idColheita.Value,
                                                                            Tabela: "FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA",
                                                                            ColunaIDVinculo: "IDCOLHEITA");
                }
                fluxoDeAtividadeAcompanhamentoHistoricoBO.SalvarHistoricoFluxo(colheita.idColheita.Value, FluxoDeAtividadeEtapaAtividadeAtividade.FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA,
                    novo ? FluxoDeAtividadeAcompanhamentoHistoricoOperacao.INCLUSAO : FluxoDeAtividadeAcompanhamentoHistoricoOperacao.EDICAO);
            }

            colheita.novo = false;
            callBack(true);
        }

        /// <summary>
        /// A harvest of an annual crop needs a planting with the same partner, property, season and,
        /// when chosen, plot and variety.
        /// </summary>
        private bool VerificaExistenciaPlantio()
        {
            return new ContainerChavePlantioBO().GetListIdPlantioByChavePlantio(new ContainerChavePlantio()
            {
                IdParceiro = this.IDParceiro,
                IdPropriedade = this.propriedadeSelecionado?.idPropriedade,
                IdSafra = this.safraSelecionado.idSafra,
                IdTalhaoFisico = this.TalhaoFisicoSelecionado?.idtalhaofisico,
                IdVariedade = this.VariedadeSelecionada?.IDVariedade
            }, false).Count > 0;
        }

        /// <summary>
        /// Shows up to three decade rows, one for each decade configured for the season's crop,
        /// labelled with its closing day, and keeps each configurator id in its field's Tag (read
        /// by PreencheDecendios). Returns false when decades are hidden or none is configured.
        /// </summary>
        private bool AjustaCamposDecendio()
        {
            if ((Configuracoes[DCConfiguracao.COLHEITA_EXIBICAO_DECENDIO] ?? "0") != "1" || safraSelecionado?.idCultura == null)
                return false;

            ConfiguradorColheitaDecendioList = new ConfiguradorColheitaDecendioDAO(null, null)
                .GetListConfiguradorColheitaDecendioPorCultura(safraSelecionado.idCultura.Value)
                .OrderBy(x => x.IdConfiguradorColheitaDecendio)
                .Take(3)
                .ToList();

            var linhas = new[] { ovTR_Decendio1, ovTR_Decendio2, ovTR_Decendio3 };
            var rotulos = new[] { ovLBL_Decendio1, ovLBL_Decendio2, ovLBL_Decendio3 };
            var campos = new[] { ovTXT_Decendio1, ovTXT_Decendio2, ovTXT_Decendio3 };
            for (int i = 0; i < campos.Length; i++)
            {
                if (i < ConfiguradorColheitaDecendioList.Count)
                {
                    linhas[i].Visibility = ViewStates.Visible;
                    rotulos[i].Text = ConfiguradorColheitaDecendioList[i].DiaFinalizacao;
                    campos[i].Tag = ConfiguradorColheitaDecendioList[i].IdConfiguradorColheitaDecendio;
                }
                else
                {
                    linhas[i].Visibility = ViewStates.Gone;
                    campos[i].Tag = 0L;
                }
            }

            return ConfiguradorColheitaDecendioList.Count > 0;
        }

        /// <summary>
        /// For a new harvest, fills each decade with the value already recorded for the same season
        /// and property (the latest harvest of them that has it); a decade without one is cleared.
        /// </summary>
        private void BuscaDecendiosPorSafraEPropriedade(long IDSafra, long IDPropriedade)
        {
            if (!AjustaCamposDecendio())
                return;

            var colheitasAnteriores = colheitaRep.findColheitaDoParceiro(IDParceiro, IDPropriedade)
                .Where(c => c.idSafra == IDSafra && c.idColheita.HasValue)
                .OrderBy(c => c.idColheita)
                .Select(c => c.idColheita);
            var colheitaDecendioDAO = new ColheitaDecendioDAO(null, null);
            var valores = new Dictionary<long, string>();
            foreach (var idColheitaAnterior in colheitasAnteriores)
            {
                foreach (var decendio in colheitaDecendioDAO.GetListaDecendiosPorPlantioColheita(idColheitaAnterior))
                {
                    if (!string.IsNullOrEmpty(decendio.ValorDecendio))
                        valores[decendio.IDConfiguradorColheitaDecendio] = decendio.ValorDecendio;
                }
            }

            var campos = new[] { ovTXT_Decendio1, ovTXT_Decendio2, ovTXT_Decendio3 };
            for (int i = 0; i < ConfiguradorColheitaDecendioList.Count; i++)
            {
                valores.TryGetValue(ConfiguradorColheitaDecendioList[i].IdConfiguradorColheitaDecendio, out var valor);
                campos[i].Text = valor ?? string.Empty;
                DecendioOldValues[i] = campos[i].Text.ToDecimal();
            }
            calcularAreaAColher();
        }
    }
}
