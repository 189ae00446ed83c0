using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROMAQUINA")]
    public class ParceiroMaquina : SyncEntity
    {
        [Key] [Column("IDPARCEIROMAQUINA")]
        public long IDParceiroMaquina { get; set; }
        [Column("DATAATUALIZACAO")]
        public DateTime? DataAtualizacao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDMAQUINA")]
        public long? IDMaquina { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDUSUARIOATUALIZACAO")]
        public long? IDUsuarioAtualizacao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("MOTIVOBAIXA")]
        public string MotivoBaixa { get; set; }
        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }
    }
}
