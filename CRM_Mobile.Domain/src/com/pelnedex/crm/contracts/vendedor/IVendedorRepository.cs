/*
 * Declares one lookup that returns a Vendedor, with an optional attendance date that defaults to
 * null.
 */
using com.pelnedex.crm.domain.parceiro;
using System;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.vendedor;

namespace com.pelnedex.crm.contracts.vendedor
{
    public interface IVendedorRepository
    {
        Vendedor findVendedor(DateTime? dataAtendimento = null);
    }
}
