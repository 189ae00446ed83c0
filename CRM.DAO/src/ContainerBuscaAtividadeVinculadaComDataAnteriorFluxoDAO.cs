/*
 * Finds the activities linked to one FLUXODEATIVIDADEACOMPANHAMENTO whose attendance was
 * registered on a day before, or optionally after, the day the link row was recorded.
 * GetTabelaAtividadeDoFluxo turns the activity kind into the link table, the activity table and an
 * optional alternate name for the link's foreign-key column. PreparaSQLGet writes those names and
 * the comparator into one SQL text on the given query object.
 * GetListAtividadeVinculadaDataAnterior opens that query and returns one row per link key and
 * attendance registration time.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using System.Collections.Generic;

namespace CRM.DAO.dao {
    public class ContainerBuscaAtividadeVinculadaComDataAnteriorFluxoDAO : AbstractDAO<ContainerBuscaAtividadeVinculadaComDataAnteriorFluxo> {
        public ContainerBuscaAtividadeVinculadaComDataAnteriorFluxoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller) { }

        /// <summary>
        /// The comparator is used alone in the template, so the tests are the strict "&lt;" and
        /// "&gt;". An activity whose visit and link share the same day appears in neither the earlier
        /// nor the later list. ::DATE casts drop the time on both sides.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long IDFluxoDeAtividadeAcompanhamento, FluxoDeAtividadeEtapaAtividadeAtividade Atividade, bool DataMaior = false) {
            string comparador = "<";
            if (DataMaior) { comparador = ">"; }
            // IDTabelaAuxliar, when set, replaces TabelaAtividade only in the link table's
            // foreign-key column, never in the activity table's own key.
            ContainerBuscaAtividadeVinculadaComDataAnteriorFluxo container = GetTabelaAtividadeDoFluxo(Atividade);
            // Column names are built by prefixing ID. For Plantio the select reads
            // FA.IDFLUXODEATIVIDADEACOMPANHAMENTOPLANTIO and the join reads T.IDPLANTIOCOLHEITA =
            // FA.IDPLANTIO. For Vistoria, which has no alternate name, the join is T.IDVISTORIA =
            // FA.IDVISTORIA. Because the date test sits in the inner join on ATENDIMENTO, it
            // removes rows just as a WHERE would.
            oSQL.SQL = string.Format(@"SELECT DISTINCT FA.ID{0} AS IDTABELA, A.DATACADASTRO AS DATAHORACADASTROATENDIMENTO FROM {1} FA
                            INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTO FAA ON FAA.IDFLUXODEATIVIDADEACOMPANHAMENTO = FA.IDFLUXODEATIVIDADEACOMPANHAMENTO
                            INNER JOIN {2} T ON T.ID{3} = FA.ID{4}
                            INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = T.IDATENDIMENTO
                                AND A.DATACADASTRO::DATE {5} FA.DATAHORACADASTRO::DATE
                            WHERE FA.IDFLUXODEATIVIDADEACOMPANHAMENTO = {6}", container.Tabela, container.Tabela, container.TabelaAtividade, container.TabelaAtividade, !string.IsNullOrEmpty(container.IDTabelaAuxliar) ? container.IDTabelaAuxliar : container.TabelaAtividade, comparador, IDFluxoDeAtividadeAcompanhamento);
        }

        public List<ContainerBuscaAtividadeVinculadaComDataAnteriorFluxo> GetListAtividadeVinculadaDataAnterior(long IDFluxoDeAtividadeAcompanhamento, FluxoDeAtividadeEtapaAtividadeAtividade FluxoDeAtividadeEtapaAtividadeAtividade, bool DataMaior = false) {

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB)) {
                // PreparaSQLGet only sets the SQL text, so it must run on this query object before
                // Open.
                PreparaSQLGet(oSQL, IDFluxoDeAtividadeAcompanhamento, FluxoDeAtividadeEtapaAtividadeAtividade, DataMaior);
                return oSQL.Open<ContainerBuscaAtividadeVinculadaComDataAnteriorFluxo>();
            }
        }

        public ContainerBuscaAtividadeVinculadaComDataAnteriorFluxo GetTabelaAtividadeDoFluxo(FluxoDeAtividadeEtapaAtividadeAtividade Atividade) {
            // These defaults point at the PREPLANTIO tables, so an enum value with no case below
            // gets the PREPLANTIO link rather than an error.
            ContainerBuscaAtividadeVinculadaComDataAnteriorFluxo container = new ContainerBuscaAtividadeVinculadaComDataAnteriorFluxo();
            container.Tabela = "FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO";
            container.TabelaAtividade = "PREPLANTIO";
            // An empty string makes PreparaSQLGet reuse TabelaAtividade as the link column's
            // suffix.
            container.IDTabelaAuxliar = "";
            switch (Atividade) {
                case FluxoDeAtividadeEtapaAtividadeAtividade.Plantio:
                    container.Tabela = "FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO";
                    container.TabelaAtividade = "PLANTIOCOLHEITA";
                    // PLANTIOCOLHEITA serves both Plantio and Colheita, so the link column differs
                    // from the table key. It is IDPLANTIO here and IDCOLHEITA below, matching the
                    // columns the unlinked-activity queries read from these link tables.
                    container.IDTabelaAuxliar = "PLANTIO";
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.PrePlantio:
                    container.Tabela = "FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO";
                    container.TabelaAtividade = "PREPLANTIO";
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Vistoria:
                    container.Tabela = "FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA";
                    container.TabelaAtividade = "VISTORIA";
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Ocorrencia:
                    container.Tabela = "FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA";
                    container.TabelaAtividade = "OCORRENCIAIDENTIFICADA";
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Recomendacao:
                    container.Tabela = "FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO";
                    container.TabelaAtividade = "RECOMENDACAO";
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Colheita:
                    container.Tabela = "FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA";
                    container.TabelaAtividade = "PLANTIOCOLHEITA";
                    container.IDTabelaAuxliar = "COLHEITA";
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Servico:
                    container.Tabela = "FLUXODEATIVIDADEACOMPANHAMENTOSERVICO";
                    container.TabelaAtividade = "SERVICOATENDIMENTO";
                    // SERVICOATENDIMENTO keys are matched against the link table's IDSERVICO
                    // column.
                    container.IDTabelaAuxliar = "SERVICO";
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Pedido:
                    container.Tabela = "FLUXODEATIVIDADEACOMPANHAMENTOPVPEDIDO";
                    container.TabelaAtividade = "PVPEDIDO";
                    break;
                case FluxoDeAtividadeEtapaAtividadeAtividade.Justificativa:
                    container.Tabela = "FLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA";
                    container.TabelaAtividade = "JUSTIFICATIVA";
                    break;
            }
            return container;
        }
    }
}
