namespace CRM.Entidades.entidades
{
    public class Entrega
    {
        public Cidade CidadeEntidade { get; set; }
        public Parceiro ParceiroEntidade { get; set; }
        public UnidadeFederativa UnidadeFederativaEntidade { get; set; }
    }
}
