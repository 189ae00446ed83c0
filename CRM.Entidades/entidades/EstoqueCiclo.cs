using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ESTOQUECICLO")]
    public class EstoqueCiclo : SyncEntity
    {
        [Key] [Column("IDESTOQUECICLO")]
        public long IDEstoqueCiclo { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        public override string ToString() => Descricao;
    }
}
