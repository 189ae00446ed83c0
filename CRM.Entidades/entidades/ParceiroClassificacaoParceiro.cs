using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROCLASSIFICACAOPARCEIRO")]
    public class ParceiroClassificacaoParceiro : SyncEntity
    {
        [Key] [Column("IDPARCEIROCLASSIFICACAOPARCEIRO")]
        public long IDParceiroClassificacaoParceiro { get; set; }
        [Column("ATIVO")]
        public bool Ativo { get; set; }
        [Column("DATAHORAALTERADO")]
        public DateTime? Datahoraalterado { get; set; }
        [Column("DATAHORACRIADO")]
        public DateTime? Datahoracriado { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [NotMapped]
        public List<ParceiroClassificacao> ListParceiroClassificacao { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntidade { get; set; }
    }
}
