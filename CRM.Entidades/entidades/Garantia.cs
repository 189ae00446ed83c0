using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("GARANTIA")]
    public class Garantia : SyncEntity
    {
        [Key] [Column("IDGARANTIA")]
        public long IDGarantia { get; set; }
        [Column("COMARCA")]
        public string Comarca { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("DATAREGISTRO")]
        public DateTime? DataRegistro { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DOCUMENTO")]
        public string Documento { get; set; }
        [Column("ESPECIE")]
        public string Especie { get; set; }
        [Column("FOLHA")]
        public string Folha { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("LIVRO")]
        public string Livro { get; set; }
        [Column("NUMEROREGISTRO")]
        public string Numeroregistro { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
