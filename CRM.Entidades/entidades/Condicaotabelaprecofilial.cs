using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAOTABELAPRECOFILIAL")]
    public class Condicaotabelaprecofilial : SyncEntity
    {
        [Key] [Column("IDCONDICAOTABELAPRECOFILIAL")]
        public long IDCondicaotabelaprecofilial { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDCONDICAOTABELAPRECO")]
        public long? IDcondicaotabelapreco { get; set; }
        [Column("IDCONDICAOTABELAPRECOUSUARIO")]
        public long? Idcondicaotabelaprecousuario { get; set; }
    }
}
