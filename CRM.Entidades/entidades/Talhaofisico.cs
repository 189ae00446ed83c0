using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TALHAOFISICO")]
    public class Talhaofisico : SyncEntity
    {
        [Key] [Column("IDTALHAOFISICO")]
        public long idtalhaofisico { get; set; }
        [Column("AREA")]
        public decimal Area { get; set; }
        [Column("CULTIVAVEL")]
        public string Cultivavel { get; set; }
        [Column("CULTIVAVELDESCRICAO")]
        public string CultivavelDescricao { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("TIPODEAREADESCRICAO")]
        public string TipoDeAreaDescricao { get; set; }
        [Column("SIGLAUNIDADEDEMEDIDA")]
        public string siglaUnidadeDeMedida { get; set; }
    }
}
