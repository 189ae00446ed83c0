using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOIMAGEM")]
    public class CotacaoImagem : SyncEntity
    {
        [Key] [Column("IDCOTACAOIMAGEM")]
        public long IDCotacaoImagem { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("IDCOTACAO")]
        public long IDCotacao { get; set; }
        [Column("IMAGEM")]
        public string Imagem { get; set; }
        [Column("IMAGEMNOME")]
        public string ImagemNome { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
    }
}
