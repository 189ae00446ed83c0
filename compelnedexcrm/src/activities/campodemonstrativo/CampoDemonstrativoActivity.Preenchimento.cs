/*
 * Fills the demonstration-field form from the record held in the static
 * CampoDemonstrativoController, and marks configured fields as required. PreencheCampos shows a
 * progress dialog and then takes one of two paths. A new record (ID -1) gets today's date and a
 * cleared ciclo. A stored record has its partner, contact, property, safra and lookup descriptions
 * copied into the views, with culture and default variety loaded to fill the ciclo. Both paths end
 * with the cultivar and ciclo/espacamento checks, and the dialog is dismissed even on failure.
 * checkCamposConfigurados reads the current configurator's required-field list, flags the matching
 * views and rebuilds form validation.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.arquitetura.cm.geral;
using static Android.Views.View;
using System.Net.Http;

namespace com.pelnedex.crm.activities.campodemonstrativo
{
    public partial class CampoDemonstrativoActivity : CRMActivity
    {
        /// <summary>
        /// The caller must set CampoDemonstrativoController.CampoDemonstrativo first, because every
        /// field is read from that shared record.
        /// </summary>
        async Task PreencheCampos()
        {
            TransparentProgressDialog progressDialog = new TransparentProgressDialog(this, Resource.Drawable.loading);

            try
            {
                progressDialog.Show();

                ovTXT_Codigo.Text = CampoDemonstrativoController.CampoDemonstrativo.Codigo;
                ovTXT_Situacao.Text = await this.GetSituacaoDescricaoCampoDemo(CampoDemonstrativoController.CampoDemonstrativo.Situacao);

                // An ID of -1 is treated as a record not yet saved, so the registration date shows
                // today's date instead of a stored one. For example, a new record opened on 5
                // March shows "05/03/" followed by the year.
                if (IDCampoDemonstrativo != -1)
                    ovTXT_DataHoraCadastro.Text = CampoDemonstrativoController.CampoDemonstrativo.DataHoraCadastro.ToString("dd/MM/yyyy");
                else
                    ovTXT_DataHoraCadastro.Text = DateTime.Now.ToString("dd/MM/yyyy");

                // DataHoraAlteracao is nullable, so a record never altered leaves this view empty.
                ovTXT_UltimaAtualizacao.Text = CampoDemonstrativoController.CampoDemonstrativo.DataHoraAlteracao?.ToString("dd/MM/yyyy");

                if (CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo == -1)
                {
                    // With no configurator set, -1 is passed as the configurator ID.
                    List<ConfiguradorCampoDemonstrativoCamposObrigatorios> camposConfigurados = await new ConfiguradorCampoDemonstrativoCamposObrigatoriosBO().GetListByIDConfiguradorCampoDemonstrativoAsync(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.IDConfiguradorCampoDemonstrativo ?? -1);

                    if (camposConfigurados.Count > 0)
                    {
                        foreach (var item in camposConfigurados)
                        {
                            // On a new record, a configured mandatory ciclo starts empty, so the
                            // user must fill it in.
                            if (item.IDCampoObrigatorio == ConfiguradorCampoDemonstrativoCamposObrigatoriosEnum.Ciclo)
                                ovTXT_Ciclo.Text = null;
                        }
                    }
                }
                else
                {
                    if (CampoDemonstrativoController.CampoDemonstrativo == null)
                    {
                        DCUtils.MostraMensagem(GetString(Resource.String.CampoDemonstrativoNaoEncontrado), DCMessagePosition.MIDDLE);
                        // Returning here still runs the finally block, so the progress dialog is
                        // dismissed.
                        return;
                    }

                    ovTXT_Parceiro.Text = CampoDemonstrativoController.CampoDemonstrativo.ParceiroEntidade.nome;
                    // Partner and property are fixed once a record exists, so their views are
                    // disabled.
                    ovTXT_Parceiro.Enabled = false;

                    await SetCpfCpnj(CampoDemonstrativoController.CampoDemonstrativo.ParceiroEntidade);

                    // When no contact entity is linked, the free-text Contato is shown and the
                    // view stays editable, so it can be typed in.
                    ovTXT_Contato.Text = CampoDemonstrativoController.CampoDemonstrativo.ContatoEntidade?.nome ?? CampoDemonstrativoController.CampoDemonstrativo.Contato;
                    ovTXT_Contato.Enabled = CampoDemonstrativoController.CampoDemonstrativo.ContatoEntidade == null ? true : false;

                    ovTXT_Propriedade.Text = CampoDemonstrativoController.CampoDemonstrativo.PropriedadeEntidade.descricao;
                    ovTXT_Propriedade.Enabled = false;

                    // "N2" formats with two decimals using the current culture. A null areaTotal
                    // leaves the view empty.
                    ovTXT_AreaTotal.Text = CampoDemonstrativoController.CampoDemonstrativo.PropriedadeEntidade.areaTotal?.ToString("N2");
                    ovTXT_Endereco.Text = CampoDemonstrativoController.CampoDemonstrativo.Endereco;
                    ovTXT_Cidade.Text = CampoDemonstrativoController.CampoDemonstrativo.CidadeEntidade?.Descricao;
                    ovTXT_Regiao.Text = CampoDemonstrativoController.CampoDemonstrativo.RegiaoEntidade?.Nome;
                    ovTXT_Email.Text = CampoDemonstrativoController.CampoDemonstrativo.Email;
                    ovTXT_Telefone.Text = CampoDemonstrativoController.CampoDemonstrativo.Telefone;

                    if (CampoDemonstrativoController.CampoDemonstrativo.SafraEntidade != null)
                    {
                        ovTXT_Safra.Text = CampoDemonstrativoController.CampoDemonstrativo.SafraEntidade?.Descricao;

                        // The safra's culture is loaded only to find that culture's default
                        // variety, which supplies a fallback ciclo.
                        var cultura = await new CulturaBO().GetAsync(CampoDemonstrativoController.CampoDemonstrativo.SafraEntidade.IDCultura, true);

                        var variedade = await new VariedadeBO().GetPadraoPorCulturaAsync(cultura.IDCultura);

                        // A ciclo stored on the record wins over the variety default. For example,
                        // a stored Ciclo of 120 shows "120" whatever the variety says. With no
                        // stored value and no default variety, the view is left empty.
                        ovTXT_Ciclo.Text = CampoDemonstrativoController.CampoDemonstrativo.Ciclo == null ? variedade?.Ciclo.ToString() : CampoDemonstrativoController.CampoDemonstrativo.Ciclo.Value.ToString();

                        // Without a stored espacamento, the safra's unit abbreviation for
                        // espacamento is shown instead.
                        if (CampoDemonstrativoController.CampoDemonstrativo.Espacamento == null)
                            ovTXT_Espacamento.Text = CampoDemonstrativoController.CampoDemonstrativo.SafraEntidade.SiglaUnidMedEspacamento;
                        else
                            ovTXT_Espacamento.Text = CampoDemonstrativoController.CampoDemonstrativo.Espacamento;
                    }

                    ovTXT_Observacao.Text = CampoDemonstrativoController.CampoDemonstrativo.Observacao;
                    ovTXT_JustificativaCancelamento.Text = CampoDemonstrativoController.CampoDemonstrativo.JustificativaCancelamento;
                    ovTXT_AreaCampoDemonstrativo.Text = CampoDemonstrativoController.CampoDemonstrativo.AreaCampoDemonstrativo.ToNumero(2);
                    ovTXT_Canal.Text = CampoDemonstrativoController.CampoDemonstrativo.ParceiroCanalEntidade != null ? CampoDemonstrativoController.CampoDemonstrativo.ParceiroCanalEntidade?.Descricao : string.Empty;
                    ovTXT_TipoPlantio.Text = CampoDemonstrativoController.CampoDemonstrativo.TipoDePlantioEntidade != null ? CampoDemonstrativoController.CampoDemonstrativo.TipoDePlantioEntidade?.Descricao : string.Empty;
                    ovTXT_PotencialNivelTecnologico.Text = CampoDemonstrativoController.CampoDemonstrativo.PotencialNivelTecnologicoEntidade?.Nome ?? string.Empty;

                    // These steps run after all text fields are set, so VerificarRegiao and
                    // InicializaSeletores see the filled values.
                    VerificarRegiao();

                    await InicializaSeletores(CampoDemonstrativoController.CampoDemonstrativo);
                }

                // Both the new-record and stored-record paths reach these checks.
                VerificarCultivar(null, null, true);
                VerificarCicloEspacamento();
            }
            catch (Exception ex)
            {
                // Any exception from the lookups or field copies stops filling at that point and
                // is shown to the user as a message. Views not yet reached keep their previous
                // content.
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.MIDDLE);
            }
            finally
            {
                progressDialog.Dismiss();
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it. The required flags may therefore be set
        /// after the caller has already moved on.
        /// </summary>
        async void checkCamposConfigurados()
        {
            List<ConfiguradorCampoDemonstrativoCamposObrigatorios> camposConfigurados = await new ConfiguradorCampoDemonstrativoCamposObrigatoriosBO().GetListByIDConfiguradorCampoDemonstrativoAsync(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.IDConfiguradorCampoDemonstrativo ?? -1);

            if (camposConfigurados.Count > 0)
            {
                foreach (var item in camposConfigurados)
                {
                    if (item.IDCampoObrigatorio == ConfiguradorCampoDemonstrativoCamposObrigatoriosEnum.Canal)
                        ovTXT_Canal.attr_isRequired = true;

                    if (item.IDCampoObrigatorio == ConfiguradorCampoDemonstrativoCamposObrigatoriosEnum.Cultivar)
                        ovTXT_Cultivar.attr_isRequired = true;

                    if (item.IDCampoObrigatorio == ConfiguradorCampoDemonstrativoCamposObrigatoriosEnum.Ciclo)
                        ovTXT_Ciclo.attr_isRequired = true;

                    if (item.IDCampoObrigatorio == ConfiguradorCampoDemonstrativoCamposObrigatoriosEnum.Espacamento)
                        ovTXT_Espacamento.attr_isRequired = true;

                    if (item.IDCampoObrigatorio == ConfiguradorCampoDemonstrativoCamposObrigatoriosEnum.TipoPlantio)
                        ovTXT_TipoPlantio.attr_isRequired = true;

                    if (item.IDCampoObrigatorio == ConfiguradorCampoDemonstrativoCamposObrigatoriosEnum.Observacao)
                        ovTXT_Observacao.attr_isRequired = true;

                    // This rebuild runs inside the loop, once per configured item, so only the
                    // last pass sees every flag. An empty configuration list skips it entirely.
                    FormElements = el.ItensMenu(ovTL_Parent, false, false, false);
                    fv.PrepareValidation(FormElements, false, true, null);
                }
            }
        }
    }
}
