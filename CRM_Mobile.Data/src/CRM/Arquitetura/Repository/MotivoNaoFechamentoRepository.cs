using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.domain.oportunidade;

namespace CRM.Arquitetura.Repository
{
    /// <summary>
    /// The reasons for not closing an opportunity that the opportunity screen offers, read through
    /// the opportunity repository.
    /// </summary>
    public class MotivoNaoFechamentoRepository
    {
        /// <summary>
        /// The active reasons the user may pick: those of the user's business areas in force
        /// today plus those tied to no business area.
        /// </summary>
        public Task<List<MotivoNaoFechamento>> FindAllMotivoNaoFechamentoPorUsuario(long IDUsuario)
        {
            return OportunidadeRepository.Instance.GetMotivosNaoFechamentoByUsuarioAsync(IDUsuario);
        }
    }
}
