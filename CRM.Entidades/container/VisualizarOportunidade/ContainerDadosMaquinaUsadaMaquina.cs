namespace CRM.Entidades.container.VisualizarOportunidade
{
    public class ContainerDadosMaquinaUsadaMaquina
    {
        public long IDOPORTUNIDADEMAQUINA { get; set; }
        public long? IDPRODUTO { get; set; }
        public string DESCRICAO { get; set; }
        public string ANO { get; set; }
        public string POTENCIA { get; set; }
        public string HORIMETRO { get; set; }
        public string CHASSI { get; set; }
        public string LOCAL { get; set; }
        public decimal? VALOR { get; set; }
    }
}
