using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSEGMENTACAO")]
    public class ConfiguradorSegmentacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSEGMENTACAO")]
        public long IDConfiguradorSegmentacao { get; set; }
        [NotMapped]
        public DateTime DataHoraAtualizacao { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("FIMVIGENCIA")]
        public string FimVigencia { get; set; }
        [Column("IDQUESTIONARIOGERAL")]
        public long? IDQuestionarioGeral { get; set; }
        [Column("IDUSUARIOATUALIZACAO")]
        public long IDUsuarioAtualizacao { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("INICIOVIGENCIA")]
        public string InicioVigencia { get; set; }
        [Column("PERFILSEGMENTACAO")]
        public int PerfilSegmentacao { get; set; }
        [Column("PERIODO")]
        public string Periodo { get; set; }
        [Column("TIPOSEGMENTACAO")]
        public int? Tiposegmentacao { get; set; }
    }
}
