namespace CRM.Entidades.container
{
    public class ContainerFiltroPolivalenteOpcoesGrid
    {
        public bool Nome { get; set; }
        public bool Email { get; set; }
        public bool Telefone { get; set; }
    }
}
