using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOITEMPROJECAO")]
    public class PVTabelaPrecoItemProjecao : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOITEMPROJECAO")]
        public long IDPVTabelaPrecoItemProjecao { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime Datahoracadastro { get; set; }
        [Column("DESCONTOPADRAO")]
        public decimal? Descontopadrao { get; set; }
        [Column("IDPVTABELAPRECOITEM")]
        public long? IDPVTabelaPrecoItem { get; set; }
        [Column("PRECO", TypeName = "NUMERIC")]
        public decimal? Preco { get; set; }
        [Column("VENCIMENTODATABASE")]
        public string VencimentoDataBase { get; set; }
        [Column("VENCIMENTODATALIMITE")]
        public string Vencimentodatalimite { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long idusuariocadastro { get; set; }
    }
}
