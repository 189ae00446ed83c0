using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaPrecoRetorno
    {
        public long? IDPVTabelaPreco { get; set; }
        public DateTime? DataModificacao { get; set; }
        public bool encontrado { get; set; }
        public decimal? motivoAlteracaoPreco { get; set; }
        public decimal? valorOriginalTabelaPreco { get; set; }
    }
}
