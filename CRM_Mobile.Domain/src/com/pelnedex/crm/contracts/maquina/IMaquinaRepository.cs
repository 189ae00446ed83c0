/*
 * Adds to IRepository<Maquina> lookups by parceiro id that return Maquina, ParceiroMaquina or
 * MaquinaPotencial lists.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.maquina;
using com.pelnedex.crm.contracts;

namespace com.pelnedex.crm.contracts.maquina
{
    public interface IMaquinaRepository : IRepository<Maquina>
    {
        List<Maquina> GetMaquinas(long IDParceiro);

        List<ParceiroMaquina> GetMaquinasDoParceiro(long IDParceiro);
        List<Maquina> GetMaquinasOportunidade(long IDParceiro);

        List<domain.maquinapotencial.MaquinaPotencial> GetPotencialMaquina(long idParceiro);
    }
}
