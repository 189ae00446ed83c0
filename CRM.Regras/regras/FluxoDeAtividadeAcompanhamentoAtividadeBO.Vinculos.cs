using CRM.DAO;
using CRM.DAO.dao;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Linq;

namespace CRM.Regras.regras
{
    public partial class FluxoDeAtividadeAcompanhamentoAtividadeBO
    {
        /// <summary>
        /// Links a record to the follow-up flow in the flow's link table ("ID" + Tabela as key,
        /// Chave naming the record's id column); an existing link is kept as it is.
        /// </summary>
        public bool SalvarVinculo(ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem Vinculo, string Tabela, string Chave)
        {
            if (Vinculo.ID <= 0)
                Vinculo.ID = (Controller ?? DralaTraController.Instance).GetNextID(Tabela, string.Empty, null, TransactionDB);
            return FluxoDeAtividadeAcompanhamentoAtividadeDAO.GravarVinculoComFluxo(Vinculo, Tabela, Chave);
        }

        /// <summary>
        /// Links the activity's record (IDChave) to its follow-up flow and stage, in the link
        /// table of the activity (or the Tabela/Chave it names).
        /// </summary>
        public bool GravaVinculoComFluxoDeAtividade(FluxoDeAtividadeAcompanhamentoAtividade Atividade)
        {
            var (Tabela, Chave) = (Atividade.Tabela, Atividade.Chave);
            if (Tabela == null)
                return false;
            return SalvarVinculo(new ContainerFluxoDeAtividadeAcompanhamentoAtividadeListagem
            {
                IDFluxoDeAtividadeAcompanhamento = Atividade.IDFluxoDeAtividadeAcompanhamento,
                IDChave = Atividade.IDChave,
                IDFluxoDeAtividadeEtapa = Atividade.IDFluxoDeAtividadeEtapa,
                Atividade = Atividade.Atividade
            }, Tabela, Chave);
        }

        /// <summary>
        /// RegraAtendimento's relay (FluxoDeAtividadeAcompanhamentoAtividadeBOImpl): links a visit's
        /// service saved in a flow to that follow-up and stage.
        /// </summary>
        public bool GravaVinculoComFluxoDeAtividadeData(long? IDServicoAtendimento, long IDFluxoDeAtividadeAcompanhamento, long IDFluxoDeAtividadeEtapa)
        {
            return IDServicoAtendimento.HasValue && GravaVinculoComFluxoDeAtividade(new FluxoDeAtividadeAcompanhamentoAtividade
            {
                IDChave = IDServicoAtendimento.Value,
                IDFluxoDeAtividadeAcompanhamento = IDFluxoDeAtividadeAcompanhamento,
                IDFluxoDeAtividadeEtapa = IDFluxoDeAtividadeEtapa,
                Atividade = FluxoDeAtividadeEtapaAtividadeAtividade.SERVICO
            });
        }

        /// <summary>
        /// RegraAtendimento's relay: a visit's service saved outside a flow joins the follow-up in
        /// progress of its season and property link, at the first stage that has services among
        /// its activities; with no such follow-up or stage it stays loose.
        /// </summary>
        public void SalvarAtividadeAvulsaNoFluxoData(long? IDSafra, long? IDVinculoImobiliario, long? IDServicoAtendimento)
        {
            if (!IDSafra.HasValue || !IDVinculoImobiliario.HasValue || !IDServicoAtendimento.HasValue)
                return;
            var Fluxo = new FluxoDeAtividadeAcompanhamentoBO(TransactionDB, Controller).VerificaExistenciaFluxo(IDSafra.Value, IDVinculoImobiliario.Value);
            if (Fluxo == null || Fluxo.Situacao != FluxoDeAtividadeAcompanhamentoSituacao.EmAndamento)
                return;
            var Etapa = new FluxoDeAtividadeEtapaAtividadeDAO(TransactionDB, Controller).GetListaAtividadesPorFluxoDeAtividade(Fluxo.IDFluxoDeAtividade)
                .FirstOrDefault(x => x.Atividade == FluxoDeAtividadeEtapaAtividadeAtividade.SERVICO);
            if (Etapa != null)
                GravaVinculoComFluxoDeAtividadeData(IDServicoAtendimento, Fluxo.IDFluxoDeAtividadeAcompanhamento, Etapa.IDFluxoDeAtividadeEtapa);
        }

        /// <summary>
        /// "OK" when the activity may be saved: no follow-up flow holds its key (the flow given,
        /// or the one of season, property link and plot), or the flow is in progress and has the
        /// activity among its stages' activities; otherwise the message saying why not.
        /// </summary>
        public string VerificaSePodeSalvarAtividadeComBaseNoFluxo(FluxoDeAtividadeAcompanhamentoAtividade Atividade)
        {
            var FluxoBO = new FluxoDeAtividadeAcompanhamentoBO(TransactionDB, Controller);
            var Fluxo = Atividade.IDFluxoDeAtividadeAcompanhamento > 0
                ? FluxoBO.Get(Atividade.IDFluxoDeAtividadeAcompanhamento)
                : FluxoBO.VerificaExistenciaFluxo(Atividade.IDSafra, Atividade.IDVinculoImobiliario, Atividade.IDTalhaoFisico);
            if (Fluxo == null)
                return "OK";
            if (Fluxo.Situacao != FluxoDeAtividadeAcompanhamentoSituacao.EmAndamento)
                return "O fluxo de atividade deste acompanhamento não está em andamento.";

            string Nome = Atividade.Atividade.ToString();
            bool FazParte = new FluxoDeAtividadeEtapaAtividadeDAO(TransactionDB, Controller).GetListaAtividadesPorFluxoDeAtividade(Fluxo.IDFluxoDeAtividade)
                .Any(x => string.Equals(x.Atividade.ToString(), Nome, StringComparison.OrdinalIgnoreCase));
            return FazParte ? "OK" : $"A atividade {Nome} não faz parte do fluxo de atividade deste acompanhamento.";
        }
    }
}
