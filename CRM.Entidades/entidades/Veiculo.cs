using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("VEICULO")]
    public class Veiculo : SyncEntity
    {
        [Key] [Column("IDVEICULO")]
        public long idveiculo { get; set; }
        [Column("MODELO")]
        public string Modelo { get; set; }
        [Column("PLACA")]
        public string Placa { get; set; }
    }
}
