using System;

namespace CRM.Entidades.container
{
    public class ContainerCargasConfirmadasFiltros
    {
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public string IDMotivosAtendimentos { get; set; }
        public string IDSituacoes { get; set; }
        public string IDParceiros { get; set; }
        public string IDResponsaveis { get; set; }
        public int IDFilial { get; set; }
        public string IDProdutos { get; set; }
    }
}
