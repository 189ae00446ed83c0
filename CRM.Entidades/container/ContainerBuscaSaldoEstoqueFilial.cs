using CRM.Entidades.entidades;
using System;

namespace CRM.Entidades.container
{
    public class ContainerBuscaSaldoEstoqueFilial
    {
        public Filial Filial { get; set; }
        public DateTime? DataHoraAtualizacao { get; set; }
        public decimal? Quantidade { get; set; }
        public decimal SaidaPrevista { get; set; }
        public decimal? SaldoDisponivelFisico { get; set; }
    }
}
