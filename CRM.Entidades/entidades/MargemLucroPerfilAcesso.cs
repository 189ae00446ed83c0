using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MARGEMLUCROPERFILACESSO")]
    public class MargemLucroPerfilAcesso : SyncEntity
    {
        [Key] [Column("IDMARGEMLUCROPERFILACESSO")]
        public long IDMargemLucroPerfilAcesso { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("IDPERFILACESSOWEB")]
        public long? IDPerfilAcessoWEB { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("MARGEMGERAL")]
        public string Margemgeral { get; set; }
        [Column("MARGEMPORCLASSEDEPRODUTOS")]
        public string Margemporclassedeprodutos { get; set; }
        [Column("MARGEMPORITEM")]
        public string Margemporitem { get; set; }
    }
}
