using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTATO")]
    public class Contato : SyncEntity
    {
        [Key] [Column("IDCONTATO")]
        public long IDContato { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CARGO")]
        public string Cargo { get; set; }
        [Column("CELULAR2")]
        public string Celular2 { get; set; }
        [Column("CPF")]
        public string Cpf { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATANASCIMENTO")]
        public DateTime? DataNascimento { get; set; }
        [Column("EMAIL2")]
        public string Email2 { get; set; }
        [Column("HOBBY")]
        public string Hobby { get; set; }
        [Column("IDESTADOCIVIL")]
        public long? IDEstadoCivil { get; set; }
        [Column("IDGRAUDEESCOLARIDADE")]
        public long? IDGrauDeEscolaridade { get; set; }
        [Column("IDGRAUDEINFLUENCIA")]
        public long? IDGrauDeInfluencia { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDOPERADORA")]
        public long? IDOperadora { get; set; }
        [Column("IDOPERADORACELULAR")]
        public long? IDOperadoraCelular { get; set; }
        [Column("IDOPERADORACELULAR2")]
        public long? IDOperadoraCelular2 { get; set; }
        [Column("IDOPERADORATELEFONE2")]
        public long? IDOperadoraTelefone2 { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPESSOAFISICA")]
        public long? IDPessoaFisica { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDIDIOMA")]
        public long? IdIdioma { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("TELEFONE2")]
        public string Telefone2 { get; set; }
        [Column("TIMEFUTEBOL")]
        public string TimeFutebol { get; set; }
        [Column("CELULAR")]
        public string celular { get; set; }
        [NotMapped]
        public string email { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
        [Column("TELEFONE")]
        public string telefone { get; set; }
    }
}
