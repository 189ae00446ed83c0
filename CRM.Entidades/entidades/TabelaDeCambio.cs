using System.Collections.Generic;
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
        /// <summary>The table's monthly quotes (TABELADECAMBIOITEM), loaded by TabelaDeCambioBO.</summary>
        [NotMapped]
        public List<TabelaDeCambioItem> ListaTabelaDeCambioItens { get; set; } = new List<TabelaDeCambioItem>();
        [NotMapped]
        public PVMoeda MoedaDeSaidaEntidade { get; set; }
        public override string ToString() => Descricao;
    }
}
