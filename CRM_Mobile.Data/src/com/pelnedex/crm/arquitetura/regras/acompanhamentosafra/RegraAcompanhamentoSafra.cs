/*
 * Saves and deletes crop-tracking entries and their crop-season child records through two
 * repository singletons, returning each outcome as a (success, message) tuple. Every method
 * catches exceptions, reports them via DCUtils.EnviaInsights and returns false with the exception
 * message. RegraSafraDoAcompanhamento handles single crop-season records. RegraAcompanhamentoSafra
 * handles the parent entries, and its delete also reaches into the crop-season repository.
 */
using System;
using SQLite;
using com.pelnedex.crm.domain.acompanhamentosafra;
using com.pelnedex.crm.arquitetura.repository.acompanhamentosafra;

namespace com.pelnedex.crm.arquitetura.regras.acompanhamentosafra
{
    /// <summary>
    /// Rules for the crop-season records of a tracking entry; only stored records are supported.
    /// </summary>
    public class RegraSafraDoAcompanhamento
    {
        /// <summary>
        /// A shared repository singleton, captured once when the class is first used.
        /// </summary>
        static SafraDoAcompanhamentoRepository safraDoAcompanhamentoRep = SafraDoAcompanhamentoRepository.Instance;

        /// <summary>
        /// The in-memory path always fails with a not-implemented message.
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(SafraDoAcompanhamento safraDoAcompanhamento, bool emMemoria = false)
        {

            try
            {
                if (!emMemoria)
                {
                    safraDoAcompanhamentoRep.InsertOrUpdateSafraDoAcompanhamento(safraDoAcompanhamento);
                }
                else
                {
                    return new Tuple<bool, string>(false, "Ainda não implementado");
                }
            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Deletes one crop-season record by its own id. The repository's result is not checked, so
        /// any outcome short of an exception returns success.
        /// </summary>
        public static Tuple<bool, string> Excluir(long idsafradoacompanhamento)
        {
            try
            {
                safraDoAcompanhamentoRep.deleteSafraDoAcompanhamento(idsafradoacompanhamento);
            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                return new Tuple<bool, string>(false, ex.Message);
            }
            return new Tuple<bool, string>(true, null);
        }
    }

    /// <summary>
    /// Rules for crop-tracking records.
    /// </summary>
    public class RegraAcompanhamentoSafra
    {
        static AcompanhamentoSafraRepository acompanhamentoSafraRep = AcompanhamentoSafraRepository.Instance;
        /// <summary>
        /// A second handle on the crop-season repository, used only by Excluir to remove an entry's
        /// children.
        /// </summary>
        static SafraDoAcompanhamentoRepository safraDoAcompanhamentoRep = SafraDoAcompanhamentoRepository.Instance;

        /// <summary>
        /// Follows the same shape as the crop-season save. The stored path writes through the
        /// repository, the in-memory path returns false with a not-implemented message, and
        /// exceptions become (false, message).
        /// </summary>
        public static Tuple<bool, string> SalvarOuAtualizar(AcompanhamentoSafra acompanhamentoSafra, bool emMemoria = false)
        {
            try
            {
                if (!emMemoria)
                {
                    acompanhamentoSafraRep.InsertOrUpdateAcompanhamentoSafra(acompanhamentoSafra);
                }
                else
                {
                    return new Tuple<bool, string>(false, "Ainda não implementado");
                }
            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
                return new Tuple<bool, string>(false, ex.Message);
            }
            return new Tuple<bool, string>(true, null);
        }

        /// <summary>
        /// Removes the entry's child crop-season records first, then the entry itself. Success is
        /// returned even when the entry delete reports false.
        /// </summary>
        public static Tuple<bool, string> Excluir(long idacompanhamentosafra)
        {
            try
            {
                // Children are removed by the parent id, through the crop-season repository's
                // method keyed on the tracking entry; its result is ignored.
                safraDoAcompanhamentoRep.deleteAcompanhamentoSafra(idacompanhamentosafra);
                if (acompanhamentoSafraRep.deleteAcompanhamentoSafra(idacompanhamentosafra))
                {
                    return new Tuple<bool, string>(true, null);
                }
            }
            catch (Exception ex)
            {
                arquitetura.cm.geral.DCUtils.EnviaInsights(ex, "Erro no método Excluir");
                // If the child delete throws, the entry delete is never attempted, and child rows
                // already removed are not restored here.
                return new Tuple<bool, string>(false, ex.Message);
            }
            return new Tuple<bool, string>(true, null);
        }
    }
}
