/*
 * Numbering starts at 1, so a default-initialized value of 0 matches none of the four marriage
 * regimes.
 */
namespace com.pelnedex.crm.domain.parceiroavalista
{
    public enum ParceiroAvalistaRegimeCasamento
    {
        COMUNHAO_PARCIAL_BENS = 1,
        SEPARACAO_TOTAL_BENS = 2,
        PARTICIPACAO_FINAL_AQUESTOS = 3,
        COMUNHAO_TOTAL_BENS = 4,
    }
}
