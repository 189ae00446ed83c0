using System;

namespace CRM.Entidades.container
{
    public class ContainerHistoricoItem
    {
        public DateTime DataMovimento { get; set; }
        public decimal ValorUnitarioLiquido { get; set; }
    }
}
