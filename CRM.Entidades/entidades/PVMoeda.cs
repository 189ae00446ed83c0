using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVMOEDA")]
    public class PVMoeda : SyncEntity
    {
        [Key] [Column("IDPVMOEDA")]
        public long IDPVMoeda { get; set; }
        [Column("ATIVO")]
        public bool Ativo { get; set; }
        [Column("CODIGO")]
        public int Codigo { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("POSICAOPREFIXO")]
        public string Posicaoprefixo { get; set; }
        [Column("SIMBOLO")]
        public string Simbolo { get; set; }
        /// <summary>The currency's key in the ERP (its code).</summary>
        [NotMapped]
        public string CRMExternalKey => Codigo.ToString();
        /// <summary>The currency's id.</summary>
        [NotMapped]
        public long ID => IDPVMoeda;
        [Column("SIMBOLOAGRUPAMENTO")]
        public string SimboloAgrupamento { get; set; }
        [Column("SIMBOLODECIMAL")]
        public string SimboloDecimal { get; set; }
        [Column("SIMBOLOREPRESENTATIVO")]
        public string SimboloRepresentativo { get; set; }
    }
}
