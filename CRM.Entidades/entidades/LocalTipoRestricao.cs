using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LOCALTIPORESTRICAO")]
    public class LocalTipoRestricao : SyncEntity
    {
        [Key] [Column("IDLOCALTIPORESTRICAO")]
        public long IDLocalTipoRestricao { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime DataFimVigencia { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCRICAOTIPORESTRICAOPARCEIRO")]
        public string DescricaoTipoRestricaoParceiro { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDTIPORESTRICAOLOCALPARCEIRO")]
        public long? IDTipoRestricaoLocalParceiro { get; set; }
    }
}
