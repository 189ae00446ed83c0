using System;

namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Perfil_Acesso_Web
    {
        public long? IDUSUARIO { get; set; }
        public string LOCAL { get; set; }
        public long ID_FILIAL { get; set; }
        public string PERFIL_ACESSO_WEB { get; set; }
        public long ID_PERFIL { get; set; }
        public DateTime? DATAINICIOVIGENCIA { get; set; }
        public DateTime? DATAFIMVIGENCIA { get; set; }
        public string AMBIENTE { get; set; }
    }
}
