using System;
using System.ComponentModel.DataAnnotations;

namespace CRM.Entidades.entidades
{
    public class SincDispositivo_Usuario
    {
        public DateTime? DataFimVigencia { get; set; }
        public DateTime? DataInicioVigencia { get; set; }
        [Key]
        public long IDSincDispositivo_Usuario { get; set; }
        public long IDusuario { get; set; }
        public SincDispositivo_Usuario_SimNao RestringeSincronizacao { get; set; }
    }
}
