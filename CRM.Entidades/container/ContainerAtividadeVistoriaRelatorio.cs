using System;

namespace CRM.Entidades.container
{
    public class ContainerAtividadeVistoriaRelatorio
    {
        public long IDVISTORIA { get; set; }
        public string CODIGO { get; set; }
        public string STAND { get; set; }
        public DateTime? DATA { get; set; }
        public string PROPRIEDADE { get; set; }
        public long? IDTALHAO { get; set; }
        public string TALHAO { get; set; }
        public string SAFRA { get; set; }
        public string PROFISSIONAL { get; set; }
        public string UM_SEM { get; set; }
        public string CIDADE { get; set; }
        public string LOCAL { get; set; }
        public string OBSERVACAO { get; set; }
        public string TIPOPARCEIRO { get; set; }
    }
}
