using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("LOCAL")]
    public class Local : SyncEntity, ITagLocalizacaoEntidade
    {
        /// <summary>The street address (ENDERECO), as the property screens name it.</summary>
        [NotMapped]
        public string Logradouro { get => Endereco; set => Endereco = value; }

        /// <summary>The main phone (TELEFONE), as the property screens name it.</summary>
        [NotMapped]
        public string Telefone1 { get => Telefone; set => Telefone = value; }

        [Key] [Column("IDLOCAL")]
        public long IDLocal { get; set; }
        [Column("ALTITUDE")]
        public string Altitude { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("BAIRRO")]
        public string Bairro { get; set; }
        [Column("BLOQUEADO")]
        public bool? Bloqueado { get; set; }
        [Column("CEP")]
        public string CEP { get; set; }
        [Column("CNPJ")]
        public string CNPJ { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [NotMapped]
        public Cidade CidadeEntidade { get; set; }
        [Column("CIDADEENTIDADE_DESCRICAO")]
        public string CidadeEntidade_Descricao { get; set; }
        [Column("COBRANCA", TypeName = "NUMERIC")]
        public string Cobranca { get; set; }
        [Column("CODIGO")]
        public int? Codigo { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAULTIMAATUALIZACAO")]
        public DateTime? DataUltimaAtualizacao { get; set; }
        [Column("DATAENDERECO")]
        public DateTime? Dataendereco { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("ELIMINADO")]
        public bool? Eliminado { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
        [Column("ENDERECO")]
        public string Endereco { get; set; }
        [Column("FATURAMENTOENTREGA")]
        public bool? FaturamentoEntrega { get; set; }
        [Column("FAX")]
        public string Fax { get; set; }
        [Column("IDCIDADE")]
        public long? IDCidade { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDLOCALCOBRANCA")]
        public long? IDLocalCobranca { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long? IDTipoDocumentoCobranca { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDFILIALACERTO")]
        public long? Idfilialacerto { get; set; }
        [Column("IDLOCALREFERENCIA")]
        public long? Idlocalreferencia { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("INSCRICAOESTADUAL")]
        public string InscricaoEstadual { get; set; }
        [Column("INSCRICAOMUNICIPAL")]
        public string Inscricaomunicipal { get; set; }
        [Column("LATITUDE")]
        public string Latitude { get; set; }
        [Column("LATITUDECIDADE")]
        public string LatitudeCidade { get; set; }
        [NotMapped]
        public List<LocalTipoRestricao> ListaLocalTipoRestricao { get; set; }
        [Column("LONGITUDE")]
        public string Longitude { get; set; }
        [Column("LONGITUDECIDADE")]
        public string LongitudeCidade { get; set; }
        [Column("NUMEROEMPREGADO")]
        public string Numeroempregado { get; set; }
        [Column("NUMEROPARCELAS")]
        public string Numeroparcelas { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("OUTRAFILIAL")]
        public bool? OutraFilial { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntidade { get; set; }
        /// <summary>The location's point, from its own coordinates.</summary>
        [NotMapped]
        public PontoLocalizacao PontoLocalizacao => PontoLocalizacao.De(Latitude, Longitude);
        /// <summary>The name of the location's partner (a billing location is shown by it).</summary>
        [NotMapped]
        public string RazaoSocial => ParceiroEntidade?.Descricao;
        [NotMapped]
        public int Restrito { get; set; }
        [Column("TELEFONE")]
        public string Telefone { get; set; }
        [NotMapped]
        public UnidadeFederativa UnidadeFederativaEntidade { get; set; }
        [NotMapped]
        public List<Vinculoimobiliario> listVinculoImobiliario { get; set; }
        public override string ToString() => Descricao;
    }
}
