using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PESSOAJURIDICA")]
    public class PessoaJuridica : SyncEntity
    {
        [Key] [Column("IDPESSOAJURIDICA")]
        public long IDPessoaJuridica { get; set; }
        [Column("DATAREGISTROJUNTACOMERCIAL")]
        public DateTime? Dataregistrojuntacomercial { get; set; }
        [Column("DESCOPERADORACELULAR")]
        public string DescOperadoraCelular { get; set; }
        [Column("DESCOPERADORATELEFONE")]
        public string DescOperadoraTelefone { get; set; }
        [Column("IDOPERADORACELULAR")]
        public long? IDOperadoraCelular { get; set; }
        [Column("IDOPERADORATELEFONE")]
        public long? IDOperadoraTelefone { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDTIPOORIGEMCLIENTEOPORTUNIDADE")]
        public long? IdTipoOrigemClienteOportunidade { get; set; }
        [Column("IDPESSOAJURIDICASEQ")]
        public long? Idpessoajuridicaseq { get; set; }
        [Column("NOMEFANTASIA")]
        public string Nomefantasia { get; set; }
        [Column("NUMEROCELULAR")]
        public string NumeroCelular { get; set; }
        [Column("NUMEROTELEFONE")]
        public string NumeroTelefone { get; set; }
        [Column("NUMEROREGISTROJUNTACOMERCIAL")]
        public string Numeroregistrojuntacomercial { get; set; }
        [Column("VALORCAPITALINTEGRAL")]
        public decimal? Valorcapitalintegral { get; set; }
        [Column("VALORCAPITALSOCIAL")]
        public decimal? Valorcapitalsocial { get; set; }
        [Column("VALORCAPITALSUBSCRITO")]
        public decimal? Valorcapitalsubscrito { get; set; }
        [Column("VALORFATURAMENTO")]
        public decimal? Valorfaturamento { get; set; }
        [Column("VALORFATURAMENTOANUAL")]
        public decimal? Valorfaturamentoanual { get; set; }
        [Column("CGC")]
        public string cgc { get; set; }
        [NotMapped]
        public string cnpj { get; set; }
        [Column("DATAFUNDACAO")]
        public DateTime? dataFundacao { get; set; }
        [Column("NUMEROFUNCIONARIOS")]
        public decimal? numeroFuncionarios { get; set; }
        [Column("BLOQUEADO")] [SqliteDefault("0")]
        public bool Bloqueado { get; set; }
        [Column("CHAVEERP")]
        public string ChaveERP { get; set; }
        [Column("IDREGIMETRIBUTARIO")]
        public long? IDRegimeTributario { get; set; }
        [Column("TIPOCLIENTE")]
        public int? TipoCliente { get; set; }
    }
}
