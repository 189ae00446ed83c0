using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("QUESTIONARIO")]
    public class Questionario : SyncEntity
    {
        [Key] [Column("IDQUESTIONARIO")]
        public long IDQuestionario { get; set; }
        [Column("APLICARPORUSUARIO")]
        public string Aplicarporusuario { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("REAPLICAR")]
        public string Reaplicar { get; set; }
        [Column("REQUERLOCAL")]
        public bool? Requerlocal { get; set; }
        [Column("REQUERPROPRIEDADE")]
        public bool? Requerpropriedade { get; set; }
        [Column("REQUERTALHAO")]
        public bool? Requertalhao { get; set; }
    }
}
