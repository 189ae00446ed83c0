using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOFILIAL")]
    public class UsuarioFilial : SyncEntity
    {
        [Key] [Column("IDUSUARIOFILIAL")]
        public long IDUsuarioFilial { get; set; }
        [Column("CENTRODISTRIBUICAO")]
        public decimal centroDistribuicao { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("IDFILIAL")]
        public long idFilial { get; set; }
        [Column("VIGENTE")]
        public bool vigente { get; set; }
    }
}
