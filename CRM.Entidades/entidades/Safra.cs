using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SAFRA")]
    public class Safra : SyncEntity
    {
        [Key] [Column("IDSAFRA")]
        public long IDSafra { get; set; }
        [Column("DATAFIM")]
        public DateTime? DataFim { get; set; }
        [Column("DATAINICIO")]
        public DateTime? DataInicio { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public EstoqueCiclo EstoqueCicloEntidade { get; set; }
        [Column("IDCULTURA")]
        public long IDCultura { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("ORIGINACAOPORSILO")]
        public bool OriginacaoPorSilo { get; set; }
        [Column("SIGLAUNIDMEDESPACAMENTO")]
        public string SiglaUnidMedEspacamento { get; set; }
    }
}
