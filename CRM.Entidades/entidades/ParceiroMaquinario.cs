namespace CRM.Entidades.entidades
{
    public class ParceiroMaquinario
    {
    }
}
