using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Local sync and log bookkeeping (client database only, not synced).
    /// </summary>
    [Table("DCDATACHANGED")]
    public class DCDataChanged : ISQLiteEntity
    {
        [Key] [Column("IDDCDATACHANGED")]
        public long IDDCDataChanged { get; set; }
        [Column("COMMAND")]
        public decimal Command { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DBID")]
        [SqliteDefault("0")]
        public decimal DbID { get; set; }
        [Column("ID")]
        public long ID { get; set; }
        [Column("IDUSUARIO")]
        [SqliteDefault("0")]
        public long IDUsuario { get; set; }
        [Column("IDDCDATACHANGEDLOG")]
        public long? Iddcdatachangedlog { get; set; }
        [Column("ORIGEM")]
        public string Origem { get; set; }
        [Column("SYNCID")]
        public long SyncID { get; set; }
        [Column("TABLENAME")]
        public string TableName { get; set; }
        [Column("XML")]
        public byte[] Xml { get; set; }
    }
}
