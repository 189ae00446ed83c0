using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("KPIOPORTUNIDADE")]
    public class KPIOportunidade : SyncEntity
    {
        [Key] [Column("IDKPIOPORTUNIDADE")]
        public long IDKPIOportunidade { get; set; }
        [Column("DADOS_OPORTUNIDADES")]
        public decimal Dados_Oportunidades { get; set; }
        [Column("DATAREGISTRO")]
        public DateTime DataRegistro { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
