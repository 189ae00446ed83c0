/*
 * Checks whether seller-to-location links exist in VENDEDORLOCAL and deletes them, using the base
 * Repository helpers through one lazily created shared instance.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts.vendedorlocal;

namespace com.pelnedex.crm.arquitetura.repository.vendedorlocal
{
    public class VendedorLocalRepository : Repository, IVendedorLocalRepository
    {
        private static VendedorLocalRepository _Instance;

        public static VendedorLocalRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new VendedorLocalRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// The arguments are bound in SQL order, location first and then seller, which is the
        /// reverse of the method signature. Any count above zero gives true, duplicates included.
        /// </summary>
        public bool Existe(long idVendedor, long idLocal)
        {
            int existe = ExecuteScalar<int>(@"SELECT COUNT(*)
                                   FROM VENDEDORLOCAL 
                                  WHERE IDLOCAL = ? 
                                    AND IDVENDEDOR = ?", new object[] { idLocal, idVendedor }, string.Empty);
            return existe > 0;
        }

        public bool deleteVendedorLocal(long idVendedorLocal)
        {
            // Deletes by IDVENDEDORLOCAL; the method returns true once Delete returns.
            Delete("VENDEDORLOCAL", "IDVENDEDORLOCAL", idVendedorLocal, true);
            return true;
        }
    }
}
