using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaMultiSelecaoSalvo
    {
        public string Parceiro { get; set; }
        public string Filial { get; set; }
        public decimal? Valor { get; set; }
        public DateTime? DataCadastro { get; set; }
        public long IDPEDIDOMULTISELECAO { get; set; }
        public string TIPONEGOCIACAO { get; set; }
    }
}
