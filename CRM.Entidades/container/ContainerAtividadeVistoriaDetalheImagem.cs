namespace CRM.Entidades.container
{
    public class ContainerAtividadeVistoriaDetalheImagem
    {
        public string IMAGEM { get; set; }
    }
}
