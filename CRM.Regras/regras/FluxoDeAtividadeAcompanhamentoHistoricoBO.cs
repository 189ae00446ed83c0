using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The history of an activity-flow follow-up (FLUXODEATIVIDADEACOMPANHAMENTOHISTORICO): each
    /// time a record linked to a follow-up is added, changed or removed, the follow-up gets an
    /// entry with the moment and the user.
    /// </summary>
    public class FluxoDeAtividadeAcompanhamentoHistoricoBO
    {
        private readonly FluxoDeAtividadeAcompanhamentoHistoricoDAO FluxoDeAtividadeAcompanhamentoHistoricoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public FluxoDeAtividadeAcompanhamentoHistoricoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            FluxoDeAtividadeAcompanhamentoHistoricoDAO = new FluxoDeAtividadeAcompanhamentoHistoricoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// Records the operation on the record IDRegistro of the given activity in the history of
        /// the follow-up the record is linked to. A record linked to no follow-up, or an activity
        /// with no link table, records nothing. The history table keeps the follow-up, the moment
        /// and the user (it has no column for the operation). Called through reflection too
        /// (FluxoDeAtividadeAcompanhamentoHistoricoBOImpl), so it has no overloads.
        /// </summary>
        public void SalvarHistoricoFluxo(long IDRegistro, FluxoDeAtividadeEtapaAtividadeAtividade Atividade, FluxoDeAtividadeAcompanhamentoHistoricoOperacao Operacao)
        {
            var Vinculo = GetTabelaEChaveDoVinculo(Atividade);
            if (Vinculo == null)
                return;

            var Link = new FluxoDeAtividadeAcompanhamentoAtividadeDAO(TransactionDB, Controller)
                .GetVinculoPorAtividade(Vinculo.Item1, Vinculo.Item2, IDRegistro);
            if (Link?.IDFluxoDeAtividadeAcompanhamento == null)
                return;

            FluxoDeAtividadeAcompanhamentoHistoricoDAO.Inserir(new FluxoDeAtividadeAcompanhamentoHistorico
            {
                IDFluxoDeAtividadeAcompanhamentoHistorico = (Controller ?? DralaTraController.Instance).GetNextID("FLUXODEATIVIDADEACOMPANHAMENTOHISTORICO", "", null, TransactionDB),
                IDFluxoDeAtividadeAcompanhamento = Link.IDFluxoDeAtividadeAcompanhamento,
                DataHora = Contexto.Instance.DataHoraAtual,
                IDUsuario = Contexto.Instance.IDUsuario
            });
        }

        /// <summary>
        /// The link table and its key column for each activity that can be linked to a follow-up
        /// (the same pairs the follow-up screens read).
        /// </summary>
        private static Tuple<string, string> GetTabelaEChaveDoVinculo(FluxoDeAtividadeEtapaAtividadeAtividade Atividade)
        {
            switch (Atividade)
            {
                case FluxoDeAtividadeEtapaAtividadeAtividade.PLANTIO:
                case FluxoDeAtividadeEtapaAtividadeAtividade.Plantio:
                    return Tuple.Create("FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO", "IDPLANTIO");
                case FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio:
                case FluxoDeAtividadeEtapaAtividadeAtividade.Preplantio:
                case FluxoDeAtividadeEtapaAtividadeAtividade.PREPLANTIO:
                    return Tuple.Create("FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO", "IDPREPLANTIO");
                case FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria:
                case FluxoDeAtividadeEtapaAtividadeAtividade.VISTORIA:
                    return Tuple.Create("FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA", "IDVISTORIA");
                case FluxoDeAtividadeEtapaAtividadeAtividade.Ocorrencia:
                case FluxoDeAtividadeEtapaAtividadeAtividade.OcorrenciaIdentificada:
                case FluxoDeAtividadeEtapaAtividadeAtividade.OCORRENCIAIDENTIFICADA:
                    return Tuple.Create("FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA", "IDOCORRENCIAIDENTIFICADA");
                case FluxoDeAtividadeEtapaAtividadeAtividade.Recomendacao:
                case FluxoDeAtividadeEtapaAtividadeAtividade.Recomendar:
                case FluxoDeAtividadeEtapaAtividadeAtividade.RECOMENDACAO:
                    return Tuple.Create("FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO", "IDRECOMENDACAO");
                case FluxoDeAtividadeEtapaAtividadeAtividade.Colheita:
                case FluxoDeAtividadeEtapaAtividadeAtividade.COLHEITA:
                case FluxoDeAtividadeEtapaAtividadeAtividade.FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA:
                    return Tuple.Create("FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA", "IDCOLHEITA");
                case FluxoDeAtividadeEtapaAtividadeAtividade.Servico:
                case FluxoDeAtividadeEtapaAtividadeAtividade.SERVICO:
                case FluxoDeAtividadeEtapaAtividadeAtividade.ServicoAtendimento:
                    return Tuple.Create("FLUXODEATIVIDADEACOMPANHAMENTOSERVICO", "IDSERVICO");
                default:
                    return null;
            }
        }
    
        public Task<List<ContainerBuscaFluxoDeAtividadeAcompanhamentoHistorico>> GetListHistoricoAsync(long IDFluxoDeAtividadeAcompanhamento)
        {
            return FluxoDeAtividadeAcompanhamentoHistoricoDAO.GetListHistoricoAsync(IDFluxoDeAtividadeAcompanhamento);
        }
    }
}
