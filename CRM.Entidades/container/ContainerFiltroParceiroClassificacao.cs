using CRM.Entidades.entidades;
using System;

namespace CRM.Entidades.container
{
    public class ContainerFiltroParceiroClassificacao
    {
        public long IDParceiro { get; set; }
        public DateTime? DataInicioVigencia { get; set; }
        public long IDClassificacaoParceiro { get; set; }
        public long IDItemClassificacaoParceiro { get; set; }
        public DateTime? DataFimVigencia { get; set; }
        public ItemClassificacaoParceiro ItemClassificacaoParceiroEntidade { get; set; }
        public ClassificacaoParceiro ClassificacaoParceiroEntidade { get; set; }
    }
}
