using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.utils.enuns;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Oportunidade = global::com.pelnedex.crm.domain.oportunidade.Oportunidade;

namespace com.pelnedex.crm.activities.oportunidade
{
    /// <summary>
    /// The opportunity screen's partner campaigns, its service-invoice (NFS-e/RPS) fields and the
    /// stage/situation e-mail sent on save.
    /// </summary>
    public partial class OportunidadeActivity
    {
        // The marketing campaigns in force in which the opportunity's partner takes part, read
        // by levantamentoCampanha before the form is built and shown by MostraCampanhas.
        private List<CampanhaMarketing> campanhasDoParceiro = new List<CampanhaMarketing>();

        private View ovTR_Campanhas => FindViewById(Resource.Id.ovTR_Campanhas);
        private TextView ovTXT_Campanhas => FindViewById<TextView>(Resource.Id.ovTXT_Campanhas);

        /// <summary>
        /// Gathers the marketing campaigns in force today in which the opportunity's partner
        /// takes part (none without a partner).
        /// </summary>
        private async Task levantamentoCampanha()
        {
            campanhasDoParceiro = oportunidade.IDParceiro > 0
                ? await new CampanhaMarketingDAO().GetListVigentesPorParceiroAsync(oportunidade.IDParceiro) ?? new List<CampanhaMarketing>()
                : new List<CampanhaMarketing>();
        }

        /// <summary>
        /// Shows the partner's campaigns gathered by levantamentoCampanha in their row; the row is
        /// hidden when there are none.
        /// </summary>
        private void MostraCampanhas()
        {
            if (ovTR_Campanhas == null)
                return;
            ovTR_Campanhas.Visibility = campanhasDoParceiro.Count > 0 ? ViewStates.Visible : ViewStates.Gone;
            ovTXT_Campanhas.Text = string.Join(", ", campanhasDoParceiro.Select(c => c.Descricao));
        }

        /// <summary>
        /// The service-invoice fields (the custom fields whose alias names NFS-e or RPS) are
        /// shown only on a won opportunity, the one an invoice is issued for, and hidden
        /// otherwise.
        /// </summary>
        private Task VerificaExibicaoCamposNFSeRPS()
        {
            if (CamposCustomizaveisLayout == null)
                return Task.CompletedTask;

            bool ganha = oportunidade.Situacao == DCOportunidadeSituacao.COD_OP_SITUACAO_FECHADA_GANHA;
            for (int i = 0; i < CamposCustomizaveisLayout.ChildCount; i++)
            {
                var campo = CamposCustomizaveisLayout.GetChildAt(i);
                string alias = campo?.Tag?.ToString()?.ToUpperInvariant() ?? string.Empty;
                if (alias.Contains("NFSE") || alias.Contains("RPS"))
                {
                    campo.Visibility = ganha ? ViewStates.Visible : ViewStates.Gone;
                }
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// After an existing opportunity is saved: when its stage or its situation changed from
        /// the stored one (historico), the user responsible for it is e-mailed the change
        /// (within the save's transaction). Nothing for a new opportunity.
        /// </summary>
        private void GerarEmailsEtapaSituacao(OportunidadeActivity tela, DCTipoOperacao tipoOperacao, Oportunidade oportunidade, Oportunidade historico, ITransactionDB transaction)
        {
            if (tipoOperacao != DCTipoOperacao.Alterar || historico == null)
                return;

            bool mudouEtapa = historico.IDOportunidade_Funil_Etapa != oportunidade.IDOportunidade_Funil_Etapa;
            bool mudouSituacao = historico.Situacao != oportunidade.Situacao;
            if (!mudouEtapa && !mudouSituacao)
                return;

            string etapaAtual = etapas.FirstOrDefault(e => e.IDOportunidade_Funil_Etapa == oportunidade.IDOportunidade_Funil_Etapa)?.Nome ?? oportunidade.NomeEtapa;
            var situacoes = tela.SituacaoAndroidOportunidade();
            string situacaoAnterior = situacoes.FirstOrDefault(s => s.idSituacaoOportunidade == historico.Situacao)?.descricao;
            string situacaoAtual = situacoes.FirstOrDefault(s => s.idSituacaoOportunidade == oportunidade.Situacao)?.descricao;

            new ServiceGerarEmailBO(transaction).GerarEmailOportunidadeEtapaSituacao(
                oportunidade.IDOportunidade, oportunidade.Descricao, oportunidade.NomeParceiro ?? oportunidade.Parceiro?.nome, oportunidade.IDUsuario,
                historico.NomeEtapa, mudouEtapa ? etapaAtual : historico.NomeEtapa,
                situacaoAnterior, situacaoAtual);
        }
    }
}
