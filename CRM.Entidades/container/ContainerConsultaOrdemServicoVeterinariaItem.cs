namespace CRM.Entidades.container
{
    public class ContainerConsultaOrdemServicoVeterinariaItem
    {
        public string CODIGOPRODUTO { get; set; }
        public string DESCRICAOPRODUTO { get; set; }
    }
}
