using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROCLASSIFICACAOPARCEIRO")]
    public class ParceiroClassificacaoParceiro : SyncEntity
    {
        [Key] [Column("IDPARCEIROCLASSIFICACAOPARCEIRO")]
        public long IDParceiroClassificacaoParceiro { get; set; }
        [Column("ATIVO")]
        public bool Ativo { get; set; }
        [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [NotMapped]
        public List<ParceiroClassificacao> ListParceiroClassificacao { get; set; }
        [Column("PARCEIROENTIDADE")]
        public string ParceiroEntidade { get; set; }
    }
}
