using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PASTAGEMPRODUTO")]
    public class Pastagemproduto : SyncEntity
    {
        [Key] [Column("IDPASTAGEMPRODUTO")]
        public long IDPastagemProduto { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAPLANTIO")]
        public DateTime? DataPlantio { get; set; }
        [Column("DATATERMINO")]
        public DateTime? DataTermino { get; set; }
        [Column("IDINDICEPRODUTPASTAGEM")]
        public long? IDIndiceProdutPastagem { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long? IDVistoriaRebanhoLeiteiro { get; set; }
    }
}
