namespace CRM.Entidades.container
{
    public class ContainerCargasConfirmadasParceiro
    {
        public long? IDPARCEIRO { get; set; }
        public string NOME { get; set; }
        public long? IDLOCAL { get; set; }
    }
}
