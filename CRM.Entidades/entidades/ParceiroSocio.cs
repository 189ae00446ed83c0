using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROSOCIO")]
    public class ParceiroSocio : SyncEntity
    {
        [Key] [Column("IDPARCEIROSOCIO")]
        public long IDParceiroSocio { get; set; }
        [Column("CPFCNPJ")]
        public string CpfCnpj { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATASAIDA")]
        public DateTime? DataSaida { get; set; }
        [Column("DATAENTRADA")]
        public DateTime? Dataentrada { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDTIPOPESSOA")]
        public long? Idtipopessoa { get; set; }
        [Column("PESSOAPOLITICAMENTEEXPOSTA")]
        public decimal? PessoaPoliticamenteExposta { get; set; }
        [Column("CARGO")]
        public string cargo { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
        [Column("PARTICIPACAO")]
        public decimal participacao { get; set; }
    }
}
