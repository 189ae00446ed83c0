using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerConsultaComissaoUsuarioFilial
    {
        public List<Comissao> ListComissao { get; set; }
    }
}
