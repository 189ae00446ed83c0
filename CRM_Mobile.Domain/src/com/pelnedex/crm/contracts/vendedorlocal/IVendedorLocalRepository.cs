/*
 * Declares an existence check by vendedor and local ids, and a delete by record id.
 */
using System;
namespace com.pelnedex.crm.contracts.vendedorlocal
{
    public interface IVendedorLocalRepository
    {
        Boolean Existe(long idVendedor, long idLocal);

        bool deleteVendedorLocal(long idVendedorLocal);
    }
}
