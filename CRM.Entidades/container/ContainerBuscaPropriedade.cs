namespace CRM.Entidades.container
{
    public class ContainerBuscaPropriedade
    {
        public long IDFilial { get; set; }
        public long IDUsuario { get; set; }
        public long IDParceiro { get; set; }
        public string Descricao { get; set; }
    }
}
