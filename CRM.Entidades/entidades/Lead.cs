using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LEAD")]
    public class Lead : SyncEntity
    {
        [Key] [Column("IDLEAD")]
        public long IDLead { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("BAIRRO")]
        public string Bairro { get; set; }
        [NotMapped]
        public string Celular { get; set; }
        [Column("CEP")]
        public string Cep { get; set; }
        [NotMapped]
        public Cidade CidadeEntidade { get; set; }
        [Column("CORPADRAOETAPAVENCIDA")]
        public string CorPadraoEtapaVencida { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime? DataHoraCadastro { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
        [NotMapped]
        public string Empresa { get; set; }
        [Column("ENDERECO")]
        public string Endereco { get; set; }
        [NotMapped]
        public EtapaLead EtapaLeadEntidade { get; set; } = new EtapaLead();
        [Column("FACEBOOK")]
        public string Facebook { get; set; }
        [Column("HOMEPAGE")]
        public string HomePage { get; set; }
        [Column("IDCIDADE")]
        public long? IDCidade { get; set; }
        [Column("IDETAPALEAD")]
        public long IDEtapaLead { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDORIGEMLEAD")]
        public long? IDOrigemLead { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDSETORLEAD")]
        public long? IDSetorLead { get; set; }
        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
        [Column("INSTAGRAM")]
        public string Instagram { get; set; }
        [NotMapped]
        public List<LeadAnexo> LeadAnexos { get; set; } = new List<LeadAnexo>();
        [NotMapped]
        public List<LeadInformacoesAdicionais> LeadInformacoesAdicionais { get; set; } = new List<LeadInformacoesAdicionais>();
        [NotMapped]
        public List<LeadProduto> LeadProdutos { get; set; } = new List<LeadProduto>();
        [Column("LINKEDIN")]
        public string Linkedin { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [NotMapped]
        public SetorLead SetorLeadEntidade { get; set; }
        [Column("TELEFONE")]
        public string Telefone { get; set; }
        [NotMapped]
        public Tipoorigemclienteoportunidade TipoOrigemClienteOportunidadeEntidade { get; set; }
        [NotMapped]
        public Usuario UsuarioEntidade { get; set; }
        /// <summary>Whether the lead stays in its stage past the stage's limit.</summary>
        [NotMapped]
        public bool VerificaEtapaVencida { get; set; }
    }
}
