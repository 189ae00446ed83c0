/*
 * Reads and sets the INICIOPROX and FINALPROX bounds held in the DRALATRA table. One shared
 * instance is created on first access.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.dralatra;
using com.pelnedex.crm.domain.dralatra;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.dralatra
{
    public partial class DralaTraRepository : Repository<DralaTra>, IDralaTraRepository
    {
        private static DralaTraRepository _Instance;
        public static DralaTraRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new DralaTraRepository();

                return _Instance;
            }
        }

        public decimal? findInicioProxSequence()
        {
            // Only the first row's INICIOPROX is returned. When the table has no rows, or the
            // result is null, the method returns null.
            List<DralaTra> itens = this.Select<DralaTra>("SELECT INICIOPROX FROM DRALATRA", new object[] { }, null);
            if (itens != null && itens.Count > 0)
            {
                var first = itens.FirstOrDefault();
                var result = first.inicioProx;
                return result;
            }
            return null;
        }

        public void updateDralaTra(decimal inicioProx, decimal finalProx)
        {
            object[] parametros = new object[] { inicioProx, finalProx };
            // There is no WHERE clause, so every row gets both bounds. The values are ordered to
            // match INICIOPROX and then FINALPROX.
            Execute("UPDATE DRALATRA SET INICIOPROX = ?, FINALPROX = ?", parametros, false);
        }
    }
}
