using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POSICIONAMENTO")]
    public class Posicionamento : SyncEntity
    {
        [Key] [Column("IDPOSICIONAMENTO")]
        public long IdPosicionamento { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
    }
}
