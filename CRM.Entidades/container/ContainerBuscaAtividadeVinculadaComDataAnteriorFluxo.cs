namespace CRM.Entidades.container
{
    public class ContainerBuscaAtividadeVinculadaComDataAnteriorFluxo
    {
        public string Tabela { get; set; }
        public string TabelaAtividade { get; set; }
        public string IDTabelaAuxliar { get; set; }
    }
}
