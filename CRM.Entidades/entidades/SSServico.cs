using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SSSERVICO")]
    public class SSServico : SyncEntity
    {
        [Key] [Column("IDSSSERVICO")]
        public long IDSSServico { get; set; }
        [Column("ASSINATURA")]
        public string Assinatura { get; set; }
        [Column("IDSSSOLICITACAO")]
        public long? IDSSSolicitacao { get; set; }
        [Column("IDSERVICO")]
        public long IDServico { get; set; }
        [Column("REQUERASSINATURA")]
        public bool RequerAssinatura { get; set; }
        [NotMapped]
        public Servico ServicoEntidade { get; set; }
        [Column("SITUACAO")]
        public int Situacao { get; set; }
        [NotMapped]
        public List<object> listLancamentos { get; set; }
    }
}
