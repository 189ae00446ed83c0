namespace com.pelnedex.crm.activities.planoinsumos
{
    /// <summary>The options-menu items of the input plan screen (menu opcoes_planodeinsumoparceiro), by their resource ids.</summary>
    public enum MenuActionItems
    {
        SalvarInsumos = Resource.Id.ovM_SalvarInsumos,
        Finalizar = Resource.Id.ovM_Finalizar,
        ExcluirInsumos = Resource.Id.ovM_ExcluirInsumos,
        SelecionarInsumos = Resource.Id.ovM_SelecionarInsumos,
        SolicitarFaturamento = Resource.Id.ovM_SolicitarFaturamento,
        Assinatura = Resource.Id.ovM_Assinatura
    }
}
