using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVPEDIDOANEXO")]
    public class PVPedidoAnexo : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOANEXO")]
        public long IDPVPedidoAnexo { get; set; }
        [NotMapped]
        public CategoriaDocumentos CategoriaDocumentosEntidade { get; set; }
        [Column("DATAREGISTRO")]
        public DateTime DataRegistro { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [NotMapped]
        public byte[] Documento { get; set; }
        [Column("IDCATEGORIADOCUMENTO")]
        public long IDCategoriaDocumento { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; }
        [Column("NOMEARQUIVO")]
        public string NomeArquivo { get; set; }
    }
}
