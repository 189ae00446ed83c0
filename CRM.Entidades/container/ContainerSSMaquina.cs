namespace CRM.Entidades.container
{
    public class ContainerSSMaquina
    {
        public long? IDMAQUINA { get; set; }
        public string DESCRICAO { get; set; }
    }
}
