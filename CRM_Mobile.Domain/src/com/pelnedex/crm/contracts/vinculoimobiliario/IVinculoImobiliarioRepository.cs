/*
 * Extends IRepository<VinculoImobiliario> with a single lookup by id and four property lists per
 * partner. In each of the four, porParceiroSuperior defaults to false.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using com.pelnedex.crm.domain.vinculoimobiliario;

namespace com.pelnedex.crm.contracts.vinculoimobiliario
{
    public interface IVinculoImobiliarioRepository : IRepository<VinculoImobiliario>
    {
        VinculoImobiliario findVinculoImobiliario(long idVinculoImobiliario);
        List<VinculoImobiliario> FindPropriedadesParceiro(Int64 idParceiro, Boolean porParceiroSuperior = false);
        /// <summary>
        /// idlocal is Int64? yet defaults to -1, not null. The Servico and PlanoSafra overloads
        /// list idlocal and paramDescLocal in opposite order, so a positional call written for one
        /// does not carry over to the other.
        /// </summary>
        List<VinculoImobiliario> FindPropriedadesParceiroServico(Int64 idParceiro, Boolean porParceiroSuperior = false, Int64? idlocal = -1, Boolean paramDescLocal = false);
        List<VinculoImobiliario> FindPropriedadesParceiroPlanoSafra(Int64 idParceiro, Boolean porParceiroSuperior = false, Boolean paramDescLocal = false, Int64? idlocal = -1);
        List<VinculoImobiliario> FindPropriedadesParceiroAssistenciaTecnica(Int64 idParceiro, Boolean porParceiroSuperior = false, Boolean arrendamentoOuPosseVigentes = true, Int64? idLocal = -1, Int64? idPropriedade = -1);
    }
}
