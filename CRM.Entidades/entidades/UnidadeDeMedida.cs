using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("UNIDADEDEMEDIDA")]
    public class UnidadeDeMedida : SyncEntity
    {
        [Key] [Column("IDUNIDADEDEMEDIDA")]
        public long IDUnidadeDeMedida { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("SIGLA")]
        public string Sigla { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long idUnidadeDeMedida { get; set; }
    }
}
