using System.Collections.Generic;
using com.pelnedex.crm.domain.segmentacao2;

namespace com.pelnedex.crm.contracts.segmentacao2
{
    /// <summary>
    /// Contract for partner segmentation and for the user setting that controls whether the
    /// behaviour field is shown.
    /// </summary>
    public interface ISegmentacao2Repository : IRepository<Segmentacao2>
    {       

        /// <returns>
        /// Retorna Segmentacao.
        /// </returns>
        List<Segmentacao2> findSegmentacao();

        /// <returns>
        /// Busca a segmentacao do parceiro.
        /// </returns>
        /// <param name='IDParceiro'>
        /// O id do parceiro.
        Segmentacao2 GetPorIDParceiro(long IDParceiro);

        /// <returns>
        /// Metodo que verifica se pode mostrar ou não o campo comportamento de intrisicas.
        /// </returns>
        /// <param name='IDUsuario'>
        /// Id do usuario.
        bool MostrarComportamento(long IDUsuario);

    }
}
