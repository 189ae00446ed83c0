using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Local sync and log bookkeeping (client database only, not synced).
    /// </summary>
    [Table("DCTABLENAME")]
    public class DCTableName : ISQLiteEntity
    {
        [Key] [Column("IDTABLE")]
        public long IdTable { get; set; }
        [Column("LASTDELETETIMESTAMP")]
        public DateTime? LastDeleteTimestamp { get; set; }
        [Column("LASTRECORDTIMESTAMP")]
        public DateTime? LastRecordTimestamp { get; set; }
        [Column("LIMITEDIASENVIOCAMPOIMAGEM")]
        public long? LimiteDiasEnvioCampoImagem { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("PRIMARYKEY")]
        public string PrimaryKey { get; set; }
        [Column("TABLENAME")]
        public string TableName { get; set; }
        [Column("TAMANHOLOTETRANSFERENCIA")]
        public int? TamanhoLoteTransferencia { get; set; }
    }
}
