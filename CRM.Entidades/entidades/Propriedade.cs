using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;
using Newtonsoft.Json;

namespace CRM.Entidades.entidades
{
    [Table("PROPRIEDADE")]
    public class Propriedade : SyncEntity
    {
        [Key] [Column("IDPROPRIEDADE")]
        public long IDPropriedade { get; set; }
        [Column("ALTITUDE")]
        public string Altitude { get; set; }
        [Column("AREAFORMATADA")]
        public string AreaFormatada { get; set; }
        [Column("AREATOTAL")]
        public decimal? AreaTotal { get; set; }
        [Column("BLOQUEADO")]
        public bool? Bloqueado { get; set; }
        [Column("CAR")]
        public string Car { get; set; }
        [NotMapped]
        public Cidade CidadeEntidade { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAALTERACAO")]
        public DateTime? DataAlteracao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATASYNC")]
        public DateTime? DataSync { get; set; }
        [NotMapped]
        public string DescricaoLocal { get; set; }
        [Column("DISTANCIAFILIAL")]
        public decimal? Distanciafilial { get; set; }
        [NotMapped]
        public string Endereco { get; set; }
        [Column("IDCIDADE")]
        public long IDCidade { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [NotMapped]
        public long? IDLocal { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDRESERVATORIO")]
        public long? Idreservatorio { get; set; }
        [NotMapped]
        public List<PlanoSafra> ListaPlanoSafra { get; set; }
        [NotMapped]
        public List<Plantiocolheita> ListaPlantioColheita { get; set; }
        [NotMapped]
        public List<Talhaofisico> ListaTalhaoFisico { get; set; }
        [NotMapped]
        public List<Vistoriarebanholeiteiro> ListaVistoriaRebanhoLeiteiro { get; set; }
        [NotMapped]
        public Local Local { get; set; }
        [NotMapped] [JsonIgnore]
        public string Nome { get => descricao; set => descricao = value; }
        [NotMapped]
        public Posse PosseEntidade { get; set; }
        [NotMapped]
        public string Telefone { get; set; }
        [NotMapped]
        public string TipoPropriedade { get; set; }
        [NotMapped]
        public UnidadeDeMedida UnidadeDeMedidaEntidade { get; set; }
        [NotMapped] [JsonIgnore]
        public decimal? areaTotal { get => AreaTotal; set => AreaTotal = value; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long idunidadedemedida { get; set; }
        [Column("LATITUDE")]
        public string latitude { get; set; }
        [Column("LONGITUDE")]
        public string longitude { get; set; }
        [NotMapped]
        public decimal vi_areaCultivavel { get; set; }
        [NotMapped]
        public long? vi_idVinculoImobiliario { get; set; }
        [NotMapped]
        public List<PropriedadePonto> ListaPontos { get; set; }
        public override string ToString() => descricao;
    }
}
