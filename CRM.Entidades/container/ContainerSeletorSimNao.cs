namespace CRM.Entidades.container
{
    public class ContainerSeletorSimNao
    {
        public int ID { get; set; }
        public string Descricao { get; set; }
        public override string ToString() => Descricao;
    }
}
