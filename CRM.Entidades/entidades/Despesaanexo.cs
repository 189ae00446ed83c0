using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DESPESAANEXO")]
    public class Despesaanexo : SyncEntity
    {
        [Key] [Column("IDDESPESAANEXO")]
        public long IDDespesaAnexo { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? Datacadastro { get; set; }
        [Column("IDDESPESAVIAGEM")]
        public long? IDDespesaViagem { get; set; }
        [Column("IMAGEM")]
        public string Imagem { get; set; }
        [Column("IMAGEMNOME")]
        public string ImagemNome { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
    }
}
