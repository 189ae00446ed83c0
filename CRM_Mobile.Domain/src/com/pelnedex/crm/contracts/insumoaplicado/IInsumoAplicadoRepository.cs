/*
 * Declares writes that take a whole InsumoAplicado object: insert returns a nullable long id and
 * update returns a bool.
 */
using com.pelnedex.crm.domain.insumoaplicado;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.insumoaplicado
{
    public interface IInsumoAplicadoRepository
    {
        long? insertInsumoAplicado(InsumoAplicado insumoAplicado);
        
        bool updateInsumoAplicado(InsumoAplicado insumoAplicado);

        /// <summary>
        /// Needs both an atendimento id and a parceiro id, while findInsumoAplicadoPorAtendimento
        /// needs only the atendimento.
        /// </summary>
        List<InsumoAplicado> findInsumosAplicadosAtendimentoProdutor(long idAtendimento, long idParceiro);

        List<InsumoAplicado> findInsumoAplicadoPorAtendimento(long idAtendimento);
        bool insumoPulverizado(long idinsumoaplicado);
    }
}
