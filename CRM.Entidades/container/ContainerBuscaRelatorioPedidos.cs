using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerBuscaRelatorioPedidos
    {
        public string IDsFiliaisUsuario { get; set; }
        public DateTime? DataInicio { get; set; }
        public DateTime? DataFim { get; set; }
        public long? IDFilial { get; set; }
        public long? IDParceiro { get; set; }
        public long? IDProfissional { get; set; }
        public EntidadeGenerica StatusPedido { get; set; }
        public string IDsProfissionais { get; set; }
        public long? IDPVPedido { get; set; }
        public long? IDClasseDeProduto { get; set; }
        public List<Produto> Produtos { get; set; }
    }
}
