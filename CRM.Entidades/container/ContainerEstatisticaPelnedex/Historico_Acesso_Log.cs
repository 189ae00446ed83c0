using System;

namespace CRM.Entidades.container.ContainerEstatisticaPelnedex
{
    public class Historico_Acesso_Log
    {
        public long? IDUSUARIO { get; set; }
        public DateTime? DATAHORA { get; set; }
        public string NAVEGADOR { get; set; }
        public string VERSAO { get; set; }
        public string DISPOSITIVO { get; set; }
        public string SESSIONID { get; set; }
        public long ID_FILIAL { get; set; }
        public string AMBIENTE { get; set; }
        public long ID_PERFIL { get; set; }
    }
}
