using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PESSOAFISICA")]
    public class PessoaFisica : SyncEntity
    {
        [Key] [Column("IDPESSOAFISICA")]
        public long IDPessoaFisica { get; set; }
        [Column("BLOQUEADO")]
        public bool? Bloqueado { get; set; }
        [Column("DATAADMISSAOTRABALHO")]
        public DateTime? Dataadmissaotrabalho { get; set; }
        [Column("DATAEXPEDICAO")]
        public DateTime? Dataexpedicao { get; set; }
        [Column("EMPREGADOR")]
        public decimal? Empregador { get; set; }
        [Column("HOBBY")]
        public string Hobby { get; set; }
        [Column("IDOPERADORA")]
        public long? IDOperadora { get; set; }
        [Column("IDOPERADORACELULAR")]
        public long? IDOperadoraCelular { get; set; }
        [Column("IDTIMEDEFUTEBOL")]
        public long? IDTimeDeFutebol { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDIDIOMA")]
        public long? IdIdioma { get; set; }
        [Column("IDTIPOORIGEMCLIENTEOPORTUNIDADE")]
        public long? IdTipoOrigemClienteOportunidade { get; set; }
        [Column("IDCIDADENASCIMENTO")]
        public long? Idcidadenascimento { get; set; }
        [Column("IDPAISNACIONALIDADE")]
        public long? Idpaisnacionalidade { get; set; }
        [Column("IDPESSOAFISICASEQ")]
        public long? Idpessoafisicaseq { get; set; }
        [Column("LOCALTRABALHO")]
        public string Localtrabalho { get; set; }
        [Column("NOMEMAE")]
        public string Nomemae { get; set; }
        [Column("NOMEPAI")]
        public string Nomepai { get; set; }
        [Column("NUMERODEPENDENTES")]
        public decimal? Numerodependentes { get; set; }
        [Column("ORGAOEXPEDIDOR")]
        public string Orgaoexpedidor { get; set; }
        [Column("PESSOAPOLITICAMENTEEXPOSTA")]
        public long? PessoaPoliticamenteExposta { get; set; }
        [Column("RENDAMENSAL")]
        public decimal? Rendamensal { get; set; }
        [Column("TIMEFUTEBOL")]
        public string TimeFutebol { get; set; }
        [NotMapped]
        public string TipoOrigemClienteOportunidade { get; set; }
        [NotMapped]
        public string UFNascimento { get; set; }
        [NotMapped]
        public string celular { get; set; }
        [NotMapped]
        public string cidadeNascimento { get; set; }
        [NotMapped]
        public Conjuge conjuge { get; set; }
        [Column("CPF")]
        public string cpf { get; set; }
        [Column("DATANASCIMENTO")]
        public DateTime? datanascimento { get; set; }
        [NotMapped]
        public string estadoCivil { get; set; }
        [Column("FONETRABALHO")]
        public string foneTrabalho { get; set; }
        [NotMapped]
        public long? idEstadoCivil { get; set; }
        [NotMapped]
        public string paisNacionalidade { get; set; }
        [Column("RG")]
        public string rg { get; set; }
        [Column("SEXO")]
        public decimal? sexo { get; set; }
        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }
        [Column("OPERADORACELULAR")]
        public string OperadoraCelular { get; set; }
    }
}
