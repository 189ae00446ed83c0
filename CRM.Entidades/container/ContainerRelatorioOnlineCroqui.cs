namespace CRM.Entidades.container
{
    public class ContainerRelatorioOnlineCroqui
    {
        public long? IDCroqui { get; set; }
        public long? IDParceiro { get; set; }
    }
}
