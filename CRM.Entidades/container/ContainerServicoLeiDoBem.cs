using System;

namespace CRM.Entidades.container
{
    public class ContainerServicoLeiDoBem
    {
        public string Descricao { get; set; }
        public long? IDSERVICO { get; set; }
        public long? IDPARCEIRO { get; set; }
        public long? IDATENDIMENTO { get; set; }
        public DateTime? DATAINICIO { get; set; }
        public long? IDServicoAtendimento { get; set; }
    }
}
