/*
 * Extends IRepository for AcaoCorretiva with a paged filtered list, single lookups, existence
 * checks, and write and delete methods that return a bool.
 */
using com.pelnedex.crm.domain.acaocorretiva;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.acaocorretiva
{
    /// <summary>
    /// Contrato com o banco para a entidade acao corretiva
    /// </summary>
    public interface IAcaoCorretivaRepository : IRepository<AcaoCorretiva>
    {
        /// <summary>
        /// Both filters default to null, meaning no filter value. Paging defaults to startRowIndex
        /// 0 and maximumRows 50, which is the first fifty rows.
        /// </summary>
        List<AcaoCorretiva> findAcoesCorretiva(decimal? concluida = null, DateTime? dataCadastro = null, int startRowIndex = 0, int maximumRows = 50 );

        AcaoCorretiva findAcaoCorretiva(long idAcaoCorretiva);

        bool ExisteAcaoCorretivaNoQuestionarioAplicado(long idQuestionarioAplicado);

        bool ExisteDescricao(string descricao);

        bool InsertOrUpdateAcaoCorretiva(AcaoCorretiva acaoCorretiva);

        bool deleteAcaoCorretiva(long idAcaoCorretiva);
    }
}
