namespace CRM.Entidades.enums
{
    public enum CampoDemonstrativoProdutoProdutoBonificado
    {
        Sim,
        Nao
    }
}
