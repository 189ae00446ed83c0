using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("UNIDADEFEDERATIVA")]
    public class UnidadeFederativa : SyncEntity
    {
        [Key] [Column("IDUNIDADEFEDERATIVA")]
        public long idUnidadeFederativa { get; set; }
        [Column("SIGLA")]
        public string Sigla { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("SIGLA")]
        public string sigla { get; set; }
    }
}
