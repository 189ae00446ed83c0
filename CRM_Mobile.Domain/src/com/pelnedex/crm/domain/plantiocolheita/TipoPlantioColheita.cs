/*
 * COLHEITA is 0, so a default value reads as harvest. The mixed-case names alias the same two
 * values.
 */
namespace com.pelnedex.crm.domain.plantiocolheita
{
    public enum TipoPlantioColheita
    {
        COLHEITA = 0,
        PLANTIO = 1
        ,
        Colheita = COLHEITA,
        Plantio = PLANTIO
    }
}
