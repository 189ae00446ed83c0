using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("BEMPATRIMONIAL")]
    public class BemPatrimonial : SyncEntity
    {
        [Key] [Column("IDBEMPATRIMONIAL")]
        public long IDBemPatrimonial { get; set; }
        [NotMapped]
        public Tipobempatrimonial TipobempatrimonialEntidade { get; set; }
        [Column("ANO")]
        public string ano { get; set; }
        [Column("CHASSI")]
        public string chassi { get; set; }
        [Column("CIDADE_DESCRICAO")]
        public string cidade_descricao { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("SITUACAO_DESCRICAO")]
        public string situacao_descricao { get; set; }
        [Column("TIPO_DESCRICAO")]
        public string tipo_descricao { get; set; }
        [Column("VALOR")]
        public decimal? valor { get; set; }
    }
}
