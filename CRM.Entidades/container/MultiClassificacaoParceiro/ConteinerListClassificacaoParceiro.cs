namespace CRM.Entidades.container.MultiClassificacaoParceiro
{
    public class ConteinerListClassificacaoParceiro
    {
    }
}
