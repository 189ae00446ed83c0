/*
 * Extends IRepository for Atendimento with paged searches, dedicated insert and update methods,
 * viagem links, and checks on how an atendimento is used.
 */
using com.pelnedex.crm.domain.atendimento;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.atendimento
{
    /// <summary>
    /// Contrato com o banco para a entidade atendimento
    /// </summary>
    public interface IAtendimentoRepository : IRepository<Atendimento>
    {
        List<Atendimento> findAtendimentos(DateTime? data, long? idParceiro, int startRowIndex = 0, int maximumRows = 50, long? IDLead = null);
        List<Atendimento> GetAtendimentosPorViagem(long idViagem);
        long? insertAtendimento(Atendimento entity);
        bool updateAtendimento(Atendimento entity);
        bool findIsAtendimentoPedido(long idAtendimento);
        /// <summary>
        /// Besides the bool, it hands back a string through the out parameter vinculos, which every
        /// implementation must assign on every return path.
        /// </summary>
        bool findIsAtendimentoTecnico(long idAtendimento, out string vinculos);
        DateTime? findDataUltimaSincronizacao();
        void vinculaViagemAtendimento(long idViagem, long idAtendimento);
        List<Atendimento> findAtendimentosPorData(DateTime dataInicio, DateTime? dataFim);
        /// <summary>
        /// Returns long?, and IDLead is optional with a default of null.
        /// </summary>
        long? findAtendimentoNaData(long idParceiro, long? IDLead = null);
    }
}
