namespace CRM.Entidades.container
{
    public class ContainerCargasConfirmadasParceiroLocal
    {
        public string LOCALFATURAMENTO { get; set; }
        public string CIDADE { get; set; }
        public long IDLOCALFATURAMENTO { get; set; }
    }
}
