using System.Collections.Generic;

namespace CRM.Entidades.container
{
    public class ContainerConsultaComissao
    {
        public List<ContainerConsultaComissaoUsuarioFilial> ListUsuariosComissao { get; set; }
    }
}
