/*
 * Extends IRepository for MaquinaHorimetro with one extra query that returns the MaquinaHorimetro
 * records for an IDMaquina.
 */
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.maquinahorimetro;
using System.Collections.Generic;

namespace CRM_Mobile.Domain.com.pelnedex.cm.contracts.maquinahorimetro
{
    public interface IMaquinaHorimetroRepository : IRepository<MaquinaHorimetro>
    {
        List<MaquinaHorimetro> GetHorimetrosMaquina(long IDMaquina);
    }
}
