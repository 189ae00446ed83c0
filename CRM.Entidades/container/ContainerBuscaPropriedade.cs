namespace CRM.Entidades.container
{
    public class ContainerBuscaPropriedade
    {
        public long IDFilial { get; set; }
        public long IDUsuario { get; set; }
        public long? IDParceiro { get; set; }
        public string Descricao { get; set; }
        public System.Collections.Generic.List<CRM.Entidades.entidades.Propriedade> ReturnListPropriedade { get; set; }
        public System.Collections.Generic.List<CRM.Entidades.entidades.Propriedade> ReturnListPropriedadeConsulta { get; set; }
    }
}
