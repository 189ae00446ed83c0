using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TABELADECAMBIO")]
    public class TabelaDeCambio : SyncEntity
    {
        [Key] [Column("IDTABELADECAMBIO")]
        public long IDTabelaDeCambio { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDMOEDADEENTRADA")]
        public long? Idmoedadeentrada { get; set; }
        [Column("LISTATABELADECAMBIOITENS")]
        public string ListaTabelaDeCambioItens { get; set; }
        [NotMapped]
        public PVMoeda MoedaDeSaidaEntidade { get; set; }
    }
}
