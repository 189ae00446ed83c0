using System;

namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Historico_Menu_Log
    {
        public long? IDUSUARIO { get; set; }
        public DateTime? DATAHORA { get; set; }
        public string PAGE { get; set; }
        public string MENU { get; set; }
        public string SESSIONID { get; set; }
        public long ID_FILIAL { get; set; }
        public string AMBIENTE { get; set; }
        public long ID_PERFIL { get; set; }
    }
}
