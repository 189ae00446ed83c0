using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REBANHOLEITEIRO")]
    public class Rebanholeiteiro : SyncEntity
    {
        [Key] [Column("IDREBANHOLEITEIRO")]
        public string idrebanholeiteiro { get; set; }
        [Column("DATALEVANTAMENTO")]
        public DateTime? DataLevantamento { get; set; }
        [Column("IDCATEGORIAANIMAL")]
        public long? IDCategoriaAnimal { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDRACA")]
        public long? IDRaca { get; set; }
        [Column("IDREGIAO")]
        public long? IDRegiao { get; set; }
        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long? IDVistoriaRebanhoLeiteiro { get; set; }
        [Column("NUMEROANIMAIS")]
        public int Numeroanimais { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("CONSUMOSILAGEM", TypeName = "NUMERIC")]
        public decimal? ConsumoSilagem { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
    }
}
