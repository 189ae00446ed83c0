using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROIMAGEM")]
    public class ParceiroImagem : SyncEntity
    {
        [Key] [Column("IDPARCEIROIMAGEM")]
        public long IDParceiroImagem { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAMODIFICACAO")]
        public DateTime? DataModificacao { get; set; }
        [NotMapped]
        public int? DiasVigencia { get; set; }
        [Column("IDCATEGORIADOCUMENTOS")]
        public long? IDCategoriaDocumentos { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IMAGEM")]
        public string Imagem { get; set; }
        [Column("IMAGEMNOME")]
        public string ImagemNome { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("VALIDADE")]
        public DateTime? Validade { get; set; }
        [NotMapped]
        public string categoriaDocumentosDescricao { get; set; }
        [NotMapped]
        public DateTime? dataValidade { get; set; }
        [NotMapped]
        public string descricao { get; set; }
        [NotMapped]
        public string status { get; set; }
    }
}
