using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROIMAGEM")]
    public class ParceiroImagem : SyncEntity
    {
        [Key] [Column("IDPARCEIROIMAGEM")]
        public long IDParceiroImagem { get; set; }
        [Column("DIASVIGENCIA")]
        public int? DiasVigencia { get; set; }
        [Column("CATEGORIADOCUMENTOSDESCRICAO")]
        public string categoriaDocumentosDescricao { get; set; }
        [Column("DATAVALIDADE")]
        public DateTime? dataValidade { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("STATUS")]
        public string status { get; set; }
    }
}
