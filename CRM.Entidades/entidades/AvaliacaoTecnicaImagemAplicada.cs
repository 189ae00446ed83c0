using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("AVALIACAOTECNICAIMAGEMAPLICADA")]
    public class AvaliacaoTecnicaImagemAplicada : SyncEntity
    {
        [Key] [Column("IDAVALIACAOTECNICAIMAGEMAPLICADA")]
        public long IDAvaliacaoTecnicaImagemAplicada { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDCATEGORIADOCUMENTOS")]
        public long IDCategoriaDocumentos { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
    }
}
