/*
 * Extends IRepository for AcompanhamentoSafra with overloaded paged searches, single lookups and
 * date checks.
 */
using com.pelnedex.crm.domain.acompanhamentosafra;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.acompanhamentosafra
{
    /// <summary>
    /// Contrato com o banco para a entidade acompanhamento safra
    /// </summary>
    public interface IAcompanhamentoSafraRepository : IRepository<AcompanhamentoSafra>
    {
        List<AcompanhamentoSafra> findAcompanhamentoSafra(DateTime? dataCadastro, int startRowIndex = 0, int maximumRows = 50, bool dataEquals = false);

        /// <summary>
        /// A long argument picks this single-record overload, while a DateTime? argument picks the
        /// paged list overload above.
        /// </summary>
        AcompanhamentoSafra findAcompanhamentoSafra(long idAcompanhamentoSafra);

        bool InsertOrUpdateAcompanhamentoSafra(AcompanhamentoSafra acompanhamentoSafra);

        bool ValidaSafraDoAcompanhamento(long idacompanhamentosafra);

        bool findAcompanhamentoSafraData(DateTime? dataCadastro);

        /// <summary>
        /// Adds idUsuario to the date check. The one-argument overload above takes only the date.
        /// </summary>
        bool findAcompanhamentoSafraData(DateTime? dataCadastro, long idUsuario);

        bool deleteAcompanhamentoSafra(long idAcompanhamentoSafra);
    }
}
