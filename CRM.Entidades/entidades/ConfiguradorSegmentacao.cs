using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSEGMENTACAO")]
    public class ConfiguradorSegmentacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSEGMENTACAO")]
        public long IDConfiguradorSegmentacao { get; set; }
        [Column("DATAHORAATUALIZACAO")]
        public DateTime DataHoraAtualizacao { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("FIMVIGENCIA")]
        public string FimVigencia { get; set; }
        [Column("IDUSUARIOATUALIZACAO")]
        public long IDUsuarioAtualizacao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("INICIOVIGENCIA")]
        public string InicioVigencia { get; set; }
        [Column("PERFILSEGMENTACAO")]
        public int PerfilSegmentacao { get; set; }
        [Column("PERIODO")]
        public string Periodo { get; set; }
    }
}
