using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerConsultaComissaoUsuarioFilial
    {
        public List<Comissao> ListComissao { get; set; }
        public string Filial { get; set; }
        public int QTDRegistros { get; set; }
        public decimal TotalComissao { get; set; }
        public decimal TotalComissaoPrevista { get; set; }
    }
}
