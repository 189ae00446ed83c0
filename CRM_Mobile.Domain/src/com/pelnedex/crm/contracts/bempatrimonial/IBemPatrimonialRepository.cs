using com.pelnedex.crm.domain.bempatrimonial;
using com.pelnedex.crm.domain.referencia;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.bempatrimonial
{
    /// <summary>
    /// Contrato com o banco para a entidade bem patrimonial
    /// </summary>
    public interface IBemPatrimonialRepository : IRepository<BemPatrimonial>
    {
        List<BemPatrimonial> findBensPatrimoniais(long idParceiro);
        
        BemPatrimonial findBemPatrimonial(long idBemPatrimonial);               
    }
    
    /// <summary>
    /// Contrato com o banco para a entidade referencia
    /// </summary>
    public interface IReferenciaRepository
    {
        List<Referencia> findReferenciasParceiro(long idParceiro);

        /// <summary>
        /// The parameter name differs, but it is the identifier of the reference being looked up.
        /// </summary>
        Referencia findReferencia(long idBemPatrimonial);
    }
}
