namespace CRM.Entidades.container
{
    public class ContainerAtividadeServicoDetalheImagem
    {
        public string IMAGEM { get; set; }
        public string DESCRICAO { get; set; }
        public string OBSERVACAO { get; set; }
    }
}
