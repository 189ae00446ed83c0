/*
 * Validation and form-to-model logic for the trip screen, working on the shared trip held in
 * RegraViagem.viagem together with the form controls and listTipoPavimentacao. ValidarRegras runs
 * a fixed sequence of checks and stops at the first failure; the expense checks it can include
 * also back the back-button flow. AssociaValoresCampos copies the form into RegraViagem.viagem,
 * creating the trip on first use. ReferenciaImagens loads image bytes for changed attachments.
 * OnBackPressed decides whether to prompt for saving, discard a new trip or just leave, and every
 * exit path clears RegraViagem memory first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Text;
using Android.Views;
using Android.Widget;


using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.despesaviagem;
using com.pelnedex.crm.arquitetura.regras.viagem;
using com.pelnedex.crm.domain.despesaanexo;
using com.pelnedex.crm.domain.despesaviagem;
using com.pelnedex.crm.domain.tipopavimentacao;
using com.pelnedex.crm.domain.tipoviagem;
using com.pelnedex.crm.domain.usuario;
using com.pelnedex.crm.domain.veiculo;
using com.pelnedex.crm.domain.viagem;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.repository.viagem;
using Drarator.Commom;
using CRM.DAO;
using PCLStorage;
using CRM_Mobile.Domain.com.pelnedex.cm.interfaces;

namespace com.pelnedex.crm.activities.viagem {
    #region ViagemActivity

    public partial class ViagemActivity : CRMActivity {
        #region VARS

        /// <summary>
        /// Groups both lists by idDespesa and sums valor per group, then fails if any expense type
        /// in the requisition has a smaller total than the same type on the trip. Example: trip
        /// fuel 120 against requisition fuel 100 gives false. Types absent from the requisition are
        /// not compared, so they pass, and an empty trip list returns true.
        /// </summary>
        bool DespesasDaViagemEstaoDentroDoValorDaRequisicao(List<DespesaViagem> DespesasDaViagem, List<DespesaViagem> DespesasDaRequisicao) {
            var despesasViagem = from o in DespesasDaViagem
                                 group o by o.idDespesa into g
                                 select new { DespViagem = g.Key, valor = g.Sum(x => x.valor) };

            var despesasRequisicao = from o in DespesasDaRequisicao
                                     group o by o.idDespesa into g
                                     select new { DespViagem = g.Key, valor = g.Sum(x => x.valor) };

            foreach (var DespViagem in despesasViagem) {
                // Picks the requisition group with the same expense id only when its total is
                // below the trip total; equal totals still pass.
                var resultado = despesasRequisicao.Where(o => o.DespViagem == DespViagem.DespViagem && o.valor < DespViagem.valor);
                if (resultado != null && resultado.Count() > 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Only expenses flagged novo, alterado or excluido, or holding such an attachment, are
        /// visited. For each changed attachment that is not deleted, the file at imagemReferencia
        /// is read into imagem bytes. Deleted attachments and paths whose file no longer exists
        /// keep their current imagem.
        /// </summary>
        private void ReferenciaImagens() {
            if (RegraViagem.viagem != null && RegraViagem.viagem.listDespesaViagem != null) {
                var Despesas = RegraViagem.viagem.listDespesaViagem.Where(s => s.novo || s.alterado || s.excluido || (s.listDespesaAnexo != null && s.listDespesaAnexo.Where(s2 => s2.novo || s2.alterado || s2.excluido).Count() > 0));

                foreach (var Despesa in Despesas) {
                    if (Despesa.listDespesaAnexo != null) {
                        foreach (var Anexo in Despesa.listDespesaAnexo.Where(s => s.novo || s.alterado || s.excluido)) {
                            if (!Anexo.excluido) {
                                if (Anexo.imagemReferencia != null && System.IO.File.Exists(Anexo.imagemReferencia))
                                    Anexo.imagem = DroidUtils.PathToByte(Anexo.imagemReferencia);
                            }
                        }
                    }
                }
            }
        }

        #endregion


        #region VALIDAÇÕES

        /// <summary>
        /// Checks run in this order and the first failure returns false: form validator, null
        /// fields, interleaving, km, departure date, pavement, optional expenses and attachments,
        /// approval, km per stretch, negative total, service link, date and time. Requisitions and
        /// trips that cannot be edited return true right after the null-field check, skipping the
        /// km and date rules.
        /// </summary>
        private bool ValidarRegras(bool abrirPavimentacoes = false, bool validarServico = false, bool salvar = true, bool validarDespesas = false) {
            if (!fv.Validate(FormElements))
                return false;

            if (!verificaCamposNulos())
                return false;

            if (CHK_Requisicao.Checked)
                return true;


            if (RegraViagem.viagem != null && !RegraViagem.viagem.permitirAlteracao)
                return true;

            ovTXT_KmChegada.ClearFocus();

            if (!validaIntercalacao())
                return false;

            if (!validaKm(true))
                return false;

            if (!validaDataSaida())
                return false;

            if (!ValidaTipoPavimentacao())
                return false;

            if (validarDespesas) {
                if (!ValidarDespesas())
                    return false;

                if (!ValidarDespesasAnexo())
                    return false;
            }

            // Approved trips are rejected only when the caller intends to save; with salvar false
            // the remaining checks still run.
            if ((RegraViagem.viagem != null) && (salvar) && (RegraViagem.viagem.aprovada)) {
                DCUtils.MostraMensagem("", Resource.String.lblViagemAprovada, DCMessagePosition.Bottom);
                return false;
            }

            // An empty km total field counts as zero. Any other text is converted with
            // ToDecimal().Value, so it must be numeric.
            decimal totalKmTrechos = 0;
            decimal totalViagem = ovTXT_KmTotal.Text != "" ? ovTXT_KmTotal.Text.ToDecimal().Value : decimal.Zero;

            if (listTipoPavimentacao.Count > 0) {
                foreach (TipoPavimentacao tipoPavimentacao in listTipoPavimentacao)
                    totalKmTrechos += tipoPavimentacao.kmParcial;

                // The stretch sum is rounded to two places away from zero before the comparison.
                // Example: 33.335 + 66.66 = 99.995 rounds to 100.00 and matches a total of 100.
                // The check is skipped while the pavement dialog is being opened.
                if (!(abrirPavimentacoes) && decimal.Round(totalKmTrechos, 2, MidpointRounding.AwayFromZero) != totalViagem) {
                    DCUtils.MostraMensagem("", Resource.String.msgKmViagemErrada, DCMessagePosition.Bottom);
                    return false;
                }
            }

            if (totalViagem < decimal.Zero) {
                DCUtils.MostraMensagem(Resource.String.AlertaAtencao, Resource.String.msgKmMenorZero, DCMessagePosition.Bottom);
                return false;
            }

            // Applied only when the caller asks for it and an arrival date exists, so trips still
            // under way can be saved without a linked service.
            if (validarServico && !string.IsNullOrEmpty(ovTXT_DataChegada.Text) && RegraViagem.RequerAtendimentoServico(tipoViagem)) {
                DCUtils.MostraMensagem("", "Não é possivel salvar a Viagem, já que não há vínculo com um Atendimento com pelo menos um Serviço vinculado.", DCMessagePosition.Bottom);
                return false;
            }

            if (!validaDataHora())
                return false;

            return true;
        }

        /// <summary>
        /// Does nothing unless expenses are mandatory. RetornarDespesas is required when the
        /// vehicle text equals the "others" resource with an arrival date, or when both arrival
        /// date and arrival km are filled. If both conditions hold, it is called twice.
        /// </summary>
        private bool ValidarDespesas() {
            if (!ObrigaInformarDespesa)
                return true;

            if (ovCMB_Veiculo.Text.Trim() == GetString(Resource.String.param_VeiculoOutros) && !string.IsNullOrEmpty(ovTXT_DataChegada.Text)) {
                if (!RetornarDespesas())
                    return false;
            }

            if (!string.IsNullOrEmpty(ovTXT_DataChegada.Text) && !string.IsNullOrEmpty(ovTXT_KmChegada.Text)) {
                if (!RetornarDespesas())
                    return false;
            }

            return true;
        }

        /// <summary>
        /// A null trip passes. For a stored trip whose in-memory expense list is null or empty, the
        /// list is first loaded from viagemDAO. Every expense must then pass
        /// RegraDespesaAnexo.ValidaImagensDespesa, and the first failure stops the loop.
        /// </summary>
        private bool ValidarDespesasAnexo() {
            if (RegraViagem.viagem == null)
                return true;

            if (idViagem.HasValue) {
                if (RegraViagem.viagem.listDespesaViagem == null || RegraViagem.viagem.listDespesaViagem.Count == 0) {
                    RegraViagem.viagem.listDespesaViagem = viagemDAO.findDespesasViagem(idViagem.Value);
                }
            }


            if (RegraViagem.viagem.listDespesaViagem != null && RegraViagem.viagem.listDespesaViagem.Count > 0) {
                foreach (DespesaViagem d in RegraViagem.viagem.listDespesaViagem) {
                    if (!RegraDespesaAnexo.ValidaImagensDespesa(d, true))
                        return false;
                }
            }

            return true;
        }

        #endregion

        /// <summary>
        /// When no trip exists yet, a new one gets the next id from the "VIAGEM" sequence and is
        /// marked novo. Its requisicao flag is taken from the checkbox only at that moment. The two
        /// optional flags are written only when passed. All other fields are overwritten from the
        /// form each call, and the departure date field must hold a parsable date.
        /// </summary>
        private void AssociaValoresCampos(bool? requisicaoFechada = null, bool? requisicaoCancelada = null) {
            Viagem viagem = RegraViagem.viagem;

            if (viagem == null) {
                viagem = new Viagem();
                viagem.idViagem = DralaTra.getInstance().getNextID("VIAGEM");

                viagem.novo = true;

                viagem.requisicao = CHK_Requisicao.Checked;
            }

            RegraViagem.viagem = viagem;

            if (requisicaoFechada.HasValue) {
                RegraViagem.viagem.requisicaoFechada = requisicaoFechada.Value;
            }

            if (requisicaoCancelada.HasValue) {
                RegraViagem.viagem.requisicaoCancelada = requisicaoCancelada.Value;
            }

            RegraViagem.viagem.idUsuario = profissional.idUsuario;
            RegraViagem.viagem.idVeiculo = veiculo.idVeiculo;

            RegraViagem.viagem.dataSaida = ovTXT_DataSaida.Text.ParseDateTime().Value;
            RegraViagem.viagem.dataChegada = ovTXT_DataChegada.Text.ParseDateTime();

            // Dots and slashes are stripped from the departure time before it is stored.
            RegraViagem.viagem.horaSaida = ovTXT_HoraSaida.Text.Replace(".", "").Replace("/", "").Replace("\\", "");
            RegraViagem.viagem.horaChegada = (ovTXT_HoraChegada.Text.IsNullOrEmpty()) ? null : ovTXT_HoraChegada.Text;

            RegraViagem.viagem.kmSaida = ovTXT_KmSaida.Text.ToDecimal();
            RegraViagem.viagem.kmChegada = ovTXT_KmChegada.Text.ToDecimal();
            RegraViagem.viagem.kmTotal = ovTXT_KmTotal.Text.ToDecimal();

            RegraViagem.viagem.observacao = ovTXT_Observacao.Text.IsNullOrEmpty() ? null : ovTXT_Observacao.Text.Trim();

            RegraViagem.viagem.valor = !ovTXT_Custo.Text.IsNullOrEmpty() ? DCConfiguracoesMonetarias.ParseCurrency(ovTXT_Custo.Text, configMonetaria) : (decimal?)null;

            RegraViagem.viagem.origem = ovTXT_Origem.Text.IsNullOrEmpty() ? null : ovTXT_Origem.Text.Trim();
            RegraViagem.viagem.destino = ovTXT_Destino.Text.IsNullOrEmpty() ? null : ovTXT_Destino.Text.Trim();

            // Coordinates are written with a dot as the decimal separator even when the culture
            // formats them with a comma. They are set only when point collection is on and a GPS
            // fix exists.
            RegraViagem.viagem.latitude = coletaPonto && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".") : null;
            RegraViagem.viagem.longitude = coletaPonto && CRM_GPS.coordenadas != null ? CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".") : null;

            // Arrival coordinates are filled only once arrival km is typed, and they use the same
            // current fix as departure.
            RegraViagem.viagem.latitudeChegada = coletaPonto && CRM_GPS.coordenadas != null && !ovTXT_KmChegada.Text.IsNullOrEmpty() ? CRM_GPS.coordenadas.Latitude.ToString().Replace(",", ".") : null;
            RegraViagem.viagem.longitudeChegada = coletaPonto && CRM_GPS.coordenadas != null && !ovTXT_KmChegada.Text.IsNullOrEmpty() ? CRM_GPS.coordenadas.Longitude.ToString().Replace(",", ".") : null;

            RegraViagem.viagem.idTipoViagem = tipoViagem?.idTipoViagem;

            RegraViagem.viagem.coletaPonto = coletaPonto;

            RegraViagem.viagem.coordenadas = CRM_GPS.coordenadas;

            RegraViagem.viagem.listTipoPavimentacao = listTipoPavimentacao;

            RegraViagem.viagem.idViagemRequisicao = viagemRequisicao != null ? viagemRequisicao.idViagem : null;

            // Requisitions keep no arrival data or km values, whatever the form shows.
            if (RegraViagem.viagem.requisicao) {
                RegraViagem.viagem.dataChegada = null;
                RegraViagem.viagem.horaChegada = null;

                RegraViagem.viagem.kmSaida = null;
                RegraViagem.viagem.kmChegada = null;
                RegraViagem.viagem.kmTotal = null;
            }

            // dataCadastro is set only the first time, so later edits keep the original
            // registration time.
            if (RegraViagem.viagem.dataCadastro == null)
                RegraViagem.viagem.dataCadastro = CRM.DAO.Contexto.Instance.DataHoraAtual;
        }

        /// <summary>
        /// The form element list is rebuilt after any returned activity. Request code 50 refreshes
        /// the occupants label, and every other request recalculates the trip cost.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data) {
            base.OnActivityResult(requestCode, resultCode, data);

            FormElements = el.ItensMenu(this.ovParent);

            if (requestCode == 50) {
                SetOcupantesText();
            } else {
                CalculaCustoViagem();
            }

        }

        /// <summary>
        /// With more than two checked occupants the label shows a count, for example "3 Ocupantes".
        /// Otherwise it shows the names joined by commas, and an empty string when none are
        /// checked.
        /// </summary>
        private void SetOcupantesText() {
            List<string> listOcupantes = RegraViagem.Ocupantes.Where(w => w.Checked == true).Select(s => s.ToString()).ToList();
            if (listOcupantes.Count > 2)
                TXT_Ocupantes.Text = string.Format("{0} Ocupantes", listOcupantes.Count);
            else
                TXT_Ocupantes.Text = String.Join(", ", listOcupantes.ToArray());
        }

        /// <summary>
        /// Only when the pavement section is hidden and there is more than one type, the total km
        /// is split evenly across the types. Example: 90 km over 3 types gives each a kmParcial of
        /// 30. It always returns true.
        /// </summary>
        private bool ValidaTipoPavimentacao() {
            if (_ocultarPavimentacao) {
                if (listTipoPavimentacao.Count > 1) {
                    decimal KmTotal = (ovTXT_KmTotal.Text != "" ? Convert.ToDecimal(ovTXT_KmTotal.Text) : 0) / listTipoPavimentacao.Count;
                    foreach (TipoPavimentacao tipotrecho in listTipoPavimentacao) {
                        tipotrecho.kmParcial = KmTotal;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// When the expense checks fail, the screen closes only if the trip cannot be edited;
        /// otherwise it stays open.
        /// </summary>
        public override void OnBackPressed() {
            isOpen = false;

            if (ValidarDespesas() && this.ValidarDespesasAnexo()) {
                // && binds tighter than ||, so the prompt opens when editing is allowed and either
                // this screen or RegraViagem reports changes. It also opens whenever the trip type
                // requires a service, even without changes.
                if (permitirAlteracaoViagem && (RegraViagem.viagem != null && RegraViagem.viagem.permitirAlteracao && AlterouRegistro() || RegraViagem.AlterouRegistros() == true) || (tipoViagem != null && RegraViagem.RequerAtendimentoServico(tipoViagem))) {
                    abreConfirmacao(Resource.String.lblAviso, string.Format(GetString(Resource.String.lblIsFaltaSalvar), GetString(Resource.String.lblViagem)),
                    (o, a) => {
                        // The screen closes only if saving succeeds, so a failed save leaves the
                        // user on the form with the data in memory.
                        if (Salvar(true, null, null, true, true)) {
                            RegraViagem.LimparMemoria();
                            base.OnBackPressed();
                        }
                    },
                    async (o, a) => {
                        // Discarding a trip created in this session deletes it from storage, since
                        // it already received an id when the form was bound.
                        if (novo && RegraViagem.viagem != null) {
                            if (RegraViagem.viagem.idViagem.HasValue)
                                await this.viagemDAO.ExcluirAsync(RegraViagem.viagem.idViagem.Value);
                        }
                        RegraViagem.LimparMemoria();
                        base.OnBackPressed();
                        base.SetResult(Android.App.Result.Canceled);
                    });
                } else {
                    RegraViagem.LimparMemoria();
                    base.OnBackPressed();
                    base.SetResult(Android.App.Result.Canceled);
                }
            } else {
                if (RegraViagem.viagem?.permitirAlteracao == false || !permitirAlteracaoViagem) {
                    RegraViagem.LimparMemoria();
                    base.OnBackPressed();
                    base.SetResult(Android.App.Result.Canceled);
                }
            }
        }

        /// <summary>
        /// With a non-negative vehicle id, the trip type becomes required once arrival km is
        /// filled. A negative id clears the trip type and makes it optional. The validator is then
        /// re-prepared so the new required state is applied, and the pavement data is refreshed.
        /// </summary>
        private void ControlaCampoTipoPavimentacao() {
            if (veiculo.idVeiculo >= 0) {
                ovCMB_TipoViagem.attr_isRequired = ovTXT_KmChegada.Text.Length > 0;
            } else {
                ovCMB_TipoViagem.attr_isRequired = false;
                ovCMB_TipoViagem.Text = string.Empty;
                tipoViagem = null;
            }

            fv.PrepareValidation(FormElements);

            AtualizaPavimentacao(true);
        }

        protected override void OnResume() {
            base.OnResume();
            // When FechandoActivity reports true, GPS controls are not attached to this screen.
            if (FechandoActivity())
                return;

            CRM_GPS.SetControles(this);
        }

        protected override void OnPause() {
            base.OnPause();
            // Called only for its side effects here; the result is ignored.
            FechandoActivity();
        }

        /// <summary>
        /// Passes when no trip id is known or expenses are not mandatory. Otherwise
        /// RetornarDespesas must succeed, and every non-deleted expense with a date must fall
        /// between the departure and arrival dates. Dates are parsed with the MobileContext format.
        /// Example: departure on the 10th and an expense on the 9th shows the "earlier than trip"
        /// message.
        /// </summary>
        private bool validaDataHoraDespesas() {
            if (idViagem == null && RegraViagem.viagem?.idViagem == null || !ObrigaInformarDespesa)
                return true;

            if (ObrigaInformarDespesa && !RetornarDespesas())
                return false;

            // Prefers the in-memory expense list, then the repository by the screen's trip id or
            // the trip's own id, and finally an empty list.
            var Despesas = (RegraViagem.viagem.listDespesaViagem ?? ViagemRepository.Instance.findDespesasViagem(idViagem ?? RegraViagem.viagem.idViagem.Value)) ?? new List<DespesaViagem>();

            if (Despesas.Count > 0) {
                foreach (DespesaViagem despesa in Despesas.Where(s => s.excluido == false).ToList()) {


                    if (!string.IsNullOrEmpty(ovTXT_DataSaida.Text)) {
                        DateTime dataSaida = Convert.ToDateTime(ovTXT_DataSaida.Text, MobileContext.Instance.getDateTimeFormat());
                        // Expenses without a date are not compared against the trip dates.
                        if (despesa.data.HasValue) {
                            if (despesa.data.Value.CompareTo(dataSaida) < 0) {
                                DCUtils.MostraMensagem(Resource.String.AlertaAtencao, Resource.String.lblDataDespesaSaidaInferiorViagem, DCMessagePosition.Bottom);
                                return false;
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(ovTXT_DataChegada.Text)) {
                        DateTime dataChegada = Convert.ToDateTime(ovTXT_DataChegada.Text, MobileContext.Instance.getDateTimeFormat());
                        if (despesa.data.HasValue) {
                            if (despesa.data.Value.CompareTo(dataChegada) > 0) {
                                DCUtils.MostraMensagem(Resource.String.AlertaAtencao, Resource.String.lblDataDespesaSaidaSuperiorViagem, DCMessagePosition.Bottom);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }
    }

    #endregion
}
