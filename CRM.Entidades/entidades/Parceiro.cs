using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIRO")]
    public class Parceiro : SyncEntity
    {
        [Key] [Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }
        [Column("ANONIMIZADO", TypeName = "NUMERIC")]
        public decimal? Anonimizado { get; set; }
        [Column("BLOQUEADO")]
        public bool? Bloqueado { get; set; }
        [Column("BLOQUEIO")]
        public bool? Bloqueio { get; set; }
        /// <summary>Why the partner is blocked: 0 registration, 1 default, 2 credit.</summary>
        [Column("MOTIVOBLOQUEIO")]
        public long? MotivoBloqueio { get; set; }
        [Column("BLOQUEIOPRAZO")]
        public bool? BloqueioPrazo { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [NotMapped]
        public bool Checked { get; set; }
        [Column("CLIENTENAOCLIENTE")]
        public decimal? Clientenaocliente { get; set; }
        public Parceiro Clone()
        {
            return (Parceiro)MemberwiseClone();
        }

        [Column("CODIGO")]
        public decimal? Codigo { get; set; }
        [Column("CONTRIBUINTE")]
        public string Contribuinte { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAULTIMAATUALIZACAO")]
        public DateTime? DataUltimaAtualizacao { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? Datavencimento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public int DiasVencidos { get; set; }
        [Column("ELIMINADO")] [SqliteDefault("0")]
        public bool Eliminado { get; set; }
        [Column("FACEBOOK")]
        public string Facebook { get; set; }
        [Column("HOMEPAGE")]
        public string HomePage { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDFREQUENCIADEATIVIDADES")]
        public long? IDFrequenciaDeAtividades { get; set; }
        [Column("IDFREQUENCIADEATIVIDADESDOPARCEIRO")]
        public long? IDFrequenciaDeAtividadesDoParceiro { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDLOCALENTREGA")]
        public long? IDLocalEntrega { get; set; }
        [Column("IDLOCALFATURAMENTO")]
        public long? IDLocalFaturamento { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDUSUARIOALTERACAO")]
        public long? IDUsuarioAlteracao { get; set; }
        [Column("IDUSUARIOCRIACAO")]
        public long? IDUsuarioCriacao { get; set; }
        [Column("IDUSUARIOULTIMAALTERACAOCONSULTOR")]
        public long? Idusuarioultimaalteracaoconsultor { get; set; }
        [Column("IDUSUARIOULTIMAALTERACAOGERENTE")]
        public long? Idusuarioultimaalteracaogerente { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("IMAGEM")]
        public string Imagem { get; set; }
        [Column("IMAGEMLOGO")]
        public string Imagemlogo { get; set; }
        [Column("INSTAGRAM")]
        public string Instagram { get; set; }
        [Column("INTERCOOPERADO")]
        public bool? Intercooperado { get; set; }
        [NotMapped]
        public int Length { get; set; }
        [Column("LINKEDIN")]
        public string Linkedin { get; set; }
        [NotMapped]
        public Local LocalEntidade { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("PARCEIROPADRAOCONFLITO")]
        public string Parceiropadraoconflito { get; set; }
        [Column("PARECERCONSULTOR")]
        public string Parecerconsultor { get; set; }
        [Column("PARECERGERENTE")]
        public string Parecergerente { get; set; }
        [Column("PRESTASERVICOMAQUINATERCEIRO")]
        public decimal? Prestaservicomaquinaterceiro { get; set; }
        [Column("PROSPECT")]
        public decimal? Prospect { get; set; }
        [Column("RECEBEPREMIACAO")] [SqliteDefault("0")]
        public bool Recebepremiacao { get; set; }
        [Column("REVENDA")]
        public decimal? Revenda { get; set; }
        [Column("TEREOS")]
        public string Tereos { get; set; }
        [Column("TORLELIO")]
        public bool? Torlelio { get; set; }
        [Column("URLKML")]
        public string Urlkml { get; set; }
        [Column("UTILIZASERVICOMAQUINATERCEIRO")]
        public bool? Utilizaservicomaquinaterceiro { get; set; }
        [Column("ATIVO")]
        public int ativo { get; set; }
        [NotMapped]
        public bool check { get; set; }
        [Column("EMAIL")]
        public string email { get; set; }
        [Column("IDLOCAL")]
        public long? idLocal { get; set; }
        [Column("IDLOCALPADRAO")]
        public long? idLocalPadrao { get; set; }
        [Column("IDPARCEIROSUPERIOR")]
        public long? idParceiroSuperior { get; set; }
        [NotMapped]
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
        public Local localpadrao { get; set; }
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
        public decimal tipoPessoa { get; set; }
        [NotMapped]
        public long id { get => IDParceiro; set => IDParceiro = value; }
        /// <summary>The partner's guarantors and DAPs as the partner screens edit them, and whether
        /// the branch locks the partner's editing.</summary>
        [NotMapped]
        public System.Collections.Generic.List<ParceiroAvalista> listParceiroAvalistas { get; set; } = new System.Collections.Generic.List<ParceiroAvalista>();
        [NotMapped]
        public System.Collections.Generic.List<DAP> listDAP { get; set; }
        [NotMapped]
        public bool bloquearEdicao { get; set; }
        /// <summary>"F" for a natural person, "J" for a company.</summary>
        [Column("NATUREZADOPARCEIRO")]
        public string NaturezaDoParceiro { get; set; }
        public override string ToString() => nome;
    }
}
