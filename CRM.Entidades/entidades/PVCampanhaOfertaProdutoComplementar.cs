using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHAOFERTAPRODUTOCOMPLEMENTAR")]
    public class PVCampanhaOfertaProdutoComplementar : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHAOFERTAPRODUTOCOMPLEMENTAR")]
        public long IDPVCampanhaOfertaProdutoComplementar { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDPVCAMPANHAOFERTA")]
        public long? IDPVCampanhaOferta { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("PCOPC")]
        public string Pcopc { get; set; }
    }
}
