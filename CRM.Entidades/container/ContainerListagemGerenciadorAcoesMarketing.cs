namespace CRM.Entidades.container
{
    public class ContainerListagemGerenciadorAcoesMarketing
    {
        public string CODIGO { get; set; }
        public long? IDCAMPANHAMARKETING { get; set; }
        public long IDCAMPANHAMARKETINGACAO { get; set; }
    }
}
