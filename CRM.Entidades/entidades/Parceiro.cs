using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIRO")]
    public class Parceiro : SyncEntity
    {
        [Key] [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [Column("CHECKED")]
        public bool Checked { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? Datavencimento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DIASVENCIDOS")]
        public int DiasVencidos { get; set; }
        [Column("LOCALENTIDADE")]
        public string LocalEntidade { get; set; }
        [Column("ATIVO")]
        public int ativo { get; set; }
        [Column("CHECK")]
        public bool check { get; set; }
        [Column("EMAIL")]
        public string email { get; set; }
        [Column("IDLOCAL")]
        public long? idLocal { get; set; }
        [Column("IDLOCALPADRAO")]
        public long idLocalPadrao { get; set; }
        [Column("IDPARCEIROSUPERIOR")]
        public long? idParceiroSuperior { get; set; }
        [Column("ISPRODUTORVAZIO")]
        public bool isProdutorVazio { get; set; }
        [NotMapped]
        public List<BemPatrimonial> listBemPatrimonial { get; set; }
        [NotMapped]
        public List<Contato> listContato { get; set; }
        [NotMapped]
        public List<ParceiroFornecedor> listFornecedor { get; set; }
        [NotMapped]
        public List<Local> listLocal { get; set; }
        [NotMapped]
        public List<Maquina> listMaquina { get; set; }
        [NotMapped]
        public List<Obras> listObras { get; set; }
        [NotMapped]
        public List<PlanoSafra> listPlanoSafra { get; set; }
        [NotMapped]
        public List<Receita> listReceita { get; set; }
        [NotMapped]
        public List<Referencia> listReferencia { get; set; }
        [NotMapped]
        public List<ParceiroSocio> listSocio { get; set; }
        [NotMapped]
        public List<Tipoparceiro> listTipoparceiro { get; set; }
        [NotMapped]
        public object localpadrao { get; set; }
        [Column("MATRICULA")]
        public string matricula { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
        [Column("NUMEROMATRICULA")]
        public string numeromatricula { get; set; }
        [NotMapped]
        public PessoaFisica pessoaFisica { get; set; }
        [NotMapped]
        public PessoaJuridica pessoaJuridica { get; set; }
        [Column("TIPOPESSOA")]
        public int tipoPessoa { get; set; }
    }
}
