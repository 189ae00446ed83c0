namespace CRM.Entidades.container
{
    public class ContainerBuscaCondicaoPagamento
    {
        public long IDTabelaPreco { get; set; }
        public long? IDRegiao { get; set; }
        public long? IDUFDestino { get; set; }
        public long IDSafra { get; set; }
        public long IDLocalFaturamento { get; set; }
        public bool Troca { get; set; }
        public long IDMoeda { get; set; }
        public long IDFilialCadastro { get; set; }
        public long? IDAreadenegocio { get; set; }
        public string ILikeDescricao { get; set; }
        public long? IDPVCondicaoPagamento { get; set; }
    }
}
