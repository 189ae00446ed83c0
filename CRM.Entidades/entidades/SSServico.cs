using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SSSERVICO")]
    public class SSServico : SyncEntity
    {
        [Key] [Column("IDSSSERVICO")]
        public long IDSSServico { get; set; }
        [NotMapped]
        public byte[] Assinatura { get; set; }
        [Column("GERARAGENDA")]
        public string Geraragenda { get; set; }
        [Column("IDSSSOLICITACAO")]
        public long? IDSSSolicitacao { get; set; }
        [Column("IDSERVICO")]
        public long IDServico { get; set; }
        [Column("REQUERASSINATURA")]
        public bool RequerAssinatura { get; set; }
        [NotMapped]
        public Servico ServicoEntidade { get; set; }
        [Column("SITUACAO")]
        public SSSolicitacao_Situacao_Servico Situacao { get; set; }
        [NotMapped]
        public List<SSServicoLancamento> listLancamentos { get; set; }
        [Column("DATAHORAFIM")]
        public DateTime? DataHoraFim { get; set; }
        [Column("DATAHORAINICIO")]
        public DateTime? DataHoraInicio { get; set; }
    }
}
