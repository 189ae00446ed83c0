using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLEFLORESTAL")]
    public class ControleFlorestal : SyncEntity
    {
        [Key] [Column("IDCONTROLEFLORESTAL")]
        public long IDControleFlorestal { get; set; }
        [Column("AREACONTROLE")]
        public decimal? areaControle { get; set; }
        [Column("DESCRICAOCONTROLE")]
        public string descricaoControle { get; set; }
        [Column("DESCRICAOPROPRIEDADE")]
        public string descricaoPropriedade { get; set; }
        [Column("FAIXADESCRICAOCONTROLE")]
        public string faixaDescricaoControle { get; set; }
    }
}
