namespace CRM.Entidades.enums
{
    public enum InformarProdutoEConcorrenteEnum
    {
        Concorrente_OBS
    }
}
