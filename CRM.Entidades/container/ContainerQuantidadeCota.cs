namespace CRM.Entidades.container
{
    public class ContainerQuantidadeCota
    {
        public string COTAUTILIZADA { get; set; }
        public long? IDPEDIDOVENDACOTAAREANEGOCIOUSUARIOITEM { get; set; }
        public long? IDCLASSEDEPRODUTO { get; set; }
        public long? IDPRODUTO { get; set; }
        public string DESCRICAOCOTA { get; set; }
        public string COTADISPONIVEL { get; set; }
        public string PADRAOCOTA { get; set; }
        public string COTALIBERADA { get; set; }
        public string APRESENTACAOCOTA { get; set; }
        public string RESULTADO { get; set; }
    }
}
