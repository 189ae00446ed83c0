using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DRALATRA")]
    public class DralaTra : SyncEntity
    {
        [Key] [Column("IDDRALATRA")]
        public long IDDralaTra { get; set; }
        [Column("FINALATUAL")]
        public int FinalAtual { get; set; }
        [Column("FINALPROX")]
        public int FinalProx { get; set; }
        [Column("INICIOATUAL")]
        public int? InicioAtual { get; set; }
        [Column("INICIOPROX")]
        public int? InicioProx { get; set; }
        [Column("SEQUENCIA")]
        public int? Sequencia { get; set; }
        [Column("SOLICITAFAIXA")]
        public bool SolicitaFaixa { get; set; }
        [Column("ULTIMASEQUENCIA")]
        public int Ultimasequencia { get; set; }
    }
}
