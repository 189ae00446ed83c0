using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROCLASSIFICACAO")]
    public class ParceiroClassificacao : SyncEntity
    {
        [Key] [Column("IDPARCEIROCLASSIFICACAO")]
        public long IDParceiroClassificacao { get; set; }
        [NotMapped]
        public ClassificacaoParceiro ClassificacaoParceiroEntidade { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataInicioVigencia { get; set; }
        [Column("DATAHORAALTERADO")]
        public DateTime? Datahoraalterado { get; set; }
        [Column("DATAHORACRIADO")]
        public DateTime? Datahoracriado { get; set; }
        [Column("IDCLASSIFICACAOPARCEIRO")]
        public long IDClassificacaoParceiro { get; set; }
        [Column("IDPARCEIROCLASSIFICACAOPARCEIRO")]
        public long? IDParceiroClassificacaoParceiro { get; set; }
        [NotMapped]
        public ItemClassificacaoParceiro ItemClassificacaoParceiroEntidade { get; set; }
        [Column("PRINCIPAL")]
        public bool Principal { get; set; }
    }
}
