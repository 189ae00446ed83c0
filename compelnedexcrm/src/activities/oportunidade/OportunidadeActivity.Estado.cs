using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.com.pelnedex.crm.utils.DynamicInputsCore;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.oportunidade
{
    /// <summary>
    /// The opportunity screen's state that the other pieces read and set: the status picked
    /// before the current one, the stage's requirement rule, the lost-reason fields and the
    /// containers of the extension and custom fields; and the checks those pieces call.
    /// </summary>
    public partial class OportunidadeActivity
    {
        // The status shown before the last pick (0 new, 1 suspended, 2 lost, 3 won), so a pick
        // that is not allowed can be undone; null until the first pick.
        private int? idSituacaoOportunidadeAnterior;

        // Whether the user may change a suspended opportunity's status; read once, on the first
        // status pick (GetPermiteAlterarSituacaoOG).
        private bool? PermiteAlterarSituacaoOG;

        // The active requirement rule of the opportunity's stage (validaObrigatoriedade).
        private OportunidadeConfiguradorObrigatoriedadePorEtapa ConfiguradorObrigatoriedade;

        // The dynamic fields of the chosen lost reason (GetMotivoNaoFechamento builds them).
        private List<DynamicInputs> _ListaDeCamposDinamicosMotivoNaoFechamento = new List<DynamicInputs>();

        // The opportunity was lost when the screen loaded it; reopening it offers the agenda.
        private bool situacaoOriginalPerdida;

        // The extension and custom fields, found in these containers by their tags.
        private LinearLayout ExtensoesLayout => FindViewById<LinearLayout>(Resource.Id.ovLL_Extensoes);
        private LinearLayout CamposCustomizaveisLayout => FindViewById<LinearLayout>(Resource.Id.ovLL_CamposCustomizaveis);

        /// <summary>
        /// The direct-sale label: the funnel's own setting decides whether the field is hidden
        /// for stages without a setting; the label is the general nomenclature.
        /// </summary>
        private async Task DefinirNomenclaturaVendaDiretaFabrica(long idFunil)
        {
            await VerificaSeFunilPossuiConfiguracaoVendaDiretaFabrica(idFunil);
            ovLBL_VendaDiretaFabrica.Text = await ObtemNomenclaturaVendaDiretaFabrica();
        }

        /// <summary>
        /// Shows the opportunity's saved direct-sale answer (1 yes, 0 no) in its field while the
        /// field is shown for the funnel.
        /// </summary>
        private async Task VerificaSeFunilEBolPossuemConfiguracaoVendaDiretaFabrica(long? vendaDiretaFabrica, long idFunil)
        {
            await VerificaSeFunilPossuiConfiguracaoVendaDiretaFabrica(idFunil);

            if (ovTBL_VendaDiretaFabrica.Visibility != ViewStates.Visible || vendaDiretaFabrica == null)
                return;

            ovTXT_VendaDiretaFabrica.Text = GetString(vendaDiretaFabrica == 1 ? Resource.String.sim : Resource.String.nao);
        }

        /// <summary>
        /// Looks the reseller's CPF/CNPJ up among the user's partners: (true, document) when no
        /// partner is found by it, else (false, the partner's name).
        /// </summary>
        private async Task<(bool, string)> RevendaPessoaFisica(string documento)
        {
            var encontrados = await parceiroDAO.FindParceirosDoUsuarioSuperiorAsync(null, documento);
            var revenda = encontrados?.FirstOrDefault();

            if (revenda == null)
                return (true, documento);

            return (false, revenda.nome);
        }

        /// <summary>
        /// Saving is blocked when a stage up to the current one has an active requirement rule and
        /// the partner still has pending registration data for it.
        /// </summary>
        private async Task<bool> DeveBloquearSalvamentoOportunidade()
        {
            var obrigatoriedadeBO = new OportunidadeConfiguradorObrigatoriedadePorEtapaBO();

            for (int indice = 0; indice <= posAtual && indice < etapas.Count; indice++)
            {
                var configuracao = (await obrigatoriedadeBO.GetListAsync(etapas[indice].IDOportunidade_Funil_Etapa))
                    .Where(x => x.Ativo == 1)
                    .FirstOrDefault();

                if (configuracao != null && await obrigatoriedadeBO.ParceiroPossuiCadastroPendente(configuracao, oportunidade.IDParceiro, oportunidade.IDLocal))
                {
                    EtapaBloqueada = etapas[indice].Nome;
                    return true;
                }
            }

            return false;
        }
    }
}
