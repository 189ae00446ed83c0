using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DOCUMENTODERELACIONAMENTO")]
    public class DocumentoDeRelacionamento : SyncEntity
    {
        [Key] [Column("IDDOCUMENTODERELACIONAMENTO")]
        public long IDDocumentoDeRelacionamento { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("DATAHORAULTIMAALTERACAO")]
        public DateTime? DataHoraUltimaAlteracao { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("TEXTO")]
        public string Texto { get; set; }
    }
}
