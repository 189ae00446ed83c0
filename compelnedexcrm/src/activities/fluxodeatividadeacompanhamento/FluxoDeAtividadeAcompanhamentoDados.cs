using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades.container;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.fluxodeatividadeacompanhamento
{
    /// <summary>
    /// Loads what the follow-up screens of a flow show: the flow (kept in
    /// FluxoDeAtividadeAcompanhamentoController for the screens it opens) and, for one of its
    /// steps, the step's activities, the records already linked to them and the planting areas.
    /// </summary>
    public static class FluxoDeAtividadeAcompanhamentoDados
    {
        public static async Task<CRM.Entidades.entidades.FluxoDeAtividadeAcompanhamento> CarregaFluxoAsync(long IDFluxoDeAtividadeAcompanhamento)
        {
            var fluxo = FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento;
            if (fluxo == null || fluxo.IDFluxoDeAtividadeAcompanhamento != IDFluxoDeAtividadeAcompanhamento)
            {
                fluxo = await new FluxoDeAtividadeAcompanhamentoBO().GetAsync(IDFluxoDeAtividadeAcompanhamento, true);
                FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento = fluxo;
            }
            return fluxo;
        }

        public static async Task<ContainerFluxoDeAtividadeAcompanhamentoAtividade> MontaContainerAsync(long IDFluxoDeAtividadeAcompanhamento, long IDFluxoDeAtividadeEtapa, string nomeParceiro)
        {
            var fluxo = await CarregaFluxoAsync(IDFluxoDeAtividadeAcompanhamento);
            var atividadeBO = new FluxoDeAtividadeAcompanhamentoAtividadeBO();

            return new ContainerFluxoDeAtividadeAcompanhamentoAtividade
            {
                IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento,
                IDParceiro = fluxo?.IDParceiro,
                Parceiro = nomeParceiro,
                Safra = fluxo?.SafraEntidade?.Descricao,
                Propriedade = fluxo?.PropriedadeEntidade?.Nome,
                Talhao = fluxo?.TalhaofisicoEntidade?.Nome,
                AreaPropriedade = fluxo?.PropriedadeEntidade?.AreaTotal,
                AreaTalhao = fluxo?.TalhaofisicoEntidade?.Area,
                listFluxoDeAtividadeEtapaAtividade = fluxo == null ? new System.Collections.Generic.List<CRM.Entidades.entidades.FluxoDeAtividadeEtapaAtividade>()
                    : new FluxoDeAtividadeEtapaAtividadeBO().GetListaAtividadesPorFluxoDeAtividade(fluxo.IDFluxoDeAtividade)
                        .Where(a => a.IDFluxoDeAtividadeEtapa == IDFluxoDeAtividadeEtapa).ToList(),
                listaContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem = atividadeBO.GetAtividadesPorEtapaEAcompanhamento(IDFluxoDeAtividadeAcompanhamento, IDFluxoDeAtividadeEtapa),
                listaContainerFluxoDeAtividadeAcompanhamentoAreaPlantioListagem = atividadeBO.GetListAreasPlantio(IDFluxoDeAtividadeAcompanhamento)
            };
        }
    }
}
