using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CATEGORIADOCUMENTOS")]
    public class CategoriaDocumentos : SyncEntity
    {
        [Key] [Column("IDCATEGORIADOCUMENTOS")]
        public long IDCategoriaDocumentos { get; set; }
        [Column("ATIVO")]
        public bool Ativo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DIASVALIDARVIGENCIA")]
        public int DiasValidarVigencia { get; set; }
        [Column("TIPODEDOCUMENTO")]
        public int TipoDeDocumento { get; set; }
        public override string ToString() => Descricao;
    }
}
