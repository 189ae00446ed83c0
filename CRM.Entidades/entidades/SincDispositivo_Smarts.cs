using System;
using System.ComponentModel.DataAnnotations;

namespace CRM.Entidades.entidades
{
    public class SincDispositivo_Smarts
    {
        public DateTime? DataFimVigencia { get; set; }
        public DateTime DataInicioVigencia { get; set; }
        [Key]
        public long IDSincDispositivo_Smarts { get; set; }
        public long IDSincDispositivo_Usuario { get; set; }
        public string MAC { get; set; }
    }
}
