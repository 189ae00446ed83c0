/*
 * Declares one read-only lookup that returns a VariaveisParaPlanoInsumo chosen by a
 * TipoPlantioColheita value and parceiro, safra, propriedade, vinculo imobiliario and talhao ids.
 */
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.variaveisparaplanoinsumo;

namespace com.pelnedex.crm.contracts.plantiocolheitaplanosafra
{
	/// <summary>
	/// Unlike the other repository contracts, this one does not extend IRepository, so it exposes
	/// only this lookup.
	/// </summary>
	public interface IPlantioColheitaPlanoSafraRepository
	{
        VariaveisParaPlanoInsumo findVariaveisParaPlanoInsumo(TipoPlantioColheita Tipo, long IDParceiro, long IDSafra, long IDPropriedade, long IDVinculoImobiliario, long IDTalhao);
    }
}
