namespace CRM.Entidades.container.MultiClassificacaoParceiro
{
    public class ConteinerItemEVigenciaClassificao
    {
    }
}
