using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("BEMPATRIMONIAL")]
    public class BemPatrimonial : SyncEntity
    {
        [Key] [Column("IDBEMPATRIMONIAL")]
        public long IDBemPatrimonial { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("HORASUSO")]
        public DateTime? Horasuso { get; set; }
        [Column("IDCIDADE")]
        public long? IDCidade { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDSITUACAOBEM")]
        public long? IDSituacaobem { get; set; }
        [Column("IDTIPOBEMPATRIMONIAL")]
        public long? IDTipobempatrimonial { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [NotMapped]
        public Tipobempatrimonial TipobempatrimonialEntidade { get; set; }
        [Column("ANO")]
        public int? ano { get; set; }
        [Column("CHASSI")]
        public string chassi { get; set; }
        [NotMapped]
        public string cidade_descricao { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("SITUACAO_DESCRICAO")]
        public string situacao_descricao { get; set; }
        [NotMapped]
        public string tipo_descricao { get; set; }
        [Column("VALOR")]
        public decimal? valor { get; set; }
    }
}
