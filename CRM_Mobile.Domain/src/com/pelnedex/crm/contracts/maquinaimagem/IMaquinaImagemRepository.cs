/*
 * Adds to IRepository<MaquinaImagem> a list lookup by a machine id.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.maquinaimagem;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.maquinaimagem
{
    public interface IMaquinaImagemRepository : IRepository<MaquinaImagem>
    {
        List<MaquinaImagem> GetMaquinaImagemsPorID(long IDMaquina);
    }
}
