/*
 * Extends IRepository for Oportunidade_Atividade with a filtered activity query, plus timeline and
 * history reads per IDOportunidade.
 */
using com.pelnedex.crm.domain.oportunidade;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.atividade
{
    /// <summary>
    /// Contrato com o banco para a entidade atividade
    /// </summary>
    public interface IAtividadeRepository : IRepository<Oportunidade_Atividade>
    {
        /// <summary>
        /// Most filters default to -1 rather than null. The dates default to null and Atrasada
        /// defaults to false; only IDAtividade is required.
        /// </summary>
        List<Oportunidade_Atividade> GetAtividades(long? IDAtividade, long? IDResponsavel = -1, long? IDTipoAtividade = -1, DateTime? DataInicial = null, DateTime? Datafinal = null, long? IDOportunidade = -1, int? Concluida = -1, bool? Atrasada = false);
        TimeLineOportunidade GetTimeLinePlanejado(long IDOportunidade);
        TimeLineOportunidade GetTimeLinePassado(long IDOportunidade);
        List<Oportunidade_Historico> GetOportunidade_Historico(long IDOportunidade);

    }
}
