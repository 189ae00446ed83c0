using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ACAOCORRETIVA")]
    public class Acaocorretiva : SyncEntity
    {
        [Key] [Column("IDACAOCORRETIVA")]
        public long IDAcaoCorretiva { get; set; }
        [Column("CODIGO")]
        public long? Codigo { get; set; }
        [Column("COM")]
        public string Com { get; set; }
        [Column("CONCLUIDA")]
        public decimal? Concluida { get; set; }
        [Column("CORRETIVA")]
        public string Corretiva { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAPREVISTACONCLUSAO")]
        public DateTime? DataPrevistaConclusao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("FOI")]
        public string Foi { get; set; }
        [Column("IDAGENDA")]
        public long? IDAgenda { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDACAOCORRETIVAANTERIOR")]
        public long? Idacaocorretivaanterior { get; set; }
        [Column("IDITEMQUESTIONARIOAPLICADO")]
        public long? Iditemquestionarioaplicado { get; set; }
        [Column("OUTROS")]
        public string Outros { get; set; }
        [Column("POSSUI")]
        public bool? Possui { get; set; }
        [Column("REMOVER")]
        public string Remover { get; set; }
    }
}
