using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LOCAL")]
    public class Local : SyncEntity
    {
        [Key] [Column("IDLOCAL")]
        public long IDLocal { get; set; }
        [Column("BAIRRO")]
        public string Bairro { get; set; }
        [Column("CEP")]
        public string CEP { get; set; }
        [Column("CNPJ")]
        public string CNPJ { get; set; }
        [NotMapped]
        public Cidade CidadeEntidade { get; set; }
        [Column("CIDADEENTIDADE_DESCRICAO")]
        public string CidadeEntidade_Descricao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("EMAIL")]
        public string Email { get; set; }
        [Column("ENDERECO")]
        public string Endereco { get; set; }
        [Column("FATURAMENTOENTREGA")]
        public bool FaturamentoEntrega { get; set; }
        [Column("INSCRICAOESTADUAL")]
        public string InscricaoEstadual { get; set; }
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
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("PARCEIROENTIDADE")]
        public string ParceiroEntidade { get; set; }
        [NotMapped]
        public object PontoLocalizacao { get; set; }
        [Column("RESTRITO")]
        public int Restrito { get; set; }
        [Column("TELEFONE")]
        public string Telefone { get; set; }
        [Column("UNIDADEFEDERATIVAENTIDADE")]
        public string UnidadeFederativaEntidade { get; set; }
        [NotMapped]
        public List<Vinculoimobiliario> listVinculoImobiliario { get; set; }
    }
}
