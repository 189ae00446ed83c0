using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PLANEJADORDEATIVIDADES")]
    public class PlanejadorDeAtividades : SyncEntity
    {
        [Key] [Column("IDPLANEJADORDEATIVIDADES")]
        public long IDPlanejadorDeAtividades { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
