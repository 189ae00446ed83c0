using com.pelnedex.crm.domain.area;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.area
{
    /// <summary>
    /// Contrato com o banco para a entidade area
    /// </summary>
    public interface IAreaRepository : IRepository<Area>
    {
        List<Area> findAreas(long idParceiro);        
        Area findArea(long idArea);        
    }
}
