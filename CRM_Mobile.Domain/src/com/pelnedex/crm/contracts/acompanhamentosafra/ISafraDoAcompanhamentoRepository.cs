/*
 * Extends IRepository for SafraDoAcompanhamento, with several members overloaded by argument
 * shape. The parameter names mix idsafradoacompanhamento and idacompanhamentosafra.
 */
using com.pelnedex.crm.domain.acompanhamentosafra;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.acompanhamentosafra
{
    /// <summary>
    /// Contrato com o banco para a entidade safra do acompanhamento
    /// </summary>
    public interface ISafraDoAcompanhamentoRepository : IRepository<SafraDoAcompanhamento>
    {
        List<SafraDoAcompanhamento> findSafraDoAcompanhamento(long? idsafradoacompanhamento, int startRowIndex = 0, int maximumRows = 50);

        SafraDoAcompanhamento findSafraDoAcompanhamento(long idacompanhamentosafra);

        bool InsertOrUpdateSafraDoAcompanhamento(SafraDoAcompanhamento safraDoAcompanhamento);

        bool deleteSafraDoAcompanhamento(long idsafradoacompanhamento);

        bool deleteAcompanhamentoSafra(long idacompanhamentosafra);

        bool findSafraDoAcompanhamento_Acompanhamento(long? idacompanhamentosafra);

        SafraDoAcompanhamento findDadosUltimoAcompanhamentoPorSafra(long idSafra);

        /// <summary>
        /// A call with only one argument binds to the bool overload above, because C# prefers the
        /// candidate that needs no default values. Pass paging arguments to reach this list form.
        /// </summary>
        List<SafraDoAcompanhamento> findSafraDoAcompanhamento_Acompanhamento(long? idacompanhamentosafra, int startRowIndex = 0, int maximumRows = 50);
    }
}
