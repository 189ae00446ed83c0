/*
 * Reads and writes PAINELATENDIMENTOSATENDIMENTO rows on top of AbstractDAO, running raw SQL
 * through ISQLQuery objects created against the shared TransactionDB. The counting method maps an
 * activity kind to a pair of table names, splices them into a join query and counts the rows that
 * come back. The lookups fetch the first row matching a pedido or justificativa ID. Saving takes a
 * new key from Controller only when the entity is not already stored, then hands it to
 * SaveChanges. Each query object is disposed by a using block once its result is read.
 */
using System;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PainelAtendimentosAtendimentoDAO : AbstractDAO<PainelAtendimentosAtendimento>
    {
        /// <summary>
        /// Both arguments default to null and are passed unchanged to the base constructor, which
        /// keeps them for the queries and ID generation below.
        /// </summary>
        public PainelAtendimentosAtendimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        #region Métodos de Retorno de Entidades
        #region long
        /// <summary>
        /// Counts joined rows that link a panel's attendances, through the activity table and the
        /// partner's follow-up records, to one etapa and one parceiro.
        /// </summary>
        public long GetQuantidadeAtividadeEtapaPorParceiro(long IDPainelAtendimentos, long IDEtapa, long IDParceiro, Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade Atividade)
        {
            string Tabela;
            string TabelaAcompanhamento;

            // Picks the activity table and its follow-up table. COLHEITA reuses PLANTIOCOLHEITA as
            // its activity table but has its own follow-up table, and PEDIDO maps to PVPEDIDO. Any
            // enum value not listed reaches default and returns 0 without touching the database.
            switch (Atividade)
            {
                case Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.PLANTIOCOLHEITA: 
                {
                    Tabela = "PLANTIOCOLHEITA";
                    TabelaAcompanhamento = "FLUXODEATIVIDADEACOMPANHAMENTOPLANTIO";
                    break;
                }
                case Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.PREPLANTIO: 
                {
                    Tabela = "PREPLANTIO";
                    TabelaAcompanhamento = "FLUXODEATIVIDADEACOMPANHAMENTOPREPLANTIO";
                    break;
                }
                case Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.VISTORIA:
                {
                    Tabela = "VISTORIA";
                    TabelaAcompanhamento = "FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA";
                    break;
                }
                case Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.OCORRENCIAIDENTIFICADA:
                {
                    Tabela = "OCORRENCIAIDENTIFICADA";
                    TabelaAcompanhamento = "FLUXODEATIVIDADEACOMPANHAMENTOOCORRENCIA";
                    break;
                }
                case Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.RECOMENDACAO:
                {
                    Tabela = "RECOMENDACAO";
                    TabelaAcompanhamento = "FLUXODEATIVIDADEACOMPANHAMENTORECOMENDACAO";
                    break;
                }
                case Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.COLHEITA:
                {
                    Tabela = "PLANTIOCOLHEITA";
                    TabelaAcompanhamento = "FLUXODEATIVIDADEACOMPANHAMENTOCOLHEITA";
                    break;
                }
                case Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.SERVICO:
                {
                    Tabela = "SERVICO";
                    TabelaAcompanhamento = "FLUXODEATIVIDADEACOMPANHAMENTOSERVICO";
                    break;
                }
                case Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.PEDIDO:
                {
                    Tabela = "PVPEDIDO";
                    TabelaAcompanhamento = "FLUXODEATIVIDADEACOMPANHAMENTOPVPEDIDO";
                    break;
                }
                case Entidades.enums.FluxoDeAtividadeEtapaAtividadeAtividade.JUSTIFICATIVA:
                {
                    Tabela = "JUSTIFICATIVA";
                    TabelaAcompanhamento = "FLUXODEATIVIDADEACOMPANHAMENTOJUSTIFICATIVA";
                    break;
                }
                default:
                {
                    return 0L;
                }
            }

            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Placeholders 0 to 2 all receive the activity table and 3 to 5 the follow-up
                // table. For example, VISTORIA joins VISTORIA on IDATENDIMENTO and
                // FLUXODEATIVIDADEACOMPANHAMENTOVISTORIA on IDFLUXODEATIVIDADEACOMPANHAMENTO. The
                // three IDs are written into the SQL text as numbers.
                oSQL.SQL = string.Format(
                    @"SELECT PAINELATENDIMENTOSATENDIMENTO.IDPAINELATENDIMENTOSATENDIMENTO 
                                FROM PAINELATENDIMENTOSATENDIMENTO 
	                           INNER JOIN PAINELATENDIMENTOS ON PAINELATENDIMENTOS.IDPAINELATENDIMENTOS = PAINELATENDIMENTOSATENDIMENTO.IDPAINELATENDIMENTOS
                               INNER JOIN {0} ON PAINELATENDIMENTOSATENDIMENTO.IDATENDIMENTO = {1}.IDATENDIMENTO
                               INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = {2}.IDATENDIMENTO
	                           INNER JOIN FLUXODEATIVIDADEACOMPANHAMENTO ON ATENDIMENTO.IDPARCEIRO = FLUXODEATIVIDADEACOMPANHAMENTO.IDPARCEIRO
	                           INNER JOIN {3} ON FLUXODEATIVIDADEACOMPANHAMENTO.IDFLUXODEATIVIDADEACOMPANHAMENTO = {4}.IDFLUXODEATIVIDADEACOMPANHAMENTO
                               WHERE {5}.IDFLUXODEATIVIDADEETAPA = {6} 
                                 AND FLUXODEATIVIDADEACOMPANHAMENTO.IDPARCEIRO = {7}
                                 AND PAINELATENDIMENTOS.IDPAINELATENDIMENTOS = {8}", Tabela, Tabela, Tabela, TabelaAcompanhamento, TabelaAcompanhamento, TabelaAcompanhamento, IDEtapa, IDParceiro, IDPainelAtendimentos);

                // Every matching row is loaded and then counted in memory. Because follow-ups are
                // joined by partner, one attendance that matches several follow-up rows adds one
                // to the total for each of them.
                return oSQL.Open<PainelAtendimentosAtendimento>().Count;
            }
        }
        #endregion
        #endregion

        #region Métodos de Retorno de Entidade
        /// <summary>
        /// Awaitable form of GetPorPedido with the same SQL. It returns the first matching row or
        /// the type's default.
        /// </summary>
        public async Task<PainelAtendimentosAtendimento> GetPorPedidoAsync(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // GetStringPersistableAttributes supplies the column list so the row can be mapped
                // back onto the entity.
                oSQL.SQL = string.Format(
                @"SELECT {0}
	                            FROM PAINELATENDIMENTOSATENDIMENTO 
                               WHERE IDPVPEDIDO = {1}", GetStringPersistableAttributes(), IDPVPedido);

                return await oSQL.OpenFirstOrDefaultAsync<PainelAtendimentosAtendimento>();
            }
        }

        public PainelAtendimentosAtendimento GetPorPedido(long IDPVPedido)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(
                @"SELECT {0}
	                            FROM PAINELATENDIMENTOSATENDIMENTO 
                               WHERE IDPVPEDIDO = {1}", GetStringPersistableAttributes(), IDPVPedido);

                // When several rows share the pedido, only the first one returned is kept. When
                // none match, the default value comes back.
                return oSQL.OpenFirstOrDefault<PainelAtendimentosAtendimento>();
            }
        }

        /// <summary>
        /// Same query shape as GetPorPedido, filtered on IDJUSTIFICATIVA instead, and with the same
        /// first-or-default result.
        /// </summary>
        public PainelAtendimentosAtendimento GetPorJustificativa(long IDJustificativa)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = string.Format(
                @"SELECT {0}
	                            FROM PAINELATENDIMENTOSATENDIMENTO 
                               WHERE IDJUSTIFICATIVA = {1}", GetStringPersistableAttributes(), IDJustificativa);

                return oSQL.OpenFirstOrDefault<PainelAtendimentosAtendimento>();
            }
        }
        #endregion

        #region Métodos Buscar
        #endregion

        #region Métodos de Persistência
        /// <summary>
        /// Inserts or updates. GetGenericExists decides whether the entity is already stored. Only
        /// a new entity receives an ID from Controller.GetNextID for PAINELATENDIMENTOSATENDIMENTO,
        /// so an existing row keeps its key, and the ID is set before SaveChanges so the write
        /// carries it.
        /// </summary>
        public void Salvar(PainelAtendimentosAtendimento PainelAtendimentosAtendimento)
        {
            if (!GetGenericExists(PainelAtendimentosAtendimento))
                PainelAtendimentosAtendimento.IDPainelAtendimentosAtendimento = Controller.GetNextID("PAINELATENDIMENTOSATENDIMENTO", "", null, TransactionDB);
            SaveChanges(PainelAtendimentosAtendimento);
        }

        /// <summary>
        /// Asynchronous counterpart of Salvar. The existence check and the save are awaited, while
        /// GetNextID still runs synchronously between them.
        /// </summary>
        public async Task SalvarAsync(PainelAtendimentosAtendimento PainelAtendimentosAtendimento)
        {
            if (!await GetGenericExistsAsync(PainelAtendimentosAtendimento))
                PainelAtendimentosAtendimento.IDPainelAtendimentosAtendimento = Controller.GetNextID("PAINELATENDIMENTOSATENDIMENTO", "", null, TransactionDB);
            await SaveChangesAsync(PainelAtendimentosAtendimento);
        }
        #endregion
    }
}
