using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaHistoricoPVTabelaPrecoParam
    {
        public int IDPVTabelaPreco { get; set; }
        public int IDUsuario { get; set; }
        public int IDProduto { get; set; }
        public List<long> IDsClasseDeProduto { get; set; }
        public List<long> IDsCondicaoDePagamento { get; set; }
        public List<long> IDsTabelaPrecoFrete { get; set; }
        public List<long> IDsVendedor { get; set; }
        public List<long> IDsFilial { get; set; }
        public List<long> IDsUF { get; set; }
        public List<long> IDsLocalFaturamento { get; set; }
        public List<long> IDsSafra { get; set; }
        public List<long> IDsTabelaPreco { get; set; }
        public DateTime? DataInicioVigencia { get; set; }
        public DateTime? DataFimVigencia { get; set; }
        public string Pesquisa { get; set; }
    }
}
