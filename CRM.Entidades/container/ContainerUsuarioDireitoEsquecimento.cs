namespace CRM.Entidades.container
{
    public class ContainerUsuarioDireitoEsquecimento
    {
        public long? IDUSUARIO { get; set; }
        public string DESCRICAOUSUARIO { get; set; }
    }
}
