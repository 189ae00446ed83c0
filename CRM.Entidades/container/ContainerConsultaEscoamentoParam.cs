using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerConsultaEscoamentoParam
    {
        public List<Produto> ListProdutoEntidade { get; set; }
        public List<Usuario> ListUsuarioEntidade { get; set; }
        public List<Parceiro> ListParceiroEntidade { get; set; }
        public List<Filial> ListFilialEntidade { get; set; }
        public int Status { get; set; }
        public string MesAnoInicio { get; set; }
        public string MesAnoFim { get; set; }
    }
}
